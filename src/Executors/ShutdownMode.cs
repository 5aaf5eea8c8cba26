/*
 * Names the two ways of shutting down: finishing all queued work, or cancelling queued tasks.
 */
namespace Executors
{
    public enum ShutdownMode
    {
        FinishAll = 0,
        CancelQueuedTasks = 1,
    }
}
