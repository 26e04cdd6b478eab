/*
 * Each frame, rounds the two inspector floats and feeds them to the Animator's Horizontal and
 * Vertical integer parameters.
 */
using UnityEngine;

public class FinalFiestaCharacterAnimator : MonoBehaviour {

	Animator character;

	// quick way to check blend tree location
	public float verticalVal;
	public float horizontalVal;
	
	void Start()
	{
		character = GetComponent<Animator>();
	}

    void Update()
    {
        // Mathf.RoundToInt sends halves to the even integer: 0.5 gives 0 and 1.5 gives 2.
        character.SetInteger("Horizontal", Mathf.RoundToInt(horizontalVal));
        character.SetInteger("Vertical", Mathf.RoundToInt(verticalVal));
    }
}
