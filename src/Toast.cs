/*
 * A short message in front of the view that goes away by itself after the seconds given. It is
 * built in code: a GameObject named "Toast" with a TextMesh holding the message, at the distance
 * SceneLoader puts its dialogs in front of GvrViewer's Head. Only one toast shows at a time: a new
 * one replaces the old. Callers may move the returned object afterwards.
 */
using UnityEngine;

public static class Toast
{
	private const float TOAST_DISTANCE = 8.6f;

	private static GameObject mToast;

	public static GameObject showToast (string msg, float seconds)
	{
		return showToast (msg, seconds, false);
	}

	/// <summary>
	/// followHead true (the panoramic player passes it) keeps the toast in front of the view while
	/// the head turns; false leaves it where the view was when it appeared.
	/// </summary>
	public static GameObject showToast (string msg, float seconds, bool followHead)
	{
		BoxLog.debug ("showToast msg=" + msg + ",seconds=" + seconds + ",followHead=" + followHead);
		destroyToast ();
		mToast = new GameObject ("Toast");
		TextMesh textMesh = mToast.AddComponent<TextMesh> ();
		textMesh.text = msg;
		textMesh.fontSize = 60;
		textMesh.alignment = TextAlignment.Center;
		textMesh.anchor = TextAnchor.MiddleCenter;
		textMesh.color = Color.white;
		mToast.transform.localScale = new Vector3 (0.1f, 0.1f, 0.1f);

		Transform head = GvrViewer.Instance != null ? GvrViewer.Instance.transform.FindChild ("Head") : null;
		if (head == null) {
			mToast.transform.position = new Vector3 (0, 0, TOAST_DISTANCE);
		} else if (followHead) {
			mToast.transform.parent = head;
			mToast.transform.localPosition = new Vector3 (0, 0, TOAST_DISTANCE);
			mToast.transform.localEulerAngles = Vector3.zero;
		} else {
			mToast.transform.position = head.position + head.forward * TOAST_DISTANCE;
			mToast.transform.eulerAngles = head.eulerAngles;
		}
		Object.Destroy (mToast, seconds);
		return mToast;
	}

	public static void destroyToast ()
	{
		if (mToast != null) {
			Object.Destroy (mToast);
		}
		mToast = null;
	}
}
