// Stand-in for Unity's AudioSource and ParticleSystem (engine not available here): nothing is heard or emitted;
// the playing state is kept, and a sound that doesn't loop ends after its clip's length.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        bool playing, paused;
        float startTime, baseTime, rate = 1f;

        // The clip plays faster or slower with the pitch.
        public float pitch { get { return rate; } set { time = time; rate = value; } }

        public float time
        {
            get { return playing && !paused ? baseTime + (Time.realtimeSinceStartup - startTime) * rate : baseTime; }
            set { baseTime = value; startTime = Time.realtimeSinceStartup; }
        }

        public bool isPlaying { get { return playing && !paused && clip != null && (loop || time < clip.length); } }

        public void Play()
        {
            time = 0f;
            playing = true;
            paused = false;
        }

        public void Stop()
        {
            playing = paused = false;
            time = 0f;
        }

        public void Pause()
        {
            time = time;
            paused = true;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
