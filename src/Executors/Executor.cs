/*
 * Executors that turn a callable into a Future. ImmediateExecutor runs the work inside Submit on
 * the caller's thread. MultiThreadExecutor queues the work, and a dedicated dispatcher thread
 * moves items onto the .NET thread pool, keeping at most threadCount items in flight. In-flight
 * items sit in requestingTaskList until their pool callback finishes, and that list's count is
 * what enforces the cap. Cancel either cancels and drops a still-queued item or marks an in-flight
 * one, and Shutdown ends the dispatcher loop (in FinishAll mode once the queue is empty), after
 * which IsShutdown reports true.
 */
namespace Executors
{
    using System.Collections.Generic;
    using System.Threading;

    public class ExecutionException : System.Exception
    {
        /// <summary>
        /// Holds the exception that was thrown during execution as a public field.
        /// </summary>
        public readonly System.Exception delayedException;

        public ExecutionException(System.Exception delayedException)
        {
            this.delayedException = delayedException;
        }
    }

    public class Future<T> : IFuture
    {
        /// <summary>
        /// The fields are volatile because they are written from executing threads and read by
        /// polling code on another thread.
        /// </summary>
        private volatile bool isDone;
        private volatile bool canRemove;
        private volatile bool canceled;
        public Future()
        {
            
        }

        public bool IsDone
        {
            get
            {
                return isDone;
            }
        }


        public bool CanRemove
        {
            get
            {
                return canRemove;
            }
        }

        public bool Canceled
        {
            get
            {
                return canceled;
            }
        }

        private T result;

        private System.Exception exception;

        internal void SetResult(T result)
        {
            this.result = result;
        }

        internal void SetException(System.Exception e)
        {
            this.exception = e;
        }

        internal void SetDone()
        {
            this.isDone=true;
        }

        internal void setCanRemove()
        {
            this.canRemove = true;
        }

        internal void SetCanceled()
        {
            this.canceled = true;
        }

        public T GetResult()
        {
            return result;
        }
    }

    /// <summary>
    /// The default overrides return default(T). The stored id is what both executors' Cancel
    /// methods and the manager compare against.
    /// </summary>
    public class BaseTask<T> : ICallable<T>
    {
        private int mTaskId;
        public BaseTask()
        {

        }

        public virtual T PreCall()
        {
            return default(T);
        }

        public virtual T Call(T preResult)
        {
            return default(T);
        }

        public void SetTaskId(int taskId)
        {
            mTaskId = taskId;
        }

        public int GetTaskId()
        {
            return mTaskId;
        }
    }

	/// <summary>
	/// There is never a queue here: Submit returns only after the work item has executed. That is
	/// why GetQueueSize is 0 and Cancel has nothing to do.
	/// </summary>
	public class ImmediateExecutor : IExecutor 
    {
        private bool shutdown;

        public ImmediateExecutor()
        {

        }
		
		public Future<T> Submit<T>(ICallable<T> callable)
        {
            if (shutdown)
            {
                throw new System.InvalidOperationException("May not submit tasks after shutting down executor.");
            }

            Future<T> result = new Future<T>();
            WorkItem<T> workItem = new WorkItem<T>(callable, result);
            workItem.Execute();
            return result;
        }
		
		public bool IsShutdown()
        {
            return shutdown;
        }
		
		public void Shutdown()
        {
            shutdown = true;
        }

        public int GetQueueSize()
        {
            return 0;
        }

        public void Cancel(int taskId)
        {
            
        }
	}

    /// <summary>
    /// Two lists with separate locks: taskQueue, guarded by locker, holds waiting items, and
    /// requestingTaskList, guarded by requestLocker, holds items handed to the pool that have not
    /// finished.
    /// </summary>
    internal class MultiThreadExecutor : IExecutor
    {
        private Thread workerThread;
        private ShutdownMode shutdownMode;
        private readonly LinkedList<IWorkItem> taskQueue = new LinkedList<IWorkItem>();
        private readonly object locker = new object();
        private readonly LinkedList<IWorkItem> requestingTaskList = new LinkedList<IWorkItem>();
        private readonly object requestLocker = new object();
        private volatile bool shutdown;
        private volatile bool shutdownCompleted;
        private int threadCount;

        public MultiThreadExecutor(int threadCount) : this(ShutdownMode.FinishAll, threadCount)
        {
        }

        public MultiThreadExecutor(ShutdownMode shutdownMode, int threadCount)
        {
			this.shutdownMode = shutdownMode;
            this.threadCount = threadCount;

            // The dispatcher thread starts in the constructor and keeps running until Shutdown.
            ThreadStart threadMethod = new ThreadStart(RunWorker);
            workerThread = new Thread(threadMethod);
            workerThread.Start();
        }

