// Stand-in for the Unity engine's audio (UnityEngine and UnityEngine.Audio): clips, sources, listener and
// mixers hold their values; the stand-in's speaker writes one line to Engine.Out for each clip a source starts:
// "[sound] <clip name> (<source's object name>, volume <v:0.00>)".
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.Audio;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { }
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        /// <summary>A clip of lengthSamples samples at frequency (silent: there is no sound data here).</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f, m_Pitch = 1f, m_SpatialBlend;
        [SerializeField] bool m_Loop, m_Mute, m_PlayOnAwake = true;
        [SerializeField] AudioMixerGroup m_Output;
        float m_Start = -1f, m_PausedAt, m_OneShotEnd = -1f;
        bool m_Paused;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public float spatialBlend { get { return m_SpatialBlend; } set { m_SpatialBlend = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public AudioMixerGroup outputAudioMixerGroup { get { return m_Output; } set { m_Output = value; } }

        static float Now { get { return Time.unscaledTime; } }
        float Length { get { return m_Clip == null ? 0f : m_Clip.length / Mathf.Max(0.01f, Mathf.Abs(m_Pitch)); } }

        /// <summary>True while the clip's length (looping: forever) has not elapsed since Play, or a one-shot still sounds.</summary>
        public bool isPlaying
        {
            get
            {
                bool main = m_Start >= 0f && !m_Paused && m_Clip != null && Now >= m_Start && (m_Loop || Now - m_Start < Length);
                return main || Now < m_OneShotEnd;
            }
        }

        public float time
        {
            get { if (m_Start < 0f || m_Clip == null) return 0f; float t = (m_Paused ? m_PausedAt : Now - m_Start) * m_Pitch; return m_Clip.length > 0f ? (m_Loop ? t % m_Clip.length : Mathf.Min(t, m_Clip.length)) : 0f; }
            set { if (m_Start >= 0f) { if (m_Paused) m_PausedAt = value / m_Pitch; else m_Start = Now - value / m_Pitch; } }
        }

        void Speak(AudioClip c, float v)
        {
            Engine.Out.WriteLine("[sound] " + c.name + " (" + gameObject.name + ", volume " + v.ToString("0.00", CultureInfo.InvariantCulture) + ")");
        }

        public void Play() { PlayDelayed(0f); }
        public void PlayDelayed(float delay)
        {
            if (m_Clip == null) return;
            m_Start = Now + delay; m_Paused = false;
            Speak(m_Clip, m_Volume);
        }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            m_OneShotEnd = Mathf.Max(m_OneShotEnd, Now + clip.length);
            Speak(clip, m_Volume * volumeScale);
        }
        public void Stop() { m_Start = -1f; m_Paused = false; m_OneShotEnd = -1f; }
        public void Pause() { if (m_Start >= 0f && !m_Paused) { m_Paused = true; m_PausedAt = Now - m_Start; } }
        public void UnPause() { if (m_Paused) { m_Paused = false; m_Start = Now - m_PausedAt; } }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource s = go.AddComponent<AudioSource>();
            s.m_PlayOnAwake = false;
            s.PlayOneShot(clip, volume);
            if (clip != null) Destroy(go, clip.length);
        }

        void OnEnable() { if (m_PlayOnAwake) Play(); }
        void OnDisable() { Stop(); }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Exposed parameters by name and snapshots by name (created when first asked for; the stand-in's
    /// public constructor replaces the mixer asset).</summary>
    public sealed class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Params = new Dictionary<string, float>();
        readonly Dictionary<string, AudioMixerSnapshot> m_Snapshots = new Dictionary<string, AudioMixerSnapshot>();
        readonly Dictionary<string, AudioMixerGroup> m_Groups = new Dictionary<string, AudioMixerGroup>();
        public AudioMixer() { }
        public AudioMixer(string name) { this.name = name; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        /// <summary>The snapshot last transitioned to (the heaviest weight for TransitionToSnapshots).</summary>
        public AudioMixerSnapshot currentSnapshot { get; internal set; }

        public bool SetFloat(string name, float value) { m_Params[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return m_Params.TryGetValue(name, out value); }
        public bool ClearFloat(string name) { return m_Params.Remove(name); }
        public AudioMixerSnapshot FindSnapshot(string name)
        {
            if (!m_Snapshots.TryGetValue(name, out AudioMixerSnapshot s)) m_Snapshots[name] = s = new AudioMixerSnapshot(this, name);
            return s;
        }
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            if (!m_Groups.TryGetValue(subPath, out AudioMixerGroup g)) m_Groups[subPath] = g = new AudioMixerGroup(this, subPath);
            return new[] { g };
        }
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            int best = -1;
            for (int i = 0; i < snapshots.Length && i < weights.Length; i++) if (best < 0 || weights[i] > weights[best]) best = i;
            if (best >= 0) currentSnapshot = snapshots[best];
        }
    }

    public sealed class AudioMixerSnapshot : Object
    {
        public AudioMixerSnapshot(AudioMixer mixer, string name) { audioMixer = mixer; this.name = name; }
        public AudioMixer audioMixer { get; }
        public void TransitionTo(float timeToReach) { if (audioMixer != null) audioMixer.currentSnapshot = this; }
    }

    public sealed class AudioMixerGroup : Object
    {
        public AudioMixerGroup(AudioMixer mixer, string name) { audioMixer = mixer; this.name = name; }
        public AudioMixer audioMixer { get; }
    }
}
