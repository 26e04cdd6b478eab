/*
 * Switches control between a shotgun rig and a showcase rig. It moves each rig's mover to its wait
 * or ready point and turns on one rig's character controller, input, control script, camera and
 * audio listener while turning the other's off. TrigSwap reads isShowPlayer, calls SwapPlayer for
 * the other rig and then flips the flag. The shotgun mover is activated at once when chosen. When
 * the shotgun rig is turned off, its mover is deactivated four seconds later.
 */
using System.Collections;
using KinematicCharacterController.Examples;
using UnityEngine;

public class ShowcasePlayerSwap : MonoBehaviour
{
	[Header("ShotgunPlayer")]
	public ExampleCharacterController shotgunCharControl;

	public GameObject shotgunPlayerMover;

	public FPS_PlayerControl shotgunPlayerControl;

	public FPS_PlayerInput shotgunPlayerInput;

	public Camera shotgunPlayerCamera;

	public AudioListener shotgunListener;

	public Transform shotgunPlayerWait;

	public Transform shotgunPlayerReady;

	public Coroutine disableRoutine;

	[Space(20f)]
	[Header("ShowcasePlayer")]
	public ExampleCharacterController showcaseCharControl;

	public GameObject showcasePlayerMover;

	public FPS_PlayerInput showcasePlayerInput;

	public LR_PlayerControl showcasePlayerControl;

	public Camera showcasePlayerCamera;

	public AudioListener showcaseListener;

	public Transform showcasePlayerWait;

	public Transform showcasePlayerReady;

	public bool isShowPlayer = true;

	public void SwapPlayer(bool shotOn)
	{
		if (!shotOn)
		{
			Debug.Log("Swap to showcase player");
			// Only when switching to the showcase rig, DropThat is called on its input before the
			// movers are moved.
			showcasePlayerInput.DropThat();
			showcasePlayerMover.transform.position = showcasePlayerWait.position;
			shotgunPlayerMover.transform.position = shotgunPlayerReady.position;
		}
		else
		{
			Debug.Log("Swap to shotgun player");
			shotgunPlayerMover.transform.position = shotgunPlayerWait.position;
			showcasePlayerMover.transform.position = showcasePlayerReady.position;
		}
		showcaseCharControl.enabled = !shotOn;
		showcasePlayerInput.enabled = !shotOn;
		showcasePlayerControl.enabled = !shotOn;
		showcasePlayerCamera.enabled = !shotOn;
		showcaseListener.enabled = !shotOn;
		showcasePlayerMover.SetActive(!shotOn);
		shotgunCharControl.enabled = shotOn;
		shotgunPlayerInput.enabled = shotOn;
		shotgunPlayerControl.enabled = shotOn;
		shotgunPlayerCamera.enabled = shotOn;
		shotgunListener.enabled = shotOn;
		if (shotOn)
		{
			shotgunPlayerMover.SetActive(shotOn);
		}
		else
		{
			// The shotgun mover stays active during the delay, and the handle is kept in
			// disableRoutine.
			disableRoutine = StartCoroutine(CoWaitAndDisable());
		}
	}

	private IEnumerator CoWaitAndDisable()
	{
		yield return new WaitForSeconds(4f);
		// The flag is checked again because TrigSwap may have switched back to the shotgun rig
		// during the wait, and that rig's mover must stay active.
		if (isShowPlayer)
		{
			shotgunPlayerMover.SetActive(value: false);
		}
	}

	public void TrigSwap()
	{
		if (isShowPlayer)
		{
			SwapPlayer(shotOn: true);
			// The flag changes only after SwapPlayer returns, so the next TrigSwap picks the
			// opposite rig.
			isShowPlayer = false;
		}
		else
		{
			SwapPlayer(shotOn: false);
			isShowPlayer = true;
		}
	}
}
