/*
 * Drives ExecutionManager through its submit, cancel and destroy paths and checks what reaches the
 * callback once frames run. Run submits one task and pumps frames with Frames.Until until the
 * callback has replaced a sentinel. The callback's result is therefore read only after the manager
 * has handed it back during a frame tick. The cancel and shutdown tests first give every worker a
 * task blocked on a shared gate, so the next submission can only wait in the queue. They then open
 * the gate and watch what happens to that queued task.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Executors;
using UnityEngine;
using Xunit;

// ExecutionManager on its MultiThreadExecutor, results handed back on the main thread.
public class ExecutionTests : SceneTest
{
    readonly ExecutionManager manager;

    public ExecutionTests()
    {
        manager = new GameObject("ExecutionManager").AddComponent<ExecutionManager>();
    }

    /// <summary>
    /// PreCall and Call come from delegates. When gate is set, Call blocks on the worker thread
    /// until the gate opens. called is volatile because the test thread reads it while a worker
    /// writes it.
    /// </summary>
    class Task : BaseTask<string>
    {
        public Func<string> pre = () => null;
        public Func<string, string> call = p => p;
        public ManualResetEventSlim gate;
        public volatile bool called;
        public override string PreCall() { return pre(); }
        public override string Call(string preResult)
        {
            if (gate != null) gate.Wait();
            called = true;
            return call(preResult);
        }
    }

    string Run(Task task)
    {
        // Sentinel that differs from every real result, since null is a valid result (the throwing
        // test expects it).
        string result = "<none>";
        manager.SubmitAndManage(task, (t, f) => result = f.GetResult());
        Assert.True(Frames.Until(() => result != "<none>"));
        return result;
    }

    [Fact]
    public void ResultComesBackFromCallOrElsePreCall()
    {
        Assert.Equal("ab", Run(new Task { pre = () => "a", call = p => p + "b" }));
        Assert.Equal("cached", Run(new Task { pre = () => "cached", call = p => null }));
    }

    [Fact]
    public void ThrowingTaskStillFinishesWithoutResult()
    {
        Assert.Null(Run(new Task { call = p => throw new InvalidOperationException("boom") }));
    }

    [Fact]
    public void CancelledQueuedTaskNeverRunsNorCallsBack()
    {
        var gate = new ManualResetEventSlim(false);
        var busy = new List<Task>();
        // One blocked task per worker occupies the whole executor.
        for (int i = 0; i < manager.threadCount; i++)
        {
            var t = new Task { gate = gate };
            busy.Add(t);
            manager.SubmitAndManage(t, (c, f) => { });
        }
        // Gives the workers time to pick up the blocked tasks before the next task is submitted,
        // so that task stays queued.
        Thread.Sleep(200);
        var queued = new Task();
        bool calledBack = false;
        int id = manager.SubmitAndManage(queued, (c, f) => calledBack = true);
        manager.Cancel(id);
        // The manager's private executor is read by reflection. This checks that cancelling a task
        // still waiting in the executor completes its future as done and cancelled at once, using
        // a hand-set id of -7.
        IExecutor executor = (IExecutor)typeof(ExecutionManager).GetField("executor", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
        var waiting = new Task();
        waiting.SetTaskId(-7);
        Future<string> future = executor.Submit(waiting);
        executor.Cancel(-7);
        Assert.True(future.IsDone && future.Canceled);
        gate.Set();
        // Once the gate opens, every blocked task must run and the queue must drain. The extra 0.2
        // s of frames lets any late callback arrive before the cancelled task is checked.
        Assert.True(Frames.Until(() => busy.TrueForAll(t => t.called) && manager.GetQueueSize() == 0));
        EditorLoop.RunFor(0.2f);
        Assert.False(queued.called);
        Assert.False(calledBack);
    }

    [Fact]
    public void ShutdownFinishesTheQueuedTasks()
    {
        var gate = new ManualResetEventSlim(false);
        for (int i = 0; i < manager.threadCount; i++)
            manager.SubmitAndManage(new Task { gate = gate }, (c, f) => { });
        var queued = new Task();
        manager.SubmitAndManage(queued, (c, f) => { });
        // Opens the gate 300 ms later from another thread. The destroy below therefore happens
        // while the workers are still blocked and the last task is still queued.
        new Thread(() => { Thread.Sleep(300); gate.Set(); }).Start();
        UnityEngine.Object.Destroy(manager.gameObject);
        EditorLoop.Tick();
        Assert.True(Frames.Until(() => queued.called));
    }
}
