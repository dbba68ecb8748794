// Stand-in for UnityEngine.Animator, Animation, AnimationClip, ParticleSystem and AnimationCurve
// (Unity engine), written from their callers: state as data, timed on frame time (a state or clip lasts 1 s
// unless its clip says otherwise); curves evaluate for real (linear between keys).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public class Motion : Object
    {
    }

    public sealed class AnimationClip : Motion
    {
        [SerializeField] float m_Length = 1f;
        public float length { get { return m_Length; } set { m_Length = value; } }
        public float frameRate { get; set; } = 30f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
        public bool isLooping { get { return wrapMode == WrapMode.Loop; } }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_NormalizedTime;
        internal float m_Length;
        internal float m_Speed;

        public bool IsName(string name) { return name == m_Name || (m_Name != null && m_Name.EndsWith("." + name)); }
        public bool IsTag(string tag) { return false; }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
        public float speedMultiplier { get { return 1f; } }
        public bool loop { get { return false; } }
        public int fullPathHash { get { return Animator.StringToHash(m_Name ?? ""); } }
        public int shortNameHash { get { return Animator.StringToHash(m_Name ?? ""); } }
        [Obsolete] public int nameHash { get { return fullPathHash; } }
        public int tagHash { get { return 0; } }
    }

    public enum AnimatorUpdateMode
    {
        Normal,
        AnimatePhysics,
        UnscaledTime
    }

    public enum AnimatorCullingMode
    {
        AlwaysAnimate,
        CullUpdateTransforms,
        CullCompletely
    }

    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
        readonly Dictionary<int, string> m_ParamNames = new Dictionary<int, string>();
        string m_State = "";
        double m_StateStart;
        float m_Speed = 1f;

        public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }
        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public AnimatorUpdateMode updateMode { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public bool applyRootMotion { get; set; }
        public bool isInitialized { get { return gameObject.activeInHierarchy; } }
        public bool hasBoundPlayables { get { return m_Controller != null; } }
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public int layerCount { get { return 1; } }

        // Stand-in only: the state last played.
        internal string CurrentState { get { return m_State; } }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        int Key(string name) { int id = StringToHash(name); m_ParamNames[id] = name; return id; }
        T Get<T>(int id) { return m_Params.TryGetValue(id, out object v) && v is T t ? t : default(T); }

        public void SetTrigger(string name) { m_Params[Key(name)] = true; }
        public void SetTrigger(int id) { m_Params[id] = true; }
        public void ResetTrigger(string name) { m_Params[Key(name)] = false; }
        public void ResetTrigger(int id) { m_Params[id] = false; }
        public void SetBool(string name, bool value) { m_Params[Key(name)] = value; }
        public void SetBool(int id, bool value) { m_Params[id] = value; }
        public bool GetBool(string name) { return Get<bool>(Key(name)); }
        public bool GetBool(int id) { return Get<bool>(id); }
        public void SetInteger(string name, int value) { m_Params[Key(name)] = value; }
        public void SetInteger(int id, int value) { m_Params[id] = value; }
        public int GetInteger(string name) { return Get<int>(Key(name)); }
        public int GetInteger(int id) { return Get<int>(id); }
        public void SetFloat(string name, float value) { m_Params[Key(name)] = value; }
        public void SetFloat(int id, float value) { m_Params[id] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public float GetFloat(string name) { return Get<float>(Key(name)); }
        public float GetFloat(int id) { return Get<float>(id); }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_State = stateName ?? "";
            m_StateStart = Time.s_Time - (float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
        }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) { Play(m_ParamNames.TryGetValue(stateNameHash, out string n) ? n : stateNameHash.ToString(), layer, normalizedTime); }
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = 0f) { Play(stateName, layer, fixedTime); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = 0f) { Play(stateName, layer, normalizedTimeOffset); }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) { Play(stateName, layer, fixedTimeOffset); }
        public bool HasState(int layerIndex, int stateID) { return true; }
        public void Rebind() { m_State = ""; m_Params.Clear(); m_StateStart = Time.s_Time; }
        public void Update(float deltaTime) { m_StateStart -= deltaTime; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_Name = m_State, m_Length = 1f, m_Speed = m_Speed, m_NormalizedTime = (float)((Time.s_Time - m_StateStart) * m_Speed) };
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }
        public bool IsInTransition(int layerIndex) { return false; }
        public string GetLayerName(int layerIndex) { return "Base Layer"; }
        public float GetLayerWeight(int layerIndex) { return 1f; }
        public void SetLayerWeight(int layerIndex, float weight) { }
    }

    public sealed class AnimationState
    {
        internal AnimationClip m_Clip;
        internal double m_Start;
        internal bool m_Playing;

        public string name { get; internal set; }
        public AnimationClip clip { get { return m_Clip; } }
        public float length { get { return m_Clip != null ? m_Clip.length : 1f; } }
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public bool enabled { get { return m_Playing; } set { m_Playing = value; } }
        public float weight { get; set; } = 1f;
        public float time
        {
            get { return (float)(Time.s_Time - m_Start) * speed; }
            set { m_Start = Time.s_Time - (speed == 0f ? 0f : value / speed); }
        }
        public float normalizedTime { get { return length == 0f ? 1f : time / length; } set { time = value * length; } }
    }

    public sealed class Animation : Behaviour, System.Collections.IEnumerable
    {
        [SerializeField] AnimationClip m_Clip;
        [SerializeField] bool m_PlayAutomatically = true;
        [SerializeField] WrapMode m_WrapMode;
        readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

        public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }
        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
        public bool animatePhysics { get; set; }

        public AnimationState this[string name] { get { return State(name, null); } }

        AnimationState State(string name, AnimationClip clip)
        {
            if (name == null) return null;
            if (!m_States.TryGetValue(name, out AnimationState s))
            {
                s = new AnimationState { name = name, m_Clip = clip ?? (m_Clip != null && m_Clip.name == name ? m_Clip : null), wrapMode = m_WrapMode };
                m_States[name] = s;
            }
            else if (clip != null) s.m_Clip = clip;
            return s;
        }
        bool Running(AnimationState s)
        {
            if (!s.m_Playing) return false;
            WrapMode w = s.wrapMode == WrapMode.Default ? m_WrapMode : s.wrapMode;
            if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return true;
            return s.time < s.length;
        }

        public bool isPlaying { get { foreach (AnimationState s in m_States.Values) if (Running(s)) return true; return false; } }
        public bool IsPlaying(string name) { return m_States.TryGetValue(name, out AnimationState s) && Running(s); }
        public bool Play() { return m_Clip != null && Play(m_Clip.name); }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            foreach (AnimationState other in m_States.Values) other.m_Playing = false;
            AnimationState s = State(animation, null);
            s.m_Playing = true;
            s.m_Start = Time.s_Time;
            return true;
        }
        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { Play(animation, mode); }
        public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer) { Play(animation, mode); return this[animation]; }
        public void Stop() { foreach (AnimationState s in m_States.Values) s.m_Playing = false; }
        public void Stop(string name) { if (m_States.TryGetValue(name, out AnimationState s)) s.m_Playing = false; }
        public void Rewind() { foreach (AnimationState s in m_States.Values) s.m_Start = Time.s_Time; }
        public void Rewind(string name) { if (m_States.TryGetValue(name, out AnimationState s)) s.m_Start = Time.s_Time; }
        public void Sample() { }
        public void AddClip(AnimationClip clip, string newName) { State(newName, clip); }
        public void RemoveClip(string clipName) { m_States.Remove(clipName); }
        public int GetClipCount() { return m_States.Count; }
        public AnimationClip GetClip(string name) { return m_States.TryGetValue(name, out AnimationState s) ? s.clip : null; }
        public System.Collections.IEnumerator GetEnumerator() { return new List<AnimationState>(m_States.Values).GetEnumerator(); }
    }

    public enum QueueMode
    {
        CompleteOthers,
        PlayNow = 2
    }

    // ---------------- ParticleSystem ----------------

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear,
        StopEmitting
    }

    public enum ParticleSystemCurveMode
    {
        Constant,
        Curve,
        TwoCurves,
        TwoConstants
    }

    public enum ParticleSystemGradientMode
    {
        Color,
        Gradient,
        TwoColors,
        TwoGradients,
        RandomColor
    }

    public enum ParticleSystemSimulationSpace
    {
        Local,
        World,
        Custom
    }

    public enum ParticleSystemScalingMode
    {
        Hierarchy,
        Local,
        Shape
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }

    public sealed partial class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] ParticleSystemCurveMode m_Mode;
            [SerializeField] float m_ConstantMin;
            [SerializeField] float m_ConstantMax;

            public MinMaxCurve(float constant) { m_Mode = ParticleSystemCurveMode.Constant; m_ConstantMin = constant; m_ConstantMax = constant; }
            public MinMaxCurve(float min, float max) { m_Mode = ParticleSystemCurveMode.TwoConstants; m_ConstantMin = min; m_ConstantMax = max; }
            public ParticleSystemCurveMode mode { get { return m_Mode; } set { m_Mode = value; } }
            public float constant { get { return m_ConstantMax; } set { m_ConstantMin = value; m_ConstantMax = value; } }
            public float constantMin { get { return m_ConstantMin; } set { m_ConstantMin = value; } }
            public float constantMax { get { return m_ConstantMax; } set { m_ConstantMax = value; } }
            public float Evaluate(float time) { return m_ConstantMax; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            [SerializeField] ParticleSystemGradientMode m_Mode;
            [SerializeField] Color m_ColorMin;
            [SerializeField] Color m_ColorMax;

            public MinMaxGradient(Color color) { m_Mode = ParticleSystemGradientMode.Color; m_ColorMin = color; m_ColorMax = color; }
            public MinMaxGradient(Color min, Color max) { m_Mode = ParticleSystemGradientMode.TwoColors; m_ColorMin = min; m_ColorMax = max; }
            public ParticleSystemGradientMode mode { get { return m_Mode; } set { m_Mode = value; } }
            public Color color { get { return m_ColorMax; } set { m_ColorMin = value; m_ColorMax = value; } }
            public Color colorMin { get { return m_ColorMin; } set { m_ColorMin = value; } }
            public Color colorMax { get { return m_ColorMax; } set { m_ColorMax = value; } }
            public Color Evaluate(float time) { return m_ColorMax; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        [Serializable]
        internal sealed class MainData
        {
            public float duration = 5f;
            public bool loop = true;
            public bool playOnAwake = true;
            public MinMaxCurve startDelay = 0f;
            public MinMaxCurve startLifetime = 5f;
            public MinMaxCurve startSpeed = 5f;
            public MinMaxCurve startSize = 1f;
            public MinMaxCurve startRotation = 0f;
            public MinMaxGradient startColor = Color.white;
            public float simulationSpeed = 1f;
            public int maxParticles = 1000;
            public ParticleSystemSimulationSpace simulationSpace;
            public ParticleSystemScalingMode scalingMode = ParticleSystemScalingMode.Local;
            public bool useUnscaledTime;
            public float gravityModifierMultiplier;
        }

        public struct MainModule
        {
            readonly ParticleSystem m_Owner;
            internal MainModule(ParticleSystem owner) { m_Owner = owner; }
            MainData D { get { return m_Owner.m_Main; } }
            public float duration { get { return D.duration; } set { D.duration = value; } }
            public bool loop { get { return D.loop; } set { D.loop = value; } }
            public bool playOnAwake { get { return D.playOnAwake; } set { D.playOnAwake = value; } }
            public MinMaxCurve startDelay { get { return D.startDelay; } set { D.startDelay = value; } }
            public MinMaxCurve startLifetime { get { return D.startLifetime; } set { D.startLifetime = value; } }
            public MinMaxCurve startSpeed { get { return D.startSpeed; } set { D.startSpeed = value; } }
            public MinMaxCurve startSize { get { return D.startSize; } set { D.startSize = value; } }
            public MinMaxCurve startRotation { get { return D.startRotation; } set { D.startRotation = value; } }
            public MinMaxGradient startColor { get { return D.startColor; } set { D.startColor = value; } }
            public float simulationSpeed { get { return D.simulationSpeed; } set { D.simulationSpeed = value; } }
            public int maxParticles { get { return D.maxParticles; } set { D.maxParticles = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return D.simulationSpace; } set { D.simulationSpace = value; } }
            public ParticleSystemScalingMode scalingMode { get { return D.scalingMode; } set { D.scalingMode = value; } }
            public bool useUnscaledTime { get { return D.useUnscaledTime; } set { D.useUnscaledTime = value; } }
            public float gravityModifierMultiplier { get { return D.gravityModifierMultiplier; } set { D.gravityModifierMultiplier = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_Owner;
            internal EmissionModule(ParticleSystem owner) { m_Owner = owner; }
            public bool enabled { get { return m_Owner.m_EmissionEnabled; } set { m_Owner.m_EmissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return m_Owner.m_Rate; } set { m_Owner.m_Rate = value; } }
            public float rateOverTimeMultiplier { get { return m_Owner.m_Rate.constant; } set { m_Owner.m_Rate = value; } }
        }

        [SerializeField] internal MainData m_Main = new MainData();
        [SerializeField] internal bool m_EmissionEnabled = true;
        [SerializeField] internal MinMaxCurve m_Rate = 10f;
        bool m_Playing;
        bool m_Paused;
        double m_PlayStart;
        double m_PausedAt;
        int m_Emitted;

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        double Now { get { return m_Main.useUnscaledTime ? Time.s_Unscaled : Time.s_Time; } }
        public float time
        {
            get { return (float)((m_Paused ? m_PausedAt : Now) - m_PlayStart) * m_Main.simulationSpeed; }
            set { m_PlayStart = Now - value; }
        }
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused) return false;
                if (m_Main.loop) return true;
                return time < m_Main.duration + m_Main.startLifetime.constantMax;
            }
        }
        public bool isEmitting { get { return isPlaying && (m_Main.loop || time < m_Main.duration); } }
        public bool isStopped { get { return !isPlaying && !m_Paused; } }
        public bool isPaused { get { return m_Paused; } }
        public int particleCount { get { return isPlaying ? Math.Max(m_Emitted, (int)Math.Min(m_Main.maxParticles, m_Rate.constant * Math.Min(time, m_Main.startLifetime.constant))) : 0; } }

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            if (!withChildren) { yield return this; yield break; }
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) yield return p;
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                if (p.m_Paused) { p.m_PlayStart += p.Now - p.m_PausedAt; p.m_Paused = false; }
                else if (!p.isPlaying) { p.m_PlayStart = p.Now; p.m_Emitted = 0; }
                p.m_Playing = true;
            }
        }
        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem p in Systems(withChildren)) { p.m_Playing = false; p.m_Paused = false; p.m_Emitted = 0; }
        }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren)) if (p.m_Playing && !p.m_Paused) { p.m_Paused = true; p.m_PausedAt = p.Now; }
        }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.m_Emitted = 0; }
        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                p.m_Playing = true;
                p.m_Paused = true;
                p.m_PausedAt = p.Now;
                p.m_PlayStart = restart ? p.Now - t : p.m_PlayStart - t;
            }
        }
        public void Emit(int count) { m_Emitted += count; if (!m_Playing) { m_Playing = true; m_PlayStart = Now; } }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) if (p.isPlaying) return true; return false; }
    }

    // ---------------- curves ----------------

    [Serializable]
    public struct Keyframe
    {
        [SerializeField] float m_Time;
        [SerializeField] float m_Value;
        [SerializeField] float m_InTangent;
        [SerializeField] float m_OutTangent;

        public Keyframe(float time, float value) { m_Time = time; m_Value = value; m_InTangent = 0f; m_OutTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { m_Time = time; m_Value = value; m_InTangent = inTangent; m_OutTangent = outTangent; }
        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
        public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
        public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Keys;

        public AnimationCurve() { m_Keys = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Keys.Clone(); }
            set { m_Keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone(); Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time)); }
        }
        public int length { get { return m_Keys.Length; } }
        public Keyframe this[int index] { get { return m_Keys[index]; } }
        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0) return 0f;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            Keyframe last = m_Keys[m_Keys.Length - 1];
            if (time >= last.time) return last.value;
            for (int i = 1; i < m_Keys.Length; i++)
            {
                Keyframe a = m_Keys[i - 1], b = m_Keys[i];
                if (time > b.time) continue;
                float span = b.time - a.time;
                return span <= 0f ? b.value : Mathf.LerpUnclamped(a.value, b.value, (time - a.time) / span);
            }
            return last.value;
        }
        public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
        public int AddKey(Keyframe key)
        {
            var list = new List<Keyframe>(m_Keys);
            foreach (Keyframe k in list) if (k.time == key.time) return -1;
            list.Add(key);
            keys = list.ToArray();
            return Array.FindIndex(m_Keys, k => k.time == key.time);
        }
        public int MoveKey(int index, Keyframe key) { RemoveKey(index); return AddKey(key); }
        public void RemoveKey(int index) { var list = new List<Keyframe>(m_Keys); list.RemoveAt(index); m_Keys = list.ToArray(); }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) { return Linear(timeStart, valueStart, timeEnd, valueEnd); }
        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) { return Linear(timeStart, value, timeEnd, value); }
    }
}
