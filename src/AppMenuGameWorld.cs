/*
 * Runs a gaze-through hand-pointer menu in front of the headset during gameplay and ties it to the
 * gun and pause systems. Toggle and ToggleGameWorld flip isShowing, call Show, and switch the
 * hands between UI pointers and the shotgun through gunManager. ToggleGameWorld also pauses or
 * resumes duckLogic and, outside CLASSIC mode, masterGameModeControl. Update gives each UIHand at
 * most one AppMenuInteractive and passes focus and trigger changes only on edges.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AppMenuGameWorld : Actor
{
	public static AppMenu instance;

	public Transform hmdTrackedObject;
	public AnimationClip fadeInAnimation;
	public AnimationClip fadeOutAnimation;
    public AudioClip highlightAudioClip;
    public AudioClip fadeInAudio;
    public AudioClip fadeOutAudio;

    public bool isTriggerDown = false;

	private Animation myAnimation;
	private AudioSource myAudioSource;
	private CatClock myCatClock;

	private UIHand[] uiHands;
	private AppMenuInteractive lastInteractiveFocus;
    private AppMenuInteractive lastInteractiveTrigger;

	public bool isShowing = false;
    private bool isTriggerLocked = false;
	
	
	public GameWorldGunManager gunManager;
	public MasterGameModeControl masterGameModeControl;
	public Duck duckLogic;
	
    [Header("Debug (editor only)")]
    public GameObject debugButton;
    public GameObject debugScenes;
    public GameObject gameOptions;

    private void DebugSetup()
    {
        debugButton.SetActive(true);
        debugScenes.SetActive(false);
        gameOptions.SetActive(true);
    }

    public void ShowDebug()
    {
        if(DuckSeasonManager.instance.IsDeveloperToolsEnabled() || DuckSeasonManager.instance.isAllEndingsComplete)
        {
            debugScenes.SetActive(true);
            gameOptions.SetActive(false);
        }
    }
   public void HideDebug()
    {
        if (DuckSeasonManager.instance.IsDeveloperToolsEnabled() || DuckSeasonManager.instance.isAllEndingsComplete)
        {
            debugScenes.SetActive(false);
            gameOptions.SetActive(true);
        }
    }

    protected override void Awake()
	{
		myAnimation = GetComponent<Animation>();
		myAudioSource = GetComponent<AudioSource>();
		// Starting inactive keeps Update from running before Show(true) has filled
		// hmdTrackedObject, unless it was assigned in the inspector.
		gameObject.SetActive(false);
	}
	
	void Update()
	{
		// Searched only while null, so the hands found on the first Update are the ones used from
		// then on.
		if (uiHands == null)
			uiHands = GameObject.FindObjectsOfType<UIHand>();
		
		for (int i = 0, imax = uiHands.Length; i < imax; i++)
		{
			UIHand hand = uiHands[i];
			Vector3 dir = (hand.transform.position - hmdTrackedObject.position).normalized;
	
			RaycastHit hitInfo;
			bool isHit = Physics.Raycast(hmdTrackedObject.position, dir, out hitInfo, 1f, LayerMask.GetMask("UI"));
			bool isInteract = false;
			AppMenuInteractive interactive = null;
			if (isHit)
			{
				interactive = hitInfo.collider.gameObject.GetComponent<AppMenuInteractive>();
				isInteract = interactive != null;
			}
			
			// An element owned by a different hand is skipped for this hand.
			bool isOtherHand = isInteract && interactive.isTargeted && interactive.cursor != hand;
			if (isOtherHand)
				continue;
			
			bool isTargeting = hand.target != null;
			bool isEquals = hand.target == interactive;
			
			if (isTargeting && isEquals && !hand.isTriggerPressed)
				TriggerOnTrigger(interactive, false);
			
			if (isTargeting && isEquals && hand.isTriggerPressed)
				TriggerOnTrigger(interactive, true);
			
			// A held trigger keeps the target while the hand moves away; releasing away blurs the
			// element and clears its pressed flag without calling OnTriggerDepress.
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
			
			// Claiming runs last, so focus and trigger events for a new target start on the
			// following frame.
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
		// Cancels a pending CoRefreshShotgun, so its delayed switch back to UI hands cannot land
		// after the shotgun has been restored.
		StopAllCoroutines();
		
		if (isShowing)
		{
			gunManager.SwitchToUIHands();
		}
		else
		{
			gunManager.SwitchToShotgun();
		}
	}
	

	
	public void RefreshShotgun()
	{
		StartCoroutine(CoRefreshShotgun());
	}
	
	/// <summary>
	/// Cycles the hands through the shotgun for a single frame, then returns to UI hands.
	/// </summary>
	IEnumerator CoRefreshShotgun()
	{
		gunManager.SwitchToShotgun();
		yield return null;
		gunManager.SwitchToUIHands();
	}
	
	public void ToggleGameWorld()
	{
		// Ignored during the nuke ending. Opening needs the menu hidden and the game unpaused, and
		// closing needs it shown and paused, so mismatched flags make the call do nothing.
		if (!duckLogic.nukeEnding)
		{
			if (!isShowing && !Duck.paused)
			{
				isShowing = !isShowing;
				Show(isShowing);
				gunManager.SwitchToUIHands();
                // Both branches pause duckLogic; only non-CLASSIC modes also pause
                // masterGameModeControl.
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
			else if (isShowing && Duck.paused)
			{

				isShowing = !isShowing;

				Show(isShowing);
				gunManager.SwitchToShotgun();
                if (DuckSeasonManager.instance.gameType == GameType.CLASSIC)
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

	public virtual void Show(bool state)
	{
		// Debug setup here runs with developer tools only, not after all endings are complete.
		if (DuckSeasonManager.instance.IsDeveloperToolsEnabled())
		{
            DebugSetup();
		}

        print(DuckSeasonManager.instance.isRightHanded + "right handed?");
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

			gameObject.SetActive(true);
			transform.position = hmdTrackedObject.position + hmdTrackedObject.forward * 0.5f;
			// The menu sits half a unit along the headset's forward vector; roll is zeroed so the
			// panel stays level.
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
			// The object stays active through the fade-out until AnimFadeOutComplete deactivates
			// it.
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
		// Returns on an unchanged state, so the highlight sound plays once per focus change even
		// though Update calls this every frame.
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
        // Edge-triggered: press and release hooks fire only when the pressed flag changes, and not
        // at all while isTriggerLocked is set.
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
	/// Hides the menu without touching gunManager or the pause state.
	/// </summary>
	public override void OnOutFrame()
	{
        isShowing = false;
        Show(false);
	}
	
	public void AnimFadeOutComplete()
	{
		gameObject.SetActive(false);
		print("turning off quikmenu ui gameworld");
	}
	
	public void AnimFadeInComplete()
	{
	}
	
	

}
