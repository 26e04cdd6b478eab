/*
 * Holdable object contract: grab under a parent with an offset, release by device index, and
 * toggle highlight.
 */
using UnityEngine;
public interface IInteractable
{
	bool held{get;set;}
	bool grab(Transform parent, Vector3 offset);
	void release(int deviceIndex);
	void highlight(bool toHighlight);
}
