/*
 * A grabbable that cannot be moved: triggering it turns its material green and logs a message,
 * while dropping or blurring turns it white.
 */
using UnityEngine;
using Valve.VR;

public class TestGrabbable : HandGrabbable {

    Renderer myRenderer;
    protected override void Awake() {
        base.Awake();
        myRenderer = GetComponent<Renderer>();
        // Set after base.Awake, so this value is the one in effect.
        state = states.IMMOBILE;
    }
    protected override void OnDrop() {
        base.OnDrop();
        myRenderer.material.color = Color.white;
    }
    protected override void OnBlur() {
        base.OnBlur();
        myRenderer.material.color = Color.white;
    }
    protected override void OnTrigger() {
        base.OnTrigger();
        myRenderer.material.color = Color.green;
        Debug.Log("this worked!");
    }
}
