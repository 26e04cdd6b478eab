// Stand-in for Unity's rendering components and assets (renderers, materials, shaders, textures, meshes, GL,
// QualitySettings): plain holders of what the scripts set and read; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        int instancesOwner;     // id of the renderer that made the instances (an Instantiate'd copy makes its own)

        public bool enabled { get; set; } = true;

        /// <summary>Enabled, active and its position inside the view of an enabled camera (nothing is drawn).</summary>
        public bool isVisible
        {
            // Only the transform's position is tested against each camera's view, whereas Unity
            // tests the renderer's bounds and also counts shadow casting and the Scene view, so a
            // large object whose pivot is off screen reads false here.
            get { return enabled && gameObject.activeInHierarchy && Camera.AnySees(transform.position); }
        }

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set
            {
                if (shared.Length == 0)
                    shared = new Material[1];
                shared[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        /// <summary>The renderer's own copy of its first material, made on first access as Unity does.</summary>
        public Material material
        {
            get
            {
                MakeInstances();
                return sharedMaterial;
            }
            set
            {
                MakeInstances();
                sharedMaterial = value;
            }
        }

        public Material[] materials
        {
            get
            {
                MakeInstances();
                return sharedMaterials;
            }
            set
            {
                sharedMaterials = value;
                instancesOwner = GetInstanceID();
            }
        }

        void MakeInstances()
        {
            if (instancesOwner == GetInstanceID())
                return;
            instancesOwner = GetInstanceID();
            for (int i = 0; i < shared.Length; i++)
                if (shared[i] != null)
                    shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];

        public float widthMultiplier { get; set; } = 1f;

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, Math.Max(0, value)); }
        }

        public void SetVertexCount(int count)
        {
            positionCount = count;
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }

    public class TrailRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<int, object> globals = new Dictionary<int, object>();

        static Shader()
        {
            EngineHost.ResetHooks += () => globals.Clear();
        }

        /// <summary>A shader of that name (the same object for the same name).</summary>
        public static Shader Find(string name)
        {
            // Any name gives a shader, made on the first request; Unity's Shader.Find returns null
            // for a name it does not know.
            if (!shaders.TryGetValue(name, out Shader shader))
                shaders[name] = shader = new Shader { name = name };
            return shader;
        }

        public static int PropertyToID(string name)
        {
            return Animator.StringToHash(name);
        }

        public static void SetGlobalFloat(string name, float value) { globals[PropertyToID(name)] = value; }
        public static void SetGlobalColor(string name, Color value) { globals[PropertyToID(name)] = value; }
        public static void SetGlobalVector(int nameID, Vector4 value) { globals[nameID] = value; }
        /// <summary>
        /// Does nothing here, whereas Unity loads every shader ahead of use.
        /// </summary>
        public static void WarmupAllShaders()
        {
        }
    }

    /// <summary>Keeps the colours, floats and textures set on it, by property name.</summary>
    public class Material : Object
    {
        readonly Dictionary<int, object> properties = new Dictionary<int, object>();

        public Shader shader { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            foreach (KeyValuePair<int, object> pair in source.properties)
                properties[pair.Key] = pair.Value;
        }

        /// <summary>The main colour: white until set, as in Unity's shaders.</summary>
        public Color color
        {
            get { return Get(Shader.PropertyToID("_Color"), Color.white); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        T Get<T>(int id, T fallback)
        {
            return properties.TryGetValue(id, out object v) && v is T t ? t : fallback;
        }

        public void SetColor(string name, Color value) { properties[Shader.PropertyToID(name)] = value; }
        public Color GetColor(string name) { return Get(Shader.PropertyToID(name), new Color(0f, 0f, 0f, 0f)); }

        public void SetFloat(string name, float value) { properties[Shader.PropertyToID(name)] = value; }
        public float GetFloat(string name) { return Get(Shader.PropertyToID(name), 0f); }

        public void SetTexture(string name, Texture value) { properties[Shader.PropertyToID(name)] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(Shader.PropertyToID(name), null); }

        public void SetTextureOffset(string name, Vector2 value) { properties[Shader.PropertyToID(name + "_ST.offset")] = value; }
        public void SetTextureScale(string name, Vector2 value) { properties[Shader.PropertyToID(name + "_ST.scale")] = value; }
        /// <summary>Nothing is drawn: always true.</summary>
        public bool SetPass(int pass)
        {
            return true;
        }
    }

    public class Texture : Object
    {
        static int nextHandle = 1;
        readonly IntPtr handle = (IntPtr)nextHandle++;

        public virtual int width { get; set; }
        public virtual int height { get; set; }

        /// <summary>A stand-in handle, distinct per texture; nothing lives behind it.</summary>
        public IntPtr GetNativeTexturePtr()
        {
            return handle;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        /// <summary>
        /// The depth argument is ignored here, unlike Unity, which keeps it as the depth buffer's
        /// bit count.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public bool Create()
        {
            // Always true with nothing allocated, whereas Unity creates the texture on the GPU and
            // can fail.
            return true;
        }
    }

    public class WebCamTexture : Texture
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // Only sets the flag: no device is opened, unlike Unity, which starts the camera.
            isPlaying = true;
        }
    }

    public sealed class Sprite : Object
    {
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;
    }

    /// <summary>Immediate-mode drawing: accepted and dropped.</summary>
    public static class GL
    {
        public const int LINES = 1;
        public const int QUADS = 7;

        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex3(float x, float y, float z) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; } = 2;
        public static int masterTextureLimit { get; set; }

        static QualitySettings()
        {
            EngineHost.ResetHooks += () =>
            {
                antiAliasing = 2;
                masterTextureLimit = 0;
            };
        }
    }

    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2,
        MotionVectors = 4
    }
}

// The scripts only import UnityEngine.Rendering and UnityEngine.Sprites; one type stands in each.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly
    }
}

namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
    }
}
