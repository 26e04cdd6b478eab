// Stand-in for Unity's animation: Animator (parameters, current state per layer, state machine behaviours ticked
// each frame), legacy Animation (clip events sent when their time comes), AnimationClip, AnimationCurve (Hermite keys) and Gradient. Nothing is posed.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public enum AvatarIKGoal
    {
        LeftFoot,
        RightFoot,
        LeftHand,
        RightHand
    }

    public enum AnimatorCullingMode
    {
        AlwaysAnimate,
        CullUpdateTransforms,
        CullCompletely
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public struct AnimatorStateInfo
    {
        internal string fullPath;
        internal string shortName;

        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }

        /// <summary>True for the state's short name or its full path ("Base Layer.Idle").</summary>
        public bool IsName(string name)
        {
            return name != null && (name == shortName || name == fullPath);
        }
    }

    /// <summary>Script attached to an Animator state; told when the state is entered, updated and left.</summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        /// <summary>Each Animator runs its own copy, as Unity gives each animator instance its own behaviours.</summary>
        internal StateMachineBehaviour CopyForAnimator()
        {
            StateMachineBehaviour copy = (StateMachineBehaviour)Activator.CreateInstance(GetType(), true);
            for (Type t = GetType(); t != typeof(StateMachineBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly)
                        f.SetValue(copy, f.GetValue(this));
            copy.name = name;
            return copy;
        }

        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public class Animator : Behaviour
    {
        [Serializable]
        class AttachedBehaviour
        {
            public string stateName;
            public StateMachineBehaviour behaviour;
            public int animatorId;      // an Instantiate'd Animator sees another id and makes its own copy
        }

        [Serializable]
        class StateLengthEntry
        {
            public string stateName;
            public float seconds;
        }

        class StateRecord
        {
            public string name;
            public float time;
        }

        class LayerState
        {
            public StateRecord current;
            public StateRecord entered;     // the state whose behaviours got OnStateEnter last
        }

        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        readonly Dictionary<int, LayerState> layers = new Dictionary<int, LayerState>();
        // Not readonly: set up by the host like asset data, so Instantiate copies them (parameters and states start afresh).
        List<StateLengthEntry> stateLengths = new List<StateLengthEntry>();
        List<AttachedBehaviour> behaviours = new List<AttachedBehaviour>();

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }

        public Animator()
        {
            FrameTicker.Ensure();
        }

        /// <summary>No root motion is simulated: the root is where the transform is.</summary>
        public Vector3 rootPosition
        {
            get { return transform.position; }
        }

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        // Host: attaches a state machine behaviour to the named state (short name or full path).
        public void AddStateBehaviour(string stateName, StateMachineBehaviour behaviour)
        {
            behaviours.Add(new AttachedBehaviour { stateName = stateName, behaviour = behaviour, animatorId = GetInstanceID() });
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            foreach (AttachedBehaviour attached in OwnBehaviours())
                if (attached.behaviour is T found)
                    return found;
            return null;
        }

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name) { return ints.TryGetValue(name, out int v) ? v : 0; }

        /// <summary>A trigger is a bool that stays set until reset (no transition here consumes it).</summary>
        public void SetTrigger(string name) { bools[name] = true; }
        /// <summary>
        /// The weight is only stored and blends nothing, and the IK and look-at setters below do
        /// nothing at all; in Unity they set goals and weights that the IK pass applies to a
        /// humanoid pose.
        /// </summary>
        public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
        public void SetLookAtWeight(float weight) { }
        public void SetLookAtPosition(Vector3 lookAtPosition) { }

        public void Play(string stateName)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, float.NegativeInfinity);
        }

        /// <summary>Makes the named state current; replaying the current state keeps its time unless one is given.</summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            // Any state name is taken and becomes current, and layer -1 maps to layer 0; Unity
            // warns and leaves the state alone for a name the controller does not have, and with
            // -1 plays the first state of that name in any layer.
            LayerState ls = Layer(layer < 0 ? 0 : layer);
            bool same = ls.current != null && ls.current.name == stateName;
            if (same && float.IsNegativeInfinity(normalizedTime))
                return;
            if (!same)
                ls.current = new StateRecord { name = stateName };
            ls.current.time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * StateLength(stateName);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // A layer that was never played gives an empty info whose IsName is false for every
            // name, where Unity reports the layer's default state from the controller.
            return layers.TryGetValue(layerIndex, out LayerState ls) ? Info(ls.current, layerIndex) : new AnimatorStateInfo();
        }

        List<AttachedBehaviour> OwnBehaviours()
        {
            foreach (AttachedBehaviour attached in behaviours)
                if (attached.animatorId != GetInstanceID())
                {
                    attached.animatorId = GetInstanceID();
                    if (attached.behaviour != null)
                        attached.behaviour = attached.behaviour.CopyForAnimator();
                }
            return new List<AttachedBehaviour>(behaviours);
        }

        LayerState Layer(int index)
        {
            if (!layers.TryGetValue(index, out LayerState ls))
                layers[index] = ls = new LayerState();
            return ls;
        }

        float StateLength(string stateName)
        {
            StateLengthEntry found = stateLengths.Find(s => s.stateName == stateName);
            // A state with no registered positive length counts as 1 second, where Unity takes the
            // length from the state's motion.
            return found != null && found.seconds > 0f ? found.seconds : 1f;
        }

        AnimatorStateInfo Info(StateRecord state, int layerIndex)
        {
            if (state == null)
                return new AnimatorStateInfo();
            string shortName = state.name.Substring(state.name.LastIndexOf('.') + 1);
            // Layers other than 0 get an invented name, so state "Run" on layer 2 has the full
            // path "Layer 2.Run"; Unity builds the path from the layer's name in the controller.
            string fullPath = state.name.Contains(".") ? state.name : (layerIndex == 0 ? "Base Layer" : "Layer " + layerIndex) + "." + state.name;
            float length = StateLength(state.name);
            return new AnimatorStateInfo
            {
                fullPath = fullPath,
                shortName = shortName,
                fullPathHash = StringToHash(fullPath),
                shortNameHash = StringToHash(shortName),
                length = length,
                normalizedTime = state.time / length
            };
        }

        void ForBehaviours(StateRecord state, int layerIndex, Action<StateMachineBehaviour, AnimatorStateInfo> call)
        {
            AnimatorStateInfo info = Info(state, layerIndex);
            foreach (AttachedBehaviour attached in OwnBehaviours())
            {
                if (!info.IsName(attached.stateName) || attached.behaviour == null)
                    continue;
                try
                {
                    call(attached.behaviour, info);
                }
                catch (Exception e)
                {
                    EngineHost.Report(e);
                }
            }
        }

        /// <summary>One animator update (after the scripts' Update): enter/exit on state changes, time, OnStateUpdate, OnAnimatorMove.</summary>
        internal void Tick(float deltaTime)
        {
            foreach (KeyValuePair<int, LayerState> pair in new List<KeyValuePair<int, LayerState>>(layers))
            {
                LayerState ls = pair.Value;
                int layerIndex = pair.Key;
                if (ls.entered != ls.current)
                {
                    StateRecord left = ls.entered;
                    ls.entered = ls.current;
                    if (left != null)
                        ForBehaviours(left, layerIndex, (b, info) => b.OnStateExit(this, info, layerIndex));
                    if (ls.current != null)
                        ForBehaviours(ls.current, layerIndex, (b, info) => b.OnStateEnter(this, info, layerIndex));
                }
                if (ls.current != null)
                {
                    ls.current.time += deltaTime * speed;
                    ForBehaviours(ls.current, layerIndex, (b, info) => b.OnStateUpdate(this, info, layerIndex));
                }
            }
            foreach (Component c in gameObject.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && mb.isActiveAndEnabled)
                    mb.CallMessage("OnAnimatorMove");
        }
    }

    /// <summary>Legacy animation component: plays a clip for the clip's length in host (scaled) time.</summary>
    public class Animation : Behaviour
    {
        List<AnimationClip> namedClips = new List<AnimationClip>();
        float startTime = float.NegativeInfinity;
        float eventsDoneUpTo;
        AnimationClip playingClip;

        public Animation()
        {
            FrameTicker.Ensure();
        }

        public AnimationClip clip { get; set; }

        public bool isPlaying
        {
            get { return isActiveAndEnabled && playingClip != null && Time.time - startTime < playingClip.length; }
        }

        public bool Play()
        {
            return Begin(clip);
        }

        public bool Play(string animation)
        {
            AnimationClip found = namedClips.Find(c => c.name == animation);
            if (found == null && clip != null && clip.name == animation)
                found = clip;
            return Begin(found);
        }

        bool Begin(AnimationClip toPlay)
        {
            if (toPlay == null || !isActiveAndEnabled)
                return false;
            playingClip = toPlay;
            startTime = Time.time;
            eventsDoneUpTo = -1f;
            return true;
        }

        /// <summary>Once a frame: the playing clip's events whose time has come are sent to this object by name.</summary>
        internal void Tick()
        {
            if (playingClip == null)
                return;
            AnimationClip playing = playingClip;
            float upTo = Mathf.Min(Time.time - startTime, playing.length);
            float from = eventsDoneUpTo;
            eventsDoneUpTo = upTo;
            // Only the function name is sent, with no argument, since these events carry no
            // parameter; Unity's animation events can also pass a float, int, string or object
            // parameter.
            foreach (AnimationEvent e in playing.events.ToArray())
                if (e.time > from && e.time <= upTo && playingClip == playing && isActiveAndEnabled)
                    SendMessage(e.functionName);
        }

        public void Stop()
        {
            playingClip = null;
        }
    }

    /// <summary>A call to a method of the animated object at a time of its clip.</summary>
    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
    }

    public sealed class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

        public float length { get; private set; }

        // Host: an event of the clip asset (Unity's AnimationClip.AddEvent).
        public void AddEvent(AnimationEvent evt)
        {
            events.Add(evt);
        }

        // Host: a clip asset of the given length in seconds.
        public static AnimationClip Create(string name, float length)
        {
            AnimationClip clip = new AnimationClip();
            clip.name = name;
            clip.length = length;
            return clip;
        }
    }

    public struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }

        public Keyframe(float time, float value) : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        List<Keyframe> keyList = new List<Keyframe>();

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            keyList.AddRange(keys);
            keyList.Sort((a, b) => a.time.CompareTo(b.time));
        }

        public Keyframe[] keys
        {
            get { return keyList.ToArray(); }
        }

        public int length
        {
            get { return keyList.Count; }
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        /// <summary>Replaces the key at index and keeps the keys sorted by time; returns the key's new index.</summary>
        public int MoveKey(int index, Keyframe key)
        {
            // Keys at the same time are allowed here, the moved key going before any existing
            // ones; Unity instead keeps the old key's time when another key already sits at the
            // new time.
            keyList.RemoveAt(index);
            int at = 0;
            while (at < keyList.Count && keyList[at].time < key.time)
                at++;
            keyList.Insert(at, key);
            return at;
        }

        /// <summary>Cubic Hermite between neighbouring keys (outTangent, inTangent); clamped outside the keys.</summary>
        public float Evaluate(float time)
        {
            if (keyList.Count == 0)
                return 0f;
            if (time <= keyList[0].time)
                return keyList[0].value;
            Keyframe last = keyList[keyList.Count - 1];
            if (time >= last.time)
                return last.value;
            int i = 1;
            while (keyList[i].time < time)
                i++;
            Keyframe k0 = keyList[i - 1];
            Keyframe k1 = keyList[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f)
                return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
                return k0.value;
            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    [Serializable]
    public class Gradient
    {
        GradientColorKey[] colorKeyArray = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] alphaKeyArray = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientColorKey[] colorKeys
        {
            // Returns the stored array itself, so changing one of its elements changes the
            // gradient, where Unity's getter returns a copy.
            get { return colorKeyArray; }
            set { colorKeyArray = Sorted(value, k => k.time); }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return alphaKeyArray; }
            set { alphaKeyArray = Sorted(value, k => k.time); }
        }

        static T[] Sorted<T>(T[] keys, Func<T, float> timeOf)
        {
            T[] copy = (T[])keys.Clone();
            Array.Sort(copy, (a, b) => timeOf(a).CompareTo(timeOf(b)));
            return copy;
        }

        /// <summary>Colour and alpha each blended linearly between their neighbouring keys.</summary>
        public Color Evaluate(float time)
        {
            Color c = Color.white;
            if (colorKeyArray.Length > 0)
            {
                Span(colorKeyArray, k => k.time, time, out int i0, out int i1, out float s);
                c = Color.Lerp(colorKeyArray[i0].color, colorKeyArray[i1].color, s);
            }
            float a = 1f;
            if (alphaKeyArray.Length > 0)
            {
                Span(alphaKeyArray, k => k.time, time, out int i0, out int i1, out float s);
                a = Mathf.Lerp(alphaKeyArray[i0].alpha, alphaKeyArray[i1].alpha, s);
            }
            return new Color(c.r, c.g, c.b, a);
        }

        /// <summary>The two keys around time and how far time is from the first to the second.</summary>
        static void Span<T>(T[] keys, Func<T, float> timeOf, float time, out int i0, out int i1, out float s)
        {
            i0 = i1 = keys.Length - 1;
            s = 0f;
            if (time <= timeOf(keys[0]))
            {
                i0 = i1 = 0;
                return;
            }
            for (int i = 1; i < keys.Length; i++)
                if (time <= timeOf(keys[i]))
                {
                    float t0 = timeOf(keys[i - 1]);
                    float t1 = timeOf(keys[i]);
                    i0 = i - 1;
                    i1 = i;
                    s = t1 > t0 ? (time - t0) / (t1 - t0) : 1f;
                    return;
                }
        }
    }
}
