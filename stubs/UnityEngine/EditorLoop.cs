// Stand-in for Unity's player loop as the Unity Editor runs it (engine not rebuilt). EditorLoop is the driver
// that host/ and tests call: each Tick is one frame (posted actions, Start, Update, FixedUpdate, due Invokes,
// coroutines, end-of-frame coroutines, the OnFrameEnd hooks, then pending Destroys).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EditorLoop
    {
        class InvokeEntry { public MonoBehaviour owner; public string name; public MethodInfo method; public float due, rate; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Queue<Action> posted = new Queue<Action>();
        static readonly Dictionary<string, MethodInfo> messageCache = new Dictionary<string, MethodInfo>();

        // The DOTween and iTween stand-ins and GvrEye hook their per-frame work here.
        public static event Action OnFrameEnd;

        // Runs an action on the main thread at the start of the next Tick (safe from any thread).
        public static void Post(Action action)
        {
            lock (posted) posted.Enqueue(action);
        }

        public static void RunFor(float seconds, float step = 1f / 60f)
        {
            if (step <= 0) step = 1f / 60f;
            int frames = (int)Math.Ceiling(seconds / step - 0.001);
            for (int i = 0; i < frames; i++) Tick(step);
        }

        public static void Tick(float seconds = 1f / 60f)
        {
            Time.Advance(seconds);
            Input.BeginFrame();
            while (true)
            {
                Action a;
                lock (posted) { if (posted.Count == 0) break; a = posted.Dequeue(); }
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
            for (int i = 0; i < behaviours.Count; i++)
            {
                var mb = behaviours[i];
                if (mb.started || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                CallMessage(mb, "Start");
            }
            RunMessage("Update");
            // FixedUpdate runs exactly once per Tick, after Update and with whatever step the Tick
            // was given, whereas Unity runs it on its own fixed timestep (0.02 s by default)
            // before Update, zero or several times a frame; this stub also has no LateUpdate pass,
            // unlike Unity, which calls LateUpdate after Update each frame.
            RunMessage("FixedUpdate");
            RunInvokes();
            RunCoroutines(false);
            RunCoroutines(true);
            if (OnFrameEnd != null)
                foreach (Action h in OnFrameEnd.GetInvocationList())
                    try { h(); } catch (Exception e) { Debug.LogException(e); }
            RunDestroys(false);
            Input.EndFrame();
        }

        // Destroys every object and clears time, invokes, coroutines, posted actions and keys.
        public static void Reset()
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && ReferenceEquals(go.transform.parent, null)) go.DestroyNow();
            RunDestroys(true);
            objects.Clear();
            behaviours.Clear();
            invokes.Clear();
            lock (posted) posted.Clear();
            Time.Reset();
            Input.Reset();
            Resources.ClearCache();
        }

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static void Register(MonoBehaviour mb) { behaviours.Add(mb); }
        internal static void Forget(GameObject go) { objects.Remove(go); }
        internal static void Forget(MonoBehaviour mb)
        {
            behaviours.Remove(mb);
            invokes.RemoveAll(e => e.owner == mb);
            mb.StopAllCoroutines();
        }
        internal static List<GameObject> LiveObjects() { return objects.FindAll(g => !g.destroyed); }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
        }

        static void RunDestroys(bool all)
        {
            var due = destroys.FindAll(d => all || d.Value <= Time.time);
            destroys.RemoveAll(d => due.Contains(d));
            foreach (var d in due)
                try { d.Key.DestroyNow(); } catch (Exception e) { Debug.LogException(e); }
        }

        static void RunMessage(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.started && mb.isActiveAndEnabled) CallMessage(mb, message);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            var ready = new List<Coroutine>();
            foreach (var mb in behaviours.ToArray())
                foreach (var co in mb.coroutines.ToArray())
                    if (co.Ready(endOfFrame)) ready.Add(co);
            foreach (var co in ready)
                if (!co.done && !co.owner.destroyed) co.Step();
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
        {
            var m = FindParameterless(owner.GetType(), name);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            invokes.Add(new InvokeEntry { owner = owner, name = name, method = m, due = Time.time + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            invokes.RemoveAll(e => e.owner == owner && (name == null || e.name == name));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            return invokes.Exists(e => e.owner == owner && (name == null || e.name == name));
        }

        static void RunInvokes()
        {
            var due = invokes.FindAll(e => e.due <= Time.time);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (var e in due)
            {
                // As in Unity, disabling a script or its object does not stop its invokes; destroying it does.
                if (!invokes.Contains(e)) continue;
                if (e.rate > 0) e.due += e.rate;
                else invokes.Remove(e);
                Invoke(e.owner, e.method, null);
            }
        }

        // Calls a parameterless message (Awake, Start, Update ...) if the script declares it, at any visibility.
        internal static void CallMessage(MonoBehaviour mb, string name)
        {
            var m = FindParameterless(mb.GetType(), name);
            if (m == null) return;
            var result = Invoke(mb, m, null);
            if (result is IEnumerator routine && !mb.destroyed && mb.gameObject.activeInHierarchy) mb.StartRoutine(routine, null);
        }

        internal static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        static MethodInfo FindParameterless(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + ":" + name;
            lock (messageCache)
            {
                if (messageCache.TryGetValue(key, out var cached)) return cached;
                var found = FindMessage(type, name, null, true);
                messageCache[key] = found;
                return found;
            }
        }

        internal static MethodInfo FindMessage(Type type, string name, object arg) { return FindMessage(type, name, arg, false); }

        // The most derived method of that name taking no argument or one that accepts `arg`.
        static MethodInfo FindMessage(Type type, string name, object arg, bool noArgsOnly)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                MethodInfo none = null, one = null;
                foreach (var m in t.GetMethods(flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0) none = m;
                    else if (ps.Length == 1 && !noArgsOnly && Accepts(ps[0].ParameterType, arg)) one = m;
                }
                if (arg != null && one != null) return one;
                if (none != null) return none;
                if (one != null) return one;
            }
            return null;
        }

        static bool Accepts(Type p, object arg)
        {
            if (arg == null) return !p.IsValueType || Nullable.GetUnderlyingType(p) != null;
            return p.IsInstanceOfType(arg);
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        // The frames run so far (coroutines go on no earlier than the next frame).
        internal static int frameCount { get; private set; }

        internal static void Advance(float seconds)
        {
            frameCount++;
            // deltaTime takes the step exactly as given, however large; Unity caps it at
            // Time.maximumDeltaTime.
            deltaTime = seconds;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = 0f;
            frameCount = 0;
        }
    }
}
