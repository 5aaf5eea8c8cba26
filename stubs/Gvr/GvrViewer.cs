// Stand-in for the Google VR SDK's GvrViewer (GVR Unity SDK 1.x; not on NuGet), with the project's own added
// members (GazeInputEnabled and its change listeners, setGazeReticleDistanceMax). The headset is a device, so
// there is no tracking: the "Head" child (made in Awake when the object has none) keeps the rotation it is
// given, and Recenter turns it back to straight ahead. Instance is the last one awakened.
using UnityEngine;

public class GvrViewer : MonoBehaviour
{
    public enum Eye { Left, Right }

    public delegate void OnGazeEnableChangedListener(bool enable);

    static GvrViewer instance;

    bool gazeInputEnabled = true;
    OnGazeEnableChangedListener gazeEnableChanged;

    public static GvrViewer Instance { get { return instance; } }

    // The StereoController on the head's camera; the camera rig is made under "Head" the first time.
    public static StereoController Controller
    {
        get
        {
            if (instance == null) return null;
            Transform head = instance.Head();
            StereoController controller = head.GetComponentInChildren<StereoController>(true);
            if (controller == null)
            {
                if (head.GetComponent<GvrHead>() == null) head.gameObject.AddComponent<GvrHead>();
                var cam = new GameObject("Main Camera");
                cam.transform.SetParent(head, false);
                controller = cam.AddComponent<StereoController>();
            }
            return controller;
        }
    }

    public bool GazeInputEnabled
    {
        get { return gazeInputEnabled; }
        set
        {
            if (gazeInputEnabled == value) return;
            gazeInputEnabled = value;
            if (gazeEnableChanged != null) gazeEnableChanged(value);
        }
    }

    void Awake()
    {
        instance = this;
        Head();
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    Transform Head()
    {
        Transform head = transform.Find("Head");
        if (head == null)
        {
            head = new GameObject("Head").transform;
            head.SetParent(transform, false);
        }
        return head;
    }

    public void Recenter()
    {
        Head().localRotation = Quaternion.identity;
    }

    // No reticle is drawn, so its distance is not kept.
    public void setGazeReticleDistanceMax(float distance) { }

    public void RegisterOnGazeEnableChanged(OnGazeEnableChangedListener listener)
    {
        gazeEnableChanged += listener;
    }

    public void UnRegisterOnGazeEnableChanged(OnGazeEnableChangedListener listener)
    {
        gazeEnableChanged -= listener;
    }
}
