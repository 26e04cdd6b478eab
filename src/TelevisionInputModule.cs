using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

// inheriting from the BaseInputModule class
public class TelevisionInputModule : BaseInputModule
{
    private GameObject curObject; // holds the current ui element focused on
    private GameObject lstObject; // holds the ui element focused in the last frame

    private bool curIsInputDown;
    private bool lstIsInputDown;

    // for onclick event
    private bool hasClicked;
    public LR_PlayerControl playerControl;

    protected override void Start()
    {
        playerControl = FindObjectOfType<LR_PlayerControl>();
    }

    /// <summary>
    /// Runs once per event-system tick. It uses the target and trigger state stored by
    /// ExecuteEvent, then clears them, so a tick with no new report means no target and trigger up.
    /// </summary>
    public override void Process()
    {
        if (curObject == null && lstObject == null)
        {
            return;
        }

        // initialize the click event
        // also handles resetting the click event
        if (!curIsInputDown)
        {
            hasClicked = false;
        }

        if (lstObject != null && lstObject != curObject)
        {
            ExecuteEvents.Execute(lstObject, new PointerEventData(eventSystem), ExecuteEvents.pointerExitHandler);
            lstObject = null;
        }

        // if focused on the same object as last frame
        if (curIsInputDown && curObject == lstObject && !hasClicked)
        {
            // A click needs the trigger held over the same object on two ticks in a row.
            // hasClicked stops it repeating until the trigger is released.
            ExecuteEvents.Execute(curObject, new PointerEventData(eventSystem), ExecuteEvents.pointerClickHandler);
            hasClicked = true;
        }

        // handle OnEnter
        if (curObject != lstObject)
        {
            ExecuteEvents.Execute(curObject, new PointerEventData(eventSystem), ExecuteEvents.pointerEnterHandler);
        }

        lstIsInputDown = curIsInputDown;
        lstObject = curObject;

        // Cleared so the next tick only sees what ExecuteEvent reports after this point.
        curObject = null;
        curIsInputDown = false;
    }

    public void ExecuteEvent(Vector3 pos, bool isButtonDown)
    {
        PointerEventData eventObject = new PointerEventData(eventSystem);
        eventObject.position = pos;
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventObject, results);
        RaycastResult first = BaseInputModule.FindFirstRaycast(results);
        curObject = first.gameObject;
        curIsInputDown = isButtonDown;
    }
}
