using UnityEngine;
using System.Collections.Generic;

namespace CinemaDirector {
	/// <summary>
	/// CinemaMultiActorTrackGroup designed to allow for multiple, seperate Actors within a single group. each Actor has
	/// its own copy of the tracks. Useful for duplicating effects across multiple Actors with the same visual track timing,
	/// but different Actors. (Great for multi-person 'gang/group' etc shots)
	/// </summary>
	[TrackGroup("MultiActor Track Group", TimelineTrackGenre.MultiActorTrack)]
	public class MultiActorTrackGroup : TrackGroup {
		[SerializeField]
		private List<Transform> actors = new List<Transform>();
		/// <summary>
		/// The getter hands out the live list and the setter replaces the reference, so callers'
		/// edits change the group directly.
		/// </summary>
		public List<Transform> Actors {
			get { return actors; }
			set { actors = value; }
		}
	}
}
