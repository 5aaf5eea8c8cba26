/*
 * Schedules background jobs on an executor and hands their results back during Unity's
 * FixedUpdate. Each submission gets a new id, goes to the executor, and is stored in a tracked
 * list together with its future and its handler. FixedUpdate polls that list, runs the handlers of
 * finished, uncanceled tasks, and drops entries whose future allows removal. Cancel takes entries
 * out by id and forwards the id to the executor. Instance and the executor are only set in Awake,
 * so any submission has to come after Awake.
 */
using UnityEngine;
using Executors;
using System.Collections.Generic;

public class ExecutionManager : MonoBehaviour
{
    public static ExecutionManager Instance;

    public static int INVALID_TASK_ID = -1;
    public static int MAX_CALLBACK_COUNT = 2;

    private static int mTaskIdPool;

    /// <summary>
    /// Ids start at 1 and count up. If the increment wraps the counter below zero, the counter is
    /// reset to 0, so the call after that returns 1 again.
    /// </summary>
    static int generateTaskId()
    {
        int result = ++mTaskIdPool;
        if (mTaskIdPool < 0)
        {
            mTaskIdPool = 0;
        }
        return result;
    }

    /// <summary>
    /// The handler gets both the callable and its future, so it can read the outcome through
    /// GetResult.
    /// </summary>
    public delegate void TaskFinishedHandler<T>(ICallable<T> finishedTask,Future<T> finishedFuture);

    private interface IManagedTask
    {
        void CallCallback();
        bool IsDone { get; }
        bool IsCallbackDispatched { get; }
        bool CanRemove { get; }
        int TaskId { get; }
        bool Canceled { get; }
    }

    /// <summary>
    /// Wraps a generic callable, future and handler behind the non-generic interface, so that one
    /// list can hold tasks of any result type.
    /// </summary>
    private class ManagedTask<T>: IManagedTask
    {

        private bool isCallbackDispatched;
        private ICallable<T> callable;
        private Future<T> future;
        private TaskFinishedHandler<T> finishedHandler;

        public ManagedTask( ICallable<T> callable,Future<T> future,TaskFinishedHandler<T> finishedHandler)
        {
            this.callable = callable;
            this.future = future;
            this.finishedHandler = finishedHandler;
        }

        public int TaskId
        {
            get
            {
                return callable.GetTaskId();
            }
        }

        public bool IsCallbackDispatched
        {
            get
            {
                return isCallbackDispatched;
            }
        }

        public bool IsDone {
            get {
                return future.IsDone;
            }
        }

        public bool CanRemove
        {
            get
            {
                return future.CanRemove;
            }
        }

        public bool Canceled
        {
            get
            {
                return future.Canceled;
            }
        }

        public void CallCallback()
        {
            // The flag is set before the handler runs. A handler that throws is therefore not
            // called again on later ticks.
            isCallbackDispatched = true;
            finishedHandler(callable, future);
        }

    }

    private IExecutor executor;
    public int threadCount = 5;
    public int taskCountWarningThreshold=3;
    private List<IManagedTask> managedTasks=new List<IManagedTask>();

    public static void Init()
    {

    }

    void Awake()
    {
        Instance = this;
        // threadCount is read only here, so changing it after Awake has no effect on the running
        // executor.
        executor = new MultiThreadExecutor (threadCount);
    }

    public int SubmitAndManage<T>(ICallable<T> task, TaskFinishedHandler<T> finishedHandler)
    {
        int taskId = generateTaskId ();
        // The count is checked before the new entry is added. With a threshold of 3, the warning
        // first appears on the fourth submission while three entries are still tracked.
        if (managedTasks.Count >= taskCountWarningThreshold)
        {
            BoxLog.debugWarning("Execution Manager on " + this.gameObject.name + " currently has " + this.managedTasks.Count + " work tasks in queue.");
        }
        // The id must be set before submitting, because the executor's Cancel finds work items by
        // this id.
        task.SetTaskId (taskId);
        Future<T> future=executor.Submit (task);
        managedTasks.Add (new ManagedTask<T>(task, future, finishedHandler));

        return taskId;
    }

    public void Cancel(int taskId)
    {
        executor.Cancel (taskId);
        // Walking backwards keeps the indices of unvisited entries valid while matches are
        // removed.
        for (int i = managedTasks.Count - 1; i >= 0; --i)
        {
            IManagedTask managedTask = managedTasks [i];
            if (managedTask.TaskId == taskId)
            {
                managedTasks.Remove (managedTask);
            }
        }
    }

    void FixedUpdate()
    {
        int callCount = 0;
        // Iterating over a copy lets entries be removed from managedTasks inside the loop.
        foreach (IManagedTask managedTask in managedTasks.ToArray())
        {
            // Read before IsDone, so a task that finishes between the two reads is not dropped unhandled.
            bool canRemove = managedTask.CanRemove;
            if (managedTask.IsDone && !managedTask.Canceled && !managedTask.IsCallbackDispatched)
            {
                try
                {
                    // The count rises before the call, so a handler that throws still uses up one
                    // of this tick's slots.
                    ++callCount;
                    managedTask.CallCallback();
                }
                catch (System.Exception e)
                {
                    BoxLog.debug("ExcutionManager Callback exception : " + e.ToString());
                }
            }
            // Removal depends only on the future's flag, not on whether the handler ran this tick.
            if (canRemove)
            {
                managedTasks.Remove (managedTask);
            }
            // Breaking also skips the removal checks for the remaining entries; those are handled
            // on later ticks.
            if (callCount >= MAX_CALLBACK_COUNT) {
                break;
            }
        }
    }

    public int GetQueueSize()
    {
        return executor.GetQueueSize ();
    }

    void OnDestroy()
    {
        BoxLog.debug ("executor=" + executor);
        executor.Shutdown ();
        // Blocks the main thread in 10 ms steps until the dispatcher thread has left its loop.
        // Pool work that is already running is not waited for.
        while (!executor.IsShutdown ()) {
            System.Threading.Thread.Sleep (10);
        }
    }
}
