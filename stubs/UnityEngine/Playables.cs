// Stand-in for Unity's UnityEngine.Playables: the scripts only import the namespace; no member is called.
namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
    }
}
