/*
 * Holds a target object to this hand through a ConfigurableJoint whose drives are set from the
 * inspector fields in Awake. Focus picks a target and marks its state, Grab connects its rigidbody
 * to the joint, and Pull first moves the object toward the hand along an eased path in CoPull and
 * then calls Grab. CoDetermineGrabComplete waits until the object is within 0.01 units, sets
 * isGrabbing and runs OnGrabComplete, which (except for CRANK objects) makes it kinematic, parents
 * it to playerLeftHand and moves it to layer 25. Drop reverses this: it detaches the joint,
 * restores physics, parent and layer 28, and can apply a throw velocity. targetGrabbable and
 * targetRigidbody are the shared state that every step reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof (Rigidbody))]
[RequireComponent(typeof(ConfigurableJoint))]
public class BaseGrabber : MonoBehaviour {

    #region Inspector Variables

    /// <summary>
    /// Set true only by CoDetermineGrabComplete once the object reaches the hand, and reset in
    /// Drop; while it is true, Focus refuses new targets and CoBreakOutPull leaves the layer alone.
    /// </summary>
    public bool isGrabbing;

    /// <summary>
    /// Copied to the joint once in Awake, so changing it at runtime has no effect.
    /// </summary>
    [Header("Joint Options")]
    public bool autoConfigureConnectedAnchor;
    [Space(10)]
    public float positionSpring = 2000;
    public float positionDamper = 100;
    public float maximumForce = Mathf.Infinity;

    [Space(10)]
    public float angularPositionSpring = 500;
    public float angularPositionDamper = 50;
    public float angularMaximumForce = Mathf.Infinity;

    [Header("Grab Options")]
    [Tooltip("distance at which an object is considered \"Grabbed\" ")]
    public float grabDistance = .001f;
    /// <summary>
    /// Lower bound on the pull time computed in CoPull.
    /// </summary>
    public float minPullDuration = 0;
    public bool debugGrabRotation;

    [Header ("Pull Options")]
    public float pullRate = .01f;
    public float maxPullDuration = Mathf.Infinity;

    /// <summary>
    /// Fetched in Awake; its connectedBody holds the grabbed rigidbody from Grab until Drop clears
    /// it.
    /// </summary>
    protected ConfigurableJoint myConfigurableJoint;
    /// <summary>
    /// Handle kept so StopPullCoroutine can cancel a running CoPull.
    /// </summary>
    private Coroutine pullCoroutine;
    #endregion

    [HideInInspector]
    public BaseGrabbable targetGrabbable;
    public Rigidbody targetRigidbody;
    /// <summary>
    /// Parent given to the object while it is held, in ToggleGrabbedPhys(true).
    /// </summary>
    public Transform playerLeftHand;
    /// <summary>
    /// Parent given back on drop; Awake replaces the inspector value with the object named
    /// InteractableObjects when one exists.
    /// </summary>
    public Transform grabbablesParent;
    /// <summary>
    /// Stored on grab by SwapLayers so that the drop branch resets the same hierarchy to layer 28;
    /// it keeps its value between grabs.
    /// </summary>
    private GameObject currParentObj;
    private GameObject[] currChildObjects;
    /// <summary>
    /// Two-second timer started with each pull; cleared by CoBreakOutPull itself, by
    /// StopPullCoroutine, and stopped by OnGrabComplete.
    /// </summary>
    private Coroutine breakPullRoutine;

    #region Unity Runtime Methods

    /// <summary>
    /// Joint drives are written only here, so later edits to the spring fields do not reach the
    /// joint.
    /// </summary>
    protected virtual void Awake()
    {
        myConfigurableJoint = GetComponent<ConfigurableJoint>();
        myConfigurableJoint.autoConfigureConnectedAnchor = autoConfigureConnectedAnchor;

        SetJointDrive(positionSpring, positionDamper, maximumForce);
        SetAngularDrive(angularPositionSpring, angularPositionDamper, angularMaximumForce);

        // Without an object named InteractableObjects, the inspector value of grabbablesParent
        // stays.
        if (GameObject.Find("InteractableObjects") != null)
        {
            grabbablesParent = GameObject.Find("InteractableObjects").transform;
        }
    }

    protected virtual void OnDestroy()
    {
    }

    #endregion

    #region Public Methods

  
    /// <summary>
    /// With autoOrient the result is the hand's rotation followed by the grabbable's
    /// grabbedRotation Euler offset; otherwise it is the object's current rotation, so assigning it
    /// changes nothing.
    /// </summary>
    protected virtual Quaternion GetGrabbedRotation() {
        if (targetGrabbable.autoOrient) {
            return transform.rotation * Quaternion.Euler (targetGrabbable.grabbedRotation);
        }
        return (targetGrabbable.transform.rotation);
    }

    /// <summary>
    /// The result is applied to this grabber's own localPosition, not to the object: with
    /// autoOrient the joint anchor shifts by grabbedPosition, otherwise it returns to the parent's
    /// origin.
    /// </summary>
    protected virtual Vector3 GetGrabbedPosition() {
        if (targetGrabbable.autoOrient) {
            return targetGrabbable.grabbedPosition;
        }
        return (Vector3.zero);
    }

    #region Hand Functionality
    /// <summary>
    /// Called by Drop on the one grabber still holding the object; empty here so subclasses can
    /// react.
    /// </summary>
    public virtual void OnOnlyGrabber()
    {

    }
    #endregion

    /// <summary>
    /// Ignored while holding something, and for null or destroyed grabbables (Equals(null) is true
    /// for a destroyed Unity object).
    /// </summary>
    protected void Focus(BaseGrabbable grabbable)
    {
        if (isGrabbing)
        {
            return;
        }

        if (grabbable == null ||
            (grabbable != null && grabbable.Equals(null))) {
            return;
        }

        // DEMONCUP objects get ToggleCursor on every focus, before any state change.
        if (grabbable.grabType == BaseGrabbable.GrabTypes.DEMONCUP)
        {
            grabbable.ToggleCursor();
        }

        // The old target goes to NONE before the new one gets FOCUS, so refocusing the same object
        // passes through NONE first.
        if (targetGrabbable != null) {
            targetGrabbable.state = BaseGrabbable.states.NONE; //prev still in focus? set to negative
        }

        grabbable.state = BaseGrabbable.states.FOCUS;

        targetGrabbable = grabbable;
        targetRigidbody = grabbable.GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Grabs the given object without going through Focus, so it also works while isGrabbing is
    /// true, and marks it isSilentGrab. Unlike Grab, it always turns gravity on, and it does
    /// nothing when this object is inactive in the hierarchy.
    /// </summary>
    public void OverrideGrab(BaseGrabbable grabbable = null)
    {

        if (grabbable == null || !this.gameObject.activeInHierarchy)
        {
            return;
        }
        targetGrabbable = grabbable;
        targetRigidbody = grabbable.GetComponent<Rigidbody>();


        targetGrabbable.isSilentGrab = true;
        //Set Grab State
        targetGrabbable.state = BaseGrabbable.states.GRAB;

        //If Grab was Successful
        if (targetGrabbable.state != BaseGrabbable.states.GRAB)
        {
            return;
        }

        // The object is turned into the grabbed pose only while the joint is connected and then
        // turned back; the joint records the relative rotation when connectedBody is set, so its
        // drives then turn the object into that pose.
        Quaternion originalRotation = targetGrabbable.transform.rotation;

        targetGrabbable.transform.rotation = GetGrabbedRotation();
        transform.localPosition = GetGrabbedPosition();

        targetRigidbody.useGravity = true;
        myConfigurableJoint.connectedBody = targetRigidbody;

        if (!targetGrabbable.grabbers.Contains(this))
        {
            targetGrabbable.grabbers.Add(this);
        }

        targetGrabbable.transform.rotation = originalRotation;

        StartCoroutine(CoDetermineGrabComplete());


       
    }
    /// <summary>
    /// Puts the object and each SubCollider's GameObject on layer 28, the same layer the drop
    /// branch of SwapLayers uses; other children keep their layer.
    /// </summary>
    public void DropLayer(BaseGrabbable grabbable)
    {
        grabbable.gameObject.layer = 28;
        for (int i = 0; i < grabbable.SubColliders.Length; i++)
        {
            grabbable.SubColliders[i].gameObject.layer = 28;
        }

    }
    /// <summary>
    /// Mirror of DropLayer for layer 25, the layer used while held.
    /// </summary>
    public void GrabLayer(BaseGrabbable grabbable)
    {
        grabbable.gameObject.layer = 25;
        for (int i = 0; i < grabbable.SubColliders.Length; i++)
        {
            grabbable.SubColliders[i].gameObject.layer = 25;
        }
    }
    /// <summary>
    /// Does nothing while this component is disabled. With an argument the object is focused first;
    /// if Focus refuses it (for example while isGrabbing), the current target is grabbed instead.
    /// Called without an argument by Pull and CoPull to finish a pull.
    /// </summary>
    public void Grab(BaseGrabbable grabbable = null) {

        if (!isActiveAndEnabled) {
            return;
        }

        if (grabbable != null)
        {
            Focus(grabbable);
        }

        // Nothing focused, so nothing to grab.
        if (targetGrabbable == null){
            return;
        }

        #region Basic Grab
        //Set Grab State
        targetGrabbable.state = BaseGrabbable.states.GRAB;
        
        //If Grab was Successful
        if (targetGrabbable.state != BaseGrabbable.states.GRAB) {
            // Reading the state back shows whether the grabbable accepted GRAB; if it kept another
            // value, the grab stops here.
            return;
        }

        Quaternion originalRotation = targetGrabbable.transform.rotation;

        targetGrabbable.transform.rotation = GetGrabbedRotation();
        transform.localPosition = GetGrabbedPosition();
        #endregion

        // Gravity is turned on only when a non-DEMONCUP object was passed in, so calls without an
        // argument leave useGravity as CoPull left it (false).
        if (grabbable != null && grabbable.grabType != BaseGrabbable.GrabTypes.DEMONCUP)
        {
            targetRigidbody.useGravity = true;
            
        }
        
        myConfigurableJoint.connectedBody = targetRigidbody;

        // The grabbers list tells Pull and Drop how many hands hold the object; Contains keeps
        // each grabber in it once.
        if (!targetGrabbable.grabbers.Contains(this)) {
            targetGrabbable.grabbers.Add(this);
        }

        targetGrabbable.transform.rotation = originalRotation;

        // The grab finishes only once the joint has brought the object within 0.01 units.
        StartCoroutine(CoDetermineGrabComplete());
    }

    /// <summary>
    /// OnDropObj and StopPullCoroutine read targetGrabbable and targetRigidbody, so they run before
    /// both are cleared; the bodies are copied to locals first so the throw can still be applied
    /// afterwards. overrideThrow replaces the velocity of the main and secondary body with
    /// throwVector, ignoring mass: (0, 2, 0) makes them rise at 2 units per second at once.
    /// </summary>
    public virtual void Drop(bool overrideThrow = false, Vector3 throwVector = default(Vector3))
    {
        if (targetGrabbable != null && !targetGrabbable.Equals(null))
        {
            if (targetGrabbable != null)
            {
            }
            else
            {
                print("grabbable is null");
            }

            OnDropObj(false);

            // RemoveAll drops every entry of this grabber, not just the first one.
            targetGrabbable.grabbers.RemoveAll(i => i == this);
            // A grabber left holding the object alone is told so (a console keeps the cartridge).
            if (targetGrabbable.grabbers.Count == 1)
            {
                targetGrabbable.grabbers[0].OnOnlyGrabber();
            }
            // Also turns back on the sub colliders that a pull turned off.
            StopPullCoroutine();

            Rigidbody currentSecondaryBody = targetGrabbable.secondaryBody;
            Rigidbody currentRigidbody = targetRigidbody;

            targetRigidbody.useGravity = true;
            targetGrabbable.state = BaseGrabbable.states.NONE;

            myConfigurableJoint.connectedBody = null;

            targetGrabbable = null;
            targetRigidbody = null;

            if (currentSecondaryBody != null)
            {
                currentSecondaryBody.useGravity = true;
            }

            if (overrideThrow)
            {
                currentRigidbody.velocity = Vector3.zero;
                currentRigidbody.AddForce(throwVector, ForceMode.VelocityChange);

                if (currentSecondaryBody != null)
                {
                    currentSecondaryBody.velocity = Vector3.zero;
                    currentSecondaryBody.AddForce(throwVector, ForceMode.VelocityChange);
                }

            }

            // Undoes the anchor offset that GetGrabbedPosition put on this grabber.
            transform.localPosition = Vector3.zero;


            // Lets Focus accept new targets again.
            isGrabbing = false;
        }
    }

    private void AverageVelocity()
    {
    }

    /// <summary>
    /// When any grabber already holds the target, this hand joins it through Grab instead of
    /// pulling. Otherwise the state becomes PULL, an autoOrient object is turned into its grabbed
    /// pose, and CoPull starts moving it.
    /// </summary>
    public void Pull(BaseGrabbable grabbable = null) {


        if (grabbable != null)
        {
            Focus(grabbable);
        }

        if (targetGrabbable == null) {
            return;
        }

        if (targetGrabbable.grabbers.Count >= 1) {
            Grab();
            return;
        }

        targetGrabbable.state = BaseGrabbable.states.PULL;

        if (targetGrabbable.state != BaseGrabbable.states.PULL) {
            return;
        }

        if (targetGrabbable.autoOrient) {
                targetGrabbable.transform.rotation = GetGrabbedRotation();
                transform.localPosition = GetGrabbedPosition();
        }
        StartPullCoroutine();
    }
    /// <summary>
    /// After two seconds without a finished grab, the object is put back on layer 25; the pull
    /// itself keeps running and nothing is dropped here.
    /// </summary>
    private IEnumerator CoBreakOutPull(BaseGrabbable grabbable, Transform ogTrans)
    {
        yield return new WaitForSeconds(2);
        breakPullRoutine = null;
        if(isGrabbing == false)
        {
            grabbable.gameObject.layer = 25;
            Debug.Log("Pull failed, Forced Drop");
        }

    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Stopping first keeps at most one CoPull and one timer per grabber. Sub colliders stay off
    /// during the pull until StopPullCoroutine or CoDetermineGrabComplete turns them back on.
    /// </summary>
    private void StartPullCoroutine() {
        StopPullCoroutine();
        pullCoroutine = StartCoroutine (CoPull ());
        breakPullRoutine = StartCoroutine(CoBreakOutPull(targetGrabbable, targetGrabbable.transform));

        if (targetGrabbable.SubColliders != null && targetGrabbable.SubColliders.Length > 0)
        {
            foreach (Collider col in targetGrabbable.SubColliders)
            {
                col.enabled = false;
            }
        }

    }

    /// <summary>
    /// Reads targetGrabbable, so it must run while a target is set, as Drop does before clearing
    /// it.
    /// </summary>
    private void StopPullCoroutine() {
        if (pullCoroutine != null) {
            StopCoroutine (pullCoroutine);
            pullCoroutine = null;
        }

        if (breakPullRoutine != null) {
            StopCoroutine (breakPullRoutine);
            breakPullRoutine = null;
        }

        if (targetGrabbable.SubColliders != null && targetGrabbable.SubColliders.Length > 0)
        {
            foreach (Collider col in targetGrabbable.SubColliders)
            {
                col.enabled = true;
            }
        }
    }

    private IEnumerator CoPull() {

        // The target at start is kept so the loop can stop when focus moves elsewhere or the state
        // drops to NONE, as Drop sets it.
        BaseGrabbable pulledGrabbable = targetGrabbable;
        Vector3 startPosition = targetGrabbable.transform.position;
        Vector3 lastPosition = Vector3.zero;
        float distance = Vector3.Distance (targetRigidbody.transform.position, transform.position);
        float progress = 0;
        float duration = Mathf.Clamp (distance / pullRate, minPullDuration, maxPullDuration);


        // Targets closer than 0.25 units go to layer 25 straight away.
        if (distance < 0.25f)
        {
            Debug.Log(distance + "Quick grab target");
            targetGrabbable.gameObject.layer = 25;
        }
        while (progress < duration) {
            if (targetGrabbable != pulledGrabbable || targetGrabbable.state == BaseGrabbable.states.NONE) {
                yield break;
            }
            // Gravity is turned off each step so the object does not sag between the MovePosition
            // calls.
            targetRigidbody.useGravity = false;
            // The end point is read every step, so the object follows a moving hand.
            Vector3 endPosition = transform.position;
            float perc = (progress / duration);

            // Advances by fixedDeltaTime to match the WaitForFixedUpdate at the end of each step,
            // and is capped at duration so the last step reaches perc 1.
            progress += Time.fixedDeltaTime;
            progress = Mathf.Min (progress, duration);

            // With c = 1 this is the circular ease-in perc = 1 - sqrt(1 - t²), t = progress /
            // duration: t = 0.5 gives about 0.134 and t = 0.9 about 0.564, so most of the travel
            // happens near the end.
            float t = progress;
            float c = 1;
            perc = (1 / c) * -(Mathf.Sqrt (c - (t /= duration) * t) - 1);

            lastPosition = targetRigidbody.transform.position;
            targetRigidbody.MovePosition(Vector3.Lerp (startPosition, endPosition, perc));

            distance = Vector3.Distance (targetRigidbody.transform.position, transform.position);

            yield return new WaitForFixedUpdate ();
        }

        // No grab if the target changed after the last step; otherwise Grab() connects the joint
        // and leaves gravity off.
        if (targetGrabbable != pulledGrabbable) {
            yield break;
        }

        Grab();
       
    }

    /// <summary>
    /// Polls once per frame until the object is within 0.01 units of this grabber, then sets
    /// isGrabbing, turns the sub colliders back on and runs OnGrabComplete; it ends silently if the
    /// target is cleared first.
    /// </summary>
    private IEnumerator CoDetermineGrabComplete() {

        while (true) {

            if (targetGrabbable == null) {
                yield break;
            }

            float dist = Vector3.Distance (targetGrabbable.transform.position, transform.position);

            if (dist <= 0.01f) {

                isGrabbing = true;
                if (targetGrabbable.SubColliders != null && targetGrabbable.SubColliders.Length > 0)
                {
                    foreach (Collider col in targetGrabbable.SubColliders)
                    {
                        col.enabled = true;
                    }
                }
                if (isGrabbing==true) {
                    OnGrabComplete();
                }
                yield break;
            }
            
            yield return null;
        }
    }

    /// <summary>
    /// Needs a target, as it reads targetGrabbable without a check.
    /// </summary>
    public void ResetGrabbableRotation() {
            targetGrabbable.transform.rotation = GetGrabbedRotation();
    }

    /// <summary>
    /// Cancels the two-second layer timer, snaps the object into its grabbed rotation and, except
    /// for CRANK objects, makes it kinematic, reparents it and puts it on layer 25; CRANK objects
    /// stay held only by the joint.
    /// </summary>
    public void OnGrabComplete() {
        Debug.Log ("OnGrabComplete");
        if (breakPullRoutine != null)
        {
            StopCoroutine(breakPullRoutine);
        }
        targetGrabbable.transform.rotation = GetGrabbedRotation();

        if (targetGrabbable.grabType != BaseGrabbable.GrabTypes.CRANK) {
            OnGrabObj(false);
        }
    }
    
    #region Grabbed Object Layers and Physics
    /// <summary>
    /// inspect is passed through but only changes anything on the drop path.
    /// </summary>
    public void OnGrabObj(bool inspect) {
        SwapLayers(targetGrabbable, true, inspect);
    }

    /// <summary>
    /// The drop path ends in SwapLayers(false) through ToggleGrabbedPhys, unless inspect is true.
    /// </summary>
    public void OnDropObj(bool inspect) {
        ToggleGrabbedPhys(false, inspect);
    }

    /// <summary>
    /// Uses layer 25 when handLayer is true, 28 otherwise. MAGAZINE, PILLOW and PIZZA switch their
    /// allSubObjects list; other types switch the parent object and its children two levels deep,
    /// and GLOBE also its allSubObjects. The lists are read from targetGrabbable, so callers pass
    /// targetGrabbable, as both callers here do.
    /// </summary>
    public void SwapLayers(BaseGrabbable currGrabbable, bool handLayer, bool inspect) {

        if (handLayer) {
            if (currGrabbable.grabType == BaseGrabbable.GrabTypes.MAGAZINE || currGrabbable.grabType == BaseGrabbable.GrabTypes.PILLOW || currGrabbable.grabType == BaseGrabbable.GrabTypes.PIZZA)
            {
                currParentObj = targetGrabbable.grabbableParentObj;
                for (int i = 0; i < targetGrabbable.allSubObjects.Length; i++)
                {
                    targetGrabbable.allSubObjects[i].layer = 25;
                }
            }
            else
            {
                // grabbableParentObj is used when set, else the grabbable itself.
                if (currGrabbable.grabbableParentObj)
                {
                    currParentObj = targetGrabbable.grabbableParentObj;
                }
                else
                {
                    currParentObj = targetGrabbable.gameObject;
                }
                currParentObj.layer = 25;
               
                // Only children and grandchildren are visited; deeper objects keep their layer.
                for (int i = 0; i < currParentObj.transform.childCount; i++)
                {
                    GameObject currChildObj = currParentObj.transform.GetChild(i).gameObject;
                    currChildObj.layer = 25;
                    if (currChildObj.transform.childCount > 0)
                    {
                        for (int j = 0; j < currChildObj.transform.childCount; j++)
                        {
                            currChildObj.transform.GetChild(j).gameObject.layer = 25;
                        }
                    }
                }
                if (currGrabbable.grabType == BaseGrabbable.GrabTypes.GLOBE)
                {
                    for (int i = 0; i < currGrabbable.allSubObjects.Length; i++)
                    {
                        currGrabbable.allSubObjects[i].layer = 25;
                    }
                }
            }
            ToggleGrabbedPhys(true, inspect);
        } else {
            if (currGrabbable.grabType == BaseGrabbable.GrabTypes.MAGAZINE || currGrabbable.grabType == BaseGrabbable.GrabTypes.PILLOW || currGrabbable.grabType == BaseGrabbable.GrabTypes.PIZZA)
            {
                currParentObj = targetGrabbable.grabbableParentObj;
                for (int i = 0; i < targetGrabbable.allSubObjects.Length; i++)
                {
                    targetGrabbable.allSubObjects[i].layer = 28;
                }
            }
            else
            {
                // Relies on currParentObj from the last grab; if none was ever stored, nothing is
                // changed for these types.
                if (currParentObj)
                {
                        currParentObj.layer = 28;
                        for (int i = 0; i < currParentObj.transform.childCount; i++)
                        {
                            GameObject currChildObj = currParentObj.transform.GetChild(i).gameObject;
                            currChildObj.layer = 28;
                            if (currChildObj.transform.childCount > 0)
                            {
                                for (int j = 0; j < currChildObj.transform.childCount; j++)
                                {
                                    currChildObj.transform.GetChild(j).gameObject.layer = 28;
                                }
                            }
                            if (currGrabbable.grabType == BaseGrabbable.GrabTypes.GLOBE)
                            {
                                for (int k = 0; k < currGrabbable.allSubObjects.Length; k++)
                                {
                                    currGrabbable.allSubObjects[k].layer = 28;
                                }
                            }
                        }
                }
            }
        }
    }

    /// <summary>
    /// true makes the body kinematic, turns interpolation off and parents the object to
    /// playerLeftHand so it moves with the hand; false restores physics and interpolation,
    /// reparents to grabbablesParent (except CRANK) and resets layers unless inspect is set. Sub
    /// rigidbodies of PILLOW, GLOBE and MAGAZINE follow: kinematic without gravity while held,
    /// dynamic with gravity when dropped.
    /// </summary>
    public void ToggleGrabbedPhys(bool active, bool inspect) {
        targetRigidbody.isKinematic = active;
        if (targetGrabbable.grabType == BaseGrabbable.GrabTypes.PILLOW || targetGrabbable.grabType == BaseGrabbable.GrabTypes.GLOBE || targetGrabbable.grabType == BaseGrabbable.GrabTypes.MAGAZINE)
        {
            if(targetGrabbable.SubRigidbodies.Length > 0)
            {
                for (int i = 0; i < targetGrabbable.SubRigidbodies.Length; i++)
                {
                    targetGrabbable.SubRigidbodies[i].isKinematic = active;
                    targetGrabbable.SubRigidbodies[i].useGravity = !active;
                }
            }
            
            if (targetGrabbable.grabType == BaseGrabbable.GrabTypes.MAGAZINE || targetGrabbable.grabType == BaseGrabbable.GrabTypes.GLOBE)
            {
                // Runs on both grab and drop, putting the secondary body back at idealPos and
                // idealRot; these types need secondaryBody set.
                targetGrabbable.secondaryBody.transform.localPosition = targetGrabbable.idealPos;
                targetGrabbable.secondaryBody.transform.localRotation = targetGrabbable.idealRot;
            }
        }


        if (active) {
            targetRigidbody.interpolation = RigidbodyInterpolation.None;
            targetGrabbable.transform.SetParent (playerLeftHand);
        } else {
            targetRigidbody.interpolation = RigidbodyInterpolation.Interpolate;
            // CRANK objects were never reparented on grab, so they stay where they are.
            if (targetGrabbable.grabType != BaseGrabbable.GrabTypes.CRANK) {
                targetGrabbable.transform.SetParent (grabbablesParent);
            }
            if (inspect == false)
            {
                SwapLayers(targetGrabbable, false, inspect);
            }
        }

    }
    #endregion

    /// <summary>
    /// The same JointDrive values go to all three linear axes, so they share spring, damper and
    /// force cap.
    /// </summary>
    private void SetJointDrive(float positionSpring, float positionDamper, float maximumForce = Mathf.Infinity) {
        JointDrive jointDrive = new JointDrive();

        jointDrive.positionSpring = positionSpring;
        jointDrive.positionDamper = positionDamper;
        jointDrive.maximumForce = maximumForce;
        myConfigurableJoint.xDrive = jointDrive;
        myConfigurableJoint.yDrive = jointDrive;
        myConfigurableJoint.zDrive = jointDrive;
    }

    /// <summary>
    /// Written to angularX, angularYZ and slerp alike; the joint's rotationDriveMode decides which
    /// of them takes effect.
    /// </summary>
    private void SetAngularDrive(float positionSpring, float positionDamper, float maximumForce = Mathf.Infinity) {
        JointDrive jointDrive = new JointDrive();

        jointDrive.positionSpring = positionSpring;
        jointDrive.positionDamper = positionDamper;
        jointDrive.maximumForce = maximumForce;
        myConfigurableJoint.angularXDrive = jointDrive;
        myConfigurableJoint.angularYZDrive = jointDrive;
        myConfigurableJoint.slerpDrive = jointDrive;
    }

    #endregion
}
