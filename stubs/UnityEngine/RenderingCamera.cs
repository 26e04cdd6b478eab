// Stand-in for Unity's Camera and Light: plain values, Camera.main by the "MainCamera" tag, and a perspective
// projection from the camera's transform, fieldOfView and the screen size. Nothing is rendered.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        const float farClipPlane = 1000f;

        public float nearClipPlane { get; set; } = 0.3f;
        public DepthTextureMode depthTextureMode { get; set; }

        /// <summary>The first enabled camera on an active GameObject tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.objects)
                {
                    if (go.destroyed || go.tag != "MainCamera" || !go.activeInHierarchy)
                        continue;
                    foreach (Component c in go.components)
                        if (c is Camera cam && !cam.destroyed && cam.enabled)
                            return cam;
                }
                return null;
            }
        }

        int pixelWidth
        {
            get { return Screen.width; }
        }

        int pixelHeight
        {
            get { return Screen.height; }
        }

        float aspect
        {
            get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; }
        }

        float TanHalfFov
        {
            get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
        }

        /// <summary>Screen pixels (x, y) and the distance in front of the camera (z).</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = TanHalfFov;
            float x = local.x / (local.z * tan * aspect);
            float y = local.y / (local.z * tan);
            return new Vector3((x + 1f) * 0.5f * pixelWidth, (y + 1f) * 0.5f * pixelHeight, local.z);
        }

        /// <summary>A ray from the near plane through the screen pixel.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = position.x / pixelWidth * 2f - 1f;
            float y = position.y / pixelHeight * 2f - 1f;
            float tan = TanHalfFov;
            Vector3 local = new Vector3(x * tan * aspect, y * tan, 1f);
            Vector3 direction = transform.rotation * local;
            return new Ray(transform.position + direction * nearClipPlane, direction);
        }

        /// <summary>True if an enabled camera on an active GameObject has the point inside its view.</summary>
        internal static bool AnySees(Vector3 position)
        {
            foreach (GameObject go in EngineHost.objects)
            {
                if (go.destroyed || !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                    if (c is Camera cam && !cam.destroyed && cam.enabled && cam.Sees(position))
                        return true;
            }
            return false;
        }

        bool Sees(Vector3 position)
        {
            Vector3 screen = WorldToScreenPoint(position);
            return screen.z >= nearClipPlane && screen.z <= farClipPlane
                && screen.x >= 0f && screen.x <= pixelWidth && screen.y >= 0f && screen.y <= pixelHeight;
        }

        public void Render()
        {
        }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public int cullingMask { get; set; } = -1;
    }
}
