/*
 * Base class that turns raw trigger callbacks into non-repeating enter and exit notifications for
 * colliders whose tag is listed. Enter and exit update the tracked list directly. A coroutine
 * started on enable samples OnTriggerStay for one frame, then adds or removes colliders so the
 * list matches that sample. Subclasses override the two protected hooks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TriggerEventManager : MonoBehaviour
{
	/// <summary>
	/// True only for the one frame in which OnTriggerStay records colliders into tempColliders.
	/// </summary>
	bool isCheckingContainedColliders;
	Coroutine VerifyCollidersCoroutine;

	List<Collider> tempColliders = new List<Collider>();
	List<Collider> colliders = new List<Collider>();

	/// <summary>
	/// Seconds between reconciliation passes.
	/// </summary>
	float interval = 0.5f;

	public string[] tags;

	void OnTriggerEnter(Collider other)
	{
		if(!CompareTags(other.tag, tags)) return;

		if(colliders.Contains(other) == false)
		{
			colliders.Add(other);

			OnTrustedTriggerEnter(other);
		}
	}

	void OnTriggerExit(Collider other)
	{
		if(!CompareTags(other.tag, tags)) return;
		
		if(colliders.Contains(other) == true)
		{
			OnTrustedTriggerExit(other);
			
			colliders.Remove(other);
		}
	}

	void OnTriggerStay(Collider other)
	{
		if(isCheckingContainedColliders == false) return;
		if(!CompareTags(other.tag, tags)) return;

		if(tempColliders.Contains(other) == false)
		{
			tempColliders.Add(other);
		}
	}

	bool CompareTags(string tag, string[] tags)
	{
		for(int i = 0; i < tags.Length; i++)
		{
			// Exact, case-sensitive match, so an empty tags array accepts no collider.
			if(tag == tags[i]) return true;
		}

		return false;
	}

	IEnumerator CoVerifyColliders()
	{
		yield return null;

		List<Collider> colsToAdd = new List<Collider>();
		List<Collider> colsToRem = new List<Collider>();

		while(true)
		{
			tempColliders.Clear();

			isCheckingContainedColliders = true;
			// Stay callbacks for this frame run while the flag is true. Without this yield the
			// sample would be empty and every tracked collider would be reported as exiting.
			yield return null; // must have this yield!! 
			isCheckingContainedColliders = false;

			colsToAdd.Clear();
			colsToRem.Clear();
			
			// Each loop yields once per item, so a pass with 3 new and 2 stale colliders spreads
			// across at least 10 frames instead of stalling one.
			for(int i = 0; i < tempColliders.Count; i++)
			{
				if(colliders.Contains(tempColliders[i]) == false)
				{
					colsToAdd.Add(tempColliders[i]);
				}
				
				yield return null;
			}
			
			for(int i = 0; i < colliders.Count; i++)
			{
				if(tempColliders.Contains(colliders[i]) == false)
				{
					colsToRem.Add(colliders[i]);
				}
				
				yield return null;
			}
			
			for(int j = 0; j < colsToAdd.Count; j++)
			{
				colliders.Add(colsToAdd[j]);
				
				// Each collider is added to the list before its hook fires, so the hook sees the
				// updated list.
				OnTrustedTriggerEnter(colsToAdd[j]);
				
				yield return null;
			}
			
			for(int j = 0; j < colsToRem.Count; j++)
			{
				colliders.Remove(colsToRem[j]);
				
				OnTrustedTriggerExit(colsToRem[j]);
	
				yield return null;
			}

			yield return new WaitForSeconds(interval);
		}
	}

	void OnEnable()
	{
		// Stops any earlier run so re-enabling never leaves two reconciliation loops going.
		if(VerifyCollidersCoroutine != null) StopCoroutine(VerifyCollidersCoroutine);
		VerifyCollidersCoroutine = StartCoroutine(CoVerifyColliders());
	}

	void OnDisable()
	{
		if(VerifyCollidersCoroutine != null) StopCoroutine(VerifyCollidersCoroutine);
	}

	protected virtual void OnTrustedTriggerEnter(Collider other) {}

	protected virtual void OnTrustedTriggerExit(Collider other) {}
}
