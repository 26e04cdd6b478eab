/*
 * On its first grab, a pizza reports its pizzaNumber to the scene's ShowroomChecklist through
 * PizzaConfirm; later grabs only run the base grab.
 */
using UnityEngine;
using Valve.VR;
using UnityEngine.Audio;



public class PizzaGrabber : HandGrabbable {

    public ShowroomChecklist checklist;
    public int pizzaNumber;
    bool grabbeding;

    void Start() {
        checklist = FindObjectOfType<ShowroomChecklist>();
    }

    protected override void OnGrab(bool isSilent = false) {
        base.OnGrab(false);
        // Without a checklist the flag stays false, so a later grab can still report.
        if (!grabbeding && checklist) {
            checklist.SendMessage("PizzaConfirm", pizzaNumber);
            grabbeding = true;
            print("got it");
        }
    }
}
