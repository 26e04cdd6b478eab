// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout): nothing is drawn; the calls are accepted and dropped.
namespace UnityEngine
{
    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
        {
        }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }
    }

    public enum EventType
    {
        Repaint = 7,
        Layout = 8
    }

    /// <summary>The GUI event being processed; nothing is drawn here, so it is always a repaint.</summary>
    public class Event
    {
        static readonly Event repaint = new Event { type = EventType.Repaint };

        public EventType type { get; private set; }

        public static Event current
        {
            get { return repaint; }
        }
    }
}
