// Stand-in for Unity's AudioSource and ParticleSystem (engine not available here): nothing is heard or emitted;
// the playing state is kept, and a sound that doesn't loop ends after its clip's length.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        bool playing;
        float startTime, baseTime, rate = 1f;

        // The clip plays faster or slower with the pitch.
        public float pitch { get { return rate; } set { time = time; rate = value; } }

        public float time
        {
            // A looping clip's time runs past its length here; Unity wraps it.
            get { return playing ? baseTime + (Time.realtimeSinceStartup - startTime) * rate : baseTime; }
            set { baseTime = value; startTime = Time.realtimeSinceStartup; }
        }

        public bool isPlaying { get { return playing && clip != null && (loop || time < clip.length); } }

        public void Play()
        {
            time = 0f;
            playing = true;
        }

        public void Stop()
        {
            playing = false;
            time = 0f;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
