// Stand-in for the Unity engine (no engine here): animation, animator parameters and particle systems, without clips or particles.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        private bool playing;

        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public void SetBool(string name, bool value) { values[name] = value ? 1 : 0; }
        public bool GetBool(string name) { return Get(name) != 0; }
        public void SetInteger(string name, int value) { values[name] = value; }
        public int GetInteger(string name) { return Get(name); }
        /// <summary>
        /// Triggers stay set here until overwritten; Unity's Animator resets a trigger once a
        /// transition uses it.
        /// </summary>
        public void SetTrigger(string name) { values[name] = 1; }

        private int Get(string name)
        {
            values.TryGetValue(name, out int v);
            return v;
        }
    }

    public class ParticleSystem : Component
    {
        private bool playing;

        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void Clear() { }
    }
}
