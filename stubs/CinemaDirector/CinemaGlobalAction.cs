// Stand-in for Cinema Director (CinemaDirector): an action that acts on no actor (e.g. the shots of a ShotTrack).
namespace CinemaDirector
{
    public class CinemaGlobalAction : TimelineAction
    {
    }
}
