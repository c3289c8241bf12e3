// Stand-in for the engine (UnityEngine): a particle system that plays from the start, emits at its
// emission rate while playing, and lets each particle live a fixed lifetime; Stop ends the
// emission and the living particles die out over the following frames. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class ParticleSystem : Component
    {
        private const float Lifetime = 5f;

        private readonly List<Particle> _particles = new List<Particle>();
        private bool _playing = true;
        private float _toEmit;
        private Vector3 _box = Vector3.one;
        private MinMaxCurve _rateOverTime = new MinMaxCurve(10f);

        public ShapeModule shape { get { return new ShapeModule(this); } }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        /// <summary>The colour new particles start with.</summary>
        public Color startColor { get; set; } = Color.white;

        public int particleCount { get { return _particles.Count; } }

        public void Stop()
        {
            _playing = false;
        }

        /// <summary>Copies the living particles into the array; returns how many were copied.</summary>
        public int GetParticles(Particle[] particles)
        {
            var count = Mathf.Min(particles.Length, _particles.Count);
            _particles.CopyTo(0, particles, 0, count);
            return count;
        }

        /// <summary>The first size particles of the array become the living ones.</summary>
        public void SetParticles(Particle[] particles, int size)
        {
            _particles.Clear();
            for (var i = 0; i < size && i < particles.Length; i++)
            {
                _particles.Add(particles[i]);
            }
        }

        internal override void EngineUpdate(float deltaTime)
        {
            for (var i = _particles.Count - 1; i >= 0; i--)
            {
                var p = _particles[i];
                p.remainingLifetime -= deltaTime;
                if (p.remainingLifetime <= 0f)
                {
                    _particles.RemoveAt(i);
                }
                else
                {
                    _particles[i] = p;
                }
            }
            if (!_playing) return;
            _toEmit += _rateOverTime.constant * deltaTime;
            while (_toEmit >= 1f)
            {
                _toEmit -= 1f;
                _particles.Add(new Particle { position = transform.position, color = startColor, remainingLifetime = Lifetime });
            }
        }

        public partial struct Particle
        {
            public Vector3 position { get; set; }

            public Color32 color { get; set; }

            public float remainingLifetime { get; set; }
        }

        public partial struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public float constant { get; set; }
        }

        /// <summary>Reads and writes through to its system, as the engine's modules do.</summary>
        public partial struct ShapeModule
        {
            private readonly ParticleSystem _system;

            internal ShapeModule(ParticleSystem system)
            {
                _system = system;
            }

            /// <summary>Size of the emitting box.</summary>
            public Vector3 box
            {
                get { return _system._box; }
                set { _system._box = value; }
            }
        }

        public partial struct EmissionModule
        {
            private readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system)
            {
                _system = system;
            }

            /// <summary>Particles emitted per second.</summary>
            public MinMaxCurve rateOverTime
            {
                get { return _system._rateOverTime; }
                set { _system._rateOverTime = value; }
            }
        }
    }
}
