/*
 * Left controller entering turns pump forward hand control on unless holding a shell; leaving
 * turns it off.
 */
using UnityEngine;

public class CloseBox : MonoBehaviour {
	public Pump pump;

	void OnTriggerEnter(Collider other){
		if(other.tag == "controlL"){
			if(!pump.shellInHand)
			pump.forwardHandControl = true;
		}
	}
	void OnTriggerExit(Collider other){
		if(other.tag == "controlL"){
			pump.forwardHandControl = false;
		}
	}

}
