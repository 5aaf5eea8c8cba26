/*
 * Work unit: PreCall's result type matches Call's input, plus task id.
 */
namespace Executors
{
    public interface ICallable<T>
    {
        T PreCall();
        T Call(T preResult);
        void SetTaskId(int taskId);
        int GetTaskId();
    }
}
