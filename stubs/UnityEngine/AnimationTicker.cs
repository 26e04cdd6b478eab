// Stand-in for the engine's own per-frame update of Animators, legacy Animations, NavMeshAgents and ParticleSystems: run once a frame after the
// scripts' Update (where Unity evaluates them), as an engine routine with no script behind it.
using System;
using System.Collections;
using UnityEngine.AI;

namespace UnityEngine
{
    internal static class FrameTicker
    {
        static Coroutine routine;

        /// <summary>Starts the per-frame routine unless it is running (a world reset clears it).</summary>
        internal static void Ensure()
        {
            if (routine == null || routine.finished || !EngineHost.coroutines.Contains(routine))
                routine = Coroutine.Detached(Run());
        }

        static IEnumerator Run()
        {
            while (true)
            {
                yield return null;
                TickAll();
            }
        }

        static void TickAll()
        {
            float dt = Time.deltaTime;
            foreach (GameObject go in EngineHost.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components.ToArray())
                {
                    try
                    {
                        if (c is NavMeshAgent agent && !agent.destroyed && agent.enabled)
                            agent.Tick(dt);
                        else if (c is Animator animator && !animator.destroyed && animator.enabled)
                            animator.Tick(dt);
                        else if (c is Animation animation && !animation.destroyed && animation.enabled)
                            animation.Tick();
                        else if (c is ParticleSystem particles && !particles.destroyed)
                            particles.Simulate();
                    }
                    catch (Exception e)
                    {
                        EngineHost.Report(e);
                    }
                }
            }
        }
    }
}
