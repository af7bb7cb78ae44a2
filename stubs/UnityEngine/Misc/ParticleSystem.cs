// Stand-in for the engine's ParticleSystem (UnityEngine): play state and an emitted-particle count, no simulation.
namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public int particleCount { get; private set; }

        public void Play(bool withChildren = true) { Each(withChildren, p => { p.isPlaying = true; p.isPaused = false; }); }
        public void Pause(bool withChildren = true) { Each(withChildren, p => { p.isPaused = p.isPlaying; p.isPlaying = false; }); }
        public void Clear(bool withChildren = true) { Each(withChildren, p => p.particleCount = 0); }
        /// <summary>
        /// The count only grows until Clear or a clearing Stop, while Unity's particles expire
        /// after their lifetime and are capped by maxParticles.
        /// </summary>
        public void Emit(int count) { particleCount += count; }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            Each(withChildren, p =>
            {
                p.isPlaying = p.isPaused = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.particleCount = 0;
            });
        }

        void Each(bool withChildren, System.Action<ParticleSystem> f)
        {
            f(this);
            if (withChildren)
                foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
                    if (p != this) f(p);
        }
    }
}
