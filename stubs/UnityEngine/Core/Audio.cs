// Stand-in for the Unity engine's audio (UnityEngine and UnityEngine.Audio): clips, sources and
// mixers hold their values; the stand-in's speaker writes one line to Engine.Out for each clip a source starts:
// "[sound] <clip name> (<source's object name>, volume <v:0.00>)", and one when a playing source fades in from
// volume 0 or out to it: "[sound] <clip name> fades in|out (<source's object name>)".
using System.Globalization;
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
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop, m_PlayOnAwake = true;
        float m_Start = -1f, m_OneShotEnd = -1f;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume
        {
            get { return m_Volume; }
            set
            {
                bool wasSilent = m_Volume == 0f;
                m_Volume = Mathf.Clamp01(value);
                if (m_Clip != null && isPlaying && wasSilent != (m_Volume == 0f))
                {
                    Engine.Out.WriteLine("[sound] " + m_Clip.name + (wasSilent ? " fades in" : " fades out") + " (" + gameObject.name + ")");
                }
            }
        }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

        static float Now { get { return Time.unscaledTime; } }

        /// <summary>True while the clip's length (looping: forever) has not elapsed since Play, or a one-shot still sounds.</summary>
        public bool isPlaying
        {
            get
            {
                bool main = m_Start >= 0f && m_Clip != null && (m_Loop || Now - m_Start < m_Clip.length);
                return main || Now < m_OneShotEnd;
            }
        }

        void Speak(AudioClip c, float v)
        {
            Engine.Out.WriteLine("[sound] " + c.name + " (" + gameObject.name + ", volume " + v.ToString("0.00", CultureInfo.InvariantCulture) + ")");
        }

        public void Play()
        {
            if (m_Clip == null) return;
            m_Start = Now;
            Speak(m_Clip, m_Volume);
        }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            m_OneShotEnd = Mathf.Max(m_OneShotEnd, Now + clip.length);
            Speak(clip, m_Volume * volumeScale);
        }
        public void Stop() { m_Start = -1f; m_OneShotEnd = -1f; }

        void OnEnable() { if (m_PlayOnAwake) Play(); }
        void OnDisable() { Stop(); }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>A mixer and its current snapshot (the stand-in's public constructor replaces the mixer asset).</summary>
    public sealed class AudioMixer : Object
    {
        public AudioMixer(string name) { this.name = name; }
        /// <summary>The snapshot last transitioned to (the heaviest weight for TransitionToSnapshots).</summary>
        public AudioMixerSnapshot currentSnapshot { get; internal set; }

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
    }
}
