// Stand-in for Unity's RectTransform, RectTransformUtility and Canvas: a UI element is a rectangle of sizeDelta centred
// on its transform, lying in the transform's local XY plane. No layout: anchors and canvas scaling are not computed.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>Added with GameObject.AddComponent, it replaces the object's Transform (the core does that).</summary>
    public class RectTransform : Transform
    {
        /// <summary>Unity gives a new RectTransform a 100 x 100 size.</summary>
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        /// <summary>The rectangle in local space, centred on the pivot (pivot is always the centre here).</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                return new Rect(-size.x * 0.5f, -size.y * 0.5f, size.x, size.y);
            }
        }

        /// <summary>Where the ray meets the rectangle's plane; false if it runs parallel to it or away from it.</summary>
        internal bool RaycastPlane(Ray ray, out Vector3 worldPoint, out float distance)
        {
            Plane plane = new Plane(rotation * Vector3.forward, position);
            worldPoint = Vector3.zero;
            if (!plane.Raycast(ray, out distance))
                return false;
            worldPoint = ray.origin + ray.direction * distance;
            return true;
        }

        internal bool ContainsLocal(Vector3 localPoint)
        {
            Rect r = rect;
            return localPoint.x >= r.x && localPoint.x <= r.x + r.width && localPoint.y >= r.y && localPoint.y <= r.y + r.height;
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The ray through a screen point: from the camera, or, with no camera (a screen-space overlay canvas, whose
        /// world units are screen pixels), straight along +z through (x, y).
        /// </summary>
        internal static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
        {
            if (cam != null)
                return cam.ScreenPointToRay(screenPos);
            return new Ray(new Vector3(screenPos.x, screenPos.y, -10000f), Vector3.forward);
        }

        /// <summary>The point on the rectangle's plane seen at screenPoint; true if the plane is hit (inside the rectangle or not).</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            float distance;
            return rect.RaycastPlane(ScreenPointToRay(cam, screenPoint), out worldPoint, out distance);
        }

        /// <summary>As ScreenPointToWorldPointInRectangle, in the rectangle's local space.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 worldPoint;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out worldPoint))
                return false;
            localPoint = rect.InverseTransformPoint(worldPoint);
            return true;
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    /// <summary>
    /// The root of a UI tree. The event system raycasts against the Graphics of every active canvas (a stand-in for the
    /// GraphicRaycaster each canvas carries in the scenes). An overlay canvas is not fitted to the screen: place it.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;

        public Camera worldCamera { get; set; }

        /// <summary>The camera that turns screen points into rays for this canvas; null means overlay (pixels are world units).</summary>
        internal Camera eventCamera
        {
            get
            {
                if (renderMode == RenderMode.ScreenSpaceOverlay)
                    return null;
                if (renderMode == RenderMode.WorldSpace && worldCamera == null)
                    return Camera.main;
                return worldCamera;
            }
        }

        /// <summary>
        /// The graphics under screenPos, topmost first (later in the hierarchy draws on top), each with its distance
        /// along the ray. Graphics belong to their nearest canvas; a nested canvas is raycast on its own.
        /// </summary>
        internal void RaycastGraphics(Vector2 screenPos, List<EventSystems.RaycastResult> hits)
        {
            Ray ray = RectTransformUtility.ScreenPointToRay(eventCamera, screenPos);
            List<Graphic> ordered = new List<Graphic>();
            CollectGraphics(transform, ordered);
            for (int depth = ordered.Count - 1; depth >= 0; depth--)
            {
                Graphic g = ordered[depth];
                RectTransform rt = g.transform as RectTransform;
                if (rt == null || !g.raycastTarget || !g.isActiveAndEnabled)
                    continue;
                // A graphic seen from behind is not hit (its face points towards -forward).
                if (Vector3.Dot(ray.direction, rt.rotation * Vector3.forward) <= 0f)
                    continue;
                Vector3 worldPoint;
                float distance;
                if (!rt.RaycastPlane(ray, out worldPoint, out distance) || !rt.ContainsLocal(rt.InverseTransformPoint(worldPoint)))
                    continue;
                hits.Add(new EventSystems.RaycastResult
                {
                    gameObject = g.gameObject,
                    distance = distance,
                    depth = depth
                });
            }
        }

        void CollectGraphics(Transform t, List<Graphic> ordered)
        {
            if (!t.gameObject.activeInHierarchy)
                return;
            if (t != transform && t.GetComponent<Canvas>() != null)
                return;
            ordered.AddRange(t.GetComponents<Graphic>());
            foreach (Transform child in t.children)
                CollectGraphics(child, ordered);
        }
    }
}
