/*
 * Runs a pause menu in the game world that is driven by the mouse. While the game is paused, each
 * frame a ray from the main camera through the cursor picks the AppMenuInteractive under it on the
 * UI layer. The focus and trigger helpers then pass hover changes and Fire press and release to
 * that element. ToggleGameWorld opens the menu and pauses play, or closes it and resumes play.
 * Show activates or deactivates the object, places it in front of the camera and plays the fade
 * clips. Awake caches components and deactivates the object, so nothing shows until Show(true)
 * runs.
 */
using UnityEngine;

public class AppMenuPC : Actor
{
	public static AppMenu instance;

	public Transform hmdTrackedObject;
	public AnimationClip fadeInAnimation;
	public AnimationClip fadeOutAnimation;
	public AudioClip highlightAudioClip;
	public AudioClip fadeInAudio;
	public AudioClip fadeOutAudio;
	public bool isTriggerDown;

	/// <summary>
	/// The first Rewired player. Awake reads this id once, so changing it later has no effect.
	/// </summary>
	private int playerID = 0;
	private Rewired.Player player;
	/// <summary>
	/// The element hovered last frame. Update compares it with the new hit to decide when to blur
	/// it, and clears it when the ray misses.
	/// </summary>
	public AppMenuInteractive target;
	public AppMenuInteractive prevInteractive;

	Animation myAnimation;
	AudioSource myAudioSource;

	CatClock myCatClock;

	UIHand[] uiHands;

	AppMenuInteractive lastInteractiveFocus;
	AppMenuInteractive lastInteractiveTrigger;

	/// <summary>
	/// Flipped by ToggleGameWorld, which acts only when this flag agrees with Duck.paused, so the
	/// two must stay in step.
	/// </summary>
	public bool isShowing;

	bool isTriggerLocked = false;
	public GameWorldGunManager gunManager;
	public MasterGameModeControl masterGameModeControl;
	public Duck duckLogic;

	[Header("Debug (editor only)")]
	public GameObject debugButton;
	public GameObject debugScenes;
	public GameObject gameOptions;

	public GameObject cameraObject;

	/// <summary>
	/// Shows the debug button and game options and hides the debug scene list. Show calls this on
	/// every open and close while developer tools are enabled.
	/// </summary>
	void DebugSetup()
	{
		debugButton.SetActive(true);
		debugScenes.SetActive(false);
		gameOptions.SetActive(true);
	}

	/// <summary>
	/// Swaps the game options panel for the debug scene list only when developer tools are enabled
	/// or all endings are complete; otherwise it does nothing. HideDebug reverses the swap under
	/// the same condition.
	/// </summary>
	public void ShowDebug()
	{
		if (DuckSeasonManager.instance.IsDeveloperToolsEnabled() ||
			DuckSeasonManager.instance.isAllEndingsComplete)
		{
			debugScenes.SetActive(true);
			gameOptions.SetActive(false);
		}
	}

	public void HideDebug()
	{
		if (DuckSeasonManager.instance.IsDeveloperToolsEnabled() ||
			DuckSeasonManager.instance.isAllEndingsComplete)
		{
			debugScenes.SetActive(false);
			gameOptions.SetActive(true);
		}
	}

	/// <summary>
	/// The object deactivates itself right after caching its components, so Update does not run
	/// until Show(true) reactivates it.
	/// </summary>
	override protected void Awake()
    {
		player = Rewired.ReInput.players.GetPlayer(playerID);

		myAnimation = GetComponent<Animation>();
		myAudioSource = GetComponent<AudioSource>();
		gameObject.SetActive(false);
	}

    void Update()
    {
        // Hover and clicks are processed only while the game is paused.
        if (Duck.paused)
        {

            RaycastHit hit;
            Ray screenRay = Camera.main.ScreenPointToRay(Input.mousePosition);

            // The ray reaches 10 units and hits only colliders on the "UI" layer.
            bool isHit = Physics.Raycast(screenRay, out hit, 10, LayerMask.GetMask("UI"));
            bool hitFocus = false;

            AppMenuInteractive interactive = null;

            if (isHit)
            {
                // A hit collider with no AppMenuInteractive gives null, which still becomes the
                // target: the old target is blurred and nothing is focused.
                interactive = hit.collider.gameObject.GetComponent<AppMenuInteractive>();
                hitFocus = interactive != null;
                if (target != interactive)
                {
                    TriggerOnFocus(target, false);
                }
                target = interactive;
                // TriggerOnFocus returns early when the element is already focused, so the
                // highlight sound and OnFocus fire only on the frame focus arrives.
                TriggerOnFocus(interactive, true);
            }
            else
            {
                TriggerOnFocus(target, false);
                interactive = null;
                target = null;
            }

            bool hasTarget = target != null;
            bool isMatch = target == interactive;

            // Press and release go to whatever is under the cursor on that frame. A release after
            // moving off an element is sent to the newly hovered element, or to nothing.
            if (player.GetButtonDown("Fire"))
            {
                TriggerOnTrigger(interactive, true);
                if (interactive != null)
                {
                    print(interactive.name + "on click");
                }
            }
            if (player.GetButtonUp("Fire"))
            {
                TriggerOnTrigger(interactive, false);
            }
        }
    }

