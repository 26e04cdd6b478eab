/*
 * Returns a duck to its starting pose resetTime seconds after StartResetTimer. It reports a hit to
 * ShowroomChecklist only while duckCounting is true, and that flag starts false and is set when a
 * reset completes.
 */
using UnityEngine;

public class ShowroomDuckReset : MonoBehaviour
{
	public float resetTime = 5.0f;
	Vector3 startPosition;
	Quaternion startRotation;
	float resetTimer;
	bool isResetting;
   public bool duckCounting = false;
	void Awake ()
	{
		startPosition = transform.position;
		startRotation = transform.rotation;
		resetTimer = 0.0f;
	}

	public void StartResetTimer ()
	{
        
        resetTimer = resetTime;
		isResetting = true;
        if (duckCounting == true)
        {
            ShowroomChecklist.DuckHit();
            duckCounting = false;
        }
            }
	void Update ()
	{
		if (isResetting)
			resetTimer -= Time.deltaTime;
		if (resetTimer < 0.0f)
		{
			transform.position = startPosition;
			transform.rotation = startRotation;
            duckCounting = true;
			isResetting = false;
		}
	}
}
