using UnityEngine;
using Valve.VR.InteractionSystem;

public class PredictTrajectory : MonoBehaviour
{
	public LR_PlayerControl 	lrPlayerControl;
	public LineRenderer 		pointerLineRenderer;
	public GameObject 			teleportPointerObject;
	public Transform 			pointerStartTransform;
	public TeleportArc 			teleportArc;
	public GameObject 			cameraObj;
	public Vector3 				pointedAtPosition;
	public Transform 			destinationReticleTransform;
	public bool hitSomething;
	public float arcDistance = 10;


	void Start()
	{
		lrPlayerControl = FindObjectOfType<LR_PlayerControl> ();
	}

	void Update() {

		Vector3 startPos = pointerStartTransform.position;
		Vector3 endPos;
		Vector3 forward = pointerStartTransform.forward;
		hitSomething = false;
		// lrPlayerControl is found in Start, so an LR_PlayerControl must exist in the scene before
		// the first Update.
		Vector3 vel = lrPlayerControl.throwVector * lrPlayerControl.throwForce;
		TeleportMarkerBase hitTeleportMarker = null;

		float currDot = Vector3.Dot ( forward, Vector3.up );
		float dotFromCamera = Vector3.Dot ( forward, cameraObj.transform.forward );


		// IF we're not pointed at the ground.
		bool shouldTeleportOnReticle = false;
		// Pointing up is required more strictly when aiming along the camera's view (0.75) than
		// when aiming against it (0.5).
		if ( ( dotFromCamera > 0 && currDot > 0.75f ) || ( dotFromCamera < 0 && currDot > 0.5f ) )
		{
			shouldTeleportOnReticle = true;
		}

		// The arc starts from the throw vector times the throw force, so the preview follows the
		// player's throw rather than the pointer's forward direction.
		teleportArc.SetArcData ( startPos, vel, true, shouldTeleportOnReticle );

		// If we hit something
		RaycastHit hit;
		if (teleportArc.DrawArc(out hit))
		{
			hitSomething = true;
		}

		// If our reticle hit something.
		if ( shouldTeleportOnReticle )
		{
			hitTeleportMarker = null;
		}

		
		// When nothing was hit, hit is default and this is the zero point.
		pointedAtPosition = hit.point;

		
		// If we hit something...
		if ( hitSomething )
		{
			// End position becomes where we hit...
			endPos = hit.point;

		}
		else
		{
			// End position is the end of the arc.
			endPos = teleportArc.GetArcPositionAtTime(teleportArc.arcDuration);
		}	

		// Actual ray renderer (or some other 3d representation of where you are aiming)
		pointerLineRenderer.SetPosition ( 0, startPos );
		// The line is straight from the pointer to the hit point or to the arc's end, not a curve
		// along the arc.
		pointerLineRenderer.SetPosition ( 1, endPos );

	}

}
