/*
 * Each physics step, this copies the gun's pose onto this rigidbody and stiffens or loosens the
 * joint's angular limit springs depending on how fast the body spins. Start must cache the body
 * and the current spring settings first.
 */
using UnityEngine;

public class GunFollow : MonoBehaviour
{
    public Transform gun;
    Rigidbody body;
    public Rigidbody secondaryBody;
    public ConfigurableJoint joint;

    SoftJointLimitSpring XSpringPrimary;
    SoftJointLimitSpring YZSpring;
    SoftJointLimitSpring XSpringSecondary;
    void Start()
    {
        body = GetComponent<Rigidbody>();
        XSpringPrimary = joint.angularXLimitSpring;
        YZSpring = joint.angularYZLimitSpring;
    }
    private void FixedUpdate() {
        // The distance from zero is the angular velocity's magnitude; above 0.3 both springs go
        // slack (0, 0), otherwise they are stiff (1000 spring, 50 damper).
        float magnitude = Vector3.Distance(body.angularVelocity,Vector3.zero);
        if(magnitude > 0.3f){
            XSpringPrimary.spring = 0;
            XSpringPrimary.damper = 0;
            // The spring is a struct copy, so it only takes effect once it is assigned back to the
            // joint.
            joint.angularXLimitSpring = XSpringPrimary;

            YZSpring.spring = 0;
            YZSpring.damper = 0;
            joint.angularYZLimitSpring = YZSpring;

            
        } else {
            XSpringPrimary.spring = 1000;
            XSpringPrimary.damper = 50;
            joint.angularXLimitSpring = XSpringPrimary;

            YZSpring.spring = 1000;
            YZSpring.damper = 50;
            joint.angularYZLimitSpring = YZSpring;
        }

        
        body.rotation = gun.rotation;
        body.position  = gun.position;
    }

    public static float remap(float value, float from1, float from2, float to1, float to2)
    {
        // Linear rescale: remap(5, 0, 10, 0, 100) gives 5/10*100+0 = 50; equal from1 and from2
        // divides by zero and yields infinity or NaN.
        return (value - from1) / (from2 - from1) * (to2 - to1) + to1;
    }
}
