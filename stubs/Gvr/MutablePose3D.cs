// Stand-in for the Google VR SDK's MutablePose3D (GVR Unity SDK 1.x; not on NuGet): a pose kept as a matrix,
// set from a right-handed (OpenGL) matrix and held in Unity's left-handed convention (z flipped).
using UnityEngine;

public class MutablePose3D
{
    public Matrix4x4 Matrix { get; private set; }

    public void SetRightHanded(Matrix4x4 matrix)
    {
        for (int row = 0; row < 4; row++)
            for (int col = 0; col < 4; col++)
                if ((row == 2) != (col == 2)) matrix[row, col] = -matrix[row, col];
        Matrix = matrix;
    }
}
