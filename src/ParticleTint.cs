/*
 * On each particle collision with an object tagged HitTag, tints the chosen sub-emitter's start
 * color and pushes that object's Rigidbody along this transform's forward axis. Any other
 * collision restores the start color captured in Start.
 */
using UnityEngine;

public class ParticleTint : MonoBehaviour
{
    public string HitTag;
    public ParticleSystem SubsystemToTint;
    public Color SubsystemTint = Color.red;
    public float HitForce;

    Color StartColor;

    // Use this for initialization
    void Start()
    {
        StartColor = SubsystemToTint.startColor;
    }

    void OnParticleCollision(GameObject other)
    {
        if (other.tag == HitTag)
        {
            SubsystemToTint.startColor = SubsystemTint;
            other.GetComponent<Rigidbody>().AddForce(transform.forward * HitForce, ForceMode.Impulse);

        }
        else
        {
            SubsystemToTint.startColor = StartColor;
        }
    }
}
