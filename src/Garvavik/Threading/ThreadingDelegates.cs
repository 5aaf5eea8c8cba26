/*
 * Callback signatures for threaded work: completion of a whole workload array or of an index range
 * within it, dispatch with or without an object argument and return value, and notifications that
 * carry finished worker objects.
 */
namespace Garvavik.Threading
{
    public delegate void MultithreadedWorkloadComplete<T>(T[] workLoad);

    public delegate void MultithreadedWorkloadPackageComplete<T>(T[] workLoad, int firstIndex, int lastIndex);

    public delegate void ThreadDispatchDelegate();

    public delegate void ThreadDispatchDelegateArg(object arg);

    public delegate object ThreadDispatchDelegateArgReturn(object arg);

    public delegate object ThreadDispatchDelegateReturn();

    public delegate void ThreadPoolSchedulerEvent(IThreadWorkerObject[] finishedObjects);

    public delegate void ThreadedWorkCompleteEvent(IThreadWorkerObject finishedObject);
}
