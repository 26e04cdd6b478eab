/*
 * Makes gunLooker trail the gun tip with a lagging, overshooting rotation. A self-restarting
 * coroutine samples the tip twice, 0.05 s apart, and parks each sample on the next marker sphere
 * in a ring. It places lookAtSphere one movement step beyond the newer sample. Update slerps
 * gunLooker toward lookAtSphere, using the distance moved between samples as the blend fraction,
 * so faster motion turns it harder.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class OvershotInertia : MonoBehaviour
{
    public GameObject gun;
    public GameObject gunTip;
    public GameObject[] spheres;
    public int curr;
    public Vector3 pos1;
    public Vector3 pos2;
    public GameObject lookAtSphere;
    public GameObject gunLooker;
    private float slerpRate;
    private float slerpRateHome;
    private float currAngle;
    private float moveSpeed;
    public float averageSpeed;
    private float sum;
    public List<float> speeds = new List<float>();
    public bool isDecel;
    public Transform lookTester;

    void Start()
    {
        StartCoroutine(CoGrabDirections());
    }

    IEnumerator CoGrabDirections()
    {

        // curr wraps to 0 before each use so samples cycle through spheres; with 4 spheres the
        // indices run 0, 1, 2, 3, 0.
        if (curr >= spheres.Length)
        {
            curr = 0;
        }

        Vector3 temp = gunTip.transform.position;
        pos1 = temp;
        spheres[curr].transform.position = pos1;
        curr++;

        yield return new WaitForSeconds(.05f);

        if (curr >= spheres.Length)
        {
            curr = 0;
        }

        Vector3 temp2 = gunTip.transform.position;
        pos2 = temp2;
        spheres[curr].transform.position = pos2;
        curr++;

        Vector3 moveDir = pos2 - pos1;

        float prevSpeed = moveSpeed;

        // moveSpeed is the distance covered in one 0.05 s window: a tip moving 0.4 units per
        // second gives 0.02. Update uses it directly as the slerp fraction.
        moveSpeed = Vector3.Distance(pos2, pos1);

        lookAtSphere.transform.position = pos2;


        // Translate works in the sphere's local axes by default; with an unrotated sphere this
        // lands at pos2 + (pos2 - pos1), a point one step ahead of the motion.
        lookAtSphere.transform.Translate(moveDir);
        yield return new WaitForSeconds(.05f);

        // Starting a fresh copy repeats the sampling about every 0.1 s; each run ends right after
        // launching the next.
        StartCoroutine(CoGrabDirections());


    }

    IEnumerator CoSpeedLerp(Vector3 posGoal, float rotTime)
    {

        while (rotTime > 0)
        {
            rotTime -= Time.deltaTime;
            Vector3 inertiaDir = posGoal - transform.position;
            Quaternion lookDir = Quaternion.LookRotation(inertiaDir, gunLooker.transform.up);
            gunLooker.transform.rotation = Quaternion.RotateTowards(gunLooker.transform.rotation, lookDir, (moveSpeed));
            yield return null;
        }
    }

    IEnumerator CoLerpToLook(Quaternion start, Vector3 posGoal)
    {
        Vector3 inertiaDir = posGoal - transform.position;

        Quaternion lookDir = Quaternion.LookRotation(inertiaDir, gunLooker.transform.up);

        float startAngle = Quaternion.Angle(lookDir, gunLooker.transform.rotation);

        print(startAngle);

        while (slerpRate < 1)
        {
            currAngle = Quaternion.Angle(lookDir, gunLooker.transform.rotation);
            // remap gives 0 at startAngle and 1 at 5 degrees; the 0.05 floor keeps the slerp
            // advancing while the angle is still near its start.
            slerpRate = remap(currAngle, startAngle, 5, 0, 1);


            if (slerpRate < .05)
            {
                slerpRate = .05f;
            }

            gunLooker.transform.rotation = Quaternion.Slerp(start, lookDir, slerpRate);

            yield return null;
        }

        StartCoroutine(CoLerpToHome());

        slerpRate = 0f;
    }

    IEnumerator CoLerpToHome()
    {
        Quaternion startLerpRot = gunLooker.transform.rotation;
        float startHomeAngle = Quaternion.Angle(gun.transform.rotation, gunLooker.transform.rotation);

        while (slerpRateHome < 1)
        {
            currAngle = Quaternion.Angle(gun.transform.rotation, gunLooker.transform.rotation);
            slerpRateHome = remap(currAngle, startHomeAngle, 5, 0, 1);


            if (slerpRateHome < .05)
            {
                slerpRateHome = .05f;
            }

            gunLooker.transform.rotation = Quaternion.Slerp(startLerpRot, gun.transform.rotation, slerpRateHome);

            print(slerpRateHome + "rate" + currAngle);


            yield return null;
        }

        slerpRateHome = 0f;
    }

    float AverageRecentSpeeds()
    {
        for (int i = 0; i < speeds.Count; i++)
        {
            sum += speeds[i];
            averageSpeed = sum / speeds.Count;

            if (speeds.Count >= 5)
            {
                sum = 0;
                speeds.Clear();
            }

        }


        return averageSpeed;
    }

    void Update()
    {

        Vector3 inertiaDir = lookAtSphere.transform.position - transform.position;

        Quaternion lookDir = Quaternion.LookRotation(inertiaDir, gunLooker.transform.up);

        // Slerp clamps its fraction, so a moveSpeed of 1 or more snaps straight to the target,
        // while small values keep most of the previous rotation and produce the lag.
        gunLooker.transform.rotation = Quaternion.Slerp(gunLooker.transform.rotation, lookDir, moveSpeed);

        Debug.DrawLine(transform.position, lookAtSphere.transform.position, Color.green);

        // The red sample segment is drawn only while curr lies strictly between 0 and
        // spheres.Length - 1.
        if (curr > 0 && curr < (spheres.Length - 1))
        {
            Debug.DrawLine(pos1, pos2, Color.red);
        }
    }


    /// <summary>
    /// Linear remap. For example, remap(47.5, 90, 5, 0, 1) = (47.5 - 90) / (5 - 90) = 0.5. Equal
    /// from1 and from2 divide by zero and yield infinity or NaN.
    /// </summary>
    public static float remap(float value, float from1, float from2, float to1, float to2)
    {
        return (value - from1) / (from2 - from1) * (to2 - to1) + to1;
    }

}
