/*
 * Each clock trigger flips one hour of Control_Staredown when the object named "HourLock" enters
 * or leaves it. On entry it lights its own eyes and plays the correct clip; on exit it dims them
 * and plays the wrong clip.
 */
using UnityEngine;

public class Control_SecretClockControl : MonoBehaviour {

    public Control_Staredown staredown;
    public int hourToSend;
    public GameObject leftEye;
    public GameObject rightEye;

	// Use this for initialization
	void Start () {
        rightEye.SetActive(false);
        leftEye.SetActive(false);
    }

    void OnTriggerEnter(Collider col)
    {

        if (col.name == "HourLock")
        {
            rightEye.SetActive(true);
            leftEye.SetActive(true);

            staredown.SendMessage("SetTimeHour", hourToSend);
            staredown.PlayCorrectClip();
        }

    }
    void OnTriggerExit(Collider col)
    {

        if (col.name == "HourLock")
        {
            rightEye.SetActive(false);
            leftEye.SetActive(false);

            // Sending the same hour again toggles that flag back off.
            staredown.SendMessage("SetTimeHour", hourToSend);
            staredown.PlayWrongClip();
        }

    }
}
