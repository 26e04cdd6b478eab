/*
 * Plays two looping 3D sources on an actor and crossfades them by focus. Entering focus activates
 * the blend. Update then moves blendPercentage toward a target that grows as the actor nears the
 * focal point, fading the base source down and the subjective source up. The blend deactivates
 * once it falls to zero outside focus. VolumeRange holds the min and max volume for each side.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

[Serializable]
public class VolumeRange
{
	public float min;
	public float max;
}

public class AudioActor : Actor
{
    [Space(15f)]
    [Header("Subjective Audio Settings")]
	public AudioSource baseSource;
	public AudioClip baseClip;
	public VolumeRange baseSourceVolumeRange;
	public AudioMixerGroup baseAudioMixerGroup;

    [Space(15f)]
    public AudioSource subjectiveSource;
	public AudioClip subjectiveClip;
	public VolumeRange subjectiveSourceVolumeRange;
	public AudioMixerGroup subjectiveAudioMixerGroup;

    [HideInInspector]
	public float blendPercentage;

    private bool isActive;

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

    public bool AutoPlay = true;

    public bool isBlendPercOverride;
    [HideInInspector]
    public float minBlendPercentage;

    /// <summary>
    /// Creates a source for each side only when none was assigned, but always assigns that side's
    /// clip and mixer group.
    /// </summary>
    protected override void Awake()
	{

        base.Awake();
        if (baseSource == null)
        {
            baseSource = MakeAudioSource();
        }
        baseSource.clip = baseClip;
        baseSource.outputAudioMixerGroup = baseAudioMixerGroup;

        if (subjectiveSource == null)
        {
            subjectiveSource = MakeAudioSource();
        }
        subjectiveSource.clip = subjectiveClip;
        subjectiveSource.outputAudioMixerGroup = subjectiveAudioMixerGroup;
    }

	protected virtual void Start()
	{
        // Starts in the unblended state: the base source at its max and the subjective source at
        // its min.
        baseSource.volume = baseSourceVolumeRange.max;
        subjectiveSource.volume = subjectiveSourceVolumeRange.min;

        if (AutoPlay)
        {
            StartAudio();
        }

    }

    public void StartAudio()
    {
        baseSource.Play();
        subjectiveSource.Play();
    }

	protected virtual void Update()
	{
		// An inactive actor skips the blend unless isBlendPercOverride keeps it running.
		if (!isBlendPercOverride && !isActive)
		{
			return;
		}
		// The target falls linearly with distance. For example, a focal radius of 1.5 plus a
		// focusRadius of 0.5 at distance 0.5 gives 1 - 0.25 = 0.75; past a distance of 2 the
		// target goes negative.
		float targetBlend = 1f - distFromFocalPoint / (Director.instance.focusRadiusFromFocalPoint + focusRadius);
		if (!IsInFocus)
		{
			targetBlend = 0f;
		}
		// Moves at a fixed rate per second without clamping; with blendGrowthTime 1, going from 0
		// to 1 takes one second.
		if (blendPercentage < targetBlend)
		{
			blendPercentage += Time.deltaTime / blendGrowthTime;
		}
		if (blendPercentage > targetBlend)
		{
			blendPercentage -= Time.deltaTime / blendDecayTime;
		}
		if (blendPercentage <= 0f && !IsInFocus)
		{
			isActive = false;
			blendPercentage = 0f;
		}
		float min = baseSourceVolumeRange.min;
		float max = baseSourceVolumeRange.max;
		float range = max - min;
		// Inverse mapping: a blend of 0 gives max and a blend of 1 gives min.
		baseSource.volume = min + range - blendPercentage * range;

		min = subjectiveSourceVolumeRange.min;
		max = subjectiveSourceVolumeRange.max;
		range = max - min;
		// minBlendPercentage is added on top, raising the subjective volume by that amount at
		// every blend level.
		subjectiveSource.volume = min + blendPercentage * range + minBlendPercentage;
	}
    
	public override void OnInFocus()
	{
		isActive = true;
    }

	public override void OnOutFocus()
	{
	}

	public void PauseAudio()
    {
        subjectiveSource.Stop();
        baseSource.Stop();
    }

    protected void PlayAudio()
    {
        subjectiveSource.Play();
        baseSource.Play();
    }

    private AudioSource MakeAudioSource()
    {
        AudioSource newSource = base.gameObject.AddComponent<AudioSource>();
        newSource.loop = true;
        newSource.minDistance = minDistance;
        newSource.maxDistance = maxDistance;
        newSource.spread = spread;
        newSource.spatialBlend = 1f;
        newSource.spatialize = true;

        return newSource;
    }
}
