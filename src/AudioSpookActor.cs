/*
 * Stages a one-time scare: the kitchen light starts off and the blood message starts fully
 * transparent. Ten seconds after Start, the actor becomes armed. The first focus entry after that
 * plays the one-shot spook clip, lights the kitchen and fades the message in. It also turns off
 * the television's video and dog-dance channels and marks dog-dance as skipped. While active,
 * Update crossfades the two sources by distance to the focal point.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

[Serializable]
public class AudioSpookActor : Actor
{
    [Space(15f)]
    [Header("Subjective Audio Settings")]
    public AudioClip SpookClip;
    public VolumeRange baseSourceVolumeRange;
    public AudioMixerGroup baseAudioMixerGroup;
    private AudioSource baseSource;
    [Space(15f)]
    public AudioClip subjectiveClip;
    public VolumeRange subjectiveSourceVolumeRange;
    public AudioMixerGroup subjectiveAudioMixerGroup;
    private AudioSource subjectiveSource;

    [HideInInspector]
    public float blendPercentage;

    private bool isActive;
    private bool Spooked;

    public Light kitchenLight;
    public Renderer kitchenLightShade;
    public MeshRenderer kitchenLightMeshRenderer;
    public MeshRenderer KitchenShade;

    private Television television;

    public Renderer BloodMessage;
    private Color orgColor;

    private bool CanBeSpooked;
    
    [Header("Audio Actor")]
    [Tooltip("The amount of time (in seconds) to blend 0% to 100%")]
    public float blendGrowthTime = 1f;

    [Tooltip("The amount of time (in seconds) to blend 100% to 0%")]
    public float blendDecayTime = 1f;

    [Tooltip("The amount of time (in seconds) to blend 100% to 0% when exiting focus")]
    public float quickBlendDecayTime = 1f;

    [Space(15f)]
    [Header("Default Audio Source Values")]
    public float minDistance = 0.05f;

    public float maxDistance = 2f;

    public float spread = 30f;

    protected override void Awake()
    {
        base.Awake();
        television = GameObject.FindObjectOfType<Television>();
        // The original color is kept as the fade-in target; only its alpha is zeroed here.
        orgColor = BloodMessage.material.GetColor("_Color");
        BloodMessage.material.SetColor("_Color", new Color(orgColor.r, orgColor.g, orgColor.b, 0f));
        // baseSource is private and unserialized, so it is null here and this branch runs; the
        // source it creates does not loop and takes the spook clip.
        if (baseSource == null)
        {
            baseSource = MakeAudioSource(false);
            baseSource.clip = SpookClip;
            baseSource.outputAudioMixerGroup = baseAudioMixerGroup;
        }

        if (subjectiveSource == null)
        {
            subjectiveSource = MakeAudioSource(true);
            subjectiveSource.clip = subjectiveClip;
            subjectiveSource.outputAudioMixerGroup = subjectiveAudioMixerGroup;
        }
    }

    protected virtual void Start()
    {
        baseSource.volume = baseSourceVolumeRange.max;
        subjectiveSource.volume = subjectiveSourceVolumeRange.min;
        // Only the looping subjective source plays from the start; the spook clip waits for
        // Spooking.
        subjectiveSource.Play();
        kitchenLight.enabled = false;
        kitchenLightShade.material.SetColor("_EmissionColor", Color.black);
        kitchenLightMeshRenderer.enabled = false;
        KitchenShade.enabled = true;
        // Invoke calls WaitToSpook by name after 10 s; focus entries before then are ignored.
        Invoke("WaitToSpook", 10f);
    }

    protected virtual void Update()
    {
        // Stays idle until Spooking sets isActive.
        if (!this.isActive)
        {
            return;
        }
        // Distance-based target: a distance of half the combined radius gives 0.5, and the target
        // drops to 0 outside focus.
        float targetBlend = 1f - this.distFromFocalPoint / (Director.instance.focusRadiusFromFocalPoint + this.focusRadius);
        if (!this.IsInFocus)
        {
            targetBlend = 0f;
        }
        if (this.blendPercentage < targetBlend)
        {
            this.blendPercentage += Time.deltaTime / this.blendGrowthTime;
        }
        if (this.blendPercentage > targetBlend)
        {
            this.blendPercentage -= Time.deltaTime / this.blendDecayTime;
        }
        if (this.blendPercentage <= 0f && !this.IsInFocus)
        {
            this.isActive = false;
            this.blendPercentage = 0f;
        }
        float min = this.baseSourceVolumeRange.min;
        float max = this.baseSourceVolumeRange.max;
        float range = max - min;
        // The base volume falls from max to min as the blend rises, while the subjective volume
        // below rises from min to max.
        this.baseSource.volume = min + range - this.blendPercentage * range;
        min = this.subjectiveSourceVolumeRange.min;
        max = this.subjectiveSourceVolumeRange.max;
        range = max - min;
        this.subjectiveSource.volume = min + this.blendPercentage * range;
    }

    public override void OnInFocus()
    {
        // Spooked makes this fire at most once; CanBeSpooked holds it off until the ten-second
        // arming delay has passed.
        if (!Spooked && CanBeSpooked)
        {
            Spooking();
        }
    }

    private void WaitToSpook()
    {
        CanBeSpooked = true;
    }

    private void Spooking()
    {
        // Both casts throw if the channel manager's entries are not of these types.
        DogDanceChannel tv = (DogDanceChannel)television.cManager.cDogDance;
        VideoChannel  videotv = (VideoChannel)television.cManager.cVideos;
        this.baseSource.Play();
        this.isActive = true;
        Spooked = true;
        kitchenLight.enabled = true;
        kitchenLightMeshRenderer.enabled = true;
        kitchenLightShade.material.SetColor("_EmissionColor", new Color(1, 0.98f, 0.72f));
        KitchenShade.enabled = false;
        StartCoroutine(BloodFade());
        // Each channel is turned off only if it is on, but the dog-dance channel is flagged as
        // skipped either way.
        if (videotv.isTurnedOn)
        {
            television.cManager.TurnOff(TelevisionChannelManager.Type.VIDEO);
        }
        if (tv.isTurnedOn)
        {
            television.cManager.TurnOff(TelevisionChannelManager.Type.DOGDANCE);
        }
        tv.isBeingSkipped = true;

    }

    private IEnumerator BloodFade()
    {
        Color startColor = BloodMessage.material.GetColor("_Color");
        float timer = 0;

        while (timer <= 1f)
        {
            // Dividing by 9 makes the fade last about nine seconds; the loop ends once timer
            // passes 1.
            timer += Time.deltaTime / 9f;

            BloodMessage.material.SetColor("_Color", Color.Lerp(startColor, orgColor, timer));

            yield return null;
        }
    }


    public override void OnOutFocus()
    {
    }

    protected void PauseAudio()
    {
        this.subjectiveSource.Pause();
    }

    protected void PlayAudio()
    {
        this.subjectiveSource.Play();
    }

    /// <summary>
    /// Looped sources loop; the one-shot source has playOnAwake off so it stays silent until
    /// played.
    /// </summary>
    private AudioSource MakeAudioSource(bool Looped)
    {
        AudioSource audioSource = base.gameObject.AddComponent<AudioSource>();

        if (Looped)
        {
            audioSource.loop = true;
        }
        else
        {
            audioSource.playOnAwake = false;
        }

        audioSource.minDistance = this.minDistance;
        audioSource.maxDistance = this.maxDistance;

        return audioSource;
    }
}
