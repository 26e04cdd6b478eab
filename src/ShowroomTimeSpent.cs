/*
 * Once a second, checks which hotspot the player stands at. It counts the seconds spent at the
 * start room, the showroom and the hallway, and ticks off checklist items once each count reaches
 * its target. The counters are never reset, so time adds up across separate visits. It also hides
 * the checklist while the player is in the shotgun gallery.
 */
using System.Collections;
using UnityEngine;

public class ShowroomTimeSpent : MonoBehaviour
{
	private void Start()
	{
		base.StartCoroutine("WhereAmI");
	}

	private void OnEnabled()
	{
	}

	private void Update()
	{
	}

	private IEnumerator WhereAmI()
	{
		for (;;)
		{
			// Nothing is counted or toggled until the teleporter sets a current hotspot.
			if (ShowroomTeleportHotspot.currentHotspot != null)
			{
				if (ShowroomTeleportHotspot.currentHotspot.name == "TS_Start" || ShowroomTeleportHotspot.currentHotspot.name == "TS_StartRoomDoor")
				{
					// Counts up to the target and stops there. For example, checkedTime_Dog at 20
					// means about twenty one-second ticks at the hallway.
					if (this.lastedTime_Press < this.checkedTime_Press)
					{
						this.lastedTime_Press++;
					}
					if (this.lastedTime_Press >= this.checkedTime_Press)
					{
						// Once the target is reached, the item is re-checked every tick while the
						// player stays, e.g. 120 ticks at the start room; CheckItem ignores repeats.
						ShowroomChecklist.CheckItem(ShowroomChecklist.ListItem.WATCHGAMEPLAY);
					}
				}
				if (ShowroomTeleportHotspot.currentHotspot.name == "TS_Showroom01" || ShowroomTeleportHotspot.currentHotspot.name == "TS_Showroom02")
				{
					if (this.lastedTime_Commercial < this.checkedTime_Commercial)
					{
						this.lastedTime_Commercial++;
					}
					if (this.lastedTime_Commercial >= this.checkedTime_Commercial)
					{
						ShowroomChecklist.CheckItem(ShowroomChecklist.ListItem.WATCHTRAILER);
					}
				}
				if (ShowroomTeleportHotspot.currentHotspot.name == "TS_Hallway")
				{
					if (this.lastedTime_Dog < this.checkedTime_Dog)
					{
						this.lastedTime_Dog++;
					}
					if (this.lastedTime_Dog >= this.checkedTime_Dog)
					{
						ShowroomChecklist.CheckItem(ShowroomChecklist.ListItem.PETDOG);
					}
				}
				if (ShowroomTeleportHotspot.currentHotspot.name == "TS_ShotgunGallery")
				{
					this.checklist.VisuallyActive(false);
				}
				else
				{
					this.checklist.VisuallyActive(true);
				}
			}
			yield return new WaitForSeconds(1f);
		}
	}

	public ShowroomChecklist checklist;

	private float lastedTime_Press;

	public float checkedTime_Press = 120f;

	private float lastedTime_Commercial;

	public float checkedTime_Commercial = 120f;

	private float lastedTime_Dog;

	public float checkedTime_Dog = 20f;
}
