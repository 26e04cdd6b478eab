/*
 * Runs a head-anchored VR menu: Show places it half a unit in front of the headset and plays fade
 * clips, and each frame Update casts a ray from the headset toward every UIHand to find the menu
 * element that hand points at. A hand owns at most one AppMenuInteractive at a time through the
 * element's cursor and isTargeted fields. Focus and trigger changes reach the element only on
 * edges, through TriggerOnFocus and TriggerOnTrigger. Developer panels are switched as exclusive
 * groups, gated by DuckSeasonManager flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class AppMenu : Actor
{
	public static AppMenu instance;

	private Transform hmdTrackedObject;
	public AnimationClip fadeInAnimation;
	public AnimationClip fadeOutAnimation;
    public AudioClip highlightAudioClip;
    public AudioClip fadeInAudio;
    public AudioClip fadeOutAudio;

    public bool isTriggerDown = false;

	public AppMenuToggleDifficulty difficultyToggle;
	public AppMenuToggleHand handToggle;

	private Animation myAnimation;
	private AudioSource myAudioSource;
	private CatClock myCatClock;

	private UIHand[] uiHands;
	private AppMenuInteractive lastInteractiveFocus;
    private AppMenuInteractive lastInteractiveTrigger;

	public bool isShowing = false;
    private bool isTriggerLocked = false;

    [Header("Debug (editor only)")]
    public GameObject debugButton;
    public GameObject savefileButton;

    public GameObject debugScenes;
    public GameObject gameOptions;

    public GameObject saveFile;

    /// <summary>
    /// savefileButton appears only with developer tools; the debug button and options panel appear
    /// with developer tools or once all endings are complete. Everything is skipped when
    /// debugButton is unassigned.
    /// </summary>
    private void DebugSetup()
    {
        if (debugButton == null) return;


        if (DuckSeasonManager.instance.IsDeveloperToolsEnabled())
        {
            savefileButton.SetActive(true);
        }

        if (DuckSeasonManager.instance.IsDeveloperToolsEnabled() || DuckSeasonManager.instance.isAllEndingsComplete)
        {
            saveFile.SetActive(false);
            debugButton.SetActive(true);
            debugScenes.SetActive(false);
            gameOptions.SetActive(true);
        }

    }

    /// <summary>
    /// saveFile, debugScenes and gameOptions behave as one slot: each show or hide call turns
    /// exactly one of them on. This debug pair also works after all endings are complete, while the
    /// save-file pair below requires developer tools.
    /// </summary>
    public void ShowDebug()
    {
        if (!DuckSeasonManager.instance.IsDeveloperToolsEnabled() && !DuckSeasonManager.instance.isAllEndingsComplete)
            return;

        if (debugButton == null) return;
        debugScenes.SetActive(true);
        gameOptions.SetActive(false);
        saveFile.SetActive(false);
    }

    public void HideDebug()
    {
        if (!DuckSeasonManager.instance.IsDeveloperToolsEnabled() && !DuckSeasonManager.instance.isAllEndingsComplete)
            return;

        if (debugButton == null) return;
        saveFile.SetActive(false);
        debugScenes.SetActive(false);
        gameOptions.SetActive(true);
    }

    public void ShowSaveFile()
    {
        if (!DuckSeasonManager.instance.IsDeveloperToolsEnabled())
            return;

        if (debugButton == null) return;
        saveFile.SetActive(true);
        debugScenes.SetActive(false);
        gameOptions.SetActive(false);
    }

    public void HideSaveFile()
    {
        if (!DuckSeasonManager.instance.IsDeveloperToolsEnabled())
            return;

        if (debugButton == null) return;
        saveFile.SetActive(false);
        debugScenes.SetActive(false);
        gameOptions.SetActive(true);
    }


    protected override void Awake()
	{
		base.Awake();
		// The first instance becomes the singleton; any later copy destroys its GameObject.
		if (instance == null)
			instance = this;
		else
			Destroy(this.gameObject);
		myAnimation = GetComponent<Animation>();
		myAudioSource = GetComponent<AudioSource>();
		// Starting inactive keeps Update from running before Show(true) has found
		// hmdTrackedObject, which the raycasts read.
		gameObject.SetActive(false);
	}
	
	void Update()
	{
		// Searched again every frame while fewer than two hands exist, so hands that appear after
		// the menu opens are still picked up.
		if (uiHands == null || uiHands.Length < 2)
			uiHands = GameObject.FindObjectsOfType<UIHand>();
		
		for (int i = 0, imax = uiHands.Length; i < imax; i++)
		{
			UIHand hand = uiHands[i];
			Vector3 dir = (hand.transform.position - hmdTrackedObject.position).normalized;
	
			RaycastHit hitInfo;
			// The ray runs from the headset toward the hand for at most one unit on the UI layer,
			// so the hand points at whatever lies between it and the eyes.
			bool isHit = Physics.Raycast(hmdTrackedObject.position, dir, out hitInfo, 1f, LayerMask.GetMask("UI"));
			bool isInteract = false;
            AppMenuInteractive interactive = null;
			if (isHit)
			{
				interactive = hitInfo.collider.gameObject.GetComponent<AppMenuInteractive>();
				isInteract = interactive != null;
			}
			
			// An element already owned by a different hand is left alone, and this hand does
			// nothing for the frame.
			bool isOtherHand = isInteract && interactive.isTargeted && interactive.cursor != hand;
			if (isOtherHand)
				continue;
			
			bool isTargeting = hand.target != null;
			bool isEquals = hand.target == interactive;
			
			// Trigger changes are forwarded only for the element this hand already owns.
			if (isTargeting && isEquals && !hand.isTriggerPressed)
                TriggerOnTrigger(interactive, false);

            if (isTargeting && isEquals && hand.isTriggerPressed)
                TriggerOnTrigger(interactive, true);

            // Moving off while the trigger is held keeps the target, so a press stays on the
            // element it began on. Releasing away blurs it and clears its pressed flag without
            // calling OnTriggerDepress, then frees it below.
            if (isTargeting && !hand.isTriggerPressed && !isEquals)
			{
				TriggerOnFocus(hand.target, false);
				hand.target.isTriggerPressed = false;
			}
			
			if (isTargeting && isEquals)
				TriggerOnFocus(hand.target, true);
			
			// Remove hand if only hand
			if (isTargeting && !hand.isTriggerPressed && !isEquals)
			{
				hand.target.cursor = null;
				hand.target.isTargeted = false;
				hand.target = null;
				isTargeting = false;
				isEquals = false;
			}
			
			// Claiming happens last, so a newly claimed element gets focus and trigger events from
			// the next frame on.
			if (!isTargeting && isInteract && interactive)
			{
				interactive.isTargeted = true;
				hand.target = interactive;
				interactive.cursor = hand;
				isTargeting = true;
				isEquals = true;
			}
		}
	}
	
	public void Toggle()
	{
		isShowing = !isShowing;
		Show(isShowing);
	}
	
	public virtual void Show(bool state)
	{
		if (DuckSeasonManager.instance.IsDeveloperToolsEnabled() || DuckSeasonManager.instance.isAllEndingsComplete)
		{
            DebugSetup();
		}

		if (hmdTrackedObject == null)
		{
			SteamVR_Camera cam = FindObjectOfType<SteamVR_Camera>();
			hmdTrackedObject = cam.gameObject.transform;
		}

		if (myCatClock == null)
			myCatClock = FindObjectOfType<CatClock>();

		if (myCatClock != null)
			myCatClock.eyesAim = state;

		if (state)
		{
			if (difficultyToggle != null)
				difficultyToggle.OnMenuOpen();
			
			if (handToggle != null)
				handToggle.OnMenuOpen();

			gameObject.SetActive(true);
			// Example: a headset at (0,1.6,0) facing +Z puts the menu at (0,1.6,0.5); roll is
			// dropped so the panel stays level while following pitch and yaw.
			transform.position = hmdTrackedObject.position + hmdTrackedObject.forward * 0.5f;
			transform.rotation = Quaternion.Euler(hmdTrackedObject.rotation.eulerAngles.x, hmdTrackedObject.rotation.eulerAngles.y, 0);
			
			myAnimation.Stop();
			myAnimation.clip = fadeInAnimation;
			myAnimation.Play();
			myAudioSource.Stop();
			myAudioSource.clip = fadeInAudio;
			myAudioSource.Play();
		}
		else
		{
			// Hiding leaves the object active so the fade-out can play; only AnimFadeOutComplete
			// deactivates it.
			myAnimation.Stop();
			myAnimation.clip = fadeOutAnimation;
			myAnimation.Play();
			myAudioSource.Stop();
			myAudioSource.clip = fadeOutAudio;
			myAudioSource.Play();
		}
	}
	
	private void TriggerOnFocus(AppMenuInteractive interactive, bool state)
	{
		// Update calls this every frame, so the equality check makes the highlight sound and
		// OnFocus fire once per change, not once per frame.
		if (interactive == null || interactive.isFocused == state)
			return;
		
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

    private void TriggerOnTrigger(AppMenuInteractive interactive, bool state)
    {
        // Same edge check as focus: OnTriggerPress and OnTriggerDepress fire only when the pressed
        // flag actually changes, and never while isTriggerLocked is set.
        if (isTriggerLocked || interactive == null || interactive.isTriggerPressed == state)
            return;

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
	/// Forced hide that also resets isShowing, so the next Toggle opens the menu.
	/// </summary>
	public override void OnOutFrame()
	{
        isShowing = false;
        Show(false);
	}
	
	public void AnimFadeOutComplete()
	{
		gameObject.SetActive(false);
	}
	
	public void AnimFadeInComplete()
	{
	}
}
