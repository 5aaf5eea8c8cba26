// Stand-in for the free iTween animation script (global class iTween; not on NuGet): Hash and MoveTo with the
// arguments "position", "time", "islocal" and "easetype" (names matched without regard to case). The move runs
// over the engine's frames (EditorLoop.OnFrameEnd, Time.deltaTime), starting from where the object is when it
// first runs; a new move on the same object replaces the old one.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class iTween
{
    public enum EaseType { easeInOutSine, linear }

    sealed class Move
    {
        public GameObject target;
        public Vector3 from, to;
        public bool local, started;
        public float time = 1f, elapsed;
        public EaseType ease = EaseType.linear;
    }

    static readonly List<Move> moves = new List<Move>();

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        var m = new Move { target = target };
        foreach (DictionaryEntry e in args)
        {
            switch (e.Key.ToString().ToLowerInvariant())
            {
                case "position": m.to = (Vector3)e.Value; break;
                case "time": m.time = Convert.ToSingle(e.Value); break;
                case "islocal": m.local = (bool)e.Value; break;
                case "easetype": m.ease = (EaseType)e.Value; break;
            }
        }
        moves.RemoveAll(o => ReferenceEquals(o.target, target));
        EditorLoop.OnFrameEnd -= Update;
        EditorLoop.OnFrameEnd += Update;
        moves.Add(m);
    }

    static void Update()
    {
        float dt = Time.deltaTime;
        foreach (var m in moves.ToArray())
        {
            if (m.target == null)
            {
                moves.Remove(m);
                continue;
            }
            Transform t = m.target.transform;
            if (!m.started)
            {
                m.started = true;
                m.from = m.local ? t.localPosition : t.position;
            }
            m.elapsed += dt;
            float k = m.time > 0 ? Math.Min(1f, m.elapsed / m.time) : 1f;
            if (m.ease == EaseType.easeInOutSine) k = (float)(-0.5 * (Math.Cos(Math.PI * k) - 1));
            var p = new Vector3(m.from.x + (m.to.x - m.from.x) * k, m.from.y + (m.to.y - m.from.y) * k, m.from.z + (m.to.z - m.from.z) * k);
            if (m.local) t.localPosition = p;
            else t.position = p;
            if (m.elapsed >= m.time) moves.Remove(m);
        }
    }
}