    /// <summary>
    /// Does nothing during the nuke ending. Opening needs the menu hidden and the game unpaused;
    /// closing needs the menu shown and the game paused. Any other mix is ignored. Classic mode
    /// pauses only duckLogic, while other game types also pause masterGameModeControl; resuming
    /// mirrors this.
    /// </summary>
    public void ToggleGameWorld()
    {
        if (!duckLogic.nukeEnding)
        {
            if (!isShowing && !Duck.paused)
            {
                isShowing = !isShowing;
                Show(isShowing);
                if (DuckSeasonManager.instance.gameType == GameType.CLASSIC)
                {
                    duckLogic.Pause();
                }
                else
                {
                    duckLogic.Pause();
                    masterGameModeControl.Pause();
                }
            }
            else if(isShowing && Duck.paused)
            {
                isShowing = !isShowing;
                Show(isShowing);
                if(DuckSeasonManager.instance.gameType == GameType.CLASSIC)
                {
                    duckLogic.UnPause();
                }
                else
                {
                    duckLogic.UnPause();
                    masterGameModeControl.UnPause();
                }
            }
        }
    }

	 /// <summary>
	 /// Sets the active state first, then runs the rest even when hiding. The cat clock is looked
	 /// up until one is found and then cached; its eyes aim only while the menu is shown.
	 /// </summary>
	 virtual public void Show(bool state)
    {
         if (state)
         {
             gameObject.SetActive(true);
         }
         else
         {
             gameObject.SetActive(false);
         }

         if (DuckSeasonManager.instance.IsDeveloperToolsEnabled())
         {
             DebugSetup();
         }

		if (myCatClock == null)
		{
			myCatClock = FindObjectOfType<CatClock>();
		}
		if (myCatClock != null)
		{
			myCatClock.eyesAim = state;
		}

		if (state)
		{

			// Puts the menu 1.5 units ahead along the camera's forward direction and copies the
			// camera's pitch and yaw with zero roll, so the menu faces the viewer upright.
			transform.position = cameraObject.transform.position + cameraObject.transform.forward * 1.5f;
			transform.rotation = Quaternion.Euler(cameraObject.transform.rotation.eulerAngles.x, cameraObject.transform.rotation.eulerAngles.y, 0);

			// Stopping first makes the newly assigned clip start from its beginning, even if a
			// fade is still running.
			myAnimation.Stop();
			myAnimation.clip = fadeInAnimation;
			myAnimation.Play();

			myAudioSource.Stop();
			myAudioSource.clip = fadeInAudio;
			myAudioSource.Play();
		}
		else
		{
			myAnimation.Stop();
			myAnimation.clip = fadeOutAnimation;
			myAnimation.Play();

			myAudioSource.Stop();
			myAudioSource.clip = fadeOutAudio;
			myAudioSource.Play();
		}
	}

	/// <summary>
	/// Ignores null and an unchanged state. It sets isFocused before calling OnFocus or OnBlur, and
	/// plays the highlight sound only when focus is gained.
	/// </summary>
	void TriggerOnFocus(AppMenuInteractive interactive, bool state)
	{
		if (interactive == null || interactive.isFocused == state) { return; }
		interactive.isFocused = state;
		if (state)
		{
			myAudioSource.PlayOneShot(highlightAudioClip);
			interactive.OnFocus();
		}
		else
		{
			interactive.OnBlur();
		}
	}

	/// <summary>
	/// Unlike focus, there is no same-state check: each call sets isTriggerPressed and fires the
	/// matching callback.
	/// </summary>
	void TriggerOnTrigger(AppMenuInteractive interactive, bool state)
	{
		if (interactive == null) { return; }
		interactive.isTriggerPressed = state;

		if (state)
		{
			interactive.OnTriggerPress();
		}
		else
		{
			interactive.OnTriggerDepress();
		}
	}

    public override void OnInFrame()
    {
    }

	/// <summary>
	/// Closes the menu by clearing isShowing and hiding it, without resuming the game.
	/// </summary>
	override public void OnOutFrame()
	{
        isShowing = false;
        Show(false);
	}

    /// <summary>
    /// Turns the menu object off and logs a message.
    /// </summary>
    public void AnimFadeOutComplete()
    {
        gameObject.SetActive(false);
        print("turning off quikmenu ui gameworld");
    }

    public void AnimFadeInComplete()
    {
    }
}
