/*
 * Gaze input: each frame a ray is cast from GvrViewer's Head along its forward direction, and the
 * registered IGazeCallbacks (focus groups, sliders) hear about the object it hits when that object
 * is theirs (their own GameObject or one below it): OnGazeItemStart when the gaze reaches it,
 * OnGazeItemStay each frame it stays, OnGazeItemExit when it leaves, and OnGazeItemClick when the
 * gaze has dwelt for DEFINE_DELAY_START_TIME + DEFINE_DELAY_CLICK_TIME, then again each time the
 * cursor's repeat fill (twice DEFINE_DELAY_CLICK_AGAIN_TIME, see GazeCursor) completes. No click
 * fires while a slider is dragged (isNeedDrag). OnGazeEnable tells the callbacks when
 * GvrViewer.GazeInputEnabled changes; with gaze input off, or while the gaze is on the action bar
 * (setGazeActionBar), nothing is hit. The GazeCursor in the scene, if any, is driven along.
 * All members are static; the first registration creates the hidden object whose Update runs
 * the module each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class GazeInputModule : MonoBehaviour
{
	public const float DEFINE_DELAY_CLICK_TIME = 2.0f;
	public const float DEFINE_DELAY_CLICK_AGAIN_TIME = 1.0f;
	public const float DEFINE_DELAY_START_TIME = 0.5f;

	private const float GAZE_DISTANCE = 100f;

	private static List<IGazeCallback> mGazeCallbacks = new List<IGazeCallback> ();
	private static GazeInputModule mInstance;
	private static bool mOnlyVisisbleWhenGaze;
	private static bool mIsGazeActionBar;

	private GameObject mGazeObject;
	private float mNextClickTime;
	private bool mGazeEnabled = true;

	/// <summary>
	/// The cursor is drawn only while it gazes at something (the panorama and photo viewers turn
	/// this on).
	/// </summary>
	public static bool OnlyVisisbleWhenGaze {
		get {
			return mOnlyVisisbleWhenGaze;
		}
		set {
			mOnlyVisisbleWhenGaze = value;
			GazeCursor cursor = FindObjectOfType<GazeCursor> ();
			if (cursor != null) {
				cursor.setVisibleState ();
			}
		}
	}

	public static bool isNeedDrag { get; private set; }

	public static void setNeedDrag (bool needDrag)
	{
		BoxLog.debug ("setNeedDrag " + needDrag);
		isNeedDrag = needDrag;
		if (needDrag) {
			GazeCursor cursor = FindObjectOfType<GazeCursor> ();
			if (cursor != null) {
				cursor.RateOnDrag ();
			}
		}
	}

	/// <summary>
	/// True while the gaze is on the action bar's keys, which handle it themselves.
	/// </summary>
	public static void setGazeActionBar (bool isGazeActionBar)
	{
		mIsGazeActionBar = isGazeActionBar;
	}

	public static void RegistOnGazeCallback (IGazeCallback callback)
	{
		if (!mGazeCallbacks.Contains (callback)) {
			mGazeCallbacks.Add (callback);
		}
		if (mInstance == null) {
			GameObject moduleObj = new GameObject ("GazeInputModule");
			moduleObj.hideFlags = HideFlags.HideAndDontSave;
			mInstance = moduleObj.AddComponent<GazeInputModule> ();
		}
	}

	public static void UnRegistOnGazeCallback (IGazeCallback callback)
	{
		mGazeCallbacks.Remove (callback);
	}

	void Update ()
	{
		GvrViewer viewer = GvrViewer.Instance;
		if (viewer == null) {
			return;
		}
		if (viewer.GazeInputEnabled != mGazeEnabled) {
			mGazeEnabled = viewer.GazeInputEnabled;
			foreach (IGazeCallback callback in mGazeCallbacks.ToArray ()) {
				callback.OnGazeEnable (mGazeEnabled);
			}
		}

		GameObject target = null;
		Transform head = viewer.transform.FindChild ("Head");
		RaycastHit hit;
		if (mGazeEnabled && !mIsGazeActionBar && head != null
			&& Physics.Raycast (head.position, head.forward, out hit, GAZE_DISTANCE, -1)) {
			target = hit.collider.gameObject;
		}

		if (target != mGazeObject) {
			GameObject oldObject = mGazeObject;
			mGazeObject = target;
			GazeCursor cursor = FindObjectOfType<GazeCursor> ();
			if (oldObject != null) {
				dispatch (oldObject, callback => callback.OnGazeItemExit (oldObject));
				if (cursor != null) {
					cursor.StopRateAnim ();
				}
			}
			if (target != null) {
				mNextClickTime = Time.time + DEFINE_DELAY_START_TIME + DEFINE_DELAY_CLICK_TIME;
				dispatch (target, callback => callback.OnGazeItemStart (target));
				if (cursor != null) {
					cursor.RateAnimWithDelay ();
				}
			}
		} else if (target != null) {
			dispatch (target, callback => callback.OnGazeItemStay (target));
			if (!isNeedDrag && Time.time >= mNextClickTime) {
				mNextClickTime = Time.time + 2 * DEFINE_DELAY_CLICK_AGAIN_TIME;
				dispatch (target, callback => callback.OnGazeItemClick (target));
			}
		}
	}

	/// <summary>
	/// Calls the event on every registered callback that owns the object.
	/// </summary>
	private static void dispatch (GameObject gazeItem, System.Action<IGazeCallback> gazeEvent)
	{
		foreach (IGazeCallback callback in mGazeCallbacks.ToArray ()) {
			Component owner = callback as Component;
			if (owner != null && isUnder (gazeItem.transform, owner.transform)) {
				gazeEvent (callback);
			}
		}
	}

	private static bool isUnder (Transform item, Transform owner)
	{
		for (Transform t = item; t != null; t = t.parent) {
			if (t == owner) {
				return true;
			}
		}
		return false;
	}
}
