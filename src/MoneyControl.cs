/*
 * Scatters a set of 2D bodies with random forces. Once resetTime seconds have passed while the
 * parent SinatraControl is playing, it hides this object and returns the bodies to their local
 * origin. Fly sets the startTime that Update measures against.
 */
using UnityEngine;

public class MoneyControl : MonoBehaviour {
    public SinatraControl sControl;
    public Rigidbody2D [] bodies;
    public float startTime;
    public float resetTime;
    public float lifeTime;
    public void Start()
    {
        // Replaces any inspector value with the nearest SinatraControl on this object or its
        // parents, and Update needs it to be non-null.
        sControl = GetComponentInParent<SinatraControl>();
    }

    public void Fly()
    {
		for(int ii = 0; ii < bodies.Length; ii++) {
			float randomForce = Random.Range(0.1f, 0.9f);
			// Integer ranges exclude 360, so each component is -360..359. For example, (200, -100)
			// scaled by 0.5 gives a force of (100, -50).
			int randomX = Random.Range(-360, 360);
			int randomY = Random.Range(-360, 360);
			Vector2 forceDir = new Vector2(randomX, randomY);
            bodies[ii].AddForce(forceDir * randomForce);
		}
		startTime = Time.time;
    }

    private void Update()
    {
        if (sControl.isPlaying)
        {
            lifeTime = Time.time - startTime;
            if (lifeTime > resetTime)
            {
                Reset();
            }
        }
    }

    private void Reset()
    {
        // Deactivating the object also stops Update until the object is enabled again.
        gameObject.SetActive(false);
        lifeTime = 0;
		for(int ii = 0; ii < bodies.Length; ii++) {
			bodies[ii].gameObject.transform.localPosition = Vector2.zero;
		}
    }
}
