/*
 * Track group of the global genre, with no members of its own.
 */
namespace CinemaDirector {
	[TrackGroup("Director Group", TimelineTrackGenre.GlobalTrack)]
	public sealed class DirectorGroup : TrackGroup {

	}
}
