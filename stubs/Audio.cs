// Stand-in for the Unity engine (no engine here): sound clips and sources, which only log what they play.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        private bool playing;

        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            playing = true;
            Log(clip);
        }

        public void Stop() { playing = false; }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { Log(clip); }

        private void Log(AudioClip c)
        {
            Debug.Log("Sound: " + (c != null ? c.name : "(none)") + " (" + gameObject.name + ")");
        }
    }

    public class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency = 5000f;
    }
}
