// Stand-in for the engine's audio (plain: no sound output; sources record what they were asked to play). Not engine code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
        // Host: makes a clip of the given length in seconds.
        public static AudioClip Create(string name, float lengthSeconds) { return new AudioClip { name = name, length = lengthSeconds }; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, mute;
        // Host: one entry per Play/PlayOneShot, with the volume it used.
        public List<AudioClip> played = new List<AudioClip>();
        public List<float> playedVolumes = new List<float>();
        float left; // seconds until the clip or one-shots end (a looping clip never does)
        bool playing, paused, looping;

        public bool isPlaying { get { return playing && !paused; } }

        public void Play() { Begin(0f); }
        // The delay is in samples at 44.1 kHz.
        public void Play(ulong delay) { Begin(delay / 44100f); }

        void Begin(float delay)
        {
            if (clip == null) return;
            Record(clip, volume);
            left = delay + clip.length;
            looping = loop;
            playing = true;
            paused = false;
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            Record(clip, volume * volumeScale);
            if (!playing) { left = 0; looping = false; }
            left = Mathf.Max(left, clip.length);
            playing = true;
        }

        void Record(AudioClip c, float v) { played.Add(c); playedVolumes.Add(v); }

        public void Stop() { playing = paused = false; left = 0; }
        public void Pause() { if (playing) paused = true; }
        public void UnPause() { paused = false; }

        internal override void OnEngineUpdate(float dt)
        {
            if (!playing || paused || looping) return;
            left -= dt;
            if (left <= 0) Stop();
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>(), snapshot = new Dictionary<string, float>();
        /// <summary>For the host: a parameter's value in the mixer asset's snapshot, which ClearFloat returns to.</summary>
        public void SetSnapshotFloat(string name, float value) { snapshot[name] = value; }
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool ClearFloat(string name) { return values.Remove(name); }
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value) || snapshot.TryGetValue(name, out value); }
    }
}
