/*
 * Finds a DreamControl at Start and relays WakeTheFuckUp to its DreamSwitch.
 */
using UnityEngine;

public class KidWakeup : MonoBehaviour {
    
    public DreamControl Dreamer;
    public void WakeTheFuckUp() {
        Dreamer.DreamSwitch();
    }
    void Start() {
        Dreamer = FindObjectOfType<DreamControl>();
    }
}
