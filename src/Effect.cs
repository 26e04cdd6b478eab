using UnityEngine;
using System;

/// <summary>
/// The base effect class is defined as a single particle system
/// </summary>
public class Effect : MonoBehaviour, IEquatable<Effect> {
    public AudioSource soundSource; //set this in the scene hierarchy

    public ParticleSystem partSystem;

    public AudioClip[] soundClips;

    /// <summary>
    /// amount of time the effect and particle system will play
    /// </summary>
    public float effectLength = 1;

    /// <summary>
    /// Used to make an effect that does not follow the normal pool time
    /// </summary>
    public bool timelessEffect;


    [HideInInspector]
    public Vector3 initSize;

    protected bool resetOK;
    protected float resetTimeWait;

	// Use this for initialization
	protected virtual void Awake () {
        initSize = transform.localScale;
        // Starts disabled so Update's timer only runs after StartEffect arms it.
        enabled = false;
    }
	
	// Update is called once per frame
	protected virtual void Update () {
        // Returns the effect to the pool once effectLength seconds have passed since StartEffect.
        if (Time.time > resetTimeWait)
        {
            ResetEffect();
        }
	}

    protected virtual void OnDisable()
    {
        // Only an armed effect is pooled on disable, so deactivation by PoolObject itself does not
        // pool it a second time.
        if (resetOK)
        {
            ResetEffect();
        }

    }


    public virtual void ResetEffect()
    {
        resetOK = false;
        // Disabling before pooling stops Update from calling ResetEffect again on the next frame.
        enabled = false;


        ObjectPool.instance.PoolObject(this);


    }

    public virtual void StartEffect()
    {
        playSound();

        if (!timelessEffect)
        {
            // An inactive object never runs Update, so the timer could not fire; it goes straight
            // back to the pool instead.
            if (gameObject.activeSelf && gameObject.activeInHierarchy)
            {
                resetOK = true;
                resetTimeWait = Time.time + effectLength;
                enabled = true;
            }
            else
            {
                ResetEffect();
            }
        }

    }
    /// <summary>
    /// How the effect will play the sound, can also play different sounds per effect
    /// </summary>
    protected void playSound()
    {
        // Random.Range with ints excludes the upper bound, so any clip index is valid.
        if (soundSource && soundClips.Length > 0)
        {
            soundSource.PlayOneShot(soundClips[UnityEngine.Random.Range(0, soundClips.Length)]);
        }
    }
    /// <summary>
    /// removes this effect from the pool when gameObject is destroyed
    /// </summary>
    protected void OnDestroy()
    {
        ObjectPool.instance.RemoveFromPool(this);
    }

    public bool Equals(Effect other)
    {
        // Two effects are equal when they sit on the same GameObject, which is what List.Remove
        // uses in RemoveFromPool.
        if (other != null && other.gameObject != null && gameObject != null && gameObject.Equals(other.gameObject))
            return true;

        return false;
    }
}
