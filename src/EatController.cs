/*
 * Eats a grabbable item one piece at a time through the eatable parts among its children.
 */
using UnityEngine;

public class EatController : MonoBehaviour {

	public eatable[] EatableSubobjects; //populate from children

	private int subs;
	public HandGrabbable HandGrabbableThingy;

	public int currBite = 1;
	
	void Awake(){
		if (HandGrabbableThingy == null) {
			HandGrabbableThingy = GetComponent<HandGrabbable>();
		}
		// Parts are only gathered from the children when none were assigned, and each part gets a
		// link back to this controller.
		if (EatableSubobjects.Length <= 0) {
			EatableSubobjects = GetComponentsInChildren<eatable>();
		}
		foreach (eatable bite in EatableSubobjects) {
			bite.parentController = this;
		}
	}

	void Start(){
		subs = EatableSubobjects.Length;
	}

	public void TakeABite(LR_PlayerControl playerControl){
		// Pieces are eaten from the end of the array. With three pieces, currBite 1, 2 and 3 picks
		// index 2, then 1, then 0, and after the third bite currBite is 4, so eating is finished.
		EatableSubobjects[EatableSubobjects.Length-currBite].JustEatIt();
		currBite++;
		if (currBite > EatableSubobjects.Length) {
			playerControl.DoneEating();
		}
	}

	/// <summary>
	/// Each call counts one part as gone. When the count reaches zero, every hand holding the item
	/// drops it before the item is turned off.
	/// </summary>
	public void CheckList(){
		subs--;
		if (subs <= 0) {
			for(int i = 0; i < HandGrabbableThingy.grabbers.Count; i++){
				HandGrabbableThingy.grabbers[i].Drop ();
			}
			print ("Turn this off its eaten!");
			gameObject.SetActive (false);
		}
	}
}
