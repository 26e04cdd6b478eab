using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// This casts UI rays from the world point inputItem.pos, seen through inputItem.camUI. Subclasses
/// supply inputItem and the hover hooks.
/// </summary>
public abstract class BaseInput : BaseInputModule
{
	protected GameObject currGo;
	protected PointerEventData lookData;
	public IInput inputItem;
	protected bool canClick = true;

	protected BaseInput()
	{

	}

	public override void ActivateModule()
	{
		base.ActivateModule();

		// lookData is created once and reused across activations.
		if (lookData == null)
		{
			lookData = new PointerEventData(eventSystem);
		}
	}

	void GetLookPointerEventData()
	{
		//Reset so that we update correctly if we look at / away from special objects
		lookData.Reset();
		//The Camera is also different for UI Objects nested within a canvas.
		lookData.position = inputItem.camUI.WorldToScreenPoint(inputItem.pos);

		//Find Objects
		eventSystem.RaycastAll(lookData, m_RaycastResultCache);
		// Only the first hit counts. The cache is cleared so the next frame starts empty.
		lookData.pointerCurrentRaycast = FindFirstRaycast(m_RaycastResultCache);
		m_RaycastResultCache.Clear();
	}

	public override void Process()
	{
		// Without an input item, no hover, selection or submit happens.
		if (inputItem == null)
		{
			return;
		}

		GetLookPointerEventData();

		//Get Objects we are looking at.
		if (lookData.pointerCurrentRaycast.gameObject != currGo)
		{
			// The leave hook runs before currGo changes, so subclasses still see the old object.
			leaveUIObject();
			currGo = lookData.pointerCurrentRaycast.gameObject;

			//Add a bump on new UI canvas
			if (currGo && currGo.GetComponent<Selectable>() && inputItem.index != -1){
				var device = SteamVR_Controller.Input(inputItem.index);
				device.TriggerHapticPulse(1000, Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad); 
			}
			hitNewUIObject();

			// Selection follows gaze. Looking at nothing clears it.
			eventSystem.SetSelectedGameObject(currGo);
			HandlePointerExitAndEnter(lookData, currGo);

		}

		//Check if the students has Pressed the Submit button while looking at an item.
		if (inputItem != null && inputItem.index != -1)
		{
			var device = SteamVR_Controller.Input(inputItem.index);
			// GetPressDown fires once per press. Submit goes to the nearest handler up the
			// hierarchy.
			if (canClick && device.GetPressDown(inputItem.menuButton))
			{
				if (lookData.pointerCurrentRaycast.gameObject)
				{
					GameObject go = lookData.pointerCurrentRaycast.gameObject;
					ExecuteEvents.ExecuteHierarchy(go, lookData, ExecuteEvents.submitHandler);
				}
			}
		}
	}

	public virtual void hitNewUIObject()
	{

	}

	public virtual void leaveUIObject()
	{

	}


}
