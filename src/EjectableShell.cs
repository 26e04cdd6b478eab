/*
 * A pooled shell casing. OnEject starts its lifetime and adds a smoke effect, and the first hit on
 * "duckGround" plays a random landing sound. After resetTime seconds Update calls ResetForBox,
 * which turns the shell off and returns it to start.
 */
using UnityEngine;

public class EjectableShell : MonoBehaviour
{
	private float startTime;
	public float lifeTime;
	public Transform start;

	private AudioSource shellAudio;
	public AudioClip[] shellFloorClips;
	private bool isSounding;
	public FPS_PlayerControl playerControl;
	public float resetTime = 5f;

	// Use this for initialization
	void Start ()
	{
		shellAudio = GetComponent<AudioSource>();
	}
	
	public void OnEject()
	{
		startTime = Time.time;
		// The pooled smoke is parented to the shell and placed 0.045 units below it, so it moves
		// with the casing.
		var temp = ObjectPool.instance.GetObjectForType("ComboSmoke");
		temp.transform.parent = this.transform;
		temp.transform.localPosition = new Vector3(0, -0.045f, 0);
		temp.StartEffect();
	}

	private void OnCollisionEnter(Collision other)
	{
		if (other.gameObject.tag == "duckGround" && !isSounding)
		{
			isSounding = true;
			// The integer Range excludes its upper bound, so only clips 0 and 1 are used.
			int rand = Random.Range(0, 2);
			shellAudio.clip = shellFloorClips[rand];
			float chill = Random.Range(0.95f, 1.05f);
			shellAudio.pitch = chill;
			shellAudio.Play();
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// Elapsed time is measured from the last OnEject, so its startTime must be set before this
		// runs.
		lifeTime = Time.time - startTime;
		if (lifeTime > resetTime)
            {
			this.ResetForBox();
		}
	}

	public void ResetForBox()
	{
		isSounding = false;
		lifeTime = 0;
		this.gameObject.SetActive(false);
		this.transform.parent = start;
		this.transform.position = start.position;
		this.transform.rotation = start.rotation;
	}
}
