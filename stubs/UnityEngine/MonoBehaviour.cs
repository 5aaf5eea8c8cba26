// Stand-in for Unity's UnityEngine.MonoBehaviour (engine not rebuilt): Invoke/InvokeRepeating by method name,
// coroutines (yield null, WaitForSeconds, WaitForEndOfFrame), run by EditorLoop.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        public void Invoke(string methodName, float time) { EditorLoop.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EditorLoop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { EditorLoop.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { EditorLoop.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) { return EditorLoop.IsInvoking(this, methodName); }

        public Coroutine StartCoroutine(IEnumerator routine) { return StartRoutine(routine, null); }
        public Coroutine StartCoroutine(string methodName)
        {
            var m = EditorLoop.FindMessage(GetType(), methodName, null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)EditorLoop.Invoke(this, m, m.GetParameters().Length == 0 ? null : new object[] { null });
            return routine == null ? null : StartRoutine(routine, methodName);
        }

        internal Coroutine StartRoutine(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new System.NullReferenceException("routine is null");
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this, routine = routine, methodName = methodName };
            coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(string methodName) { foreach (var co in coroutines.ToArray()) if (co.methodName == methodName) co.Stop(); }
        public void StopAllCoroutines() { foreach (var co in coroutines.ToArray()) co.Stop(); }

        internal override void OnCopied()
        {
            base.OnCopied();
            started = false;
            coroutines = new List<Coroutine>();
        }
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    // A running routine; it goes on from its last yield when what it waits for is over.
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done, atEndOfFrame;
        internal float resumeAt;
        internal int stepFrame;

        internal Coroutine() { }

        internal bool Ready(bool endOfFrame)
        {
            if (done) return false;
            if (atEndOfFrame) return endOfFrame;
            return !endOfFrame && Time.frameCount > stepFrame && Time.time >= resumeAt;
        }

        internal void Step()
        {
            atEndOfFrame = false;
            resumeAt = float.NegativeInfinity;
            stepFrame = Time.frameCount;
            bool more;
            try { more = routine.MoveNext(); }
            catch (System.Exception e) { Debug.LogException(e); more = false; }
            if (done) return;
            if (!more) { Stop(); return; }
            object y = routine.Current;
            // Only WaitForSeconds and WaitForEndOfFrame are recognised here. Any other yielded
            // value, a Coroutine included, resumes on the next frame, whereas Unity holds a
            // routine that yields a Coroutine until that one finishes.
            if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
            else if (y is WaitForEndOfFrame) atEndOfFrame = true;
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }
    }
}
