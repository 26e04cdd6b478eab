using UnityEngine;

public class HeadParentFollow : MonoBehaviour
{

    // The target we are following
    public GameObject localHead;

    // The distance in the x-z plane to the target
    public float distance;
    // the height we want the camera to be above the target
    public float height;
    public float heightDamping = 2f;
    public float rotationDamping = 3f;
    public float positionDamping = 3f;

    public bool shouldIParent;

    private bool parentedAlready = false;
    private Transform localHeadTransform;

    // Use this for initialization
    void Start()
    {
        localHeadTransform = localHead.transform;
        if(shouldIParent)
        {
            ParentMeNow();
        }
    }

    /// <summary>
    /// Follows the head with damping only while not parented. Once parented, the transform
    /// hierarchy moves this object instead.
    /// </summary>
    void LateUpdate()
    {
        // Early out if we don't have a target
        if (parentedAlready == false)
        {
            if (!localHeadTransform)
                return;
            // Calculate the current rotation angles
            float wantedRotationAngle = localHeadTransform.eulerAngles.y;
            float wantedHeight = localHeadTransform.position.y + height;
            float currentRotationAngle = transform.eulerAngles.y;
            float currentHeight = transform.position.y;
            // Damp the rotation around the y-axis
            currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
            // Damp the height
            currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);
            // Convert the angle into a rotation
            var currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
            // Set the position of the camera on the x-z plane to:
            // distance meters behind the target
            Vector3 wantedPosition = localHeadTransform.position - currentRotation * Vector3.forward * distance;
            // Steps toward the point distance behind the head along the damped yaw, at
            // positionDamping metres per second.
            transform.position = Vector3.MoveTowards(transform.position, wantedPosition, positionDamping * Time.deltaTime);
            // Set the height of the camera
            transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);
        }

    }

    /// <summary>
    /// Keeps the head's own local offset as the local position, so this object does not snap to the
    /// head's origin.
    /// </summary>
    public void ParentMeNow()
    {
        transform.parent = localHead.transform;
        parentedAlready = true;
        transform.localPosition = localHead.transform.localPosition;
    }
}
