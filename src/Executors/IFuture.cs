/*
 * Lets a pool poll whether a task is finished and removable.
 */
namespace Executors
{
    public interface IFuture
    {
        bool IsDone { get; }
        bool CanRemove { get; }
    }
}
