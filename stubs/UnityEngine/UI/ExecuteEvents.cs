// Stand-in for Unity's ExecuteEvents and the UI event handler interfaces: an event goes to the components of a
// GameObject that implement the handler interface (enabled ones only), or to the nearest such object up the hierarchy.
using System;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface ISubmitHandler : IEventSystemHandler
    {
        void OnSubmit(BaseEventData eventData);
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } =
            (handler, data) => handler.OnPointerEnter(AsPointerData(data));

        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } =
            (handler, data) => handler.OnPointerExit(AsPointerData(data));

        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } =
            (handler, data) => handler.OnPointerClick(AsPointerData(data));

        public static EventFunction<ISubmitHandler> submitHandler { get; } =
            (handler, data) => handler.OnSubmit(data);

        static PointerEventData AsPointerData(BaseEventData data)
        {
            PointerEventData pointerData = data as PointerEventData;
            if (pointerData == null)
                throw new ArgumentException("Invalid type: " + data?.GetType() + " passed to event expecting PointerEventData");
            return pointerData;
        }

        /// <summary>Calls functor on each handler of type T on target; true if there was any. Inactive objects get nothing.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy)
                return false;
            bool handled = false;
            foreach (Component c in target.GetComponents(typeof(T)))
            {
                if (c is Behaviour b && !b.isActiveAndEnabled)
                    continue;
                handled = true;
                try
                {
                    functor((T)(object)c, eventData);
                }
                catch (Exception e)
                {
                    EngineHost.Report(e);
                }
            }
            return handled;
        }

        /// <summary>Sends the event to root or the nearest parent that handles it; returns that object (or null).</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            if (root == null)
                return null;
            for (Transform t = root.transform; t != null; t = t.parent)
                if (Execute(t.gameObject, eventData, callbackFunction))
                    return t.gameObject;
            return null;
        }
    }
}
