/*
 * Drives the first-person shotgun's presentation: camera crouch and stand moves, aim zoom, the
 * pause menu and the shell-by-shell reload. Most motion runs in a coroutine that turns elapsed
 * time into a 0–1 fraction with remap and feeds it to Lerp or Slerp. Each coroutine keeps that
 * fraction in a field and resets it to 0 when it finishes. Reloading is a chain: ReloadRoutine
 * starts CoFillAmmo, which waits 0.4 s, pulls the next shell from the lerpShells pool into the
 * hand and calls AddAmmo, then restarts itself until ammo reaches fullAmount. The animator's
 * "reloading" bool is the flag that ReloadRoutine, InteruptReload and CoWaitForInterupt read to
 * tell whether a reload is running.
 */
using Rewired;
using System.Collections;
using UnityEngine;

public class FPS_PlayerControl : MonoBehaviour
{

    //Variables/Refs
    //==================================================================================================================

    //States
    //---------------------------

    public enum LerpState
    {
        None = -1,
        hipLerp = 0,
        aimLerp = 1,
        grabLerp = 3,
        shellLerp = 4,
        insertLerp = 5,
        ammoLerp = 6,
        loadLerp = 7,
        pumpLerp = 8
    }

    public enum ReloadState
    {
        pumpState = 0,
        grabState = 1,
        insertState = 2
    }

    /// <summary>
    /// SmoothAimToHip, SmoothShellToHand and CoMoveShellIntoGun set this while they run.
    /// SmoothAimToHip and InteruptReload put it back to None.
    /// </summary>
    public LerpState lerpState = LerpState.None;
    public ReloadState reloadState;

    //Durations
    //------------------------

    float currentDuration = 0.15f;
    /// <summary>
    /// Seconds for a shell to fly into the hand. At 60 fps, 0.05 s covers about three frames, so
    /// the move reads as a quick snap.
    /// </summary>
    float shellDuration = 0.05f;
    /// <summary>
    /// Shared by both Crouch directions, so standing up takes exactly as long as crouching down.
    /// </summary>
    float crouchDuration = 0.3f;
    float aimDuration = 0.1f;
    float ammoDuration = 0.075f;

    //LERP PAUSE
    //-------------------------
    float pausedLerpPerc = 0;

    //CONTROL POSITIONS
    //--------------------------
    public bool isReadyToInsert = false;

    [Header("Script Refs")]

    [Space(5)]

    public ShotgunModule shotgunModule;

    FPS_PlayerInput playerInput;

    KinematicCharacterController.KinematicCharacterMotor charMotor;

    [Space(5)]

    public Transform forwHandControl;
    [HideInInspector]
    public Transform rearHandControl;
    [HideInInspector]
    public Transform aim;
    [HideInInspector]
    public Transform hip;
    [HideInInspector]
    public Transform grab;
    [HideInInspector]
    public Transform insert;
    [HideInInspector]
    public Transform load;
    [HideInInspector]
    public Transform pump;
    [HideInInspector]
    public Transform shellInHand;
    [HideInInspector]
    public Transform crouch;
    [HideInInspector]
    public Transform stand;

    [Space(20)]

    new Camera camera;
    float crouchLerp;
    float standLerp;
    Coroutine crouchRoutine;

    Coroutine hipRoutine;
    float hipLerpPerc = 0;

    Coroutine aimRoutine;
    /// <summary>
    /// Vertical field of view in degrees. CoZoom eases the camera toward 35 when aiming and back to
    /// 50 at the hip.
    /// </summary>
    int zoomInFOV = 35;
    int zoomOutFOV = 50;
    float aimLerpPerc = 0;

    Coroutine grabRoutine;
    float grabLerpPerc = 0;

    Coroutine shellRoutine;
    float shellLerpPerc = 0;

    Coroutine insertRoutine;
    float insertLerpPerc = 0;

    Coroutine ammoRoutine;
    float ammoLerpPerc = 0;

    Coroutine loadRoutine;
    float loadLerpPerc = 0;

    Coroutine pumpRoutine;
    float pumpLerpPerc = 0;

