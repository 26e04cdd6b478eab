/*
 * A grabbable flashlight. ToggleMagLite switches the light and its bulb object together and plays
 * a click for each direction, while grabbing and dropping record whether it is held.
 */
using UnityEngine;
using UnityEngine.Audio;

[RequireComponent(typeof(Light))]
public class MagLiteGrabbable : HandGrabbable
{
    [Header("Flashlight Grabbable Options")]
    [Space(10)]
    public AudioClip AudioButtonDown;
    public AudioClip AudioButtonUp;
    public AudioMixerGroup triggerMixerGroup;
    public GameObject LightBulb;
    private bool isHeld;
    /// <summary>
    /// Cached in Start; RequireComponent ensures a Light is on the object.
    /// </summary>
    private Light FlashLight;
    /// <summary>
    /// True while the light is on; ToggleMagLite flips it.
    /// </summary>
    public bool state;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnGrab(bool isSilent = false)
    {
        base.OnGrab(false);

        isHeld = true;
    }

    protected override void OnDrop()
    {
        base.OnDrop();

        isHeld = false;
    }

    void Start()
    {
        FlashLight = GetComponent<Light>();
    }

    public void ToggleMagLite()
    {
     
        // Turning off plays AudioButtonDown, and turning on plays AudioButtonUp.
        if (state)
        {
            FlashLight.enabled = false;
            LightBulb.SetActive(false);
            state = false;
            PlayAudio(AudioButtonDown, triggerMixerGroup);
        }
        else
        {
            state = true;
            FlashLight.enabled = true;
            LightBulb.SetActive(true);
            PlayAudio(AudioButtonUp, triggerMixerGroup);
        }
    }
}
