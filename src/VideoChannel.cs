using UnityEngine;

/// <summary>
/// Plays one movie on the screen: the MovieTexture that MovieManager holds under movieTextureTag
/// goes on the channel's renderer, with its sound through the channel's audio. isPlaying turns
/// false when a movie that does not loop reaches its end. A skippable movie (the main menu loop)
/// plays until it is turned off and may be replaced by a tape at once; a tape plays once.
/// </summary>
public class VideoChannel : TelevisionChannel
{
    public string movieTextureTag;

    [HideInInspector]
    public bool isSkippable;

    Renderer screen;
    MovieTexture movieTexture;

    protected override void Awake()
    {
        base.Awake();
        screen = GetComponentInChildren<Renderer>(true);
    }

    /// <summary>
    /// Starts the tagged movie from its beginning, also when the channel was already on.
    /// </summary>
    public override void OnTurnedOn()
    {
        base.OnTurnedOn();
        StopMovie();

        movieTexture = MovieManager.GetMovieTextureByTag(movieTextureTag);
        if (movieTexture == null)
        {
            isPlaying = false;
            return;
        }

        if (screen != null)
        {
            screen.material.mainTexture = movieTexture;
        }
        movieTexture.loop = isSkippable;
        movieTexture.Play();

        if (isSkippable)
        {
            PlayAudioLoop(movieTexture.audioClip);
        }
        else
        {
            PlayAudioOneShot(movieTexture.audioClip);
        }
    }

    public override void OnTurnedOff()
    {
        base.OnTurnedOff();
        StopMovie();
    }

    public override void OnFixedTick()
    {
        if (isPlaying && !movieTexture.isPlaying)
        {
            isPlaying = false;
            StopAudio();
        }
    }

    /// <summary>
    /// Stop also rewinds the movie.
    /// </summary>
    void StopMovie()
    {
        if (movieTexture != null)
        {
            movieTexture.Stop();
            movieTexture = null;
        }
        StopAudio();
    }
}
