// Stand-in for "Loom", the well-known main-thread dispatcher script (global class Loom; not on NuGet):
// QueueOnMainThread may be called from any thread; the queued actions run, in order, on the main thread
// when an instance's Update is called (BriviVia.EventLooper creates one and calls Awake/Start/Update/OnDisable).
using System;
using System.Collections.Generic;

public class Loom
{
    static readonly List<Action> queued = new List<Action>();

    public static void QueueOnMainThread(Action action)
    {
        lock (queued) queued.Add(action);
    }

    // Nothing to set up or tear down: the queue is static.
    public void Awake() { }

    public void Start() { }

    public void Update()
    {
        Action[] run;
        lock (queued)
        {
            run = queued.ToArray();
            queued.Clear();
        }
        foreach (var a in run) a();
    }

    public void OnDisable() { }
}
