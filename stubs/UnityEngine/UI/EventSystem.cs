// Stand-in for Unity's UnityEngine.EventSystems: EventSystem (runs its input module every frame, raycasts the canvases,
// keeps the selection), BaseInputModule, event data and raycast results.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components; the messages are virtual so scripts can override them.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }
    }

    public class EventSystem : UIBehaviour
    {
        GameObject selected;
        BaseInputModule currentModule;

        /// <summary>The first active and enabled event system in the scene.</summary>
        public static EventSystem current
        {
            get { return FindObjectsOfType<EventSystem>().FirstOrDefault(e => e.enabled); }
        }

        public GameObject currentSelectedGameObject
        {
            get { return selected; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            this.selected = selected;
        }

        /// <summary>
        /// Each frame the current event system picks the first of its modules that should be active (deactivating the
        /// one before, activating the new one) and lets it Process.
        /// </summary>
        protected virtual void Update()
        {
            if (current != this)
                return;
            BaseInputModule next = GetComponents<BaseInputModule>().FirstOrDefault(m => m.ShouldActivateModule());
            if (next != currentModule)
            {
                if (currentModule != null)
                    currentModule.DeactivateModule();
                currentModule = next;
                if (next != null)
                    next.ActivateModule();
            }
            if (currentModule != null)
                currentModule.Process();
        }

        /// <summary>Nothing to do here: the stand-in keeps processing whether the application has focus or not.</summary>
        protected virtual void OnApplicationFocus(bool hasFocus)
        {
        }

        /// <summary>Every graphic of the active canvases under the event's position, nearest first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            List<List<RaycastResult>> perCanvas = new List<List<RaycastResult>>();
            foreach (Canvas canvas in FindObjectsOfType<Canvas>())
            {
                if (!canvas.enabled)
                    continue;
                List<RaycastResult> hits = new List<RaycastResult>();
                canvas.RaycastGraphics(eventData.position, hits);
                if (hits.Count > 0)
                    perCanvas.Add(hits);
            }
            // Canvases by their nearest hit; inside a canvas the topmost graphic comes first.
            foreach (List<RaycastResult> hits in perCanvas.OrderBy(h => h.Min(r => r.distance)))
                raycastResults.AddRange(hits);
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        /// <summary>Along the ray, from the camera (or the overlay's ray origin).</summary>
        public float distance;
        /// <summary>Draw order inside its canvas: higher is drawn later, on top.</summary>
        public int depth;
    }

    public class BaseEventData
    {
        bool usedFlag;

        public BaseEventData(EventSystem eventSystem)
        {
        }

        public bool used
        {
            get { return usedFlag; }
        }

        public void Use()
        {
            usedFlag = true;
        }

        public virtual void Reset()
        {
            usedFlag = false;
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }

        /// <summary>The object the pointer entered last, and every object it is inside of (that one and its parents).</summary>
        public GameObject pointerEnter { get; set; }

        public List<GameObject> hovered = new List<GameObject>();

        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    /// <summary>An input module; it sits on the event system's object, which calls Process on the active one each frame.</summary>
    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        protected List<RaycastResult> m_RaycastResultCache = new List<RaycastResult>();

        protected EventSystem eventSystem
        {
            get { return GetComponent<EventSystem>(); }
        }

        public abstract void Process();

        public virtual bool ShouldActivateModule()
        {
            return isActiveAndEnabled;
        }

        public virtual void ActivateModule()
        {
        }

        public virtual void DeactivateModule()
        {
        }

        protected static RaycastResult FindFirstRaycast(List<RaycastResult> candidates)
        {
            foreach (RaycastResult r in candidates)
                if (r.gameObject != null)
                    return r;
            return new RaycastResult();
        }

        /// <summary>
        /// Moves the pointer onto newEnterTarget: objects it leaves (the old target and its parents up to the first
        /// parent it shares with the new one) get pointer exit, objects it enters get pointer enter.
        /// </summary>
        protected void HandlePointerExitAndEnter(PointerEventData currentPointerData, GameObject newEnterTarget)
        {
            if (newEnterTarget == null || currentPointerData.pointerEnter == null)
            {
                foreach (GameObject go in currentPointerData.hovered.ToArray())
                    ExecuteEvents.Execute(go, currentPointerData, ExecuteEvents.pointerExitHandler);
                currentPointerData.hovered.Clear();
                if (newEnterTarget == null)
                {
                    currentPointerData.pointerEnter = null;
                    return;
                }
            }
            if (currentPointerData.pointerEnter == newEnterTarget)
                return;

            Transform common = null;
            if (currentPointerData.pointerEnter != null)
            {
                for (Transform t = currentPointerData.pointerEnter.transform; t != null && common == null; t = t.parent)
                    if (newEnterTarget.transform == t || IsAncestor(t, newEnterTarget.transform))
                        common = t;
                for (Transform t = currentPointerData.pointerEnter.transform; t != null && t != common; t = t.parent)
                {
                    ExecuteEvents.Execute(t.gameObject, currentPointerData, ExecuteEvents.pointerExitHandler);
                    currentPointerData.hovered.Remove(t.gameObject);
                }
            }

            currentPointerData.pointerEnter = newEnterTarget;
            for (Transform t = newEnterTarget.transform; t != null && t != common; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, currentPointerData, ExecuteEvents.pointerEnterHandler);
                currentPointerData.hovered.Add(t.gameObject);
            }
        }

        static bool IsAncestor(Transform ancestor, Transform t)
        {
            for (Transform p = t.parent; p != null; p = p.parent)
                if (p == ancestor)
                    return true;
            return false;
        }
    }
}
