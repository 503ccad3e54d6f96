// Stand-in for Unity's UnityEngine.MonoBehaviour (engine not available here): the game's scripts; PlayerLoop
// sends their messages by reflection; coroutines and Invoke by method name.
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_EnableSent, m_Started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine, null); }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = PlayerLoop.FindMethod(GetType(), methodName, value);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Coroutine.Start(this, (IEnumerator)PlayerLoop.Call(this, m, value), methodName);
        }
        public void StopCoroutine(IEnumerator routine) { Coroutine.Stop(this, c => c.m_Routine == routine); }
        public void StopCoroutine(string methodName) { Coroutine.Stop(this, c => c.m_MethodName == methodName); }
        public void StopAllCoroutines() { Coroutine.StopAll(this); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
        /// <summary>
        /// Unity's InvokeRepeating throws for a repeatRate below zero or in (0, 0.00001]. Here a
        /// negative rate gives one call, and a tiny positive one repeats once every frame.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            PlayerLoop.s_Invokes.Add(new PlayerLoop.InvokeCall { owner = this, method = methodName, time = Time.time + time, rate = repeatRate });
        }
        public void CancelInvoke(string methodName) { PlayerLoop.s_Invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName); }
        public bool IsInvoking(string methodName) { return PlayerLoop.s_Invokes.Any(i => ReferenceEquals(i.owner, this) && i.method == methodName); }
    }
}
