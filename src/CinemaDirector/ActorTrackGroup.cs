using UnityEngine;

namespace CinemaDirector {
	/// <summary>
	/// CinemaTrackGroup for isolating a specific Actor's tracks together.  An Actor must be chosen for this track group
	/// to function properly.
	/// </summary>
	[TrackGroup("Actor Track Group", TimelineTrackGenre.ActorTrack)]
	public class ActorTrackGroup : TrackGroup {
		/// <summary>
		/// Serialized so the chosen actor is saved with the cutscene; it is null until one is
		/// assigned.
		/// </summary>
		[SerializeField]
		private Transform actor = null;
		public Transform Actor {
			get { return actor; }
			set { actor = value; }
		}
	}
}
