// Stand-in for the Unity engine's audio (no Unity here, no sound is made): an AudioSource keeps its clip and settings and tracks whether it plays.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public enum FFTWindow
    {
        Rectangular = 0,
        Triangle = 1,
        Hamming = 2,
        Hanning = 3,
        Blackman = 4,
        BlackmanHarris = 5,
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public float spatialBlend;
        public bool ignoreListenerVolume;

        bool started;
        bool paused;

        // A clip here holds no samples, so only a looping clip keeps playing, until stopped or paused.
        public bool isPlaying
        {
            get { return started && !paused && loop && clip != null && isActiveAndEnabled; }
        }

        public void Play()
        {
            started = true;
            paused = false;
        }

        // A one-shot of a clip without samples ends at once.
        public void PlayOneShot(AudioClip clip)
        {
        }

        public void Stop()
        {
            started = false;
            paused = false;
        }

        public void Pause()
        {
            paused = true;
        }

        public void UnPause()
        {
            paused = false;
        }

        // Silence: every band is zero.
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            System.Array.Clear(samples, 0, samples.Length);
        }
    }
}
