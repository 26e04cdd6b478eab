/*
 * Makes feather puffs when the shotgun-tagged object hits this collider. A hit faster than
 * threshold puffs and disables sCollider; a slower one puffs only the first time.
 */
using ChobiAssets.KTP;
using UnityEngine;

public class ForwardDuckCollision : MonoBehaviour
{

    public ForwardDuck fDuck;
    public int featherCheck;
    public float threshold;
    public SphereCollider sCollider;
    public ControllerAssign contAssign;

    // Use this for initialization
    void Start()
    {
        if(fDuck == null)
        {
            fDuck = GetComponentInChildren<ForwardDuck>();
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        // The rear controller is looked up on every collision, before the tag check.
        var device = SteamVR_Controller.Input((int)contAssign.rearController.index);
        if (other.gameObject.tag == "shotgun")
        {
            print("Player hit the duck with gun");
            float currMag = Vector3.Distance(Vector3.zero, device.velocity);
            if (currMag > threshold)
            {
                Effect eff = ObjectPool.instance.GetObjectForType("DuckFeather_Poof");
                eff.transform.position = transform.position;
                eff.StartEffect();
                // Disabling the collider stops further contacts from this sphere.
                sCollider.enabled = false;
            }
            else if (featherCheck < 1)
            {
                Effect eff = ObjectPool.instance.GetObjectForType("DuckFeather_Poof");
                eff.transform.position = transform.position;
                eff.StartEffect();
                // Nothing here resets featherCheck, so this happens once per component life.
                featherCheck = 1;
            }
        }
    }

}
