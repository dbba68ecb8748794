// Stand-in for UnityEngine.AudioSource and AudioClip (Unity engine), written from
// their callers: nothing is heard; a source is playing until its clip's length has passed in frame time.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Clips carry no sample data, only a count and a frequency that give their length, and
    /// AudioSource.time counts unscaled frame time since the last Play, wrapped by the clip length
    /// when looping.
    /// </summary>
    public sealed class AudioClip : Object
    {
        int m_Samples;
        int m_Frequency;

        AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // The channels and stream arguments are dropped.
            return new AudioClip { name = name, m_Samples = lengthSamples, m_Frequency = frequency };
        }

        public float length { get { return m_Frequency == 0 ? 0f : (float)m_Samples / m_Frequency; } }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_PlayOnAwake = true;

        bool m_Playing;
        double m_Start;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

        static double Now { get { return Time.s_Unscaled; } }
        float ClipSeconds { get { return m_Clip == null ? 0f : m_Clip.length; } }
        double Elapsed { get { return Now - m_Start; } }

        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Clip == null) return false;
                if (Elapsed < 0) return false;
                return m_Loop || Elapsed < ClipSeconds;
            }
        }
        public float time
        {
            get
            {
                if (!m_Playing || m_Clip == null) return 0f;
                double e = Math.Max(0, Elapsed);
                if (m_Loop && m_Clip.length > 0f) e %= m_Clip.length;
                return (float)Math.Min(e, m_Clip.length);
            }
            set { m_Start = Now - value; }
        }

        public void Play() { PlayDelayed(0f); }
        public void PlayDelayed(float delay)
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            m_Playing = m_Clip != null;
            m_Start = Now + delay;
        }
        public void Stop() { m_Playing = false; }
    }
}
