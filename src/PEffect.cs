using UnityEngine;


/// <summary>
/// More useful if using multiple particle systems. Used to reset all systems and get all systems attached
/// </summary>
public class PEffect : Effect
{
    private ParticleSystem[] emitters;


    protected override void Awake()
    {
        base.Awake();
        emitters = GetComponentsInChildren<ParticleSystem>();
    }

    public override void ResetEffect()
    {
        // Clearing every child system removes leftover particles before the object is pooled and
        // reused.
        for (int x = 0; x < emitters.Length; x++)
        {
            emitters[x].Clear();
        }
        base.ResetEffect();
    }

    public override void StartEffect()
    {
        // Child systems are started before the base schedules the timed reset.
        for (int x = 0; x < emitters.Length; x++)
        {
            emitters[x].Play();
        }
        base.StartEffect();
    }
}
