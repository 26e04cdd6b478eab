/*
 * Pointer event payload holding a controller index, flags, distance and target, plus its handler
 * delegate.
 */
using UnityEngine;
public struct PointerEventArgs
{
	public uint controllerIndex;
	public uint flags;
	public float distance;
	public Transform target;
}

public delegate void PointerEventHandler(object sender, PointerEventArgs e);
