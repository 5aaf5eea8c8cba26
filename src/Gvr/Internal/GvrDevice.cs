/*
 * Connects the VR device layer to the native "gvrunity" plugin: setters forward straight to native
 * calls, and each frame UpdateState polls native event flags and then reads the head pose into a
 * 4x4 matrix. Profile and view data come back as flat float arrays that UpdateProfile and
 * UpdateView unpack by fixed index into lens, screen, eye-matrix and viewport fields. A
 * profile-change flag from native triggers UpdateScreenData inside ProcessEvents, so eye data is
 * refreshed before that frame's head pose is read. Init must run first because it starts the
 * native side, and OnApplicationQuit stops it.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

namespace Gvr.Internal
{
  public abstract class GvrDevice : BaseAndroidDevice
  {
    // -------- LIBRARY INTERNAL ABSTRACT METHODS --------

    public override void SetDistortionCorrectionEnabled(bool enabled)
    {
      EnableDistortionCorrection(enabled);
    }

    public override void SetNeckModelScale(float scale)
    {
      SetNeckModelFactor(scale);
    }

    public override void SetAutoDriftCorrectionEnabled(bool enabled)
    {
      EnableAutoDriftCorrection(enabled);
    }

    public override void SetElectronicDisplayStabilizationEnabled(bool enabled)
    {
      EnableElectronicDisplayStabilization(enabled);
    }

    public override bool SetDefaultDeviceProfile(Uri uri)
    {
      // The URI goes to native as UTF-8 bytes together with an explicit byte count; the native
      // result is returned as-is.
      byte[] data = System.Text.Encoding.UTF8.GetBytes(uri.ToString());
      return SetDefaultProfile(data, data.Length);
    }

    public override void Init()
    {
      byte[] unityVersion = System.Text.Encoding.UTF8.GetBytes(Application.unityVersion);
      // The Unity version is handed over before Start, so the native side already has it when it
      // starts.
      SetUnityVersion(unityVersion, unityVersion.Length);
      Start();  // Start the native code.
    }

    // Updates the internal state of this device to match the actual state of the device for the current frame.
    // Called once per frame before Camera loop.
    public override void UpdateState()
    {
      // Events go first: a profile change reported here rebuilds screen and eye data before the
      // pose below is used.
      ProcessEvents();

      if (Application.platform == RuntimePlatform.Android)
      {
        // On Android the pose comes from the NativeInterfaceHelper singleton; elsewhere it comes
        // from the plugin. Both fill the same 16-float buffer.
        NativeInterfaceHelper.getInstance().GetSensorHeadPose(headData);
      }
      else
      {
        GetHeadPose(headData);
      }
      ExtractMatrix(ref headView, headData);
      // The buffer holds a view matrix, so its inverse gives the head pose.
      headPose.SetRightHanded(headView.inverse);
    }

    public override void UpdateScreenData()
    {
      UpdateProfile();
      // The debug flag chooses between eye data computed in C# from the profile and the native
      // view parameters.
      if (debugDisableNativeProjections)
      {
        ComputeEyesFromProfile();
      }
      else
      {
        UpdateView();
      }
      // This is set on every call, including when called from ProcessEvents, so consumers see a
      // change for each profile refresh.
      profileChanged = true;
    }

    public override void Recenter()
    {
      if (Application.platform == RuntimePlatform.Android)
      {
        NativeInterfaceHelper.getInstance().Recenter();
      }
      else
      {
        ResetHeadTracker();
      }
    }

    /// Updates the device right before the cameras are rendered. Used to submit the textures to the native code for rendering.
    public override void PostRender(RenderTexture stereoScreen)
    {
      // The texture id must be set before the plugin event is issued, because the render event
      // reads the texture last submitted.
      SetTextureId((int)stereoScreen.GetNativeTexturePtr());
      GL.IssuePluginEvent(kRenderEvent);
    }

    // Called on pause/resume.
    public override void OnPause(bool pause)
    {
      if (pause)
      {
        Pause();
      }
      else
      {
        Resume();
      }
    }

    // Called when the app is exiting.
    public override void OnApplicationQuit()
    {
      Stop();
      base.OnApplicationQuit();
    }

    private void UpdateView()
    {
      // viewData is read in a fixed order: six 16-float matrices (floats 0–95), the left viewport
      // (96–99), the right viewport (100–103), two orientations (104–105) and the recommended size
      // (106–107). In total that is 108 floats, matching the array length.
      GetViewParameters(viewData);

      int index = 0;
      index = ExtractMatrix(ref leftEyeView, viewData, index);
      index = ExtractMatrix(ref rightEyeView, viewData, index);

      leftEyePose.SetRightHanded(leftEyeView.inverse);
      rightEyePose.SetRightHanded(rightEyeView.inverse);

      index = ExtractMatrix(ref leftEyeDistortedProjection, viewData, index);
      index = ExtractMatrix(ref rightEyeDistortedProjection, viewData, index);
      index = ExtractMatrix(ref leftEyeUndistortedProjection, viewData, index);
      index = ExtractMatrix(ref rightEyeUndistortedProjection, viewData, index);

      leftEyeUndistortedViewport.Set(viewData[index], viewData[index + 1], viewData[index + 2], viewData[index + 3]);
      // The distorted and undistorted viewports are always the same here.
      leftEyeDistortedViewport = leftEyeUndistortedViewport;
      index += 4;

      rightEyeUndistortedViewport.Set(viewData[index], viewData[index + 1], viewData[index + 2], viewData[index + 3]);
      rightEyeDistortedViewport = rightEyeUndistortedViewport;
      index += 4;

      leftEyeOrientation = (int)viewData[index];
      rightEyeOrientation = (int)viewData[index + 1];
      index += 2;

      recommendedTextureSize = new Vector2(viewData[index], viewData[index + 1]);
      index += 2;
    }

    private void UpdateProfile()
    {
      // profileData index map: 0–3 are the max FOV (outer, upper, inner, lower), 4–6 the screen
      // width, height and border, 7–10 the lens separation, offset, screen distance and alignment,
      // and 11–12 the two distortion coefficients.
      GetProfile(profileData);

      GvrProfile.Viewer viewer = new GvrProfile.Viewer();
      GvrProfile.Screen screen = new GvrProfile.Screen();

      viewer.maxFOV.outer = profileData[0];
      viewer.maxFOV.upper = profileData[1];
      viewer.maxFOV.inner = profileData[2];
      viewer.maxFOV.lower = profileData[3];
      screen.width = profileData[4];
      screen.height = profileData[5];
      screen.border = profileData[6];
      viewer.lenses.separation = profileData[7];
      viewer.lenses.offset = profileData[8];
      viewer.lenses.screenDistance = profileData[9];
      viewer.lenses.alignment = (int)profileData[10];
      viewer.distortion.Coef = new float[] { profileData[11], profileData[12] };

      // Profile must get the new screen and viewer before the tan angles are read, because
      // GetLeftEyeNoLensTanAngles reads from Profile.
      Profile.screen = screen;
      Profile.viewer = viewer;

      float[] tanAngles = new float[4];
      Profile.GetLeftEyeNoLensTanAngles(tanAngles);
      float max = GvrProfile.GetMaxRadius(tanAngles);
      // The inverse distortion is fitted out to the largest radius the left eye can see without a
      // lens.
      Profile.viewer.inverse = GvrProfile.ApproximateInverse(Profile.viewer.distortion, max, 100);
    }

    protected virtual void ProcessEvents()
    {
      // Fetch event flags
      int eventMask = GetEventFlags();
      // The flags are rebuilt from the mask on every call, so each stays true for a single update.
      // For example, a mask of 5 (bits 0 and 2) sets triggered and refreshes the screen data,
      // while tilted and back stay false.
      triggered = ((eventMask & kTriggered) != 0);
      tilted = ((eventMask & kTilted) != 0);
      backButtonPressed = ((eventMask & kVRBackButtonPressed) != 0);
      if ((eventMask & kProfileChanged) != 0)
      {
        UpdateScreenData();
      }
    }

    // Extracts a column-major (in OpenGL convention) Unity Matrix4x4 object from the given array.
    // Returns the index of the next element after this matrix in the array.
    private static int ExtractMatrix(ref Matrix4x4 mat, float[] data, int i = 0)
    {
      // Reads 16 consecutive floats from i, with the k-th float of the j-th group of four going to
      // mat[j, k]. For example, i = 16 reads data[16..31] and returns 32, so the calls can be
      // chained.
      for (int j = 0; j < 4; j++)
      {
        for (int k = 0; k < 4; k++, i++)
        {
          mat[j, k] = data[i];
        }
      }
      return i;
    }

    // Constants.
    private const int kRenderEvent = 1196770114;
    /// <summary>
    /// Single-bit masks tested against the value returned by GetEventFlags.
    /// </summary>
    private const int kTriggered = 1 << 0;
    private const int kTilted = 1 << 1;
    private const int kProfileChanged = 1 << 2;
    private const int kVRBackButtonPressed = 1 << 3;
    private const string dllName = "gvrunity";

    // Calls to the native plugin.
    [DllImport(dllName)]
    private static extern void Start();

    [DllImport(dllName)]
    private static extern void SetTextureId(int id);

    [DllImport(dllName)]
    private static extern bool SetDefaultProfile(byte[] uri, int size);

    [DllImport(dllName)]
    private static extern void SetUnityVersion(byte[] version_str, int version_length);

    [DllImport(dllName)]
    private static extern void EnableDistortionCorrection(bool enable);

    [DllImport(dllName)]
    private static extern void EnableAutoDriftCorrection(bool enable);

    [DllImport(dllName)]
    private static extern void EnableElectronicDisplayStabilization(bool enable);

    [DllImport(dllName)]
    private static extern void SetNeckModelFactor(float factor);

    [DllImport(dllName)]
    private static extern void ResetHeadTracker();

    [DllImport(dllName)]
    private static extern int GetEventFlags();

    [DllImport(dllName)]
    private static extern void GetProfile(float[] profile);

    [DllImport(dllName)]
    private static extern void GetHeadPose(float[] pose);

    [DllImport(dllName)]
    private static extern void GetViewParameters(float[] viewParams);

    [DllImport(dllName)]
    private static extern void Pause();

    [DllImport(dllName)]
    private static extern void Resume();

    [DllImport(dllName)]
    private static extern void Stop();

    // Arrays used to pass data between here and native code.
    private float[] headData = new float[16];
    /// <summary>
    /// 6*16 + 2*4 + 2 + 2 = 108 floats, the exact count UpdateView consumes.
    /// </summary>
    private float[] viewData = new float[6 * 16 /* 6 matrices */+ 2 * 4 /* 2 viewports */+ 2 /* orientations */+ 2 /* size */ ];
    private float[] profileData = new float[13];

    /// <summary>
    /// When true, UpdateScreenData computes the eyes from the profile instead of calling
    /// UpdateView.
    /// </summary>
    protected bool debugDisableNativeProjections = false;
    protected bool debugDisableNativeUILayer = false;

    /// <summary>
    /// A field rather than a local, so ExtractMatrix can fill it by ref each frame.
    /// </summary>
    private Matrix4x4 headView;
    private Matrix4x4 leftEyeView;
    private Matrix4x4 rightEyeView;

    protected GvrDevice() { }
  } // class GvrDevice

} // namespace Gvr.Internal
