/*
 * Copies only the twist about local x from a hand's rotation onto this transform each frame,
 * inverted on the right side. It then forces fixed x angles whenever the Euler y reads 180.
 */
using UnityEngine;

public class IKUlnaRot : MonoBehaviour
{
    public Transform handInput;
    public bool isRight;

    private bool change;
    private float numChange;

    void Update()
    {
        Quaternion localRot = handInput.transform.localRotation;
        // Zeroing y and z leaves only the rotation about local x.
        localRot.y = localRot.z = 0;
        if(isRight)
            transform.localRotation = Quaternion.Inverse(localRot);
        else
            transform.localRotation = localRot;

        //Flip validation
        if (transform.localEulerAngles.y == 180)
        {
            Vector3 localRotNew = transform.localEulerAngles;
            // change latches the chosen x (90 or 282) on the first frame y reads 180 and reuses it
            // until y leaves 180.
            if (change)
            {
                if (isRight)
                    numChange = localRotNew.x < 270 ? 90 : 282;
                else
                    numChange = localRotNew.x > 270 ? 282 : 90;
                change = false;
            }
            localRotNew.x = numChange;
            transform.localEulerAngles = localRotNew;
        }
        else
        {
            change = true;
        }
        if (isRight)
        {
            Vector3 localRotNew = transform.localEulerAngles;
            // On the right side, y and z both become 0 when y read 180, and 180 otherwise.
            float turn = localRotNew.y == 180 ? 0 : 180;
            localRotNew.y = localRotNew.z = turn;
            transform.localEulerAngles = localRotNew;
        }
    }

}
