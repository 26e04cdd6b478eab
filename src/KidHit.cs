/*
 * After a three-second delay from Start, any collision faster than 0.75 relative speed sends
 * KidHit to the DreamControl. It then sends FlipUp or FlipSide, chosen by the other object's name,
 * and also GlassWall when that object is the toy truck.
 */
using UnityEngine;
using Valve.VR;
using UnityEngine.Audio;

public class KidHit : MonoBehaviour {


    public DreamControl dreamControl;
    bool dreaming;
	// Use this for initialization
	void Start () {
        // Until this invocation sets dreaming, every collision is ignored.
        Invoke("Dreaming", 3f);
	}

    public void Dreaming() {
        dreaming = true;
    }
	
    void OnCollisionEnter(Collision collision) {

        if (dreaming) {
            if (collision.relativeVelocity.magnitude > 0.75) {
                dreamControl.SendMessage("KidHit");
                // Names are matched exactly, so any other name, including a renamed globe, leads
                // to FlipSide.
                if (collision.gameObject.name == "interactable_globe" || collision.gameObject.name == "centerpole" || collision.gameObject.name == "globe_combine") {
                    dreamControl.SendMessage("FlipUp");
                }
                else {
                    dreamControl.SendMessage("FlipSide");
                }

                if(collision.gameObject.name == "_Combined Mesh [interactable_toy_truck]" || collision.gameObject.name == "interactable_toy_truck")
                {
                    dreamControl.SendMessage("GlassWall");
                }
            }
        }
    }
}
