// Stand-in for UnityEngine.AudioSource and AudioClip (Unity engine), written from
// their callers: nothing is heard; a source is playing until its clip's length has passed in frame time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        int m_Samples;
        int m_Channels;
        int m_Frequency;

        AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Samples = lengthSamples, m_Channels = channels, m_Frequency = frequency };
        }

        public float length { get { return m_Frequency == 0 ? 0f : (float)m_Samples / m_Frequency; } }
        public int channels { get { return m_Channels; } }
        public int frequency { get { return m_Frequency; } }
        public bool GetData(float[] data, int offsetSamples) { Array.Clear(data, 0, data.Length); return true; }
        public bool SetData(float[] data, int offsetSamples) { return true; }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] int m_Priority = 128;

        bool m_Playing;
        bool m_Paused;
        double m_Start;
        double m_PausedAt;
        double m_OneShotUntil = double.NegativeInfinity;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public int priority { get { return m_Priority; } set { m_Priority = value; } }

        static double Now { get { return Time.s_Unscaled; } }
        float ClipSeconds { get { return m_Clip == null ? 0f : m_Clip.length; } }
        double Elapsed { get { return (m_Paused ? m_PausedAt : Now) - m_Start; } }

        public bool isPlaying
        {
            get
            {
                if (Now < m_OneShotUntil) return true;
                if (!m_Playing || m_Paused || m_Clip == null) return false;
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
            set { m_Start = (m_Paused ? m_PausedAt : Now) - value; }
        }

        public void Play() { PlayDelayed(0f); }
        public void Play(ulong delay) { PlayDelayed(delay / 44100f); }
        public void PlayDelayed(float delay)
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            m_Playing = m_Clip != null;
            m_Paused = false;
            m_Start = Now + delay;
        }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            m_OneShotUntil = Math.Max(m_OneShotUntil, Now + clip.length);
        }
        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_OneShotUntil = double.NegativeInfinity;
        }
        public void Pause()
        {
            if (!m_Playing || m_Paused) return;
            m_Paused = true;
            m_PausedAt = Now;
        }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource s = go.AddComponent<AudioSource>();
            s.clip = clip;
            s.volume = volume;
            s.Play();
            Destroy(go, clip.length);
        }
    }
}
