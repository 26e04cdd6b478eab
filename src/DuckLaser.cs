/*
 * Acts as the IInput source for DuckInput. It registers itself as DuckInput.di's input item at
 * Start, and each frame records its position and, when right is set, the right controller's index,
 * which the interface properties return.
 */
using Rewired;
using UnityEngine;
using Valve.VR;

public class DuckLaser : MonoBehaviour, IInput
{
    public LineRenderer laser;

    public int deviceIndex;

    public int index
    {
        get
        {
            return deviceIndex;
        }
    }
    public Vector3 laserPos;
    public Vector3 pos
    {
        get
        {
            return laserPos;
        }
    }
    public Camera laserCam;
    public Camera camUI
    {
        get
        {
            return laserCam;
        }
    }
    public EVRButtonId interactButton;
    public EVRButtonId menuButton
    {
        get
        {
            return interactButton;
        }
    }
    public bool right = true;

    // Use this for initialization
    void Start()
    {
        // Relies on DuckInput.di being assigned in Awake, which runs earlier.
        DuckInput.di.inputItem = this;
    }

    // Update is called once per frame
    void Update()
    {
        if (right)
        {
            deviceIndex = VRController.rightIndex;
        }

        laserPos = transform.position;
    }
}
