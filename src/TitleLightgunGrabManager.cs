/*
 * A title-scene grab manager that finds each hand's controller render model by matching its parent
 * transform with that hand's grabber, and resets the hands by refreshing and unequipping the
 * lightgun.
 */
using UnityEngine;
using Valve.VR;
using UnityEngine.UI;
using Valve.VR.InteractionSystem;

public class TitleLightgunGrabManager : HandGrabberManager {

    public SteamVR_RenderModel[] models;
   
    public GameObject controllerModelLeft {
        get {
            // Linear search on every read; returns null when no model shares the parent.
            foreach(SteamVR_RenderModel model in models) {
                if(model.transform.parent == handGrabberLeft.transform.parent) {
                    return model.gameObject;
                }
            }
            return null;
        }
    }

    public GameObject controllerModelRight {
        get {
            foreach (SteamVR_RenderModel model in models) {
                if (model.transform.parent == handGrabberRight.transform.parent) {
                    return model.gameObject;
                }
            }
            return null;
        }
    }
    /// <summary>
    /// Use this to reset hands from a scene to start grabbing the correct type of grabbable
    /// </summary>
    public void Reset() {
        Refresh();
        UnequipPerifLightgun();
    }
}
