/*
 * Scrolls an Image's material by adding MoveSpeed to an offset on every physics step and writing
 * that offset into the shader's _XMove and _YMove floats.
 */
using UnityEngine;
using UnityEngine.UI;

public class SevenModeTypeMove : MonoBehaviour
{

	public Vector2 MoveSpeed;
    Image RenderStuff;

    Vector2 moved;
	// Use this for initialization
	void Start ()
	{
        RenderStuff = GetComponent<Image>();
	}
	void FixedUpdate()
	{
        moved += MoveSpeed;

        RenderStuff.material.SetFloat("_XMove", moved.x);
        RenderStuff.material.SetFloat("_YMove", moved.y);
	}
}
