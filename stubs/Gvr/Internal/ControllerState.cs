// Stand-in for the Google VR SDK's Gvr.Internal.ControllerState (GVR Unity SDK 1.x; not on NuGet): the state a
// controller provider fills in. The project only names the type (IControllerProvider.ReadState).
namespace Gvr.Internal
{
    public class ControllerState
    {
    }
}
