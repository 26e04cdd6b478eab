// Stand-in for Unity's GameObject: components, activation (Awake/OnEnable/OnDisable in Unity's order), tags,
// layers, Find*, SendMessage/BroadcastMessage, scenes and cloning for Instantiate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public enum PrimitiveType
    {
        Sphere,
        Capsule,
        Cylinder,
        Cube,
        Plane,
        Quad
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal bool isAsset;
        internal Scene sceneHandle;
        bool activeSelfFlag = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            transformComponent = new Transform();
            transformComponent.gameObject = this;
            components.Add(transformComponent);
            if (!asset)
            {
                sceneHandle = SceneManager.GetActiveScene();
                EngineHost.objects.Add(this);
            }
        }

        public Transform transform
        {
            get { return transformComponent; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any int is kept here, while Unity logs an error and refuses a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted here, while Unity throws when the tag is not defined in the Tag
        /// Manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool isStatic { get; set; }

        public Scene scene
        {
            get { return sceneHandle; }
        }

        [Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public bool activeSelf
        {
            get { return activeSelfFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset)
                    return false;
                for (Transform t = transformComponent; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfFlag)
                        return false;
                return true;
            }
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value || destroyed)
                return;
            bool wasActive = activeInHierarchy;
            activeSelfFlag = value;
            if (!wasActive && activeInHierarchy)
                ActivateTree();
            else if (wasActive && !activeInHierarchy)
                DeactivateTree();
        }

        /// <summary>Awake and OnEnable, parents first, for every component of the tree that is now active.</summary>
        internal void ActivateTree()
        {
            if (!activeInHierarchy)
                return;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                    mb.Activate();
                else if (c is Behaviour b && !b.destroyed)
                    b.OnActivatedInternal();
            foreach (Transform child in transformComponent.children.ToArray())
                if (child.gameObject.activeSelfFlag)
                    child.gameObject.ActivateTree();
        }

        internal void DeactivateTree()
        {
            foreach (Transform child in transformComponent.children.ToArray())
                if (child.gameObject.activeSelfFlag)
                    child.gameObject.DeactivateTree();
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                    mb.Deactivate();
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
                return transformComponent;
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && typeof(Component).IsAssignableFrom(t) && GetComponent(t) == null)
                        AddComponent(t);
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                Transform replacement = (Transform)Activator.CreateInstance(componentType, true);
                replacement.gameObject = this;
                transformComponent.ReplaceWith(replacement);
                components[components.IndexOf(transformComponent)] = replacement;
                transformComponent = replacement;
                return replacement;
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            FillSerializedDefaults(c);
            c.gameObject = this;
            components.Add(c);
            c.OnAddedInternal();
            if (c is MonoBehaviour mb && activeInHierarchy)
                mb.Activate();
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal void RemoveComponent(Component c)
        {
            if (c.destroyed)
                return;
            if (c is MonoBehaviour mb)
                mb.Deactivate();
            if (c is MonoBehaviour mb2 && mb2.awoken)
                mb2.CallMessage("OnDestroy");
            c.OnRemovedInternal();
            c.destroyed = true;
            components.Remove(c);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    return c;
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (c.GetType().Name == type && !c.destroyed)
                    return c;
            return null;
        }

        public Component[] GetComponents(Type type)
        {
            return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
        }

        public T[] GetComponents<T>()
        {
            return GetComponents(typeof(T)).Cast<T>().ToArray();
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(type, includeInactive, found);
            return found.ToArray();
        }

        void CollectInChildren(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            found.AddRange(GetComponents(type));
            foreach (Transform child in transformComponent.children)
                child.gameObject.CollectInChildren(type, includeInactive, found);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public Component GetComponentInParent(Type type)
        {
            return GetComponentsInParent(type).FirstOrDefault();
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            List<Component> found = new List<Component>();
            for (Transform t = transformComponent; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                    found.AddRange(t.gameObject.GetComponents(type));
            return found.ToArray();
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            return GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                    received |= mb.CallMessage(methodName, value, true);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// The options argument is ignored and each object is sent with DontRequireReceiver, so no
        /// error is ever logged here, while Unity logs one under RequireReceiver when no object in
        /// the chain has the method.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (Transform t = transformComponent; t != null; t = t.parent)
                t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Every object, children included, is sent with DontRequireReceiver, so options never
        /// leads to an error here, while Unity logs one under RequireReceiver when nothing in the
        /// tree receives the message.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (Transform child in transformComponent.children.ToArray())
                child.gameObject.BroadcastMessage(methodName, parameter, options);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineHost.objects)
            {
                if (go.destroyed || !go.activeInHierarchy)
                    continue;
                if (name.Contains("/"))
                {
                    string path = name.TrimStart('/');
                    string first = path.Split('/')[0];
                    if (go.name == first && (go.transform.parent == null || !name.StartsWith("/")))
                    {
                        Transform t = path.Length == first.Length ? go.transform : go.transform.Find(path.Substring(first.Length + 1));
                        if (t != null && t.gameObject.activeInHierarchy)
                            return t.gameObject;
                    }
                }
                else if (go.name == name)
                    return go;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        /// <summary>
        /// An undefined tag gives an empty array here, and so null from FindWithTag, while Unity
        /// throws for a tag not defined in the Tag Manager.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineHost.objects.Where(go => !go.destroyed && go.activeInHierarchy && go.tag == tag).ToArray();
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            switch (type)
            {
                case PrimitiveType.Sphere:
                    go.AddComponent<SphereCollider>();
                    break;
                case PrimitiveType.Capsule:
                    go.AddComponent<CapsuleCollider>();
                    break;
                case PrimitiveType.Plane:
                case PrimitiveType.Quad:
                    go.AddComponent<MeshCollider>();
                    break;
                // Cylinder also lands here and gets a BoxCollider, while Unity gives its cylinder
                // primitive a CapsuleCollider.
                default:
                    go.AddComponent<BoxCollider>();
                    break;
            }
            return go;
        }

        /// <summary>As Unity's serializer does, a serialized field left null gets an empty value: a new instance of a
        /// serializable class (UnityEvent, ...), an empty list or array, an empty string.</summary>
        static void FillSerializedDefaults(object component)
        {
            for (Type t = component.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.GetValue(component) != null)
                        continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                        continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string))
                        f.SetValue(component, "");
                    else if (ft.IsArray && ft.GetArrayRank() == 1 && !typeof(Delegate).IsAssignableFrom(ft.GetElementType()))
                        f.SetValue(component, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                        f.SetValue(component, Activator.CreateInstance(ft));
                    else if (ft.IsClass && ft.IsSerializable && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft)
                        && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                        f.SetValue(component, Activator.CreateInstance(ft));
                }
        }

        internal void MoveToScene(Scene target)
        {
            sceneHandle = target;
            foreach (Transform child in transformComponent.children)
                child.gameObject.MoveToScene(target);
        }

        internal void DestroyHierarchy()
        {
            if (destroyed)
                return;
            if (activeInHierarchy)
                DeactivateTree();
            foreach (Transform child in transformComponent.children.ToArray())
                child.gameObject.DestroyHierarchy();
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                    mb.CallMessage("OnDestroy");
            foreach (Component c in components)
            {
                c.OnRemovedInternal();
                c.destroyed = true;
            }
            if (transformComponent.parent != null)
                transformComponent.parent.children.Remove(transformComponent);
            destroyed = true;
            EngineHost.objects.Remove(this);
        }

        /// <summary>Copies this object and its children (inactive, no messages yet); map gets original to copy.</summary>
        internal GameObject CloneHierarchy(Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(name, false);
            copy.activeSelfFlag = activeSelfFlag;
            copy.layer = layer;
            copy.tag = tag;
            copy.isStatic = isStatic;
            map[this] = copy;
            foreach (Component c in components)
            {
                Component cc;
                if (c is Transform t)
                {
                    if (t.GetType() != typeof(Transform))
                        copy.AddComponent(t.GetType());
                    cc = copy.transformComponent;
                    t.CopyLocalTo((Transform)cc);
                }
                else
                {
                    cc = (Component)Activator.CreateInstance(c.GetType(), true);
                    FillSerializedDefaults(cc);
                    cc.gameObject = copy;
                    copy.components.Add(cc);
                    if (c is Behaviour b)
                        ((Behaviour)cc).enabledFlag = b.enabledFlag;
                    cc.OnAddedInternal();
                }
                map[c] = cc;
            }
            foreach (Transform child in transformComponent.children)
            {
                GameObject childCopy = child.gameObject.CloneHierarchy(map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }
    }
}
