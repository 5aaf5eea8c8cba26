/*
 * One queued callable and its future: PreCall, then Call with PreCall's result. The future gets
 * Call's result, or PreCall's when Call returns nothing, and any exception; then it is done and
 * may be removed.
 */
namespace Executors
{
    internal class WorkItem<T> : IWorkItem
    {
        private readonly ICallable<T> callable;
        private readonly Future<T> result;
        /// <summary>
        /// Guards PreCall so it runs at most once: PreExecute may be called ahead of Execute, and
        /// Execute's own call to it then does nothing.
        /// </summary>
        private bool preExecuted;
        private T preResult;
        private System.Exception exception;

        public WorkItem(ICallable<T> callable, Future<T> result)
        {
            this.callable = callable;
            this.result = result;
        }

        public void PreExecute()
        {
            if (preExecuted)
            {
                return;
            }
            preExecuted = true;
            try
            {
                preResult = callable.PreCall();
            }
            catch (System.Exception e)
            {
                // An exception from PreCall is kept here, so Execute skips Call and passes the
                // exception to the future instead.
                exception = e;
            }
        }

        public void Execute()
        {
            PreExecute();
            T callResult = default(T);
            // Call is skipped when PreCall failed or the future is already canceled, but the
            // future is still given a result and marked done.
            if (exception == null && !result.Canceled)
            {
                try
                {
                    callResult = callable.Call(preResult);
                }
                catch (System.Exception e)
                {
                    exception = e;
                }
            }
            if (exception != null)
            {
                result.SetException(exception);
            }
            // For a reference T, a null from Call falls back to PreCall's result: PreCall
            // returning "x" and Call returning null gives the future "x".
            result.SetResult(callResult == null ? preResult : callResult);
            result.SetDone();
            result.setCanRemove();
        }

        public void Cancel(string reason)
        {
            // Marks the future canceled, done and removable without calling PreCall or Call.
            SetCanceled();
            result.SetDone();
            result.setCanRemove();
        }

        public int GetTaskId()
        {
            return callable.GetTaskId();
        }

        public void SetCanceled()
        {
            result.SetCanceled();
        }
    }
}
