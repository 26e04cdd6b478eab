using UnityEngine;


/// <summary>
/// Currently not used in this version, but can be used for debris in the game.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class PhysicsEffect : Effect
{

    [HideInInspector]
    public Rigidbody body;


    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
        body = GetComponent<Rigidbody>();
    }

    public override void ResetEffect()
    {
        // Made kinematic and stilled so a reused debris piece does not keep its old motion.
        body.isKinematic = true;
        body.velocity = Vector3.zero;
        base.ResetEffect();
    }

}
