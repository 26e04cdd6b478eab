/*
 * Runs the shotgun tutorial only in story mode at noon. There, Start shows the board and gets the
 * Rewired player; in every other case it hides the board and disables itself, so Update never
 * runs. Update marks the fire and reload steps done from button presses. Once both are done, it
 * raises the sign, plays the completion clip and hands control to the Duck logic.
 * ToggleOffTutorial later removes the board with a pooled effect.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class ShotgunTutorial : MonoBehaviour
{
    public Pump pump;
    public LoadShotgun loadShotgun;
    public ControllerAssign contAssign;
    public Duck duckLogic;

    public GameObject tutorialBoard;
    public GameObject tutorialBoardParent;

    public GameObject forwardController;
    public GameObject rearController;

    public GameObject forwardGuideLine;
    public GameObject rearGuideLine;

    public Animator leftHandAnim;
    public Animator rightHandAnim;

    public GameObject leftHandGunHand;
    public GameObject rightHandGunHand;

    public Animator attachSignAnim;

    public AudioSource audio;
    public AudioClip completedClip;
    public AudioClip[] tutAudioClips = new AudioClip[5];
    public AudioClip fullyCompletedClip;

    public AudioSource tutAudio;

    public int minTut;
    public int currTut;

    public float alphaFloaterCont;

    public Material xrayMat;
    public Material handMat;
    public Material xrayArrowsMat;

    public Shader xRayShader;
    public Shader vrStandardShader;

    public SkinnedMeshRenderer handRend;
    public SkinnedMeshRenderer leftHandRend;
    public SkinnedMeshRenderer rightHandRend;

    public bool alignControllers;
    public bool shotGun;
    public bool rackComplete;
    public bool rackBack;
    public bool rackForw;
    public bool forceGrabShell;
    public bool insertShell;
    public bool passedTutorial;

    public Slider alignSlider;
    public Slider shootSlider;
    public Slider rackForwSlider;
    public Slider gripSlider;
    public Slider insertShellSlider;
    public Slider forceGrabSlider;

    public LineRenderer lineRend;

    public UITooltipGameWorld forceGrabToolTip;
    public UITooltipGameWorld insertShellToolTip;

    private int playerID = 0;
    private Player player;

    // Use this for initialization
    void Start()
    {
        // Looked up here because StartAfterTutorial is called on it once the tutorial is passed.
        duckLogic = FindObjectOfType<Duck>();

        if (DuckSeasonManager.instance.gameMode == GameMode.STORY)
        {
            if (DuckSeasonManager.instance.gameHour == GameHour.NOON)
            {
                tutorialBoard.SetActive(true);
                print("Tutorial board active Duck Season manager game hour is " + DuckSeasonManager.instance.gameHour
                    + "(" + (int)DuckSeasonManager.instance.gameHour + ")");
                // player is assigned only on this path, and every other path disables the
                // component, so Update never reads a null player.
                player = ReInput.players.GetPlayer(playerID);
            }
            else
            {
                tutorialBoardParent.SetActive(false);
                this.enabled = false;
            }
        }
        else
        {
            tutorialBoardParent.SetActive(false);
            this.enabled = false;
        }
    }

    public void ToggleOffTutorial()
    {
        tutorialBoardParent.SetActive(false);
        // Takes a pooled "Cattail_poof" effect and plays it where the board stood.
        Effect isPoof = ObjectPool.instance.GetObjectForType("Cattail_poof");
        isPoof.transform.position = tutorialBoard.transform.position;
        isPoof.StartEffect();
        this.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Button presses are ignored while paused, but the completion check below still runs.
        if (!Duck.paused)
        {
            if (player.GetButtonDown("Fire"))
            {
                shootSlider.value = 1;
                // Clears the clip at index 1 of tutAudioClips once the shoot step is done.
                tutAudioClips[1] = null;
                shotGun = true;
            }

            if (player.GetButtonDown("Reload"))
            {
                insertShellSlider.value = 1;
                insertShell = true;
            }
        }

        // passedTutorial makes this block run once, even though both step flags stay true
        // afterwards.
        if (!passedTutorial && shotGun && insertShell)
        {
            passedTutorial = true;
            attachSignAnim.SetBool("Up", true);
            audio.PlayOneShot(fullyCompletedClip, 1);
            duckLogic.StartAfterTutorial();
            print("tutorial has been completed!");
        }
    }

    /// <summary>
    /// Maps value linearly from the range from1..from2 onto to1..to2, e.g. remap(5, 0, 10, 0, 1) =
    /// 0.5. Inputs outside the source range land outside the target range, and from1 == from2
    /// divides by zero.
    /// </summary>
    public static float remap(float value, float from1, float from2, float to1, float to2)
    {
        return (value - from1) / (from2 - from1) * (to2 - to1) + to1;
    }
}