    [HideInInspector]
    public Animator shellUnderAnim;

    public Animator forwHandAnim;

    //SHELL REFERENCES
    //------------------------------------
    public GameObject[] lerpShells;
    /// <summary>
    /// Round-robin index of the next pooled shell to hand out. GrabALerpShell and
    /// ShellToGunAutoLoad both advance it and wrap it to 0, so they draw from one shared rotation.
    /// </summary>
    int currLerpShell = 0;
    GameObject currentShell;
    /// <summary>
    /// Set only once a shell has finished arriving in the hand. InteruptReload resets it together
    /// with currentShell.
    /// </summary>
    GameObject insertShell;

    // Pausing
    //----------------------------------
    public GameObject optionsCanvas;
    Duck duckLogic;
    MasterGameModeControl masterGameModeControl;

    //Cameras
    //-------------------------------
    public Camera interiorCam;

    public GameObject playerMover;
    public GameObject playerCam;

    // CROUCH
    //-------------------------------
    public bool isCrouching;

    //AIM
    //------------------------
    public bool isAiming;
    /// <summary>
    /// Target FOV of the most recent CoZoom call, in degrees.
    /// </summary>
    int currZoom;

    //ANIMATORS
    // -----------------------------
    public Animator IKAnim_GW;

    //COROUTINES
    // -------------------------------
    Coroutine reloadRoutine;

    // UI
    // -------------------------------
    public Animation optionsAnim;
    public AnimationClip openClip;
    public AnimationClip closeClip;

    public bool gameWorld = true;

    public AudioControl audioControl;

    //ShakeController
    //--------------------------------
    public bool isShaking = false;

    //DebugUI
    //--------------------------------
    Toggle_PC_DebugMenu debugMenuUI;

    //START
    //=================================================================================================================
    public void Start()
    {
        audioControl = GetComponent<AudioControl>();

        duckLogic = FindObjectOfType<Duck>();
        masterGameModeControl = FindObjectOfType<MasterGameModeControl>();
        shotgunModule = FindObjectOfType<ShotgunModule>();

        camera = GetComponentInChildren<Camera>();

        playerInput = FindObjectOfType<FPS_PlayerInput>();

        charMotor = GetComponentInChildren<KinematicCharacterController.KinematicCharacterMotor>();

        // Needs forwHandControl and pump already assigned. It reads pump's pose directly.
        SetupControlPositions();

        //Fetch all lerp shells
        if (lerpShells[0] == null)
        {
            // Fills the array in place rather than resizing it. The array must already have at
            // least as many slots as there are LerpShell objects in the scene.
            LerpShell[] foundLerpShells = FindObjectsOfType<LerpShell>();

            for (int i = 0; i < foundLerpShells.Length; i++)
            {
                lerpShells[i] = foundLerpShells[i].gameObject;
            }
        }

        // The options canvas is optional. Without it, no debug menu is set up and
        // ToggleOptionsMenu does nothing.
        if(optionsCanvas)
        {
            debugMenuUI = optionsCanvas.GetComponentInChildren<Toggle_PC_DebugMenu>();
            debugMenuUI.InitializeAndDisable();
        }
    }

    private void SetupControlPositions()
    {
        // Parenting to pump makes the forward hand follow every later pump movement. Copying
        // position and rotation snaps it onto the pump before that.
        forwHandControl.transform.parent = pump;

        forwHandControl.transform.position = pump.position;
        forwHandControl.transform.rotation = pump.rotation;
    }
    
