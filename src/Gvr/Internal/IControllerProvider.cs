/*
 * A controller source that handles pause and resume and copies its current state into a
 * ControllerState the caller supplies.
 */
namespace Gvr.Internal
{
    internal interface IControllerProvider
    {
        void OnPause();

        void OnResume();

        void ReadState(ControllerState outState);
    }
}
