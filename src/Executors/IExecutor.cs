/*
 * Pool contract: submit callables for futures, cancel by task id, shut down.
 */
namespace Executors
{
    public interface IExecutor
    {
        Future<T> Submit<T>(ICallable<T> callable);
        bool IsShutdown();
        void Shutdown();
        int GetQueueSize();
        void Cancel(int taskId);
    }
}
