/*
 * Adds physics, audio, highlighting and return-home behaviour to a grabbable object. Grabbing sets
 * the rigidbody mass to 1 and keeps the old mass for dropping to restore. Dropping or pulling can
 * start a timer that snaps the object back to its pose from Awake. Collision, grab and throw
 * sounds play a random clip through one AudioSource, which is enabled around playback and switched
 * off by CoDelayedAudioDisable once silent. Focus and blur toggle a highlight that shifts each
 * material's reflectance and shows extra renderers.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;
using System.Collections.Generic;

public class HandGrabbable : BaseGrabbable {
	
	[HideInInspector] public string lastObjectCollision = string.Empty;
    [HideInInspector] public bool wasThrown;
    
	public float MaxAngularVelocity = 80f;
	[Header("Hand Grabbable Options")]
	[Space(5)]
    public bool returnToHomeWhenDropped;
    public float timeTilReturnToHome = 2f;
    public float MaxDistanceFromHome = 2f;

    public UltimateRope RopeSystem;

	// -- Audio
	[Space(10)]	
    public float wallHitSoundMinDistance = 0.1f;
    public float wallHitSoundMaxDistance = 10.0f;
	[Space(10)]	
    public float floorHitSoundMinDistance = 0.1f;
    public float floorHitSoundMaxDistance = 10.0f;
	[Space(10)]	
    public float thrownSoundMinDistance = 0.16f;
    public float thrownSoundMaxDistance = 1.1f;
	[Space(10)]	
    public float grabbedSoundMinDistance = 0.16f;
    public float grabbedSoundMaxDistance = 1.1f;
    public AudioSource    myAudioSource;
	
    [Space(10)]
	public Renderer[] renderers;
    public Renderer[] HighlightRenderers;

    [Space(10)]
    public AudioClip[] wallHitAudioClips;
    public AudioMixerGroup wallHitMixerGroup;

    [Space(10)]
    public AudioClip[] floorHitAudioClips;
    public AudioMixerGroup floorHitMixerGroup;

    [Space(10)]
    public AudioClip[] thrownAudioClips;
    public AudioMixerGroup thrownSoundMixerGroup;

    [Space(10)]
    public AudioClip[] grabbedAudioClips;
    public AudioMixerGroup grabbedSoundMixerGroup;

	
    SteamVR_TrackedObject svrTrackedObject;

    protected Rigidbody myRigidbody;

    Coroutine                   returnHomeCoroutine;
    Vector3                     homePosition;
    Quaternion                  homeRotation;
    float                       rigidbodyMass;
    GameObject                  Pusher;
	bool isHighlighted;
	bool isPlayingAudio;
    bool isAudioInteruptable;
    Coroutine                         delayedAudioDisableCoroutine;
    
    public Cranks cranks;
    public Rigidbody globeBody;
	// ------------------------------------------------------------------------------------------------
    
    protected virtual void Awake () {
        if (myAudioSource == null) {
            myAudioSource = GetComponent<AudioSource>();
        }

        // The source is set to fully 3D, spatialized sound, then scheduled to be switched off once
        // idle.
        if (myAudioSource != null) {
            myAudioSource.enabled = true;
            myAudioSource.spatialBlend = 1;
            myAudioSource.spatialize = true;

            DelayedAudioDisabled();
        }

        myRigidbody   = GetComponent<Rigidbody>();
        

        // The home pose is the world pose at Awake, and TakeHome snaps back to it.
        homePosition  = transform.position;
        homeRotation  = transform.rotation;
        Pusher = Resources.Load("PhysicsWake") as GameObject;

        // Highlight renderers start hidden so they match isHighlighted, which starts false.
        foreach (var renderer in HighlightRenderers)
        {
            renderer.enabled = false;
        }

        if (myRigidbody != null) {
            // Unity measures maxAngularVelocity in radians per second.
            myRigidbody.maxAngularVelocity = MaxAngularVelocity;
        }
        
    }
	
	void OnCollisionEnter(Collision collision)
    {
		// Impact volume grows with relative speed. 3 m/s gives 3 * 0.16 + 0.2 = 0.68, and from 5
		// m/s upward it reaches 1; AudioSource clamps volume to 0..1.
		float Gooch = collision.relativeVelocity.magnitude;
		float Onion = Gooch * 0.16f + 0.2f;

        // The achievement needs wasThrown, which any collision clears below. Only the first
        // contact after a drop can therefore unlock it.
        if (collision.gameObject.CompareTag("mom") && wasThrown)
        {
            SteamStatsAndAchievements.instance.UnlockAchievement((SteamStatsAndAchievements.Achievement.ACH_SAVED_MOM));
        }
		
		lastObjectCollision = collision.gameObject.name;
		wasThrown = false;
        // Contacts at 1 m/s or slower stay silent. Carpet and any tag other than "wall" share the
        // floor clips and distances.
        if (collision.relativeVelocity.magnitude > 1.0f)
        {
            switch (collision.gameObject.tag)
            {
                case "carpet":
					if (myAudioSource != null) {
						myAudioSource.minDistance = floorHitSoundMinDistance;
						myAudioSource.maxDistance = floorHitSoundMaxDistance;
					}
                    PlayRandomAudio(floorHitAudioClips, floorHitMixerGroup, Onion);
                    break;
                case "wall":
					if (myAudioSource != null) {
					    myAudioSource.minDistance = wallHitSoundMinDistance;
					    myAudioSource.maxDistance = wallHitSoundMaxDistance;
					}
                    PlayRandomAudio(wallHitAudioClips, wallHitMixerGroup, Onion);
                    break;
                default:
					if (myAudioSource != null) {
						myAudioSource.minDistance = floorHitSoundMinDistance;
						myAudioSource.maxDistance = floorHitSoundMaxDistance;
					}
                    PlayRandomAudio(floorHitAudioClips, floorHitMixerGroup, Onion);
                    break;
            }
        }
    }

    protected override void OnGrab (bool isSilent = false) {
        // DEMONCUP, CRANK and LEVER objects skip everything here, including base.OnGrab, the mass
        // change and the sound.
        switch (grabType) {
            case BaseGrabbable.GrabTypes.DEMONCUP:
                return;

            case BaseGrabbable.GrabTypes.CRANK:
                return;

            case BaseGrabbable.GrabTypes.LEVER:
                return;

            default: {
                // The real mass is kept for OnDrop, and the body weighs 1 while held.
                rigidbodyMass = myRigidbody.mass;
                myRigidbody.mass = 1.0f;

                if (SubColliders != null && SubColliders.Length > 0) {
                    foreach (var collider in SubColliders) {
                        collider.enabled = true;
                    }
                }

                base.OnGrab();

                // Cancels a pending return so the object cannot snap home while held.
                StopReturnHome();

                // A silent grab still does everything except play the grab sound.
                if (isSilent) {
                    break;
                }

                if (myAudioSource != null) {
                    myAudioSource.minDistance = grabbedSoundMinDistance;
                    myAudioSource.maxDistance = grabbedSoundMaxDistance;
                }
                
                PlayRandomAudio(grabbedAudioClips, grabbedSoundMixerGroup);
            }
            break;
        }
    }

    protected void StopReturnHome ()
    {
        if (returnHomeCoroutine != null)
        {
            StopCoroutine(returnHomeCoroutine);
            returnHomeCoroutine = null;
        }
    }

    protected override void OnDrop () {
        // Restores the mass saved by OnGrab. wasThrown arms the achievement check in
        // OnCollisionEnter.
        myRigidbody.mass = rigidbodyMass;
        wasThrown = true;
        base.OnDrop();

		if (myRigidbody.velocity.magnitude > 1.0f)
        {
			if (myAudioSource != null) {
				myAudioSource.minDistance = thrownSoundMinDistance;
				myAudioSource.maxDistance = thrownSoundMaxDistance;
			}
            // Throw volume is 5% per m/s, clamped to 1, so 6 m/s gives 0.3. The sound is
            // interruptable, so a following impact sound can replace it.
            PlayRandomAudio(thrownAudioClips, thrownSoundMixerGroup, Mathf.Clamp01(0.05f * myRigidbody.velocity.magnitude), true);
        }

        // Clearing the cache makes GetTrackedObject look up the next holder's controller.
        svrTrackedObject = null;

        if (returnToHomeWhenDropped) {
            // Restarting the timer gives the full timeTilReturnToHome from this drop.
            if (returnHomeCoroutine != null) {
                StopCoroutine(returnHomeCoroutine);
            }
            returnHomeCoroutine = StartCoroutine(CoReturnToHome());
        }
    }

    protected override void OnFocus () {
        base.OnFocus();
		Highlight();
    }

    protected override void OnBlur () {
        base.OnBlur();
		Highlight(false);
    }

    protected override void OnDisable () {
        base.OnDisable();
    }

    protected override void OnEnable () {
        base.OnEnable();
    }

    protected override void OnPull () {
        base.OnPull();

        // Each pull spawns a PhysicsWake instance, loaded in Awake, at the object's position.
        Instantiate(Pusher, transform.position, Quaternion.identity);
        
        // While pulled, the body is non-kinematic and its sub-colliders are off; OnGrab switches
        // them back on.
        myRigidbody.isKinematic = false;

        if (SubColliders.Length > 0) {
            foreach (var collider in SubColliders) {
                collider.enabled = false;
            }
        }

        if (returnToHomeWhenDropped) {
            if (returnHomeCoroutine != null) {
                StopCoroutine(returnHomeCoroutine);
            }
            returnHomeCoroutine = StartCoroutine(CoReturnToHome());
        }
    }
    
    protected void PlayAudio (AudioClip clip, AudioMixerGroup mixerGroup = null, float volume = 1f, bool isInterruptable = false) {
        if (myAudioSource == null) {
            return;
        }

        // Coroutines cannot start on an inactive GameObject, so the sound is skipped then.
        if (gameObject.activeSelf) {
            StartCoroutine(CoPlayAudio(clip, mixerGroup, volume, isInterruptable));
        }
    }

    IEnumerator CoPlayAudio (AudioClip clip, AudioMixerGroup mixerGroup, float volume, bool isInterruptable) {
        // A new sound is dropped while a non-interruptable one started less than 0.2 s ago. An
        // interruptable one is stopped and replaced.
        if (isPlayingAudio && !isAudioInteruptable) {
            yield break;
        }

        isPlayingAudio = true;
        isAudioInteruptable = isInterruptable;

        if (myAudioSource != null) {
            myAudioSource.Stop();
            myAudioSource.enabled = true;
            myAudioSource.outputAudioMixerGroup = mixerGroup;
            myAudioSource.clip = clip;
            myAudioSource.volume = volume;
            myAudioSource.Play();            
        }
        
        // Waiting for the audio to finish is unnessecary because we can just let it die.
        yield return new WaitForSeconds(0.2f);
        // After 0.2 s any sound may play again, and the source is scheduled to switch off once the
        // clip ends.
        isPlayingAudio = false;

        DelayedAudioDisabled();
    }

    void DelayedAudioDisabled () {
        // Only one disable watcher runs at a time, and each new sound restarts it.
        if (delayedAudioDisableCoroutine != null) {
            StopCoroutine(delayedAudioDisableCoroutine);
        }
        delayedAudioDisableCoroutine = StartCoroutine(CoDelayedAudioDisable());
    }

    IEnumerator CoDelayedAudioDisable () {
        
        // We just really don't want to have this running during scene loading since it can lag the crap out of everything.        
        if (!DuckSeasonManager.isSceneLoadingComplete) {
            yield return null;
        }

        yield return new WaitForSeconds(0.1f);        

        // After a short delay the source is polled every frame and disabled as soon as it falls
        // silent.
        while (myAudioSource.isPlaying) {
            yield return null;
        }

        myAudioSource.enabled = false;
    }
    
    protected void PlayRandomAudio (AudioClip[] clips, AudioMixerGroup mixerGroup, float volume = 1f, bool isInterruptable = false) {
        // An empty clip list plays nothing. Random.Range with ints excludes the upper bound, so
        // any index from 0 to Length - 1 can be picked.
        if (clips.Length <= 0) {
            return;
        }
        myAudioSource.enabled = true;
        int randomIndex = Random.Range(0, clips.Length);
        PlayAudio(clips[randomIndex], mixerGroup, volume, isInterruptable);
    }

    void Highlight(bool isOn = true)
    {
        // The isHighlighted guard means repeated calls change nothing, so every +7 reflectance
        // shift is matched by exactly one -7.
        if (isOn && !isHighlighted)
        {
            SetHighlightValue(7.0f);
            foreach (var renderer in HighlightRenderers)
            {
                renderer.enabled = true;
            }
            isHighlighted = true;
        }
        if (!isOn && isHighlighted)
        {
            SetHighlightValue(-7.0f);
            foreach (var renderer in HighlightRenderers)
            {
                renderer.enabled = false;
            }
            isHighlighted = false;            
        }
    }

    protected virtual void TakeHome() 
    {
        // Does nothing unless returnToHomeWhenDropped is set, even when reached through
        // ReturnHome.
        if (returnToHomeWhenDropped)
        {
            // hacky fix for the far-off rope phenomenon; basically regenerates the base position stuff if there is a rope system
            if (RopeSystem != null)
            {
                // A kinematic body stays at the home pose instead of falling away from it.
                myRigidbody.isKinematic = true;
                transform.position = homePosition;
                transform.rotation = homeRotation;
                RopeSystem.Regenerate(false);
            }
            else
            {
                myRigidbody.isKinematic = true;
                transform.position = homePosition;
                transform.rotation = homeRotation;
            }
        }
    }
        
    
    private void SetHighlightValue(float value)
    {
        // increase contrast on obejcts by raising specular value
        for (int i = 0; i < renderers.Length; i++)
        {
            // Renderer.materials returns this renderer's own material instances, so the shift
            // affects only this object. Each material's g_flReflectanceMax is read, offset and
            // written back.
            Material[] materials = renderers[i].materials;
            for (int j = 0; j < materials.Length; j++)
            {
                float reflectance = materials[j].GetFloat("g_flReflectanceMax");
                materials[j].SetFloat("g_flReflectanceMax", reflectance + value);
            }
        }
    }

    protected SteamVR_TrackedObject GetTrackedObject()
    {
        // The controller of the hand holding this object; OnDrop clears it.
        if (svrTrackedObject == null && grabbers.Count > 0)
        {
            // Resolved once from the first grabber's parent chain and reused afterwards. With no
            // grabbers and nothing cached, it returns null.
            svrTrackedObject = grabbers[0].GetComponentInParent<SteamVR_TrackedObject>();
        }
        return svrTrackedObject;
    }

    public void ReturnHome()
    {
        StartCoroutine(CoReturnToHome());
    }

    IEnumerator CoReturnToHome() {
        float time = 0.0f;

        // For timeTilReturnToHome seconds the distance is checked every frame, and at
        // MaxDistanceFromHome or beyond the object is sent home at once. Otherwise it is sent home
        // when time runs out. With the defaults, an object 3 m away at 0.5 s returns then, while
        // one resting 1 m away returns after about 2 s.
        while (time <= timeTilReturnToHome) {
            time += Time.deltaTime;
            float DaDistance = Vector3.Distance(this.transform.position, homePosition);
			
            if (DaDistance >= MaxDistanceFromHome) {
                TakeHome();
                yield break;
            }
            yield return null;
        }

        TakeHome();
    }
}
