/*
 * Each frame this script aims the glove pivot from the elbow and then limits how far it can bend.
 * It builds a look rotation on the negated elbow-to-pivot vector and assigns it to the pivot. Then
 * it reads that rotation's Euler angles, clamps them against the right-hand or left-hand limits,
 * and writes the result back as the pivot's local Euler angles. The clamped write is the one that
 * lasts for the frame.
 */
using UnityEngine;

public class GloveLook : MonoBehaviour
{

    public Transform elbow; // Get reference from Hand Effector
    public Transform gloveRotator; // Pivot for glove asset
    public bool right;
    public float lowYR;
    public float lowYL;

    [Header ("RightContraints")]
    public float lowXR = -20;
    public float highXR = 20;
    public float highYR = 20;
    public float lowZR = -90;
    public float highZR = -90;

    [Space (20f)]
    [Header ("LeftContraints")]
    public float lowXL = -20;
    public float highXL = 20;
    public float highYL = 20;
    public float lowZL = -90;
    public float highZL = -90;

    public float speed = 1F;

    void Update()
    {

        // Get a free rotation
        Vector3 rotationVector = gloveRotator.transform.position - elbow.transform.position;
        // Negating the vector turns the pivot's forward back toward the elbow. Passing the pivot's
        // current up keeps the roll it had last frame.
        Quaternion rotation = Quaternion.LookRotation(-rotationVector, gloveRotator.transform.up);

        gloveRotator.transform.rotation = rotation;

        //Just some clamping so that the hand does not bend to far around.
        if (right)
        {

            Vector3 newRotation = rotation.eulerAngles;
            // Euler x comes back in 0..360, so this maps it to -180..180 before clamping. For
            // example, 350 becomes -10, which is inside the defaults of -20..20; unmapped, it
            // would be clamped to 20.
            if (newRotation.x > 180f) { newRotation.x -= 360f; }
            if (newRotation.x > highXR) { newRotation.x = highXR; }
            if (newRotation.x < lowXR) { newRotation.x = lowXR; }

            // Y is not remapped. With lowYR at its default of 0 and highYR at 20, a y of 350 is
            // clamped to 20.
            if (newRotation.y > highYR) { newRotation.y = highYR; }
            if (newRotation.y < lowYR) { newRotation.y = lowYR; }

            // With both Z defaults at -90, every z ends at -90. Euler z is never negative, so the
            // high test sets it and the low test then leaves it.
            if (newRotation.z > highZR) { newRotation.z = highZR; }
            if (newRotation.z < lowZR) { newRotation.z = lowZR; }

            gloveRotator.transform.localEulerAngles = newRotation;
        }
        else
        {

            Vector3 newRotation2 = rotation.eulerAngles;

            // The left branch works on raw 0..360 angles. With the default highXL of 20, any x
            // from 20 up to 120 is set to 20.
            if (newRotation2.x >= highXL && newRotation2.x < highXL + 100f)
            {
                newRotation2.x = highXL;
            }
            if (newRotation2.x <= lowXL && newRotation2.x > -50f)
            {
                newRotation2.x = lowXL;
            } 

            // Angles from 300 up, which are tilts of up to 60 degrees the other way, are all set
            // to lowXL. For example, 350 becomes -20.
            if(newRotation2.x >= 300f)
            { 
                newRotation2.x = lowXL;
            }

            if (newRotation2.y > highYL)
            {
                newRotation2.y = highYL;
            }
            if (newRotation2.y < lowYL)
            {
                newRotation2.y = lowYL;
            }

            if (newRotation2.z > highZL)
            {
                newRotation2.z = highZL;
            }
            if (newRotation2.z < lowZL)
            {
                newRotation2.z = lowZL;
            }
        
            gloveRotator.transform.localEulerAngles = newRotation2;
        }

        Debug.DrawLine(gloveRotator.transform.position, gloveRotator.transform.up, Color.green);
        Debug.DrawLine(gloveRotator.transform.position, elbow.transform.position, Color.blue);

    }
}
