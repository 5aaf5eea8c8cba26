// Stand-in for the Google VR SDK's Gvr.Internal.BaseAndroidDevice (GVR Unity SDK 1.x; not on NuGet), holding
// what the SDK keeps in its VR device base: the calls a device implements, the profile, head and eye poses,
// eye projections and viewports, and event flags. ComputeEyesFromProfile works the eyes out from the profile
// alone: frustums from the field of view, side-by-side viewports.
using System;
using UnityEngine;

namespace Gvr.Internal
{
    public abstract class BaseAndroidDevice
    {
        public GvrProfile Profile { get; protected set; }

        protected MutablePose3D headPose = new MutablePose3D();
        protected MutablePose3D leftEyePose = new MutablePose3D();
        protected MutablePose3D rightEyePose = new MutablePose3D();

        protected Matrix4x4 leftEyeDistortedProjection;
        protected Matrix4x4 rightEyeDistortedProjection;
        protected Matrix4x4 leftEyeUndistortedProjection;
        protected Matrix4x4 rightEyeUndistortedProjection;

        protected Rect leftEyeDistortedViewport;
        protected Rect rightEyeDistortedViewport;
        protected Rect leftEyeUndistortedViewport;
        protected Rect rightEyeUndistortedViewport;

        protected int leftEyeOrientation;
        protected int rightEyeOrientation;
        protected Vector2 recommendedTextureSize;

        protected bool triggered;
        protected bool tilted;
        protected bool backButtonPressed;
        protected bool profileChanged;

        protected BaseAndroidDevice()
        {
            Profile = new GvrProfile();
        }

        public abstract void SetDistortionCorrectionEnabled(bool enabled);
        public abstract void SetNeckModelScale(float scale);
        public abstract void SetAutoDriftCorrectionEnabled(bool enabled);
        public abstract void SetElectronicDisplayStabilizationEnabled(bool enabled);
        public abstract bool SetDefaultDeviceProfile(Uri uri);
        public abstract void Init();
        public abstract void UpdateState();
        public abstract void UpdateScreenData();
        public abstract void Recenter();
        public abstract void PostRender(RenderTexture stereoScreen);
        public abstract void OnPause(bool pause);

        public virtual void OnApplicationQuit() { }

        protected void ComputeEyesFromProfile()
        {
            GvrProfile.MaxFOV fov = Profile.viewer.maxFOV;
            float[] lens = { -Tan(fov.outer), Tan(fov.upper), Tan(fov.inner), -Tan(fov.lower) };
            float[] noLens = new float[4];
            Profile.GetLeftEyeNoLensTanAngles(noLens);

            leftEyeDistortedProjection = Frustum(lens[0], lens[2], lens[3], lens[1]);
            rightEyeDistortedProjection = Frustum(-lens[2], -lens[0], lens[3], lens[1]);
            leftEyeUndistortedProjection = Frustum(noLens[0], noLens[2], noLens[3], noLens[1]);
            rightEyeUndistortedProjection = Frustum(-noLens[2], -noLens[0], noLens[3], noLens[1]);

            leftEyeUndistortedViewport = leftEyeDistortedViewport = new Rect(0, 0, 0.5f, 1);
            rightEyeUndistortedViewport = rightEyeDistortedViewport = new Rect(0.5f, 0, 0.5f, 1);
        }

        static float Tan(float degrees) { return (float)Math.Tan(degrees * Math.PI / 180); }

        // OpenGL-style perspective projection from the tangents of the four sides (near 1, far 1000).
        static Matrix4x4 Frustum(float left, float right, float bottom, float top)
        {
            const float near = 1f, far = 1000f;
            var m = new Matrix4x4();
            m[0, 0] = 2 / (right - left);
            m[0, 2] = (right + left) / (right - left);
            m[1, 1] = 2 / (top - bottom);
            m[1, 2] = (top + bottom) / (top - bottom);
            m[2, 2] = -(far + near) / (far - near);
            m[2, 3] = -2 * far * near / (far - near);
            m[3, 2] = -1;
            return m;
        }
    }
}
