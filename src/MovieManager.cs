/*
 * Holds a list of movie textures keyed by string tags that survives scene loads. The instance
 * property finds or spawns the single manager, and Awake removes extra copies.
 * GetMovieTextureByTag searches the list through that instance.
 */
using UnityEngine;

public class MovieManager : MonoBehaviour {
    static private MovieManager movieManager;
    static public MovieManager instance
    {
        // Assignments are ignored, and the field is set only by the getter and by Awake.
        set { }
        get
        {
            if (movieManager == null)
            {
                movieManager = FindObjectOfType<MovieManager>();
            }
            if (movieManager == null)
            {
                // When the scene has no manager, falls back to a prefab named MovieManager loaded
                // from Resources.
                var tempVideoManager = Instantiate(Resources.Load("MovieManager", typeof(GameObject))) as GameObject;
                movieManager = tempVideoManager.GetComponent<MovieManager>();
            }
            return movieManager;
        }
    }

    public PlayableVideo [] playableVideos;
    [System.Serializable]
    public struct PlayableVideo
    {
        public string tag;
        public MovieTexture texture;
    }

    private void Awake()
    {
        if (movieManager != null && movieManager != this)
        {
            // A second copy destroys its whole GameObject at once, so the first manager and its
            // list stay in use.
            DestroyImmediate(this.gameObject);
            return;
        }
        movieManager = this;
        DontDestroyOnLoad(this.gameObject);
    }

    public static MovieTexture GetMovieTextureByTag(string tag)
    {
        // Linear search where, with duplicate tags, the first entry wins, and an unknown tag
        // returns null.
        for (int ii = 0; ii < instance.playableVideos.Length; ii++)
        {
            if (instance.playableVideos[ii].tag == tag)
            {
                return instance.playableVideos[ii].texture;
            }
        }
        return null;
    }

}
