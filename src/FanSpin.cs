using UnityEngine;

public class FanSpin : MonoBehaviour
{
    public Rigidbody pivot;

	public Vector3 from = new Vector3(0, 0, 135);
	public Vector3 to = new Vector3(0, 0, 225);

	public float speed = 1.0f;


    // Update is called once per frame
    void Update()
    {
        // "(Mathf.Sin(Time.time * speed * Mathf.PI * 2) + 1) / 2" is a periodic 
        // value that goes from 0 to 1 to 0 and so on.
        float a = (Mathf.Sin(Time.time * speed * Mathf.PI * 2) + 1) / 2;
        // The swing range on y scales with speed. At speed 1, from.y runs -1..0 and to.y runs
        // 0..1.
        from.y = Mathf.Lerp(speed * -1, 0, a);
        to.y =  Mathf.Lerp(0, speed, a);

        // Below 0.25 of pivot spin the fan stops. Above it, speed grows with the square root: 4
        // gives 1. The new speed is only used next frame.
        if (pivot.angularVelocity.y > 0.25f)
        {
            speed = Mathf.Sqrt(pivot.angularVelocity.y)/2;
        }
        else
        {
            speed = 0.00f;
        }

        // we use lerp to get periodic values from 0 to 1 to 0 and so on.
        transform.localEulerAngles = Vector3.Lerp(from, to, a);
    }
}
