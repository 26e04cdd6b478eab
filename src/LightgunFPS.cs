/*
 * Fires a light gun that is not itself a grabbable, in one of three modes chosen by fireMode.
 * FireLightGun acts only while hasBeenPressed is clear, and only ReleaseTrigger clears it, so each
 * press fires at most once. Television mode passes the press to the channel manager and input
 * receiver, nerf mode launches a coloured ball, and dogfight mode raycasts for the dog doll and
 * damages it through DogFightDirector. Each shot clears a ready flag that CoWaitAndCharge sets
 * again after RechargeTime; Awake also starts this coroutine, so the gun becomes ready shortly
 * after loading.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

public class LightgunFPS : MonoBehaviour
{
	public enum FireMode
	{
		TELEVISION,
        NERF,
        DOGFIGHT,

    }

    /// <summary>
    /// Ready flag for nerf and dogfight shots; television mode checks uiChargedAndReady instead.
    /// CoWaitAndCharge sets both.
    /// </summary>
    public bool chargedAndReady;
    int ragdollLayer;
    public AudioSource myAudioSource;

    [Header("Lightgun Grabbable Options")]
    public FireMode fireMode;

    [Space(10)]
    public AudioClip[] triggerAudioClips;
    public AudioMixerGroup triggerMixerGroup;

    [Space(10)]
    public GameObject followSocket;
    public Transform firePointSocketOG;
    public Transform firePointSocket;
    public Transform triggerTransform;
    public Transform triggerStartTransform;
    public Transform triggerEndTransform;

    public float triggerSoundMinDistance = .16f;
    public float triggerSoundMaxDistance = .1f;

    [Space(10)]
    public TelevisionInputReciever televisionInputReciever;
    public Television television;
    public TelevisionChannelManager televisionChannelManager;
    public UltimateRope RopeSystem;

    [Space(10)]
	[Header("Nerf Options")]
	public GameObject NerfBall;
	public Transform BallParent;

    Vector3 defaultGrabbedRotation = Vector3.zero;
    Vector3 defaultGrabbedPosition = Vector3.zero;

    public float LaunchVelocity = 10f;
    public float RechargeTime = .5f;

    [Space(10)]
	[Header("Dog Fight Options")]
	public GameObject GunBlastEffect;
	public GameObject GunChargedEffect;
	public GameObject DogHitEffect;

	public bool hasBeenPressed;
	bool hasBeenReleased;
	
	public bool uiChargedAndReady = true;
	float uiRechargeTime = 0.3f;
	bool isReady;
	LightGunTooltip tooltip;
	public DogFightDirector dogFightDirector;
	public AudioClip bossGrabClip;

	public float uiElapsedTime;
	float elapsedTime;

    public Transform midnightSocket;

    public MeshRenderer[] gunTrailerRends;

	protected void Awake ()
    {
        myAudioSource = GetComponent<AudioSource>();

        // These scene lookups fill only references left unassigned in the inspector.
        if (televisionChannelManager == null)
        {
            televisionChannelManager = FindObjectOfType<TelevisionChannelManager>();
        }

        if (televisionInputReciever == null)
        {
            televisionInputReciever = FindObjectOfType<TelevisionInputReciever>();
        }

        switch (fireMode)
        {
            case FireMode.TELEVISION:
                break;
            case FireMode.NERF:
                break;
            case FireMode.DOGFIGHT:
                // Dogfight mode needs GunChargedEffect assigned; the other modes set nothing extra
                // here.
                ragdollLayer = LayerMask.GetMask("Ragdoll");
                GunChargedEffect.SetActive(true);
                break;
            default:
                break;
        }
        // Until this finishes, chargedAndReady stays false, so nerf and dogfight presses are
        // ignored for the first RechargeTime seconds.
        StartCoroutine(CoWaitAndCharge(RechargeTime));
	}

	public void ReleaseTrigger()
	{
		// Clearing the latch is what lets the next FireLightGun call act.
		hasBeenPressed = false;
		switch (fireMode)
		{
			case FireMode.TELEVISION:
			if(televisionChannelManager != null)
			{
				televisionInputReciever.SetTriggerPressed (false);
			}
			break;
			case FireMode.NERF:
			break;
			case FireMode.DOGFIGHT:
			break;
			default:
			break;
		}
	}
    protected void PlayRandomAudio(AudioClip[] clips, AudioMixerGroup mixerGroup, float volume = 1f, bool isInterruptable = false)
    {
        // An empty clip array plays nothing. The integer Random.Range excludes its upper bound, so
        // the index stays inside the array.
        if (clips.Length > 0)
        {
            myAudioSource.enabled = true;
            int randomClip = Random.Range(0, clips.Length);
            myAudioSource.clip = clips[randomClip];
            myAudioSource.Play();
        }
    }
    public void FireLightGun()
	{
		if (!hasBeenPressed) {
			hasBeenPressed = true;
			hasBeenReleased = false;

            // The trigger sound plays on every new press, even while the mode is still recharging.
            PlayRandomAudio(triggerAudioClips, triggerMixerGroup, 1f);

            switch (fireMode)
			{
				case FireMode.TELEVISION:
				if(uiChargedAndReady)
				{
					uiElapsedTime = 0f;
					uiChargedAndReady = false;
                            if (televisionChannelManager != null)
                            {
                                televisionChannelManager.InputHairTrigger();
                                televisionInputReciever.SetTriggerPressed(true); //proxy for trigger pressed
                            }
                    StartCoroutine(CoWaitAndCharge(RechargeTime));
                        }
				break;
				case FireMode.NERF:
				if(chargedAndReady)
				{
					GameObject nerfBall = GameObject.Instantiate(NerfBall, firePointSocket.position, Quaternion.identity) as GameObject;
					// The ball gets a single push of LaunchVelocity (default 10) along the gun's
					// negative forward axis.
					nerfBall.GetComponent<Rigidbody>().AddForce(this.transform.forward * -LaunchVelocity);
                    // The hue is random while saturation and value are fixed at 1, so each ball is
                    // a fully saturated colour. Reading material gives each ball its own material
                    // instance.
                    nerfBall.GetComponent<Renderer>().material.SetColor("_Color", Random.ColorHSV(0f, 1f, 1f, 1f, 1f, 1f));
                    nerfBall.transform.parent = BallParent;
					elapsedTime = 0f;
					chargedAndReady = false;

                    StartCoroutine(CoWaitAndCharge(RechargeTime));
				}
				break;
				case FireMode.DOGFIGHT:
				if(chargedAndReady){
					GameObject gunBlastEffect = GameObject.Instantiate(GunBlastEffect, midnightSocket.position, midnightSocket.rotation) as GameObject;
                    gunBlastEffect.transform.SetParent(midnightSocket);

                    // Inverting the mask makes the ray hit every layer except KinChar and
                    // HandGrabber.
                    int layerMask = LayerMask.GetMask("KinChar", "HandGrabber");
                    layerMask = ~layerMask;

                    RaycastHit hit;
						if (Physics.Raycast(midnightSocket.position, midnightSocket.forward, out hit, Mathf.Infinity, layerMask))
						{
						    if(hit.transform.tag == "dogDoll")
							{
							    // Relies on dogDoll colliders having a rigidbody; applies a
							    // 200-unit impulse along the barrel at the hit point.
							    hit.rigidbody.AddForceAtPosition(midnightSocket.forward * 200f, hit.point, ForceMode.Impulse);

                                // Damage and the hit effect apply only when a DogFightDirector
                                // instance exists; the push above happens either way.
                                if (DogFightDirector.instance != null)
                                {
                                    DogFightDirector.instance.DamageDog();
                                    GameObject dogHitEffect = GameObject.Instantiate(DogHitEffect, hit.point, Quaternion.identity) as GameObject;
                                }
                            }
					    }

					// The recharge starts whether or not the ray hit anything.
					elapsedTime = 0f;
					chargedAndReady = false;
                    StartCoroutine(CoWaitAndCharge(RechargeTime));
				}
				break;
				default:
				break;
			}
		}
	}

    private IEnumerator CoWaitAndCharge(float time)
    {
        // Waits in scaled time, then sets both ready flags together, so any recharge readies every
        // mode.
        yield return new WaitForSeconds(time);

        chargedAndReady = true;
        uiChargedAndReady = true;
    }
}
