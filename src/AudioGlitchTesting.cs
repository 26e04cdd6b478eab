/*
 * Drives an automated stress run. Awake picks a random video for the Television. A coroutine then
 * walks every HandGrabbable in the scene, and the grabbers take turns grabbing each one and
 * dropping it shortly after with a downward push. DuckSeasonManager.LoadTestConstruct is called
 * once the picked movie has started and then stopped, or if no video can be picked. Pressing Space
 * stops or restarts the loop.
 */
using System;
using System.Collections;
using UnityEngine;

public class AudioGlitchTesting : MonoBehaviour
{

    public Television telelvision = null;
    public MovieManager mManager = null;
    private HandGrabbable[] handGrabbables;
    public HandGrabber[] grabbers;
    private int grabbersIndex;
    private float duration;
    private Coroutine spawnGrabbablesCoroutine;
    private MovieTexture movie = null;
    public bool isPlaying;
    public bool hasStartedPlaying = false;

    private void Awake()
    {
        mManager = MovieManager.instance;
        SetRandomvideo();
    }

    private void Start()
    {
        this.handGrabbables = UnityEngine.Object.FindObjectsOfType<HandGrabbable>();
        this.spawnGrabbablesCoroutine = this.StartCoroutine(this.CoSpawnGrabbables());
    }

    private void SetRandomvideo()
    {
        try
        {
            // Random.Range with int bounds excludes the upper bound, so the index fits a non-empty
            // array. An empty or null array throws, and the catch handles it.
            MovieManager.PlayableVideo randomvideo = this.mManager.playableVideos[UnityEngine.Random.Range(0, this.mManager.playableVideos.Length)];
            this.telelvision.defaultMovieTextureTag = randomvideo.tag;
            this.telelvision.gamePlusMovieTextureTag = randomvideo.tag;
            this.duration = randomvideo.texture.duration;
            this.movie = randomvideo.texture;

        }
        catch
        {
            DuckSeasonManager.instance.LoadTestConstruct();
        }
    }

    private IEnumerator CoWaitToDrop(HandGrabber grabber, HandGrabbable grabbable)
    {
        // Holds the item for 0.35 s, then waits one frame after the drop before applying a unit
        // downward impulse.
        yield return new WaitForSeconds(0.35f);
        grabber.Drop(false, default(Vector3));
        yield return null;
        Rigidbody rigid = grabbable.GetComponent<Rigidbody>();
        if (rigid != null)
        {
            rigid.AddForce(Vector3.down, ForceMode.Impulse);
        }
        yield break;
    }

    private IEnumerator CoSpawnGrabbables()
    {
        isPlaying = true;
        float time = 0f;
        for (; ; )
        {
            // With nothing to grab, it yields one frame per pass, so the coroutine idles instead
            // of spinning within a single frame.
            if (this.handGrabbables.Length == 0)
            {
                yield return null;
            }
            foreach (HandGrabbable grabbable in this.handGrabbables)
            {
                HandGrabber grabber = this.grabbers[this.grabbersIndex];
                yield return null;
                grabber.Grab(grabbable);
                
                this.StartCoroutine(this.CoWaitToDrop(grabber, grabbable));
                // Round-robin over the grabbers; with 3 grabbers, the index runs 0, 1, 2, 0.
                this.grabbersIndex = (this.grabbersIndex + 1) % this.grabbers.Length;
                yield return new WaitForSeconds(0.075f);
                time += (0.075f + Time.deltaTime);

                // hasStartedPlaying latches once the movie is seen playing, so the stop check
                // below cannot fire before playback begins.
                if (movie.isPlaying && !hasStartedPlaying)
                {
                    hasStartedPlaying = movie.isPlaying;
                }

                if (!movie.isPlaying && hasStartedPlaying)
                {
                    DuckSeasonManager.instance.LoadTestConstruct();
                    yield break;
                }
            }
        }

    }

    private void Update()
    {
        if (Input.GetKey(KeyCode.Space))
        {
            if (isPlaying)
            {
                if (spawnGrabbablesCoroutine != null)
                {
                    this.StopCoroutine(this.spawnGrabbablesCoroutine);
                }
                isPlaying = false;
            }
            else
            {
                if (spawnGrabbablesCoroutine != null)
                {
                    this.StopCoroutine(this.spawnGrabbablesCoroutine);
                    isPlaying = false;
                }

                this.spawnGrabbablesCoroutine = this.StartCoroutine(this.CoSpawnGrabbables());
            }
        }
    }
}
