// Stand-in for the DOTween tweening library (DG.Tweening; not on NuGet): tweens, sequences, DOTween.To,
// DOVirtual.DelayedCall and the settings/control extensions the project calls. Tweens move their values
// with linear easing over the engine's frames (EditorLoop.OnFrameEnd, Time.deltaTime) and call their
// callbacks when they start and end. Callback errors are logged and the tween goes on; a tween whose
// Unity target is destroyed, or whose getter/setter fails, is killed. EditorLoop.Reset sets the clock back,
// and the tweens made before it are dropped then; DOTween.KillAll ends them all.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum RotateMode { Fast }

    public abstract class Tween
    {
        internal object target;
        internal float delay, duration;
        internal int loops = 1;
        internal TweenCallback onStart, onStepComplete, onComplete;
        internal bool killed, sequenced, finished;
        bool begun, initialized;
        float waited, position;
        int loopsDone;

        internal bool TargetGone
        {
            get { var o = target as UnityEngine.Object; return !ReferenceEquals(o, null) && o == null; }
        }

        internal float FullDuration { get { return delay + duration * Math.Max(1, loops); } }

        internal virtual void Startup() { }
        internal abstract void Goto(float p);
        internal virtual void Rewind() { }

        // Moves the tween on by dt seconds (infinity: to its end); true once it has ended.
        internal bool Step(float dt)
        {
            if (finished) return true;
            if (!begun)
            {
                waited += dt;
                if (waited < delay) return false;
                dt = waited - delay;
                begun = true;
                if (!initialized)
                {
                    initialized = true;
                    Startup();
                    Fire(onStart);
                }
            }
            position += dt;
            while (position >= duration)
            {
                Goto(duration);
                loopsDone++;
                Fire(onStepComplete);
                if (loops >= 0 && loopsDone >= loops)
                {
                    finished = true;
                    Fire(onComplete);
                    return true;
                }
                position -= duration;
                Rewind();
                if (duration <= 0) return false;
            }
            Goto(position);
            return false;
        }

        // Back to the beginning, keeping the start values already taken (a sequence's next loop).
        internal void Restart()
        {
            begun = finished = false;
            waited = position = 0;
            loopsDone = 0;
            Rewind();
        }

        internal static void Fire(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    public abstract class Tweener : Tween
    {
        internal abstract void MakeFrom();
    }

    sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        T start, end;

        internal TweenerCore(object target, DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void Startup() { start = getter(); }
        /// <summary>
        /// Easing here is always linear, whereas a DOTween tween with no SetEase uses the default
        /// ease, OutQuad.
        /// </summary>
        internal override void Goto(float p) { setter(lerp(start, end, duration > 0 ? p / duration : 1f)); }

        // A FROM tween: the target jumps to the end value now and moves back to where it was.
        internal override void MakeFrom()
        {
            T now = getter();
            setter(end);
            end = now;
        }
    }

    // A tween that only waits (DOVirtual.DelayedCall).
    sealed class Interval : Tween
    {
        internal Interval(float duration) { this.duration = duration; }
        internal override void Goto(float p) { }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float at, time;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }

        readonly List<Item> items = new List<Item>();
        float lastAppendAt;

        internal Sequence Insert(float at, Tween t, TweenCallback cb)
        {
            if (t != null)
            {
                t.sequenced = true;
                if (t.loops < 0) t.loops = 1;
                duration = Math.Max(duration, at + t.FullDuration);
            }
            items.Add(new Item { at = at, tween = t, callback = cb });
            return this;
        }

        internal Sequence Append(Tween t) { lastAppendAt = duration; return Insert(duration, t, null); }
        internal Sequence Join(Tween t) { return Insert(lastAppendAt, t, null); }
        internal Sequence AppendCallback(TweenCallback cb) { return Insert(duration, null, cb); }

        internal override void Goto(float p)
        {
            foreach (var it in items)
            {
                if (it.done || p < it.at) continue;
                if (it.callback != null)
                {
                    it.done = true;
                    Fire(it.callback);
                    continue;
                }
                if (it.tween.killed || it.tween.TargetGone)
                {
                    it.done = true;
                    continue;
                }
                float full = it.tween.FullDuration;
                float local = Math.Min(p - it.at, full);
                float d = p - it.at >= full ? float.PositiveInfinity : local - it.time;
                it.time = local;
                if (it.tween.Step(d)) it.done = true;
            }
        }

        internal override void Rewind()
        {
            foreach (var it in items)
            {
                it.time = 0;
                it.done = false;
                if (it.tween != null) it.tween.Restart();
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static float lastTime;

        // EditorLoop.Reset sets the clock back: tweens from before it are dropped.
        static void CheckReset()
        {
            if (Time.time < lastTime) tweens.Clear();
            lastTime = Time.time;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            CheckReset();
            // Re-hooked on every new tween so the hook survives an engine reset that drops subscribers.
            EditorLoop.OnFrameEnd -= Update;
            EditorLoop.OnFrameEnd += Update;
            tweens.Add(t);
            return t;
        }

        static void Update()
        {
            CheckReset();
            float dt = Time.deltaTime;
            foreach (var t in tweens.ToArray())
            {
                if (t.killed || t.sequenced) continue;
                if (t.TargetGone)
                {
                    t.killed = true;
                    continue;
                }
                try
                {
                    if (t.Step(dt)) t.killed = true;
                }
                catch (Exception e)
                {
                    t.killed = true;
                    Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => t.killed || t.sequenced);
        }

        public static Sequence Sequence() { return Add(new Sequence()); }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Add(new TweenerCore<Color>(null, getter, setter, endValue, duration, Lerp.C));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new TweenerCore<Vector3>(null, getter, setter, endValue, duration, Lerp.V3));
        }

        // True while a tween made on this target (transform, material, image...) is alive.
        public static bool IsTweening(object targetOrId)
        {
            foreach (var t in tweens)
                if (!t.killed && !t.sequenced && ReferenceEquals(t.target, targetOrId)) return true;
            return false;
        }

        public static int TotalPlayingTweens()
        {
            int n = 0;
            foreach (var t in tweens)
                if (!t.killed && !t.sequenced) n++;
            return n;
        }

        public static int KillAll()
        {
            int n = 0;
            foreach (var t in tweens)
            {
                if (t.killed || t.sequenced) continue;
                t.killed = true;
                n++;
            }
            tweens.Clear();
            return n;
        }
    }

    public static class DOVirtual
    {
        /// <summary>
        /// ignoreTimeScale is ignored in this stub: the wait is counted in Time.deltaTime, which
        /// Time.timeScale scales, whereas DOTween with ignoreTimeScale true counts unscaled time.
        /// </summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var t = new Interval(delay);
            t.onStepComplete = callback;
            return DOTween.Add(t);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        /// <summary>
        /// Loops set after the tween has started still count in this stub, whereas DOTween ignores
        /// SetLoops once a tween has started.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static Tweener From(this Tweener t) { t.MakeFrom(); return t; }

        public static Sequence Append(this Sequence s, Tween t) { return s.Append(t); }
        public static Sequence Join(this Sequence s, Tween t) { return s.Join(t); }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { return s.AppendCallback(callback); }
    }

    public static class TweenExtensions
    {
        // Sends the tween to its end and calls its callbacks; no effect on infinite loops.
        public static void Complete(this Tween t)
        {
            if (t.killed || t.loops < 0) return;
            t.Step(float.PositiveInfinity);
            t.killed = true;
        }

        // Stops the tween where it is (completing it first is not done).
        public static void Kill(this Tween t, bool complete = false) { t.killed = true; }
    }

    static class Lerp
    {
        internal static float F(float a, float b, float t) { return a + (b - a) * t; }
        internal static Vector2 V2(Vector2 a, Vector2 b, float t) { return new Vector2(F(a.x, b.x, t), F(a.y, b.y, t)); }
        internal static Vector3 V3(Vector3 a, Vector3 b, float t) { return new Vector3(F(a.x, b.x, t), F(a.y, b.y, t), F(a.z, b.z, t)); }
        internal static Color C(Color a, Color b, float t) { return new Color(F(a.r, b.r, t), F(a.g, b.g, t), F(a.b, b.b, t), F(a.a, b.a, t)); }

        // Euler angles the short way round on each axis (RotateMode.Fast).
        internal static Vector3 Angles(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + Wrap(b.x - a.x) * t, a.y + Wrap(b.y - a.y) * t, a.z + Wrap(b.z - a.z) * t);
        }

        static float Wrap(float d)
        {
            d %= 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }
    }
}
