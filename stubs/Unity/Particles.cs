// Stand-in for UnityEngine.ParticleSystem, AnimationClip and AnimationState (Unity engine), written from
// their callers. Nothing is emitted or drawn: a particle system is playing from Play until Stop (or, when
// not looping, until its duration has passed), paused in between by Pause.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem m_System;

            public Color startColor
            {
                get { return m_System.m_StartColor; }
                set { m_System.m_StartColor = value; }
            }

            public float startRotation
            {
                get { return m_System.m_StartRotation; }
                set { m_System.m_StartRotation = value; }
            }
        }

        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Looping = true;
        [SerializeField] internal Color m_StartColor = Color.white;
        [SerializeField] internal float m_StartRotation;
        bool m_Playing;
        bool m_Paused;
        double m_StartedAt;
        double m_PausedFor;
        double m_PausedAt;

        public MainModule main { get { return new MainModule { m_System = this }; } }

        public bool isPlaying { get { return m_Playing && !m_Paused && !Ended(); } }
        public bool isPaused { get { return m_Playing && m_Paused; } }

        bool Ended()
        {
            return !m_Looping && Time.s_Time - m_StartedAt - m_PausedFor >= m_Duration;
        }

        public bool IsAlive() { return m_Playing && !Ended(); }

        public void Play()
        {
            if (m_Paused)
            {
                m_PausedFor += Time.s_Time - m_PausedAt;
                m_Paused = false;
                return;
            }
            if (!m_Playing || Ended())
            {
                m_Playing = true;
                m_StartedAt = Time.s_Time;
                m_PausedFor = 0;
            }
        }

        public void Pause()
        {
            if (m_Playing && !m_Paused)
            {
                m_Paused = true;
                m_PausedAt = Time.s_Time;
            }
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
        }
    }

    public sealed class AnimationClip : Object
    {
        [SerializeField] float m_Length = 1f;
        public float length { get { return m_Length; } }
    }

    public sealed class AnimationState
    {
        public string name;
        public float speed = 1f;
        public bool enabled;
        public float weight;
    }
}
