/*
 * Track for transform items that an actor's character tracks hold.
 */
namespace CinemaDirector {
	[TimelineTrack("Transform Track", TimelineTrackGenre.CharacterTrack, CutsceneItemGenre.TransformItem)]
	public class TransformTrack : ActorItemTrack { 

	}
}