    //TOGGLE PAUSE
    //==================================================================================================================
    public void ToggleOptionsMenu()
    {
        if (!optionsCanvas)
            return;

        // The static Duck.paused flag decides the direction, so one call either opens or closes
        // the menu.
        if (Duck.paused)
        {

            //Turn pausecanvas off
            optionsCanvas.SetActive(false);

            // Both branches unpause duckLogic. Only non-classic game types also have
            // masterGameModeControl to resume.
            if (DuckSeasonManager.instance.gameType == GameType.CLASSIC)
            {
                duckLogic.UnPause();
            }
            else
            {
                duckLogic.UnPause();
                masterGameModeControl.UnPause();

            }

            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;

            //Re-enable charMotor
            charMotor.enabled = true;

            // Leaving the menu always drops the aim. This restores hip shake, hip recoil and the
            // wide FOV whatever state the gun was in before pausing.
            ReturnGunToHip();

            //SaveData
            DuckSeasonManager.instance.Save();
        }
        else
        {
            // Disabling the motor stops the character from moving while the menu is open. The
            // unpause branch turns it back on.
            charMotor.enabled = false;

            if (debugMenuUI)
            {
                debugMenuUI.SetFirstSelected(false);
            }

            //Turn optionsPanels on
            optionsCanvas.SetActive(true);

            if (DuckSeasonManager.instance.gameType == GameType.CLASSIC)
            {
                duckLogic.Pause();
            }
            else
            {
                duckLogic.Pause();
                masterGameModeControl.Pause();

            }

            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;


        }
    }

    public void Crouch(bool state)
    {
        // Stopping the old routine and zeroing both fractions lets a new crouch or stand start
        // cleanly, even mid-move.
        if (crouchRoutine != null)
        {
            StopCoroutine(crouchRoutine);
        }
        crouchLerp = 0;
        standLerp = 0;

        if(state)
        {
            isCrouching = true;

            // Starting from the camera's current local position makes an interrupted stand turn
            // into a crouch from wherever the camera is, without a jump.
            crouchRoutine = StartCoroutine(SmoothCrouch(playerCam.transform.localPosition, crouchDuration));
        }
        else
        {
            isCrouching = false;

            crouchRoutine = StartCoroutine(SmoothStand(playerCam.transform.localPosition, crouchDuration));
        }
    }

    IEnumerator SmoothCrouch(Vector3 positionA, float duration)
    {
        float startTime = Time.time;
        float endTime = Time.time + duration;

        while (crouchLerp < 1)
        {
            // With crouchDuration 0.3, a frame 0.15 s after the start gives 0.5, so the camera
            // sits halfway. Once time passes endTime the value goes above 1 and the loop ends;
            // Lerp clamps the final step onto the target.
            crouchLerp = remap(Time.time, startTime, endTime, 0, 1);

            playerCam.transform.localPosition = Vector3.Lerp(positionA, crouch.localPosition, crouchLerp);
            yield return null;

        }

        // The lerp value is a field, not a local, so it must be reset to 0 here or the next crouch
        // would skip its loop. Crouch stops any running crouch or stand before starting a new one,
        // so only one coroutine moves the camera at a time.
        crouchLerp = 0;
    }

    IEnumerator SmoothStand(Vector3 positionA, float duration)
    {
        float startTime = Time.time;
        float endTime = Time.time + duration;

        while (standLerp < 1)
        {
            standLerp = remap(Time.time, startTime, endTime, 0, 1);

            playerCam.transform.localPosition = Vector3.Lerp(positionA, stand.localPosition, standLerp);
            yield return null;
        }

        standLerp = 0;
    }

    /// <summary>
    /// After an interrupted reload, this waits 0.5 s and plays the ready sound only if no new
    /// reload has set "reloading" again in that time.
    /// </summary>
    IEnumerator CoWaitForInterupt()
    {
        yield return new WaitForSeconds(.5f);
        if (!IKAnim_GW.GetBool("reloading"))
        {
            shotgunModule.ReadyToFireAudio();
        }

    }

    /// <summary>
    /// Plays the ready-to-fire sound 0.2 s after CoFillAmmo finds the magazine full.
    /// </summary>
    IEnumerator CoWaitForFullLoad()
    {
        yield return new WaitForSeconds(.2f);
        shotgunModule.ReadyToFireAudio();
    }

