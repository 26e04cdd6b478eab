/*
 * Pressing P fills the array of every active LineRenderer in the scene and, at the same index, the
 * array of its GameObject.
 */
using UnityEngine;

public class FindLineRends : MonoBehaviour {
    public GameObject[] lineObjects;
    public LineRenderer[] lineRends;

    void FindLines() {
        lineRends = FindObjectsOfType<LineRenderer>();
        lineObjects = new GameObject[lineRends.Length];
        for(int i = 0; i < lineRends.Length; i++) {
            lineObjects[i] = lineRends[i].gameObject;
        }
    }

    // Update is called once per frame
    void Update () {
	    if(Input.GetKeyDown(KeyCode.P)) {
            FindLines();
        }
	}
}
