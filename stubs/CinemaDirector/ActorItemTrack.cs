// Stand-in for Cinema Director (CinemaDirector): base of the actor tracks (TransformTrack in src).
namespace CinemaDirector
{
    public class ActorItemTrack : TimelineTrack
    {
    }
}
