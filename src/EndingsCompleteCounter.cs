/*
 * Shows the completed endings count from CinematicEndingManager on a text and its shadow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndingsCompleteCounter : MonoBehaviour
{
	public TextMesh competedText;
	public TextMesh completedTextShadow;

	private CinematicEndingManager cem;

	private void Awake()
	{
		cem = Object.FindObjectOfType<CinematicEndingManager>();
	}

	private void Start()
	{
		StartCoroutine(CoDelayStart());
	}

	private IEnumerator CoDelayStart()
	{
		// Waiting one frame means the count is read after the Start calls of that first frame, not
		// during them.
		yield return null;
		// Example: 3 endings gives "3/7 COMPLETED".
		string completeText = cem.endingsCompleted + "/7 COMPLETED";
		if (completeText != null)
		{
			competedText.text = completeText;
		}
		if (completeText != null)
		{
			completedTextShadow.text = completeText;
		}
	}
}
