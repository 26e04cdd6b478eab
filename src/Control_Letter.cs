/*
 * Each board letter reacts when the object named "magicup" enters its trigger sphere. A normal
 * letter sends its string to the Control_Ouiji board, and a reset letter clears the board.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Control_Letter : MonoBehaviour {

    public Control_Ouiji ouiji;
    public bool isThisReset;
    public string texter;
    public SphereCollider sphereCol;

	// Use this for initialization
	void Start () {
        sphereCol = GetComponent<SphereCollider>();
	}
	
	void OnTriggerEnter(Collider col)
    {
        if (col.name == "magicup")
        {
            if(isThisReset == false)
            {
                // The sphere stays off until the coroutine turns it back on one second later, so
                // the same pass cannot add this letter again.
                sphereCol.enabled = false;
                StartCoroutine(CoWaitAndEnable());
                ouiji.SendMessage("InputText", texter);
            }
            else
            {
                ouiji.SendMessage("InputReset");
            }
         
        }
    }
    IEnumerator CoWaitAndEnable()
    {
        yield return new WaitForSeconds(1f);
        sphereCol.enabled = true;
    }
}
