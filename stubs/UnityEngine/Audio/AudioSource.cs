// Stand-in for the engine's AudioSource and AudioClip (UnityEngine): playback as plain state, timed by the frame loop.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length = 1f;
        public int frequency = 44100;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, frequency = frequency, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, time;
        public bool mute, loop;
        public AudioClip lastOneShot; // host side: the last clip given to PlayOneShot
        bool playing, paused;
        float delay;

        public bool isPlaying { get { return playing && !paused; } }
        public void Play() { PlayDelayed(0f); }
        public void Play(ulong delay) { PlayDelayed(delay / 44100f); } // delay in samples at 44.1 kHz
        public void PlayDelayed(float delay) { playing = true; paused = false; time = 0f; this.delay = delay; }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { lastOneShot = clip; }
        public void Stop() { playing = paused = false; time = 0f; }
        public void Pause() { paused = true; }

        // Plays until Stop, or until the clip's length (1 s without a clip) has passed unless looping.
        static void Tick()
        {
            float dt = Time.unscaledDeltaTime;
            foreach (AudioSource s in FindObjectsOfType<AudioSource>())
            {
                if (!s.isPlaying || !s.enabled) continue;
                if (s.delay > 0f) { s.delay -= dt; continue; }
                float len = s.clip ? s.clip.length : 1f;
                s.time += dt * Mathf.Abs(s.pitch);
                if (s.time >= len)
                {
                    if (s.loop) s.time %= len;
                    else s.Stop();
                }
            }
        }

        [ModuleInitializer]
        internal static void Hook() { Host.AfterUpdate += Tick; }
    }
}
