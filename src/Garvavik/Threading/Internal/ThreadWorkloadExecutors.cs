/*
 * Four delegate shapes that each process one workload item, differing in whether they also receive
 * the item's index and an extra untyped argument.
 */
namespace Garvavik.Threading.Internal
{
    public delegate void ThreadWorkloadExecutorArgIndexed<T>(T workload, int workloadIndex, object extraArgument);

    public delegate void ThreadWorkloadExecutorArg<T>(T workload, object extraArgument);

    public delegate void ThreadWorkloadExecutorIndexed<T>(T workload, int workloadIndex);

    public delegate void ThreadWorkloadExecutor<T>(T workload);
}
