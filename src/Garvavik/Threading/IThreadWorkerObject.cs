/*
 * A unit of threaded work, with one call that runs it and one that aborts it.
 */
namespace Garvavik.Threading
{
    public interface IThreadWorkerObject
    {
        void ExecuteThreadedWork();

        void AbortThreadedWork();
    }
}
