// Stand-in for the Google VR SDK's StereoController, GvrEye and GvrHead (GVR Unity SDK 1.x; not on NuGet).
// The controller sits on the head's camera with a left and a right GvrEye below it (made the first time Eyes
// is read). No renderer exists: each enabled eye calls its pre-render listeners once per frame at the end of
// the frame (EditorLoop.OnFrameEnd), as a camera does before it draws.
using System;
using UnityEngine;

public class StereoController : MonoBehaviour
{
    public GvrEye[] Eyes
    {
        get
        {
            GvrEye[] eyes = GetComponentsInChildren<GvrEye>(true);
            if (eyes.Length == 0) eyes = new[] { AddEye("Main Camera Left", GvrViewer.Eye.Left), AddEye("Main Camera Right", GvrViewer.Eye.Right) };
            return eyes;
        }
    }

    public GvrHead Head { get { return GetComponentInParent<GvrHead>(); } }

    GvrEye AddEye(string name, GvrViewer.Eye which)
    {
        var go = new GameObject(name);
        go.transform.SetParent(transform, false);
        GvrEye eye = go.AddComponent<GvrEye>();
        eye.eye = which;
        return eye;
    }
}

public class GvrEye : MonoBehaviour
{
    internal GvrViewer.Eye eye;

    // The project's hook: called with this eye before the eye's camera renders.
    public event Action<GvrViewer.Eye> onGvrEyePreRender;

    void OnEnable() { EditorLoop.OnFrameEnd += PreRender; }

    void OnDisable() { EditorLoop.OnFrameEnd -= PreRender; }

    void PreRender()
    {
        if (onGvrEyePreRender != null) onGvrEyePreRender(eye);
    }
}

public class GvrHead : MonoBehaviour
{
    public bool trackRotation = true;
    public bool trackPosition = true;
}
