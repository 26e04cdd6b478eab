// Stand-in for Unity's ParticleSystem: nothing is drawn, but particles are counted: emitted at emissionRate per
// second while playing (or by Emit), each living startLifetime seconds of host (scaled) time, at most maxParticles.
// A system that plays on awake starts in the first frame its GameObject is active.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        readonly List<float> deathTimes = new List<float>();
        bool started;
        bool playing;
        float playStart;
        float simulatedUntil;
        float emissionDebt;
        float rate = 10f;
        int maxCount = 1000;
        bool subEmittersEnabled = true;

        public ParticleSystem()
        {
            FrameTicker.Ensure();
        }

        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5f;
        public float startLifetime { get; set; } = 5f;
        public float emissionRate
        {
            get { return rate; }
            set
            {
                Simulate();
                rate = value;
            }
        }

        public int maxParticles
        {
            get { return maxCount; }
            set
            {
                Simulate();
                maxCount = value;
            }
        }
        public Color startColor { get; set; } = Color.white;

        public SubEmittersModule subEmitters
        {
            get { return new SubEmittersModule(this); }
        }

        public struct SubEmittersModule
        {
            readonly ParticleSystem system;

            internal SubEmittersModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.subEmittersEnabled; }
                // Only a flag is stored and nothing here reads it, so no sub-emitter ever spawns
                // particles, unlike Unity, where enabled sub-emitters emit from their systems on
                // birth, collision or death.
                set { system.subEmittersEnabled = value; }
            }
        }

        /// <summary>Playing until Stop, or until its duration has passed when not looping.</summary>
        public bool isPlaying
        {
            get
            {
                Simulate();
                return playing && (loop || Time.time - playStart < duration);
            }
        }

        public int particleCount
        {
            get
            {
                Simulate();
                return deathTimes.Count;
            }
        }

        public void Play()
        {
            Simulate();
            started = true;
            if (playing && (loop || Time.time - playStart < duration))
                return;
            playing = true;
            playStart = Time.time;
            emissionDebt = 0f;
        }

        public void Stop()
        {
            Simulate();
            started = true;
            playing = false;
        }

        public void Clear()
        {
            Simulate();
            deathTimes.Clear();
        }

        public void Emit(int count)
        {
            Simulate();
            for (int i = 0; i < count; i++)
                Spawn(Time.time);
        }

        void Spawn(float birth)
        {
            deathTimes.RemoveAll(t => t <= birth);
            if (deathTimes.Count < maxCount)
                deathTimes.Add(birth + startLifetime);
        }

        /// <summary>Brings the particles up to the current time: births from the emission rate, deaths by lifetime.</summary>
        internal void Simulate()
        {
            float now = Time.time;
            if (!started && playOnAwake && gameObject.activeInHierarchy)
            {
                started = true;
                playing = true;
                playStart = now;
                simulatedUntil = now;
            }
            if (playing && rate > 0f && now > simulatedUntil)
            {
                float from = Mathf.Max(simulatedUntil, playStart);
                float to = loop ? now : Mathf.Min(now, playStart + duration);
                if (to > from)
                {
                    float total = emissionDebt + (to - from) * rate;
                    int births = (int)total;
                    for (int k = 1; k <= births; k++)
                        Spawn(from + (k - emissionDebt) / rate);
                    emissionDebt = total - births;
                }
            }
            simulatedUntil = now;
            deathTimes.RemoveAll(t => t <= now);
        }
    }
}
