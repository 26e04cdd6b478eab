using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Valve.VR;

/// <summary>Scene parts that several test classes build alike: grabbables, the manager, the right hand, canvases, the console.</summary>
public static class Scenes
{
    /// <summary>An inactive object with components, as World.Inactive makes it.</summary>
    public static GameObject Inactive(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        foreach (Type t in components)
            go.AddComponent(t);
        return go;
    }

    /// <summary>An empty child at a local position.</summary>
    public static Transform Child(Transform parent, string name, Vector3 localPosition)
    {
        Transform t = new GameObject(name).transform;
        t.SetParent(parent, false);
        t.localPosition = localPosition;
        return t;
    }

    /// <summary>Sets a field the scene serializes, private ones too.</summary>
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public
            | BindingFlags.FlattenHierarchy).SetValue(target, value);
    }

    /// <summary>A grabbable as a scene holds it: serialized arrays empty, enabled, resting (kinematic).</summary>
    public static T Grabbable<T>(string name, Vector3 position, Action<T> wire = null, bool active = true) where T : HandGrabbable
    {
        GameObject go = Inactive(name, typeof(Rigidbody), typeof(SphereCollider), typeof(AudioSource));
        go.tag = "interactable";
        go.transform.position = position;
        go.GetComponent<SphereCollider>().radius = 0.05f;
        go.GetComponent<Rigidbody>().isKinematic = true;
        T g = go.AddComponent<T>();
        g._state = BaseGrabbable.states.ENABLE;
        g.SubColliders = new Collider[0];
        g.SubRigidbodies = new Rigidbody[0];
        g.allSubObjects = new GameObject[0];
        g.renderers = g.HighlightRenderers = new Renderer[0];
        g.wallHitAudioClips = g.floorHitAudioClips = g.thrownAudioClips = g.grabbedAudioClips = new AudioClip[0];
        wire?.Invoke(g);
        go.SetActive(active);
        return g;
    }

    /// <summary>The right controller (device 1) tracked at a position, with a hand and its grab cursor (radius 0.2) on it.</summary>
    public static HandGrabber RightHand(Vector3 position, out HandCursor cursor)
    {
        SteamVR_Controller.SetDevice(1, ETrackedDeviceClass.Controller, true);
        SteamVR_Controller.SetRole(1, ETrackedControllerRole.RightHand);
        SteamVR_Controller.SetPose(1, position, Quaternion.identity, Vector3.zero, Vector3.zero);
        GameObject controller = Inactive("Controller (right)", typeof(SteamVR_TrackedObject));
        controller.GetComponent<SteamVR_TrackedObject>().SetDeviceIndex(1);
        controller.SetActive(true);

        GameObject hand = Inactive("Hand", typeof(Rigidbody), typeof(ConfigurableJoint));
        hand.transform.SetParent(controller.transform, false);
        hand.GetComponent<Rigidbody>().isKinematic = true;
        HandGrabber grabber = hand.AddComponent<HandGrabber>();
        grabber.pullRate = 1f;
        grabber.playerLeftHand = hand.transform;
        GameObject cursorObject = Inactive("Cursor", typeof(Rigidbody), typeof(SphereCollider), typeof(CursorCollider), typeof(HandCursor));
        cursorObject.transform.SetParent(hand.transform, false);
        cursorObject.GetComponent<Rigidbody>().isKinematic = true;
        cursorObject.GetComponent<SphereCollider>().radius = 0.2f;
        cursorObject.GetComponent<CursorCollider>().tags = new[] { "interactable" };
        cursor = cursorObject.GetComponent<HandCursor>();
        cursor.cursorColliders = new[] { cursorObject.GetComponent<CursorCollider>() };
        grabber.cursor = cursor;
        cursorObject.SetActive(true);
        hand.SetActive(true);
        return grabber;
    }

    /// <summary>Host frames as long as a physics step (0.02 s), so that each runs FixedUpdate once.</summary>
    public static void Steps(int count)
    {
        for (int i = 0; i < count; i++)
            EngineHost.Step(0.02f);
    }

    /// <summary>The right controller (device 1) moved to a position.</summary>
    public static void Pose(Vector3 position)
    {
        SteamVR_Controller.SetPose(1, position, Quaternion.identity, Vector3.zero, Vector3.zero);
    }

    /// <summary>The right controller's trigger pressed or let go.</summary>
    public static void Trigger(bool pressed)
    {
        SteamVR_Controller.SetPress(1, EVRButtonId.k_EButton_SteamVR_Trigger, pressed);
    }

    /// <summary>The boot scene's objects with the splash taken away; its manager.</summary>
    public static DuckSeasonManager BootWithoutSplash()
    {
        DuckSeasonManager manager = Boot.CreateBootObjects();
        UnityEngine.Object.DestroyImmediate(UnityEngine.Object.FindObjectOfType<SplashControl>().gameObject);
        return manager;
    }

    /// <summary>A fast ball (or a named toy) flying through the point given, as if thrown.</summary>
    public static void Throw(string name, Vector3 at)
    {
        GameObject thing = new GameObject(name);
        thing.transform.position = at + Vector3.left * 0.5f;
        thing.AddComponent<SphereCollider>().radius = 0.05f;
        Rigidbody body = thing.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.velocity = Vector3.right * 4f;
        EngineHost.Run(0.3f);
        UnityEngine.Object.Destroy(thing);
    }

    /// <summary>The fade canvas a loaded scene holds, with its ten loading ducks.</summary>
    public static LevelLoadCanvasInfo LoadCanvas(LevelLoadCanvasInfo.LOADTYPE type)
    {
        LevelLoadCanvasInfo info = new GameObject("Canvas").AddComponent<LevelLoadCanvasInfo>();
        info.loadType = type;
        info.fadeImage = new GameObject("Fade").AddComponent<Image>();
        info.sliderDucks = new Image[10];
        for (int i = 0; i < info.sliderDucks.Length; i++)
            info.sliderDucks[i] = new GameObject("Duck" + i).AddComponent<Image>();
        return info;
    }

    /// <summary>The console's cartridge slot: a trigger box taking "cartridge" objects into its socket.</summary>
    public static GameSystemCartridgeInput CartridgeSlot(string name, Vector3 position, Vector3 size, Vector3 socketAt)
    {
        GameObject slot = Inactive(name, typeof(BoxCollider), typeof(AudioSource), typeof(GameSystemCartridgeInput));
        slot.transform.position = position;
        slot.GetComponent<BoxCollider>().isTrigger = true;
        slot.GetComponent<BoxCollider>().size = size;
        GameSystemCartridgeInput input = slot.GetComponent<GameSystemCartridgeInput>();
        input.tags = new[] { "cartridge" };
        input.audioSource = slot.GetComponent<AudioSource>();
        input.socket = Child(slot.transform, "Socket", socketAt);
        slot.SetActive(true);
        return input;
    }

    /// <summary>Fills every unset engine-type field (GameObject, Transform, audio, animator, text, ...) with a plain child object, as a scene holds them.</summary>
    public static T Fill<T>(T c) where T : Component
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.FieldType.IsArray)
            {
                if (f.GetValue(c) is Array a)
                    for (int i = 0; i < a.Length; i++)
                        if (!(a.GetValue(i) is UnityEngine.Object o && o != null))
                            a.SetValue(Placeholder(f.FieldType.GetElementType(), c, f.Name + i), i);
            }
            else if (!(f.GetValue(c) is UnityEngine.Object o && o != null) && Placeholder(f.FieldType, c, f.Name) is object p)
                f.SetValue(c, p);
        }
        return c;
    }

    static object Placeholder(Type t, Component owner, string name)
    {
        if (t == typeof(Material))
            return new Material((Shader)null);
        if (t != typeof(GameObject) && t != typeof(Transform) && (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract
            || t.Assembly != typeof(GameObject).Assembly || typeof(Collider).IsAssignableFrom(t)))
            return null;
        GameObject child = new GameObject(name);
        child.transform.SetParent(owner.transform, false);
        if (t == typeof(GameObject))
            return child;
        return t == typeof(Transform) ? child.transform : child.AddComponent(t);
    }
}
