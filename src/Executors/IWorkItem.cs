/*
 * Internal queued work with pre-execution, execution, reasoned cancellation and task id.
 */
namespace Executors
{
	internal interface IWorkItem
	{
		void PreExecute();
		void Execute();
		void Cancel(string reason);
        int GetTaskId();
        void SetCanceled();
	}
}
