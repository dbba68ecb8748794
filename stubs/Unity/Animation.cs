// Stand-in for UnityEngine.Animator, AnimatorClipInfo, Animation and AnimationCurve (Unity engine), written from their
// callers. No controller is modelled: an animator's base layer sits in one unnamed state, entered at time 0, playing a
// blank clip (no events); triggers are kept, no transition takes them; curves evaluate for real (linear between keys).
using System;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_NormalizedTime;

        public int shortNameHash { get { return Animator.StringToHash(m_Name ?? ""); } }

        public bool IsName(string name) { return name == m_Name || (m_Name != null && m_Name.EndsWith("." + name)); }
        public float normalizedTime { get { return m_NormalizedTime; } }
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip m_Clip;

        public AnimationClip clip { get { return m_Clip; } }
        public float weight { get { return 1f; } }
    }

    /// <summary>A legacy animation: Play starts its clip; nothing is animated here.</summary>
    public class Animation : Behaviour, System.Collections.IEnumerable
    {
        /// <summary>The states of its clips (the default clip's at least).</summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            _ = this[clip.name]; // makes the default clip's state
            return new System.Collections.Generic.List<AnimationState>(m_States.Values).GetEnumerator();
        }

        public bool isPlaying { get; private set; }
        public bool Play() { isPlaying = true; return true; }

        [SerializeField] AnimationClip m_Clip;
        readonly System.Collections.Generic.Dictionary<string, AnimationState> m_States = new System.Collections.Generic.Dictionary<string, AnimationState>();

        /// <summary>The default clip (a blank one named after the object when none is set).</summary>
        public AnimationClip clip
        {
            get
            {
                if (m_Clip == null) m_Clip = new AnimationClip { name = gameObject.name };
                return m_Clip;
            }
            set { m_Clip = value; }
        }

        /// <summary>The state of the clip of that name (its speed).</summary>
        public AnimationState this[string name]
        {
            get
            {
                if (!m_States.TryGetValue(name, out AnimationState state))
                {
                    state = new AnimationState { name = name };
                    m_States[name] = state;
                }
                return state;
            }
        }
    }

    public class Animator : Behaviour
    {
        [SerializeField] float m_Speed = 1f;
        double m_Entered;
        AnimationClip m_Clip;

        public float speed { get { return m_Speed; } set { m_Speed = value; } }

        /// <summary>Stand-in only: the triggers set so far, in order.</summary>
        public readonly System.Collections.Generic.List<string> Triggers = new System.Collections.Generic.List<string>();
        public void SetTrigger(string name) { Triggers.Add(name); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_Name = "", m_NormalizedTime = (float)(Time.s_Time - m_Entered) };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            if (m_Clip == null) m_Clip = new AnimationClip();
            return new[] { new AnimatorClipInfo { m_Clip = m_Clip } };
        }

        // Enters the state (there is only the one) at that normalized time.
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            m_Entered = Time.s_Time - normalizedTime;
        }

        // No blending: enters the state at the offset at once.
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
        {
            Play(StringToHash(stateName), layer, normalizedTimeOffset);
        }

        public static int StringToHash(string name)
        {
            int h = 0;
            foreach (char c in name) h = h * 31 + c;
            return h;
        }
    }

    [Serializable]
    public struct Keyframe
    {
        [SerializeField] internal float m_Time;
        [SerializeField] internal float m_Value;

        public float time { get { return m_Time; } }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Keys = new Keyframe[0];

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve { m_Keys = new[] { new Keyframe { m_Time = timeStart, m_Value = valueStart }, new Keyframe { m_Time = timeEnd, m_Value = valueEnd } } };
        }
        public Keyframe[] keys { get { return (Keyframe[])m_Keys.Clone(); } }
        public int length { get { return m_Keys.Length; } }

        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0) return 0f;
            if (time <= m_Keys[0].m_Time) return m_Keys[0].m_Value;
            Keyframe last = m_Keys[m_Keys.Length - 1];
            if (time >= last.m_Time) return last.m_Value;
            for (int i = 1; i < m_Keys.Length; i++)
            {
                Keyframe a = m_Keys[i - 1], b = m_Keys[i];
                if (time > b.m_Time) continue;
                float span = b.m_Time - a.m_Time;
                return span <= 0f ? b.m_Value : Mathf.LerpUnclamped(a.m_Value, b.m_Value, (time - a.m_Time) / span);
            }
            return last.m_Value;
        }
    }
}
