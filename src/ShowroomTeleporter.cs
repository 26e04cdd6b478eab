/*
 * Reads one tracked controller each frame, casts a ray from the gun's fire point and teleports the
 * camera rig to hotspots the player aims at and fires on. It drives the focus, blur, exit and
 * trigger calls on ShowroomTeleportHotspot. It also updates the static current hotspot that
 * ShowroomTimeSpent polls. ShowroomGunManager picks which controller svrTrackedObject points to.
 */
using UnityEngine;

public class ShowroomTeleporter : MonoBehaviour
{
	private void Start()
	{
		// Places the rig at the start hotspot's show destination while setting the room to PRESS.
		if (startRoomHotspot != null)
		{
			cameraRig.position = startRoomHotspot.showDestination.position;
			ShowroomTeleportHotspot.currentHotspot = startRoomHotspot;
			ShowroomTeleportHotspot.currentRoom = ShowroomTeleportHotspot.Room.PRESS;
		}
		if (DuckSeasonManager.instance.isLightgunPerif)
		{
			base.transform.localPosition = perifGrabbedPosition;
			base.transform.localRotation = Quaternion.Euler(perifGrabbedRotation);
		}
	}

	private void Update()
	{
		// Does nothing until the tracked object has a device index and SteamVR returns a device
		// for it.
		if (this.svrTrackedObject.index == SteamVR_TrackedObject.EIndex.None)
		{
			return;
		}
		SteamVR_Controller.Device device = SteamVR_Controller.Input((int)this.svrTrackedObject.index);
		if (device == null)
		{
			return;
		}
		if (device.GetHairTriggerUp() && myAudioSource != null)
		{
			myAudioSource.PlayOneShot(myAudioSource.clip);
		}
		if (device.GetHairTriggerDown() && lightEffect != null)
		{
			lightEffect.SetActive(true);
		}
		if (device.GetHairTriggerUp() && lightEffect != null)
		{
			lightEffect.SetActive(false);
		}
		RaycastHit raycastHit;
		// Only hits within 8.5 units count. A hit on an object not tagged "exit" leaves the
		// current focus unchanged; only a miss blurs it.
		if (Physics.Raycast(firePointTransform.position, firePointTransform.forward, out raycastHit, 8.5f))
		{
			if (raycastHit.transform.tag == "exit")
			{
				ShowroomTeleportHotspot hotspot = raycastHit.collider.gameObject.GetComponent<ShowroomTeleportHotspot>();
				if (hotspot == null)
				{
					if (this.lastFocusedHotspot != null)
					{
						this.lastFocusedHotspot._OnBlur();
						this.lastFocusedHotspot = null;
					}
					return;
				}
				// Blurs the old hotspot before focusing a new one. Aiming at the same hotspot
				// across frames fires _OnFocus only once.
				if (this.lastFocusedHotspot != null)
				{
					if (this.lastFocusedHotspot != hotspot)
					{
						this.lastFocusedHotspot._OnBlur();
						this.lastFocusedHotspot = null;
					}
				}
				if (hotspot != this.lastFocusedHotspot)
				{
					hotspot._OnFocus();
				}
				this.lastFocusedHotspot = hotspot;
				if (device.GetHairTriggerDown())
				{
					// The destination is read before _OnTriggered changes the room, so it comes
					// from the room being left. For example, in PRESS with pressDestination X and
					// pressSwitchToRoom SHOW, the rig moves to X and the room then becomes SHOW.
					if (hotspot.isEnabled)
					{
						if (hotspot.destination != null)
						{
							cameraRig.position = hotspot.destination.position;
						}
						else
						{
							cameraRig.position = hotspot.gameObject.transform.position;
						}
					}
					if (hotspot.isEnabled)
					{
						// The previous current hotspot is reactivated and exited, then the
						// destination object is deactivated. The destination becomes the current
						// hotspot if it has a hotspot component, so the next teleport reactivates
						// it.
						if (ShowroomTeleportHotspot.currentHotspot != null)
						{
							ShowroomTeleportHotspot.currentHotspot.gameObject.SetActive(true);
							ShowroomTeleportHotspot.currentHotspot._OnExit();
						}
						if (hotspot.destination != null)
						{
							hotspot.destination.gameObject.SetActive(false);
						}
						ShowroomTeleportHotspot destinationHotspot = (hotspot.destination != null) ? hotspot.destination.GetComponent<ShowroomTeleportHotspot>() : null;
						if (destinationHotspot != null)
						{
							ShowroomTeleportHotspot.currentHotspot = destinationHotspot;
						}
						else
						{
							ShowroomTeleportHotspot.currentHotspot = hotspot;
						}
					}
					// Runs even when the hotspot is disabled for the room, so its hook and room
					// switch still happen.
					hotspot._OnTriggered();
				}
			}
		}
		else if (this.lastFocusedHotspot != null)
		{
			this.lastFocusedHotspot._OnBlur();
			this.lastFocusedHotspot = null;
		}
	}

	[Header("Hotspots")]
	public ShowroomTeleportHotspot startRoomHotspot;

	[Header("Attachments")]
	public Transform firePointTransform;

	public SteamVR_TrackedObject svrTrackedObject;

	public Transform cameraRig;

	public AudioSource myAudioSource;

	public GameObject lightEffect;

	private Vector3 defaultPosition;

	private Quaternion defaultRotation;

	public ShowroomTeleportHotspot currentHotspot;

	public ShowroomTeleportHotspot lastFocusedHotspot;

	[Space(10f)]
	[Header("Lightgun Perif")]
	public Vector3 perifGrabbedRotation = Vector3.zero;

	public Vector3 perifGrabbedPosition = Vector3.zero;
}
