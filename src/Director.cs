/*
 * Each frame, sorts every registered actor against the tracked head into three nested states: in
 * front, in frame and in focus. Each stage is tested only while the one before it holds. The
 * Trigger methods fire an actor's enter or exit callback only when its flag flips. Of the actors
 * that pass the focus tests, the one nearest the camera takes focus.
 */
using System.Collections.Generic;
using UnityEngine;

public class Director : MonoBehaviour
{
    /// <summary>
    /// Static and created on demand by RegisterActor, so actors can register before any Director
    /// wakes.
    /// </summary>
    public static List<Actor> actors;
    public static Director instance;

    public Transform hmdTrackedObject;
    private int layersToIgnore;

    public float minDistanceFromCamera = 0.1f;
    public float maxDistanceFromCamera = 10;

    public float focusRadiusFromFocalPoint = 1;
    public float fov = 60;

    private void Awake()
    {
        // Destroy is deferred and the rest of Awake still runs, but instance keeps pointing at the
        // first Director.
        if( instance != null )
        {
            Destroy( this );
        }
        if( actors == null )
        {
            actors = new List<Actor>();
        }
        if( instance == null )
        {
            instance = this;
        }

        // Layers for Focus raycasting
        int kinematicCharacter = LayerMask.NameToLayer( "KinChar" );
        int handInteractable = LayerMask.NameToLayer( "HandInteractable" );
        int noncol = LayerMask.NameToLayer( "nonCol" );
        int cableCol = LayerMask.NameToLayer( "cableCol" );
        layersToIgnore = 1 << kinematicCharacter;
        layersToIgnore |= 1 << handInteractable;
        layersToIgnore |= 1 << noncol;
        layersToIgnore |= 1 << cableCol;
        // Inverting turns the four named layers into a raycast mask that hits every layer except
        // them.
        layersToIgnore = ~layersToIgnore;

        // Replaces any transform assigned in the inspector whenever a main camera exists.
        if( Camera.main != null )
        {
            hmdTrackedObject = Camera.main.gameObject.transform;
        }
    }

    private void Update()
    {
        if( hmdTrackedObject == null )
        {
            return;
        }

        // The plane's normal is the view direction, so GetSide is true for points ahead of the
        // head.
        var facingPlane = new Plane( hmdTrackedObject.forward, hmdTrackedObject.position );
        Actor focusedActor = null;
        float closestFocusedDist = Mathf.Infinity;

        for( int i = 0; i < actors.Count; i++ )
        {
            Actor actor = actors[i];
            if( !actor.isActiveAndEnabled )
            {
                continue;
            }

            if( !actor.IsVisible() )
            {
                TriggerInFront( actor, false );
                TriggerInFrame( actor, false );
                TriggerInFocus( actor, false );

                continue;
            }

            float distFromCamera = Vector3.Distance( hmdTrackedObject.position, actor.transform.position );
            if( distFromCamera > maxDistanceFromCamera || distFromCamera < minDistanceFromCamera )
            {
                TriggerInFront( actor, false );
                TriggerInFrame( actor, false );
                TriggerInFocus( actor, false );
                continue;
            }


            // IN FRONT
            bool inFront = facingPlane.GetSide( actor.transform.position );
            TriggerInFront( actor, inFront );
            if( !actor.IsInFront )
            {
                TriggerInFrame( actor, false );
                TriggerInFocus( actor, false );
                continue;
            }


            // IN FRAME
            Vector3 actorCenter = actor.transform.position;
            Vector3 toDiffActor = actorCenter - hmdTrackedObject.position;
            float angleToDiffActor = Vector3.Angle( hmdTrackedObject.forward, toDiffActor );

            // Projecting onto the forward axis gives the point on the view ray at the actor's
            // depth, so the distance from it is the actor's sideways offset.
            Vector3 focalPoint = Vector3.Project( toDiffActor, hmdTrackedObject.forward ) + hmdTrackedObject.position;
            float distFromFocalPoint = Vector3.Distance( actor.transform.position, focalPoint );
            actor.distFromFocalPoint = distFromFocalPoint;

            // fov is compared with the angle off the forward axis, so it works as a half-angle.
            // With the head at the origin facing +z, an actor at (3,0,4) is about 36.9 degrees off
            // and counts as in frame.
            bool inFrame = angleToDiffActor < fov;
            TriggerInFrame( actor, inFrame );
            if( !actor.IsInFrame )
            {
                TriggerInFocus( actor, false );
                continue;
            }


            // IN FOCUS
            if( distFromCamera > closestFocusedDist )
            {
                TriggerInFocus( actor, false );
                continue;
            }

            // An actor 1.5 off-axis with focusRadius 0.8 gives 0.7, which is within the default
            // limit of 1.
            float focusMagnitude = Mathf.Max( distFromFocalPoint - actor.focusRadius, 0 );
            if( focusMagnitude > focusRadiusFromFocalPoint )
            {
                TriggerInFocus( actor, false );
                continue;
            }

            // These actors skip both the occlusion test and the candidate contest, so several of
            // them can hold focus at once.
            if( actor.isFocusAlwaysActivated )
            {
                TriggerInFocus( actor, true );
                continue;
            }
            else if( Physics.Raycast( actor.transform.position, -toDiffActor, toDiffActor.magnitude, layersToIgnore ) )
            {
                // The ray runs from the actor back to the head, and any hit on an unmasked layer
                // means the actor is blocked.
                TriggerInFocus( actor, false );
                continue;
            }

            // When a closer candidate replaces the current one, the earlier candidate is cleared.
            if( focusedActor != null )
            {
                TriggerInFocus( focusedActor, false );
            }
            focusedActor = actor;
            closestFocusedDist = distFromCamera;
        }

        if( focusedActor != null )
        {
            TriggerInFocus( focusedActor, true );
        }
    }

    /// <summary>
    /// The early return makes the callbacks fire once per change, not every frame.
    /// </summary>
    void TriggerInFront( Actor actor, bool state )
    {
        if( actor.IsInFront == state )
        {
            return;
        }

        actor.IsInFront = state;

        if( state )
        {
            actor.OnInFront();
        }
        else
        {
            actor.OnOutFront();
        }
    }

    void TriggerInFrame( Actor actor, bool state )
    {
        if( actor.IsInFrame == state )
        {
            return;
        }

        actor.IsInFrame = state;

        if( state )
        {
            actor.OnInFrame();
        }
        else
        {
            actor.OnOutFrame();
        }
    }

    void TriggerInFocus( Actor actor, bool state )
    {
        if( actor.IsInFocus == state )
        {
            return;
        }

        actor.IsInFocus = state;

        if( state )
        {
            actor.OnInFocus();
        }
        else
        {
            actor.OnOutFocus();
        }
    }

    void OnDestroy()
    {
        // A duplicate that is destroyed leaves the shared list and the singleton untouched.
        if( instance != this )
        {
            return;
        }
        actors = null;
        instance = null;
    }

    /// <summary>
    /// Adding the same actor twice stores it twice.
    /// </summary>
    public static void RegisterActor( Actor actor )
    {
        if( actors == null )
        {
            actors = new List<Actor>();
        }

        actors.Add( actor );
    }

    public static void UnregisterActor( Actor actor )
    {
        if( actors == null )
        {
            return;
        }

        // Removes only the first match and ignores actors that were never registered.
        actors.Remove( actor );
    }
}
