/*
 * Runs scene transitions through an intermediate "LoadScreen" scene, and the loader persists
 * across scene changes so it can drive each step. LoadScene records the target name and hour and
 * opens the loading scene. The sceneLoaded handler then reads the LevelLoadCanvasInfo in each
 * newly loaded scene and, by its loadType, does one of three things: fades the cover and starts
 * the real load, shows the hour clock, or just fades the cover away. The real load lights duck
 * images as progress rises and then invokes the stored callback. Along the way, the coroutines set
 * shared state: listener volume, the player's control flag and
 * DuckSeasonManager.isSceneLoadingComplete. A separate SteamVR overlay path draws a progress bar
 * texture for the compositor.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using UnityEngine.UI;
using Valve.VR;
public class DuckSeasonLevelLoader : MonoBehaviour
{
	public delegate void AsyncCallback();

	/// <summary>
	/// When true, LoadRealScene uses LoadSceneAsync so CoLoadingSlider can poll progress; otherwise
	/// the load blocks in one call.
	/// </summary>
	public bool loadAsync = true;

	/// <summary>
	/// Zero makes GetOverlayHandle pose overlays relative to the top SteamVR camera's origin; any
	/// other value uses the transform's absolute pose.
	/// </summary>
	public float loadingScreenDistance;

	public Color backgroundColor = Color.black;

	public float fadeOutTime = 0.5f;

	public float fadeInTime = 0.5f;

    public float loadingScreenWidthInMeters = 3f;
    public float progressBarWidthInMeters = 1.7f;
    public float image_TV_loadingScreenWidth = 6f;
    public float image_kid_loadingScreenWidth = 2f;

    public float image_clock_loadingScreenWidth = 1.25f;
    /// <summary>
    /// The fade coroutines declare their own local rate of 0.01 per frame, so this field does not
    /// set their speed.
    /// </summary>
    private float fadeRate = 0.006f;

    /// <summary>
    /// Read by the progress property and OnGUI; assigned only in CoLoadScene.
    /// </summary>
    private AsyncOperation async;

	/// <summary>
	/// Created lazily in OnGUI at progressBarFull's pixel size and exposed through progressTexture.
	/// </summary>
	private RenderTexture renderTexture;

	[Header("Title Overlay")]
	public Texture loadingScreen;

	public Transform loadingScreenTransform;

	[Header("Progress Overlay")]
	public Texture progressBarEmpty;

	public Texture progressBarFull;

	public Transform progressBarTransform;

	[Header("TV Overlay")]
	public Texture image_TV;

	public Transform loadingScreenTransform_TV;

	[Header("Kid Overlay")]
	public Texture image_kid;

	public Transform loadingScreenTransform_kid;

	[Header("Clock Overlay")]
	#region ClockStuff
	public Image clockImage;
	public int clockHour;
	/// <summary>
	/// clockFacesSprites and clockChimeClips are indexed directly by the hour (1 to 12 from
	/// ShowClock), so both need at least 13 entries.
	/// </summary>
	public Texture[] clockFacesTextures;
	public Sprite[] clockFacesSprites;
	public Transform loadingScreenTransform_clock;
	public AudioClip[] clockChimeClips;
    /// <summary>
    /// Taken from this object in Awake; ShowClockSequence reroutes it to a mixer group and plays
    /// the chime on it.
    /// </summary>
    private AudioSource myAudioSource;

    #endregion

    /// <summary>
    /// Handles stay 0 until an overlay exists, and the overlay code treats 0 as no overlay.
    /// </summary>
    private ulong loadingScreenOverlayHandle_TV;

	private ulong loadingScreenOverlayHandle_kid;

	private ulong loadingScreenOverlayHandle_clock;

	private ulong loadingScreenOverlayHandle;

	private ulong progressBarOverlayHandle;

	/// <summary>
	/// Starting alpha given to every overlay that GetOverlayHandle shows.
	/// </summary>
	private float alpha;

	/// <summary>
	/// nextHour and loadNext are set by LoadScene and consumed by CoFadeImageOffAndLoad once the
	/// loading scene appears.
	/// </summary>
	public int nextHour;

	public string loadNext;

	public Slider slider;

	private float loadValue;

	/// <summary>
	/// LoadRealScene's operation, polled by CoLoadingSlider; it is separate from async, which
	/// progress and OnGUI read.
	/// </summary>
	private AsyncOperation newAsync;

	/// <summary>
	/// Re-found after every scene load; all fade and clock coroutines take their images and audio
	/// from it, so they assume the current scene has one.
	/// </summary>
	private LevelLoadCanvasInfo canvasInfo;

	/// <summary>
	/// Set to masterVolume at the start of every FadeVolume; CoFadeImageOff fades back toward it
	/// when it is nonzero.
	/// </summary>
	private float curVolume;

	private FPS_PlayerInput playerInput;

	private int prevImage;



	/// <summary>
	/// Kept across scene loads and invoked once the real load finishes; passing null to LoadScene
	/// leaves an earlier callback in place.
	/// </summary>
	private DuckSeasonLevelLoader.AsyncCallback callBack;

	/// <summary>
	/// The static properties all key off this; while it is null, loading is false and progress is
	/// 0.
	/// </summary>
	private static DuckSeasonLevelLoader _active = null;

	public static bool loading
	{
		get
		{
			return _active != null;
		}
	}

	public static float progress
	{
		get
		{
			// Yields 0 when no loader is active or no async load started, otherwise the
			// operation's 0-to-1 progress.
			return (!(_active != null) || _active.async == null) ? 0f : _active.async.progress;
		}
	}

	public static Texture progressTexture
	{
		get
		{
			return (!(_active != null)) ? null : _active.renderTexture;
		}
	}

    public void Awake()
    {
		myAudioSource = GetComponent<AudioSource>();
        // DontDestroyOnLoad applies to root objects, so the loader is detached first.
        base.transform.parent = null;
		DontDestroyOnLoad(gameObject);
        // Looked up again after every load, since the previous player input belongs to the
        // unloaded scene.
        playerInput =FindObjectOfType<FPS_PlayerInput>();
    }

	void OnEnable()
	{
		// LevelLoadedRENRAREN then runs for every later scene load, both LoadScreen and the target
		// scene.
		SceneManager.sceneLoaded += LevelLoadedRENRAREN;
		print(SceneManager.GetActiveScene().name + "scene loaded");

    }

	public void LoadScene(string levelName, AsyncCallback callback = null, int hourToShow = -1, LoadSceneMode mode = LoadSceneMode.Single)
	{
		// While loading is true the request is dropped, callback included.
		if (!loading)
		{
			loadNext = levelName;
			nextHour = hourToShow;
			print(levelName + "level to load" + hourToShow + "hour" + callback + mode);
            // The loading scene goes up first. Its LevelLoadCanvasInfo, through LevelLoadedRENRAREN,
            // later loads loadNext, which is why the name and hour are stored above.
            SceneManager.LoadScene("LoadScreen");


            if (callback != null)
			{
				callBack = callback;
			}
		}
	}

	private void LevelLoadedRENRAREN(Scene scene, LoadSceneMode mode)
	{
		// Reset on every load; only CoFadeImageOff sets it back to true, at the end of its fade.
		DuckSeasonManager.isSceneLoadingComplete = false;


        playerInput = FindObjectOfType<FPS_PlayerInput>();
        Scene activeScene = SceneManager.GetActiveScene();
        canvasInfo = FindObjectOfType<LevelLoadCanvasInfo>();

		// The cover image is switched on so the fades start from its current alpha.
		if(canvasInfo)
		{
			canvasInfo.fadeImage.gameObject.SetActive(true);
		}

		// A scene without LevelLoadCanvasInfo gets no fade, clock or load, and
		// isSceneLoadingComplete stays false.
		if(canvasInfo==null)
		{
			Debug.Log("no canvas info available");
			return;
		}
		if (canvasInfo != null)
		{
			switch (canvasInfo.loadType)
			{
				// In the loading scene, finishing the cover fade is what triggers the real load of
				// loadNext.
				case LevelLoadCanvasInfo.LOADTYPE.LOAD:
					StartCoroutine(CoFadeImageOffAndLoad());
					break;
				// FadeVolume turns this 0 target into 1 for non-LOAD scenes; control stays off
				// until CoFadeImageOff runs after the clock.
				case LevelLoadCanvasInfo.LOADTYPE.LR:
					StartCoroutine(FadeVolume(fadeOutTime, 0f));
					playerInput.canControl = false;
					ShowClock();

					break;
				case LevelLoadCanvasInfo.LOADTYPE.PRACTICE:
					StartCoroutine(CoFadeImageOff());
					break;
				case LevelLoadCanvasInfo.LOADTYPE.GWNIGHT:
				case LevelLoadCanvasInfo.LOADTYPE.GW:
					StartCoroutine(CoFadeImageOff());
					break;
				case LevelLoadCanvasInfo.LOADTYPE.TITLE:

					StartCoroutine(CoFadeImageOff());
					break;
				default:
					break;
			}
		}
	}

    public void ShowClock()
    {
        print(DuckSeasonManager.instance.gameHour);

        // NEWGAME and NOON skip the clock and fade straight in; HOUR1 to HOUR12 pass their number
        // as the clock index; any other value starts nothing, leaving the cover in place.
        switch (DuckSeasonManager.instance.gameHour)	
        {
            case GameHour.NEWGAME:
				print("newGame");
                StartCoroutine(CoFadeImageOff());
                break;
            case GameHour.NOON:
				print("hour0 ");
                StartCoroutine(CoFadeImageOff());
                break;
            case GameHour.HOUR1:
				print("hour1");

                StartCoroutine(ShowClockSequence(1));
                break;
            case GameHour.HOUR2:
                StartCoroutine(ShowClockSequence(2));
				print("hour2 ");
                break;
            case GameHour.HOUR3:
                
                StartCoroutine(ShowClockSequence(3));
				print("hour3");
                break;
            case GameHour.HOUR4:
                
                StartCoroutine(ShowClockSequence(4));
                print("hour4 ");
                break;
            case GameHour.HOUR5:
                
                StartCoroutine(ShowClockSequence(5));
                print("hour5");
                break;
            case GameHour.HOUR6:
                
                StartCoroutine(ShowClockSequence(6));
                print("hour6");
                break;
            case GameHour.HOUR7:
                
                StartCoroutine(ShowClockSequence(7));
                print("hour7 ");
                break;
            case GameHour.HOUR8:
                
                StartCoroutine(ShowClockSequence(8));
                print("hour8");
                break;
            case GameHour.HOUR9:
                StartCoroutine(ShowClockSequence(9));
                print("hour9 ");
                break;
            case GameHour.HOUR10:
                
                StartCoroutine(ShowClockSequence(10));
                print("hour10");
                break;
            case GameHour.HOUR11:
                StartCoroutine(ShowClockSequence(11));
                break;
            case GameHour.HOUR12:
                
                StartCoroutine(ShowClockSequence(12));
                print("hour12");
                break;
        }
    }


	IEnumerator CoFadeImageOffAndLoad()
	{
		// Alpha drops 0.01 per frame, so from 1 the fade takes about 100 frames regardless of
		// frame rate.
		Image fadeImage = canvasInfo.fadeImage;
		Color fadeColor = fadeImage.color;

		float alpha = fadeColor.a;
		float fadeRate = 0.01f;
		while (alpha > 0f)
		{
			alpha -= fadeRate;

			fadeColor.a = alpha;
			if (fadeImage != null)
			{
				fadeImage.color = fadeColor;
			}
			yield return null;
		}


		print("Loading real scene");
		// The real load starts only after the fade loop ends.
		LoadRealScene(loadNext, nextHour, LoadSceneMode.Single);
		yield break;

	}

	/// <summary>
	/// Raises alpha 0.01 per frame until it reaches 1.
	/// </summary>
	IEnumerator CoFadeImageOn()
	{
		Image fadeImage = canvasInfo.fadeImage;
		Color fadeColor = fadeImage.color;

		float alpha = fadeColor.a;
		float fadeRate = 0.01f;
		while (alpha < 1f)
		{

				alpha += fadeRate;


			fadeColor.a = alpha;
			fadeImage.color = fadeColor;
			yield return null;
		}

		print("Faded on!");


	}


	IEnumerator CoFadeImageOff()
	{
		// Control is handed back when the fade starts, not when it ends.
		playerInput.canControl = true;
		Image fadeImage = canvasInfo.fadeImage;
		Color fadeColor = fadeImage.color;

		float alpha = fadeColor.a;
		float fadeRate = 0.01f;
		while (alpha > 0f)
		{
			alpha -= fadeRate;

			fadeColor.a = alpha;
			if (fadeImage != null)
			{
				fadeImage.color = fadeColor;
			}		
			yield return null;
		}

		// Zero means either no FadeVolume has run yet or master volume was 0; the volume is then
		// left as is.
		if(curVolume!=0f)
		{
			// FadeVolume overwrites curVolume with masterVolume first, so this lerps from the
			// master volume toward the value captured earlier.
			StartCoroutine(FadeVolume(fadeOutTime, curVolume));
			print("fading volume to "+curVolume);
		}
			DuckSeasonManager.isSceneLoadingComplete = true;
		yield break;
		
	}

	public void LoadRealScene(string sceneName, int hour, LoadSceneMode mode)
	{
        if (loadAsync)
		{			
			newAsync = SceneManager.LoadSceneAsync(sceneName, mode);
            // High priority favours load speed over frame rate while loading in the background.
            Application.backgroundLoadingPriority = ThreadPriority.High;
        }
		else
		{
			SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
		}
		print("started async load, que the slider!");
        StartCoroutine(CoLoadingSlider());
        return;
    }

	IEnumerator CoLoadingSlider()
	{
		if (newAsync != null)
		{
			while (!newAsync.isDone)
			{
                // Progress 0.43 gives round(4.3) = 4, so EnableCurrDuckImage(3) lights ducks 0 to
                // 3; ducks are never switched off, so the lit count only grows.
                int currImage = Mathf.RoundToInt(newAsync.progress * 10);
                if (currImage > 0)
				{
					EnableCurrDuckImage(currImage - 1);
                }


                yield return null;
			}
		}
		// Reached once the operation is done, or immediately when newAsync is null.
		if (callBack != null)
		{
			callBack();
		}

		yield return null;
	}

	/// <summary>
	/// Enables every duck from index 0 up to and including the given index.
	/// </summary>
	public void EnableCurrDuckImage(int image)
	{
		//hard cap on amount of ducks
		if(image>=9)
		{
			// With the cap at 9, sliderDucks needs ten entries; progress 1.0 gives 10, which the
			// caller turns into 9.
			image = 9;
		}



		for (int a = 0; a <= image; a++)
		{
			// Unity's null test skips unassigned or destroyed ducks, but the index must still
			// exist in the array.
			if(canvasInfo && canvasInfo.sliderDucks[a])
			{

					canvasInfo.sliderDucks[a].enabled = true;


			}
		}

	
		}
	

	private void OnGUI()
	{
		// Draws only for the active loader with both bar textures and a progress overlay handle;
		// output goes into renderTexture, not the screen.
		if (!(_active != this) &&
			progressBarEmpty != null && progressBarFull != null && progressBarOverlayHandle != 0uL)
		{
			float loadProgress = async != null ? async.progress : 0f; 

			int progressWidth = progressBarFull.width;
			int progressHeight = progressBarFull.height;

			if (renderTexture == null)
			{
				renderTexture = new RenderTexture(progressWidth, progressHeight, 0);
				renderTexture.Create();
			}

			// The previous render target is saved and restored so other GUI drawing is unaffected.
			RenderTexture rt = RenderTexture.active;
			RenderTexture.active = renderTexture;

			// OnGUI also runs for layout and input events; clearing only on Repaint keeps those
			// from wiping the texture.
			if (Event.current.type == EventType.Repaint)
			{
				GL.Clear(false, true, Color.clear);
			}

			GUILayout.BeginArea(new Rect(0, 0, progressWidth, progressHeight));
			GUI.DrawTexture(new Rect(0, 0, progressWidth, progressHeight), progressBarEmpty);
			// The full texture is cropped by matching UVs, not squashed: with progress 0.5 and a
			// 512-pixel bar, the left 256 pixels of the full image are shown.
			GUI.DrawTextureWithTexCoords(new Rect(0, 0, loadProgress * progressWidth, progressHeight), progressBarFull, new Rect(0, 0, loadProgress, 1f));
			GUILayout.EndArea();

			RenderTexture.active = rt;

			CVROverlay overlay = OpenVR.Overlay;
			if (overlay != null)
			{
				Texture_t overlayTexture;
				// The native pointer plus SteamVR's texture type let the compositor read the GPU
				// texture directly.
				overlayTexture.handle = renderTexture.GetNativeTexturePtr();
				overlayTexture.eType = SteamVR.instance.textureType;
				overlayTexture.eColorSpace = EColorSpace.Auto;
				overlay.SetOverlayTexture(progressBarOverlayHandle, ref overlayTexture);
			}
		}
	}





	/// <summary>
	/// Lerps AudioListener.volume from masterVolume to target over fadeTime seconds of frame time,
	/// stopping on the frame where the fraction reaches 1.
	/// </summary>
	private IEnumerator FadeVolume(float fadeTime, float target)
	{

		curVolume = DuckSeasonManager.instance.masterVolume;
		float time = 0f;
		float rate = 1f / fadeTime;

		// Outside the loading scene a 0 target becomes 1, so only a LOAD scene fades audio down to
		// silence.
		if(canvasInfo.loadType!= LevelLoadCanvasInfo.LOADTYPE.LOAD)
		{
			if(target ==0f)//if we are fading down, set it to one
			{
				print(curVolume+"start volume "+ target + "target volume");
				target = 1f;
			}
		}


		while (true)
		{

			float perc = time / fadeTime;

			perc = Mathf.Clamp01(perc);
			// With masterVolume 0.8, target 1 and fadeTime 0.5, the volume is 0.9 after 0.25 s.
			AudioListener.volume = Mathf.Lerp(curVolume, target, perc);
			time += Time.deltaTime;
			if (perc >= 1f)
			{
				break;
			}
			yield return null;
		}
		
	}

	private IEnumerator FadeLoadScreen(bool isFadeIn, float fadeTime)
	{
		// A fadeTime of 0.5 gives rate 2, about 0.033 per frame at 60 fps, so roughly 30 frames; a
		// non-positive fadeTime gives rate 1, a one-second fade.
		float fadeRate = ((fadeTime > 0f) ? (1f / fadeTime) : 1f);
		float startAlpha = (isFadeIn ? 0f : 1f);
		float endAlpha = (isFadeIn ? 1f : 0f);
		float time = 0f;
		while (true)
		{
			// time doubles as the lerp fraction, and the last pass uses time of at least 1, so the
			// final alpha is exactly endAlpha.
			float alpha = Mathf.Lerp(startAlpha, endAlpha, time);
			CVROverlay overlay = OpenVR.Overlay;
			if (overlay != null)
			{
				if (progressBarOverlayHandle != 0)
				{
					overlay.SetOverlayAlpha(progressBarOverlayHandle, alpha);
				}
				if (loadingScreenOverlayHandle_kid != 0)
				{
					overlay.SetOverlayAlpha(loadingScreenOverlayHandle_kid, alpha);
				}
				if (loadingScreenOverlayHandle_TV != 0)
				{
					overlay.SetOverlayAlpha(loadingScreenOverlayHandle_TV, alpha);
				}
				if (loadingScreenOverlayHandle != 0)
				{
					overlay.SetOverlayAlpha(loadingScreenOverlayHandle, alpha);
				}
				if (time >= 1f)
				{
					break;
				}
				// time advances only while the overlay system exists; the clock handle is not
				// faded here.
				time += Mathf.Clamp01(fadeRate * Time.deltaTime);
			}
			yield return null;
		}
	}

	/// <summary>
	/// Each call, fade-in or fade-out, sets the sprite and restarts the chime on the canvas's audio
	/// source before fading clockImage's alpha.
	/// </summary>
	private IEnumerator FadeClock(bool isFadeIn, float fadeTime, int hourToShow)
	{
		clockImage = canvasInfo.clockImage;

		clockImage.sprite = clockFacesSprites[hourToShow];

		AudioSource clockAudio = canvasInfo.clockAudio;

		clockAudio.clip = clockChimeClips[hourToShow];
		clockAudio.Play();

		if (clockImage != null)
		{
			float fadeRate = ((fadeTime > 0f) ? (1f / fadeTime) : 1f);
			float startAlpha = (isFadeIn ? 0f : 1f);
			float endAlpha = (isFadeIn ? 1f : 0f);
			float time = 0f;
			while (true)
			{
				// Same timing rule as FadeLoadScreen: fadeTime 1 takes about one second.
				float alpha = Mathf.Lerp(startAlpha, endAlpha, time);
				Image overlay = clockImage;
				if (overlay != null)
				{


					Color colorClock = clockImage.color;
					colorClock.a = alpha;
					clockImage.color = colorClock;


					if (time >= 1f)
					{
						break;
					}
					time += Mathf.Clamp01(fadeRate * Time.deltaTime);
				}
				yield return null;
			}
		}
		// Only the fade-out continues the chain, handing over to CoFadeImageOff, which restores
		// control and flags loading complete.
		if (!isFadeIn)
		{
			StartCoroutine(CoFadeImageOff());
		}
	}
	/// <summary>
	/// Timeline: at 1.5 s the chime plays and the clock starts fading in over about 1 s; at 3.5 s
	/// the fade-out starts, so the cover starts lifting at roughly 4.5 s.
	/// </summary>
	private IEnumerator ShowClockSequence(int hourToShow)
	{
		if (hourToShow <= -1)
		{
			yield break;
		}
		
		yield return new WaitForSeconds(1.5f);
		myAudioSource.Stop();
		// A missing mixer or no group matching "Game SFX/Music" throws here.
		AudioMixer mixer = Resources.Load("DS_AudioMixer") as AudioMixer;
		myAudioSource.outputAudioMixerGroup = mixer.FindMatchingGroups("Game SFX/Music")[0];

		myAudioSource.clip = clockChimeClips[hourToShow];
		myAudioSource.Play();
	

		StartCoroutine(FadeClock(true, 1f, hourToShow));
		yield return new WaitForSeconds(2f);
		StartCoroutine(FadeClock(false, 1f, hourToShow));

	}


	/// <summary>
	/// Full transition in one coroutine: it opens LoadScreen, waits half a second, loads levelName
	/// into async (read by progress and OnGUI), then collects garbage, warms shaders and destroys
	/// this loader.
	/// </summary>
	private IEnumerator CoLoadScene(string levelName, AsyncCallback callback, int hourToShow, LoadSceneMode mode)
	{
		// This local copy is separate from the curVolume field, which FadeVolume sets itself.
		float curVolume = DuckSeasonManager.instance.masterVolume;
		StartCoroutine(FadeVolume(fadeOutTime, 0f));
		if (loadAsync)
		{
			SceneManager.LoadScene("LoadScreen", LoadSceneMode.Single);
			print("LOADING!....");
			yield return new WaitForSeconds(0.5f);
			Application.backgroundLoadingPriority = ThreadPriority.High;
			async = SceneManager.LoadSceneAsync(levelName, mode);
			print("now loading" + levelName);
			if (async == null)
			{
			}
			while (!async.isDone)
			{
				yield return null;
			}
		}
		else
		{
			SceneManager.LoadScene(levelName, mode);
		}

		// The yields let frames pass so the new scene is running before GC.Collect and
		// WarmupAllShaders.
		yield return null;
		System.GC.Collect();
		yield return null;
		Shader.WarmupAllShaders();
		print("shaders warmed up");

		// Any fade or slider coroutine still running is ended before the persistent loader is
		// destroyed.
		StopAllCoroutines();
		print("destroy levelloader");
		Destroy(gameObject);
	}

	/// <summary>
	/// Reuses the overlay named SteamVR_Overlay.key plus overlayName or creates it, and returns 0
	/// when the overlay system is absent. On success the overlay is shown at the alpha field, sized
	/// to widthInMeters and posed from transform.
	/// </summary>
	private ulong GetOverlayHandle(string overlayName, Transform transform, float widthInMeters = 1f)
	{
		ulong handle = 0uL;
		CVROverlay overlay = OpenVR.Overlay;
		if (overlay == null)
		{
			return handle;
		}
		EVROverlayError error = overlay.FindOverlay(SteamVR_Overlay.key + "." + overlayName, ref handle);
		if (error != 0)
		{
			error = overlay.CreateOverlay(SteamVR_Overlay.key + "." + overlayName, overlayName, ref handle);
		}
		if (error == EVROverlayError.None)
		{
			overlay.ShowOverlay(handle);
			overlay.SetOverlayAlpha(handle, alpha);
			overlay.SetOverlayWidthInMeters(handle, widthInMeters);
			// OpenGL textures are stored bottom-up, so v runs from 1 to 0 to flip the image.
			if (SteamVR.instance.textureType == ETextureType.OpenGL)
			{
				VRTextureBounds_t textureBounds = default(VRTextureBounds_t);
				textureBounds.uMin = 0f;
				textureBounds.vMin = 1f;
				textureBounds.uMax = 1f;
				textureBounds.vMax = 0f;
				overlay.SetOverlayTextureBounds(handle, ref textureBounds);
			}
			// Only with loadingScreenDistance 0 is the top camera's origin used. The position
			// relative to it is divided by the origin's scale per axis: with scale 2, an offset of
			// 4 becomes 2.
			SteamVR_Camera origin = ((loadingScreenDistance == 0f) ? SteamVR_Render.Top() : null);
			if (origin != null && origin.origin != null)
			{
				SteamVR_Utils.RigidTransform xf = new SteamVR_Utils.RigidTransform(origin.origin, transform);
				xf.pos.x /= origin.origin.localScale.x;
				xf.pos.y /= origin.origin.localScale.y;
				xf.pos.z /= origin.origin.localScale.z;
				HmdMatrix34_t vrMat = xf.ToHmdMatrix34();
				overlay.SetOverlayTransformAbsolute(handle, SteamVR_Render.instance.trackingSpace, ref vrMat);
			}
			else
			{
				HmdMatrix34_t vrMat2 = new SteamVR_Utils.RigidTransform(transform).ToHmdMatrix34();
				overlay.SetOverlayTransformAbsolute(handle, SteamVR_Render.instance.trackingSpace, ref vrMat2);
			}
		}
		return handle;
	}
}