        private void RunWorker()
        {
            while(!shutdown || (shutdownMode.Equals(ShutdownMode.FinishAll) && taskQueue.Count > 0))
            {
                lock (locker)
                {
                    // Monitor.Wait releases locker while sleeping and is woken by the Pulse in
                    // Submit or Shutdown. The loop re-checks its condition after every wake.
                    while(taskQueue.Count == 0 && !shutdown)
                    {
                        Monitor.Wait(locker);
                    }
                }

                // In CancelQueuedTasks mode the loop stops right away. In FinishAll mode it goes
                // on until the queue is empty.
                bool cancelAllTasksOnShutdown = shutdown
                    && shutdownMode.Equals(ShutdownMode.CancelQueuedTasks);

                if(cancelAllTasksOnShutdown)
                {
                    break;
                }

                int requestTaskCount = 0;
                lock (requestLocker)
                {
                    requestTaskCount = requestingTaskList.Count;
                }

                //多线程并发的情况下，如果请求完成量还没有释放多线程资源，就延迟线程。等待请求状况改变，再重新申请线程。
                if (requestTaskCount >= threadCount)
                {
                    // With threadCount 5 and five items in flight, a sixth item stays queued and
                    // is retried every 20 ms until one executeProcess call removes its entry.
                    Thread.Sleep(20);
                    continue;
                }

                IWorkItem workItem = null;
                lock (locker)
                {
                    // The count is checked again because locker was released after waiting, and
                    // Cancel may have emptied the queue in the meantime.
                    if (taskQueue.Count > 0)
                    {
                        workItem = taskQueue.First.Value;
                        taskQueue.RemoveFirst();
                    }
                }
                if (workItem != null)
                {
                    // The item is recorded as in flight before it is queued to the pool, so the
                    // cap check sees it even if the pool runs it at once.
                    lock (requestLocker)
                    {
                        requestingTaskList.AddLast(workItem);
                    }
                    ThreadPool.QueueUserWorkItem(executeProcess, workItem);
                }
            }

            // Items still waiting when the loop ends (CancelQueuedTasks mode) are canceled with
            // the reason "Shutdown" rather than executed.
            foreach(IWorkItem workItem in taskQueue)
            {
                workItem.Cancel("Shutdown");
            }

            shutdownCompleted = true;
        }

        public Future<T> Submit<T>(ICallable<T> callable)
        {
            lock (locker)
            {
                if (shutdown)
                {
                    throw new System.InvalidOperationException("May not submit tasks after shutting down executor.");
                }

                Future<T> result = new Future<T>();
                WorkItem<T> workItem = new WorkItem<T>(callable, result);
                taskQueue.AddLast(workItem);
                // Wakes the dispatcher if it is waiting on an empty queue.
                System.Threading.Monitor.Pulse(locker);
                return result;
            }
        }

        public bool IsShutdown()
        {
            return shutdownCompleted;
        }

        public void Shutdown()
        {
            lock (locker)
            {
                shutdown = true;
                // Wakes a waiting dispatcher so it can see the flag and leave its loop.
                Monitor.Pulse(locker);
            }
        }

        public int GetQueueSize()
        {
            // Adds waiting and in-flight counts, each read under its own lock, so the total is a
            // momentary figure.
            int size = 0;
            lock (locker)
            {
                size += taskQueue.Count;
            }
            lock (requestLocker)
            {
                size += requestingTaskList.Count;
            }
            return size;
        }

        public void Cancel(int taskId)
        {
            lock (locker)
            {
                foreach (IWorkItem workItem in taskQueue)
                {
                    if (workItem.GetTaskId() == taskId)
                    {
                        // Returning right after Remove matters, because continuing a foreach over
                        // a LinkedList that has just changed would throw.
                        workItem.Cancel("Canceled");
                        taskQueue.Remove(workItem);
                        return;
                    }
                }
            }
            lock (requestLocker)
            {
                foreach (IWorkItem workItem in requestingTaskList)
                {
                    if (workItem != null
                        && workItem.GetTaskId() == taskId)
                    {
                        // An item that is already on a pool thread cannot be taken back, so it is
                        // only marked as canceled.
                        workItem.SetCanceled();
                        break;
                    }
                }
            }
        }

        private void executeProcess(object param)
        {
            IWorkItem workItem=(IWorkItem)param;
            if (workItem != null)
            {
                workItem.PreExecute ();
                workItem.Execute ();
            }
            // Removing the item frees one in-flight slot for the dispatcher's cap check.
            lock (requestLocker)
            {
                requestingTaskList.Remove(workItem);
            }
        }
    }
}
