// Stand-in for UnityEngine.Coroutine, the yield instructions and AsyncOperation (Unity engine), written from
// their callers. The scheduler that runs them is Engine (Core/Engine.cs), on frame time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            NextFrame,
            Seconds,
            EndOfFrame,
            Routine,
            Operation
        }

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal Wait m_Wait;
        internal double m_Until;
        internal int m_Frame;
        internal object m_WaitOn;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // A CustomYieldInstruction is an IEnumerator: the scheduler runs it as a nested routine that yields
    // null (waits a frame) while keepWaiting.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        bool m_IsDone;

        public bool isDone { get { return m_IsDone; } }
        public virtual float progress { get { return m_IsDone ? 1f : 0f; } }
        internal void SetDone() { m_IsDone = true; }
    }
}
