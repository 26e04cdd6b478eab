// Stand-in for Unity's coroutines and yield instructions: yield null, WaitForSeconds(Realtime), WaitForEndOfFrame,
// WaitForFixedUpdate, WaitUntil/WaitWhile, nested IEnumerator/Coroutine and AsyncOperation, resumed in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase { FixedUpdate, Update, EndOfFrame }

        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal bool finished;
        readonly bool detached;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitFor;
        int yieldFrame;
        Phase yieldPhase;
        int yieldFixedStep;
        float resumeTime;

        Coroutine(MonoBehaviour owner, IEnumerator routine, bool detached)
        {
            this.owner = owner;
            this.detached = detached;
            root = routine;
            stack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine, false);
            EngineHost.coroutines.Add(co);
            co.Advance();
            return co;
        }

        /// <summary>A routine of the engine's own with no script behind it (Destroy with a delay).</summary>
        internal static Coroutine Detached(IEnumerator routine)
        {
            Coroutine co = new Coroutine(null, routine, true);
            EngineHost.coroutines.Add(co);
            co.Advance();
            return co;
        }

        internal void TryResume(Phase phase)
        {
            if (!detached && (owner == null || !owner.gameObject.activeInHierarchy))
            {
                finished = true;
                return;
            }
            if (Ready(phase))
                Advance();
        }

        bool Ready(Phase phase)
        {
            bool sameFrame = yieldFrame == Time.frameCount;
            switch (waitFor)
            {
                case WaitForFixedUpdate _:
                    return phase == Phase.FixedUpdate && Time.fixedStepCount > yieldFixedStep;
                case WaitForEndOfFrame _:
                    return phase == Phase.EndOfFrame && !(sameFrame && yieldPhase == Phase.EndOfFrame);
                case WaitForSeconds _:
                    return phase == Phase.Update && !sameFrame && Time.time >= resumeTime - 0.00001f;
                case WaitForSecondsRealtime _:
                    return phase == Phase.Update && !sameFrame && Time.realtimeSinceStartup >= resumeTime - 0.00001f;
                case Coroutine other:
                    return other.finished;
                case AsyncOperation op:
                    return phase == Phase.Update && op.isDone;
                default:
                    return phase == Phase.Update && !sameFrame;
            }
        }

        void Advance()
        {
            while (!finished)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    EngineHost.Report(e);
                    finished = true;
                    return;
                }
                if (finished)
                    return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        finished = true;
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitFor = current;
                yieldFrame = Time.frameCount;
                yieldPhase = Time.phase;
                yieldFixedStep = Time.fixedStepCount;
                if (current is WaitForSeconds wait)
                    resumeTime = Time.time + wait.seconds;
                else if (current is WaitForSecondsRealtime real)
                    resumeTime = Time.realtimeSinceStartup + real.waitTime;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Unity derives WaitForSecondsRealtime from CustomYieldInstruction and checks the clock in
    /// keepWaiting. This stub derives it from YieldInstruction, so it has no keepWaiting and is not
    /// an IEnumerator; Coroutine.Ready checks its time instead.
    /// </summary>
    public class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float progressValue;
        internal Action onActivate;

        public bool isDone
        {
            get { return done; }
        }

        public float progress
        {
            get { return progressValue; }
        }

        public int priority { get; set; }

        /// <summary>
        /// The flag is only stored: Complete sets progress to 1 whatever its value, while Unity
        /// holds a scene load at 0.9 until the flag is true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;

        /// <summary>
        /// A handler added after Complete has run is never called in this stub, while Unity calls
        /// such a handler at once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            done = true;
            progressValue = 1f;
            completed?.Invoke(this);
        }
    }
}
