/*
 * Switches a Rigidbody's depenetration and angular velocity caps between the inspector values and
 * the body's own values, re-applying the chosen pair on every physics step.
 */
using UnityEngine;

public class AdvancedRigidbodyOptions : MonoBehaviour
{
	public bool overrideDefaults;
	public float maxDepenetrationVelocity;
	private float defaultMaxDepenetrationVelocity;
	public float maxAngularVelocity;
	private float defaultMaxAngularVelocity;
	private Rigidbody rb;
	private void Awake()
	{
		this.rb = base.GetComponent<Rigidbody>();
		// Captured before any override is applied, so turning overrideDefaults off restores these
		// originals.
		this.defaultMaxDepenetrationVelocity = this.rb.maxDepenetrationVelocity;
		this.defaultMaxAngularVelocity = this.rb.maxAngularVelocity;
	}
	private void Start()
	{
	}
	private void FixedUpdate()
	{
		if (this.overrideDefaults)
		{
			this.rb.maxDepenetrationVelocity = this.maxDepenetrationVelocity;
			this.rb.maxAngularVelocity = this.maxAngularVelocity;
		}
		else
		{
			this.rb.maxDepenetrationVelocity = this.defaultMaxDepenetrationVelocity;
			this.rb.maxAngularVelocity = this.defaultMaxAngularVelocity;
		}
	}
}
