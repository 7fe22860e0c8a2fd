// Stand-in for sound and animation: AudioSource and AudioClip keep what plays (a clip stops after
// its length), Animator and Animation keep their state, and a ParticleSystem that plays stops after
// its duration and then sends OnParticleSystemStopped to its GameObject.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal float length;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour, ITicking
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        [System.NonSerialized] internal float played;
        [System.NonSerialized] internal AudioClip lastOneShot;
        [System.NonSerialized] internal double oneShotEnd;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (!isActiveAndEnabled) return;
            isPlaying = clip != null;
            played = 0;
        }
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1f);
        /// <summary>
        /// volumeScale is ignored here, and so is volume; Unity plays the one-shot at volume times
        /// volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale)
        {
            if (!isActiveAndEnabled) return;
            lastOneShot = c;
            oneShotEnd = Time.now + (c?.length ?? 0);
        }

        void ITicking.Tick(float dt)
        {
            if (!isPlaying) return;
            played += dt;
            if (played >= clip.length) isPlaying = false;
        }
    }

    public class Animator : Behaviour
    {
        internal Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [System.NonSerialized] internal List<string> triggers = new List<string>();
        public float speed = 1f;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool b) && b;
        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class Animation : Behaviour
    {
        [System.NonSerialized] internal int plays;
        /// <summary>
        /// This always counts the call and reports success; Unity's Animation.Play returns false
        /// when there is no clip to play.
        /// </summary>
        public bool Play() { plays++; return true; }
    }

    public class ParticleSystem : Component, ITicking
    {
        internal float duration = 5f;
        [System.NonSerialized] internal float elapsed;
        [System.NonSerialized] internal bool isPlaying;

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
            {
                p.isPlaying = true;
                p.elapsed = 0;
            }
        }
        public void Stop() => isPlaying = false;

        void ITicking.Tick(float dt)
        {
            if (!isPlaying) return;
            elapsed += dt;
            if (elapsed < duration) return;
            isPlaying = false;
            gameObject.SendMessage("OnParticleSystemStopped", SendMessageOptions.DontRequireReceiver);
        }
    }
}