    public void InteruptReload()
    {
        //Stops the constant loading when left mouse doesn't act rapidly enough
        if (IKAnim_GW.GetBool("reloading") == true)
        {
            // Resets the animator speed that ReloadRoutine may have raised to 2.
            IKAnim_GW.speed = 1;
            IKAnim_GW.SetBool("reloading", false);
            forwHandAnim.SetBool("reloading", false);

            // Stops the pending CoFillAmmo pass. Because each pass stores its successor in
            // reloadRoutine, stopping the stored one ends the whole chain.
            if (reloadRoutine != null)
            {
                StopCoroutine(reloadRoutine);
            }

            if (shellRoutine != null)
            {
                StopCoroutine(shellRoutine);
            }

            lerpState = LerpState.None;

            // Both shells go back to their rest state, whether one is mid-flight or already in the
            // hand.
            if(insertShell != null)
            {
                insertShell.GetComponent<LerpShell>().ResetShell();
            }

            if(currentShell != null)
            {
                currentShell.GetComponent<LerpShell>().ResetShell();
            }

            forwHandAnim.SetBool("load", false);
            forwHandAnim.SetFloat("leftGrab", 0.0f);

            StartCoroutine(CoWaitForInterupt());                   
        }

        

    }

    public void PauseReload()
    {
    }

    public void ResumeReload()
    {
    }

    /// <summary>
    /// Stops the given routine and keeps its fraction in pausedLerpPerc. A null routine is ignored.
    /// </summary>
    public void PauseRoutine(Coroutine routine, float currLerpPerc)
    {
        if (routine == null)
        {
            return;
        }

        StopCoroutine(routine);

        pausedLerpPerc = currLerpPerc;
    }

    //AIM DOWN SIGHTS
    //===================================================================================================================================

    public void AimDownSight()
    {
        isAiming = true;

        IKAnim_GW.SetBool("ADS", true);

        StartCoroutine(CoZoom(true));

        // Aiming uses the minimum shake. ReturnGunToHip restores the maximum.
        shotgunModule.shakeAmt = shotgunModule.minShakeAmt;
    }

    IEnumerator HeadToGunSight()
    {
        yield return new WaitForSeconds(1);

    }

    public void ReturnGunToHip()
    {
        // Besides shake and FOV, returning to the hip also puts recoil back to the hip value,
        // which AimDownSight leaves untouched.
        shotgunModule.shakeAmt = shotgunModule.maxShakeAmt;
        shotgunModule.recoil = shotgunModule.recoilHip;
        IKAnim_GW.SetBool("ADS", false);

        isAiming = false;

        StartCoroutine(CoZoom(false));
    }


    //GENERAL
    //----------------

    IEnumerator SmoothAimToHip(Vector3 positionA, Quaternion rotA, float duration)
    {
        // Marks the hand move as in progress so other code can read lerpState while the rear hand
        // travels.
        lerpState = LerpState.hipLerp;
        float startTime = Time.time;
        float endTime = Time.time + duration;

        while (hipLerpPerc < 1)
        {
            hipLerpPerc = remap(Time.time, startTime, endTime, 0, 1);


            rearHandControl.position = Vector3.Lerp(positionA, hip.position, hipLerpPerc);
            rearHandControl.rotation = Quaternion.Slerp(rotA, hip.rotation, hipLerpPerc);
            // The start of the lerp is the camera's current FOV, not a fixed value, so the zoom
            // eases out, moving further on early frames.
            camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, zoomOutFOV, hipLerpPerc);
            yield return null;
        }

