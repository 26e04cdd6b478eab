/*
 * A standalone variant of the hotspot, with the same per-room enabled flag and destination lookup
 * but no room switching. Triggering it only runs the hook, so its static room stays at whatever
 * other code sets. It keeps its own static registry and room, separate from
 * ShowroomTeleportHotspot's.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShowroomTeleportHotspotNew : MonoBehaviour
{
	[HideInInspector]
	public bool isEnabled
	{
		get
		{
			// currentRoom starts at PRESS and the enum has only these three cases. The false
			// fallback is reached only by a Room value cast from an out-of-range integer.
			switch (ShowroomTeleportHotspotNew.currentRoom)
			{
			case ShowroomTeleportHotspotNew.Room.PRESS:
				return this.pressIsEnabled;
			case ShowroomTeleportHotspotNew.Room.SHOW:
				return this.showIsEnabled;
			case ShowroomTeleportHotspotNew.Room.TARGET:
				return this.targetShowIsEnabled;
			}
			return false;
		}
	}

	[HideInInspector]
	public Transform destination
	{
		get
		{
			switch (ShowroomTeleportHotspotNew.currentRoom)
			{
			case ShowroomTeleportHotspotNew.Room.PRESS:
				return this.pressDestination;
			case ShowroomTeleportHotspotNew.Room.SHOW:
				return this.showDestination;
			case ShowroomTeleportHotspotNew.Room.TARGET:
				return this.targetRoomDestination;
			}
			// Same fallback as isEnabled: a room value outside the three cases yields the
			// hotspot's own transform.
			return base.transform;
		}
	}

	private void Awake()
	{
		ShowroomTeleportHotspotNew.hotspots.Add(this);
	}

	public void _OnTriggered()
	{
		this.OnTriggered();
	}

	public void _OnFocus()
	{
		if (this.teleportEffect != null)
		{
			this.teleportEffect.SetActive(true);
		}
		this.OnFocus();
	}

	public void _OnBlur()
	{
		if (this.teleportEffect != null)
		{
			this.teleportEffect.SetActive(false);
		}
		this.OnBlur();
	}

	public void _OnExit()
	{
		this.OnExit();
	}

	private void OnDestroy()
	{
		ShowroomTeleportHotspotNew.hotspots.Remove(this);
	}

	protected virtual void OnFocus()
	{
	}

	protected virtual void OnBlur()
	{
	}

	protected virtual void OnExit()
	{
	}

	protected virtual void OnTriggered()
	{
	}

	/// <summary>
	/// Returns the first registered instance whose GameObject name matches, or null.
	/// </summary>
	public static ShowroomTeleportHotspotNew GetHotspotByName(string name)
	{
		for (int i = 0; i < ShowroomTeleportHotspotNew.hotspots.Count; i++)
		{
			if (ShowroomTeleportHotspotNew.hotspots[i].gameObject.name == name)
			{
				return ShowroomTeleportHotspotNew.hotspots[i];
			}
		}
		return null;
	}

	public static ShowroomTeleportHotspotNew.Room currentRoom = ShowroomTeleportHotspotNew.Room.PRESS;

	public static List<ShowroomTeleportHotspotNew> hotspots = new List<ShowroomTeleportHotspotNew>();

	[Header("Press Room Teleporting Options")]
	public Transform pressDestination;

	public bool pressIsEnabled;

	[Header("Show Room Teleporting Options")]
	public Transform showDestination;

	public bool showIsEnabled;

	[Header("Target Room Teleporting Options")]
	public Transform targetRoomDestination;

	public bool targetShowIsEnabled;

	[Header("Other")]
	public GameObject teleportEffect;

	public enum Room
	{
		PRESS,
		SHOW,
		TARGET
	}
}
