using UnityEngine;

/// <summary>
/// One bullet of the hero's pool in the Sinatra game. SinatraControl places it at the gun, sets
/// its direction and startTime and shows it; it then moves SinatraControl.speed units a frame
/// along its parent's x axis, hurts the first thug or boss it touches, and hides itself on a hit
/// or resetTime seconds after startTime.
/// </summary>
public class SinatraProjectile : MonoBehaviour
{
    [HideInInspector]
    public bool flyRight;

    [HideInInspector]
    public float startTime;

    public float resetTime = 1f;

    SinatraControl sControl;

    void Awake()
    {
        sControl = GetComponentInParent<SinatraControl>();
    }

    void Update()
    {
        if (Time.time - startTime > resetTime)
        {
            gameObject.SetActive(false);
            return;
        }

        Vector3 position = transform.localPosition;
        position.x += flyRight ? sControl.speed : -sControl.speed;
        transform.localPosition = position;
    }

    void OnTriggerEnter(Collider other)
    {
        SinatraHealth target = other.GetComponentInParent<SinatraHealth>();
        if (target == null || target == sControl.playerHealth || target.dead)
        {
            return;
        }
        target.TakeHit();
        gameObject.SetActive(false);
    }
}
