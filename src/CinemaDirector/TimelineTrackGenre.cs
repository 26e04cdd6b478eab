/*
 * Track categories: global, actor, multi-actor, character and shot tracks.
 */
namespace CinemaDirector
{
	public enum TimelineTrackGenre
	{
		GlobalTrack,
		ActorTrack,
		MultiActorTrack,
		CharacterTrack,
		ShotTrack
	}
}
