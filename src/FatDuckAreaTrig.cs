/*
 * Handles ducks that leave the play area in fat duck mode.
 */
using UnityEngine;

public class FatDuckAreaTrig : MonoBehaviour {

	public DuckPool fatPool;
	public MasterGameModeControl masterGameModeControl;

	public void OnTriggerExit(Collider other){
		if (other.tag == "duck") {
			Quack currentQuack = other.gameObject.GetComponent<Quack>();
			// Only fat ducks count as a miss and go back to the fat pool. Ducks that are not fat
			// are left alone.
			if(currentQuack.fat){
				masterGameModeControl.AddFatMiss();
				fatPool.AddDuck(other.gameObject);
				print (other.gameObject.name + "pooled in fat duck mode for being out of play area");
			}
		}
	}
}
