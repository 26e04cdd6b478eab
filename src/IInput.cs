/*
 * Input source with a device index, a position, a UI camera and an OpenVR menu button id.
 */
using UnityEngine;
public interface IInput
{
	int index{get;}
	Vector3 pos{get;}
	Camera camUI{get;}
	Valve.VR.EVRButtonId menuButton{get;}
}
