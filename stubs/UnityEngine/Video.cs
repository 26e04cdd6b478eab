// Stand-in for Unity's movie playback (MovieTexture; UnityEngine.Video): nothing is shown, a movie plays for its
// duration in host (scaled) time, looping if set; Pause keeps the position, Stop rewinds.
namespace UnityEngine
{
    public sealed class MovieTexture : Texture
    {
        bool playing;
        float position;     // seconds into the movie at anchorTime
        float anchorTime;

        public float duration { get; private set; }
        public AudioClip audioClip { get; private set; }
        public bool loop { get; set; }

        // Host: a movie asset of the given length in seconds, with its sound track.
        public static MovieTexture Create(string name, float duration, AudioClip audioClip = null)
        {
            MovieTexture movie = new MovieTexture();
            movie.name = name;
            movie.duration = duration;
            movie.audioClip = audioClip;
            return movie;
        }

        float Position()
        {
            return playing ? position + Time.time - anchorTime : position;
        }

        public bool isPlaying
        {
            get { return playing && (loop || Position() < duration); }
        }

        public void Play()
        {
            if (isPlaying)
                return;
            if (!loop && Position() >= duration)
                position = 0f;
            playing = true;
            anchorTime = Time.time;
        }

        public void Pause()
        {
            if (playing)
                position = loop ? Position() : Mathf.Min(Position(), duration);
            playing = false;
        }

        public void Stop()
        {
            playing = false;
            position = 0f;
        }
    }
}

namespace UnityEngine.Video
{
    /// <summary>The scripts only import this namespace; no member of the player is called.</summary>
    public class VideoPlayer : Behaviour
    {
    }
}
