// Stand-in for Cinema Director (CinemaDirector): src only names this type (IRevertable.CacheState, CutsceneItemRunTime).
namespace CinemaDirector
{
    public class RevertInfo
    {
    }
}
