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

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.m_Root == routine); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
    }
}