        hipLerpPerc = 0;
        isAiming = false;
        lerpState = LerpState.None;

    }

    //AIM
    //------------------------
    IEnumerator CoZoom(bool state)
    {
        // A true state zooms in to 35 and a false state zooms out to 50.
        if(state)
        {
            currZoom = zoomInFOV;
        }
        else
        {
            currZoom = zoomOutFOV;
        }

        float startTime = Time.time;
        // The zoom always takes 0.2 s, independent of aimDuration.
        float endTime = Time.time + 0.2f;

        while (aimLerpPerc < 1)
        {
            aimLerpPerc = remap(Time.time, startTime, endTime, 0, 1);
            // Using the live FOV as the start means each frame closes the remaining gap by the
            // current fraction. Going from 50 toward 35, a frame at fraction 0.5 moves halfway
            // from wherever the FOV is at that moment.
            camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, currZoom, aimLerpPerc);

            // The interior camera, if one is set, mirrors the main camera's FOV every frame so
            // both views zoom together.
            if(interiorCam)
            {
                interiorCam.fieldOfView = camera.fieldOfView;
            }

            yield return null;
        }

        aimLerpPerc = 0;
    }

    // RELOADING
    //===================================================================================================================================

    public void ReloadRoutine()
    {
        // When ammo is exactly 4, the arm animator plays at double speed. CoFillAmmo and
        // InteruptReload set it back to 1.
        if(shotgunModule.ammo == 4)
        {
            IKAnim_GW.speed = 2;
        }

        // The "reloading" check stops a second press from starting a parallel CoFillAmmo chain
        // while one is running.
        if (shotgunModule.ammo < shotgunModule.fullAmount && IKAnim_GW.GetBool("reloading") == false)
        {
            audioControl.PumpLetGoSound();

            //Disable firing
            shotgunModule.isReadyToFire = false;

            //Enable forearm animator
            IKAnim_GW.SetBool("reloading", true);

            // Keeping the handle lets InteruptReload stop the chain.
            reloadRoutine = StartCoroutine(CoFillAmmo());
        } 


    }

    IEnumerator CoFillAmmo()
    {
        // The 0.4 s wait paces the reload, one shell per pass. The ammo check after it lets the
        // chain notice a full magazine even if ammo changed during the wait.
        yield return new WaitForSeconds(.4f);

        if (shotgunModule.ammo < shotgunModule.fullAmount)
        {
            //Enable forearm animator
            forwHandAnim.SetBool("reloading", true);

            // The shell animation starts before AddAmmo, so the count rises at the moment the
            // shell begins flying, not when it lands.
            GrabALerpShell();

            //Actually add the ammo
            shotgunModule.AddAmmo();

            //Repeat
            reloadRoutine = StartCoroutine(CoFillAmmo());
        } 
        else
        {
            //Return things
            IKAnim_GW.speed = 1;
            // Clearing both animators' "reloading" flags ends the chain and lets ReloadRoutine
            // start a new one.
            IKAnim_GW.SetBool("reloading", false);
            forwHandAnim.SetBool("reloading", false);
            StartCoroutine(CoWaitForFullLoad());

        }
    }

    void GrabALerpShell()
    {
        //Loops through available shells
        if (currLerpShell >= lerpShells.Length)
        {
            // Wrapping before indexing keeps the index in range. With three pooled shells the
            // order is 0, 1, 2, 0, and so on.
            currLerpShell = 0;
        }

        //Sets currentshell
        currentShell = lerpShells[currLerpShell];

        // Unparenting makes the world-space lerp independent of whatever the shell was attached
        // to.
        currentShell.transform.parent = null;

        //Advances to next available shell
        currLerpShell++;

        currentShell.GetComponent<LerpShell>().PlaySummonAudio();

        //Smoothly move shell to hand
        shellRoutine = StartCoroutine(SmoothShellToHand(currentShell.transform.position, currentShell.transform.rotation, shellDuration));
    }

    IEnumerator SmoothShellToHand(Vector3 posA, Quaternion rotA, float duration)
    {
        // currentShell is read every frame. If a new grab replaces it mid-flight, this loop moves
        // the new shell instead.
        lerpState = LerpState.shellLerp;
        float startTime = Time.time;
        float endTime = Time.time + duration;

        while (shellLerpPerc < 1)
        {
            shellLerpPerc = remap(Time.time, startTime, endTime, 0, 1);


            currentShell.transform.position = Vector3.Lerp(posA, shellInHand.position, shellLerpPerc);
            currentShell.transform.rotation = Quaternion.Slerp(rotA, shellInHand.rotation, shellLerpPerc);
            yield return null;
        }

        // After arriving, the shell is parented to the hand socket so it follows the hand's
        // animation.
        currentShell.transform.parent = shellInHand;

        insertShell = currentShell;

        LerpShell lShell = insertShell.GetComponent<LerpShell>();
        // A gold shell starts the golden effect on the gun as soon as it reaches the hand.
        if (lShell.isGold)
        {
            shotgunModule.StartGoldenizeEffect();
        }

        lShell.ResetShell();

        // Resetting the shared fraction lets the next SmoothShellToHand run its loop.
        // isReadyToInsert then tells other code a shell is in hand.
        shellLerpPerc = 0;
        isReadyToInsert = true;
    }

    public void ShellToGunAutoLoad()
    {
        //Go to the correct shell in the array
        if (currLerpShell >= lerpShells.Length)
        {
            // Uses the same wrap and index as GrabALerpShell, so hands-free loading and hand
            // reloads share one shell rotation.
            currLerpShell = 0;
        }

        currentShell = lerpShells[currLerpShell];

        currentShell.transform.parent = null;

        currLerpShell++;

        // Here the shell flies straight to the load point in 0.2 s, skipping the hand entirely.
        StartCoroutine(CoHandsFreeShellToGun(currentShell, .2f, currentShell.transform.position, currentShell.transform.rotation));
    }

    IEnumerator CoHandsFreeShellToGun(GameObject currShell, float duration, Vector3 positionA, Quaternion rotA)
    {
        float startTime = Time.time;
        float endTime = Time.time + duration;

        // loadLerpPerc is shared with CoMoveShellIntoGun. It is reset to 0 below so the next move
        // into the gun runs its loop from the start.
        while (loadLerpPerc < 1)
        {
            loadLerpPerc = remap(Time.time, startTime, endTime, 0, 1);


            currShell.transform.position = Vector3.Lerp(positionA, load.position, loadLerpPerc);
            currShell.transform.rotation = Quaternion.Slerp(rotA, load.rotation, loadLerpPerc);
            yield return null;
        }

        loadLerpPerc = 0;

        currShell.transform.parent = load;

        if (currShell.GetComponent<LerpShell>().isGold)
        {
            shotgunModule.StartGoldenizeEffect();
        }

        // The "intoGun" animation plays only while reloadState is insertState. Ammo is added in
        // every case.
        if (reloadState == ReloadState.insertState)
        {
            shellUnderAnim.Play("intoGun");

        }

        shotgunModule.AddAmmo();

        // The shell stays visible at the load point for 0.5 s before it is reset and the
        // under-shell animation rewinds.
        yield return new WaitForSeconds(.5f);

        LerpShell lShell = currShell.GetComponent<LerpShell>();
        lShell.ResetShell();
        shellUnderAnim.Play("resetShell");

    }

    IEnumerator CoMoveShellIntoGun(GameObject currShell, float duration, Vector3 positionA, Quaternion rotA)
    {
        // Follows the same path as CoHandsFreeShellToGun but marks ammoLerp, waits 0.3 s instead
        // of 0.5 s and hides the shell before resetting it.
        lerpState = LerpState.ammoLerp;
        float startTime = Time.time;
        float endTime = Time.time + duration;

        while (loadLerpPerc < 1)
        {
            loadLerpPerc = remap(Time.time, startTime, endTime, 0, 1);


            currShell.transform.position = Vector3.Lerp(positionA, load.position, loadLerpPerc);
            currShell.transform.rotation = Quaternion.Slerp(rotA, load.rotation, loadLerpPerc);
            yield return null;
        }

        loadLerpPerc = 0;

        currShell.transform.parent = load;

        if(reloadState == ReloadState.insertState)
        {
            shellUnderAnim.Play("intoGun");

        }

        shotgunModule.AddAmmo();

        yield return new WaitForSeconds(.3f);

        LerpShell lShell = currShell.GetComponent<LerpShell>();
        // Deactivating the shell before ResetShell keeps it from showing at the load point.
        currShell.SetActive(false);
        lShell.ResetShell();
        shellUnderAnim.Play("resetShell");

    }

    //HELPER
    //================================================================================================================

    //REMAP
    //======
    public static float remap(float value, float from1, float from2, float to1, float to2)
    {
        // Linear map from one range to another. For example, remap(1.05, 1.0, 1.1, 0, 1) = 0.05 /
        // 0.1 × 1 + 0 = 0.5. The result is not clamped, so inputs past from2 give values above
        // to2, which is how the lerp loops end.
        return (value - from1) / (from2 - from1) * (to2 - to1) + to1;
    }
}
