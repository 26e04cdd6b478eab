/*
 * Marks a track group class with a display label and the genres of tracks it accepts.
 * AllowedTrackGenres builds a new array from the stored list on each read, so changing the
 * returned array leaves the attribute unchanged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace CinemaDirector {
	[AttributeUsage(AttributeTargets.Class)]
	public class TrackGroupAttribute : Attribute {
		
		private string label = "Action";
		private List<TimelineTrackGenre> trackGenres = new List<TimelineTrackGenre>();
		
		public TrackGroupAttribute( string label, params TimelineTrackGenre[] TrackGenres )
		{
			this.label = label;
			this.trackGenres.AddRange(TrackGenres);
		}
		
		public string Label
		{
			get {
				return label;
			}
		}
		
		public TimelineTrackGenre[] AllowedTrackGenres
		{
			get {
				return trackGenres.ToArray();
			}
		}
	}
}
