// Stand-in for UnityEngine.MonoBehaviour (Unity engine), written from its callers. The messages (Awake, OnEnable,
// Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplication*) are found by reflection and called by Engine.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_IsOn;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            object r = Engine.CallByName(this, methodName, value, true);
            if (r is IEnumerator e) return Engine.StartCoroutine(this, e, methodName);
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.m_Root == routine); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.m_MethodName == methodName); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
        public void CancelInvoke() { Engine.CancelInvokes(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvokes(this, methodName); }
        public bool IsInvoking() { return Engine.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
    }
}
