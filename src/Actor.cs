/*
 * Base component for scene objects tracked by Director: it registers on Awake and unregisters on
 * OnDestroy. It carries distance and front, frame and focus flags that it does not set itself,
 * apart from clearing them on disable. Subclasses react to changes through the empty virtual
 * hooks.
 */
using UnityEngine;

public class Actor : MonoBehaviour
{
    [Header("Actor")]
	public float focusRadius;
    public bool isFocusAlwaysActivated;
    protected Renderer myRenderer;
    [HideInInspector]
	public float distFromFocalPoint;
    [HideInInspector]
    public bool IsInFront;
    [HideInInspector]
    public bool IsInFrame;
    [HideInInspector]
	public bool IsInFocus;

    protected virtual void Awake()
	{
		Director.RegisterActor(this);
        this.myRenderer = base.GetComponent<Renderer>();
	}

    protected virtual void OnDisable()
    {
      // Clears all three flags so a disabled actor is not treated as focused, framed or in front.
      this.IsInFocus = false;
      this.IsInFrame = false;
      this.IsInFront = false;
    }

    protected virtual void OnDestroy()
	{
		Director.UnregisterActor(this);
    }

    public virtual void OnInFront()
    {
    }

    public virtual void OnOutFront()
    {
    }

    public virtual void OnInFrame()
    {
    }

    public virtual void OnOutFrame()
    {
    }

	public virtual void OnInFocus()
	{
    }

	public virtual void OnOutFocus()
	{
	}
    
	public virtual bool IsVisible()
	{
    if (this.myRenderer == null)
    {
      return true;
    }
    return this.myRenderer.isVisible;
  }
}
