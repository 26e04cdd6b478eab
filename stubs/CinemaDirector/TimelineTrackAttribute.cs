// Stand-in for Cinema Director (CinemaDirector): the [TimelineTrack(label, trackGenre, itemGenres...)] attribute.
using System;

namespace CinemaDirector
{
    /// <summary>
    /// The genre enums (TimelineTrackGenre, CutsceneItemGenre) are declared in src, which this
    /// assembly cannot see, so the genres are kept as objects.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TimelineTrackAttribute : Attribute
    {
        private string label;
        private object trackGenre;
        private object[] allowedItemGenres;

        public TimelineTrackAttribute(string label, object trackGenre, params object[] allowedItemGenres)
        {
            this.label = label;
            this.trackGenre = trackGenre;
            this.allowedItemGenres = allowedItemGenres;
        }

        public string Label
        {
            get { return label; }
        }

        public object TrackGenre
        {
            get { return trackGenre; }
        }

        public object[] AllowedItemGenres
        {
            get { return (object[])allowedItemGenres.Clone(); }
        }
    }
}
