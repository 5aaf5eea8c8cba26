// Stand-in for the Google VR SDK's MutablePose3D (GVR Unity SDK 1.x; not on NuGet): a pose set from a
// right-handed (OpenGL) matrix. Nothing here reads a pose (there is no tracking), so none is kept.
using UnityEngine;

public class MutablePose3D
{
    public void SetRightHanded(Matrix4x4 matrix) { }
}
