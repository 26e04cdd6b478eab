using CinemaDirector;
using UnityEngine;

/// <summary>
/// Holds a cutscene reference and a started flag; it does nothing on its own.
/// </summary>
public class ButtonTower : MonoBehaviour {

    public Cutscene cutscene;
    public bool hasStarted;

    void Awake()
    {
    }

    // Update is called once per frame
    void Update () {
		
	}
}
