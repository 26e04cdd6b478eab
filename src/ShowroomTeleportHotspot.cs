/*
 * A teleport target the player aims at. One static room value picks which of its three per-room
 * settings apply: the enabled flag, the destination and the next room. Every instance registers
 * itself in a shared static list while it is alive. The static current hotspot and room are shared
 * by all instances and are set by ShowroomTeleporter. Subclasses react through four protected
 * hooks, which the public underscored methods call.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShowroomTeleportHotspot : MonoBehaviour
{
	[HideInInspector]
	public bool isEnabled
	{
		get
		{
			// In room NONE, no hotspot is enabled.
			switch (ShowroomTeleportHotspot.currentRoom)
			{
			case ShowroomTeleportHotspot.Room.PRESS:
				return this.pressIsEnabled;
			case ShowroomTeleportHotspot.Room.SHOW:
				return this.showIsEnabled;
			case ShowroomTeleportHotspot.Room.TARGET:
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
			switch (ShowroomTeleportHotspot.currentRoom)
			{
			case ShowroomTeleportHotspot.Room.PRESS:
				return this.pressDestination;
			case ShowroomTeleportHotspot.Room.SHOW:
				return this.showDestination;
			case ShowroomTeleportHotspot.Room.TARGET:
				return this.targetRoomDestination;
			}
			// In room NONE, the hotspot's own transform serves as the destination.
			return base.transform;
		}
	}

	[HideInInspector]
	public ShowroomTeleportHotspot.Room switchToRoom
	{
		get
		{
			switch (ShowroomTeleportHotspot.currentRoom)
			{
			case ShowroomTeleportHotspot.Room.PRESS:
				return this.pressSwitchToRoom;
			case ShowroomTeleportHotspot.Room.SHOW:
				return this.showSwitchToRoom;
			case ShowroomTeleportHotspot.Room.TARGET:
				return this.targetSwitchToRoom;
			}
			return ShowroomTeleportHotspot.Room.NONE;
		}
	}

	private void Awake()
	{
		ShowroomTeleportHotspot.hotspots.Add(this);
	}

	/// <summary>
	/// The hook runs while the old room is still current, and switchToRoom is read afterwards. For
	/// example, in PRESS with pressSwitchToRoom set to SHOW, the room becomes SHOW.
	/// </summary>
	public void _OnTriggered()
	{
		this.OnTriggered();
		ShowroomTeleportHotspot.currentRoom = this.switchToRoom;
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
		ShowroomTeleportHotspot.hotspots.Remove(this);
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
	/// Linear search of the live hotspots; it returns the first one whose GameObject name matches,
	/// or null when none does.
	/// </summary>
	public static ShowroomTeleportHotspot GetHotspotByName(string name)
	{
		for (int i = 0; i < ShowroomTeleportHotspot.hotspots.Count; i++)
		{
			if (ShowroomTeleportHotspot.hotspots[i].gameObject.name == name)
			{
				return ShowroomTeleportHotspot.hotspots[i];
			}
		}
		return null;
	}

	public static ShowroomTeleportHotspot currentHotspot;

	/// <summary>
	/// Starts at NONE, so no hotspot is enabled until something sets a room.
	/// </summary>
	public static ShowroomTeleportHotspot.Room currentRoom = ShowroomTeleportHotspot.Room.NONE;

	public static List<ShowroomTeleportHotspot> hotspots = new List<ShowroomTeleportHotspot>();

	[Header("Press Room Teleporting Options")]
	public Transform pressDestination;

	[Tooltip("Room state to switch when teleported to")]
	public ShowroomTeleportHotspot.Room pressSwitchToRoom;

	public bool pressIsEnabled;

	[Header("Show Room Teleporting Options")]
	public Transform showDestination;

	[Tooltip("Room state to switch when teleported to")]
	public ShowroomTeleportHotspot.Room showSwitchToRoom;

	public bool showIsEnabled;

	[Header("Target Room Teleporting Options")]
	public Transform targetRoomDestination;

	[Tooltip("Room state to switch when teleported to")]
	public ShowroomTeleportHotspot.Room targetSwitchToRoom;

	public bool targetShowIsEnabled;

	[Header("Other")]
	public GameObject teleportEffect;

	public enum Room
	{
		/// <summary>
		/// NONE is -1, so PRESS is 0: a Room field never set in the inspector holds PRESS, not
		/// NONE.
		/// </summary>
		NONE = -1,
		PRESS,
		SHOW,
		TARGET
	}
}
