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
		mToast = buildMessage ("Toast", msg, followHead);
		Object.Destroy (mToast, seconds);
		return mToast;
	}

	/// <summary>
	/// A GameObject with a TextMesh holding the message, in front of the view (Toast and
	/// ProgressDialog).
	/// </summary>
	internal static GameObject buildMessage (string name, string msg, bool followHead)
	{
		GameObject messageObj = new GameObject (name);
		TextMesh textMesh = messageObj.AddComponent<TextMesh> ();
		textMesh.text = msg;
		textMesh.fontSize = 60;
		textMesh.alignment = TextAlignment.Center;
		textMesh.anchor = TextAnchor.MiddleCenter;
		textMesh.color = Color.white;
		messageObj.transform.localScale = new Vector3 (0.1f, 0.1f, 0.1f);

		Transform head = GvrViewer.Instance != null ? GvrViewer.Instance.transform.FindChild ("Head") : null;
		if (head == null) {
			messageObj.transform.position = new Vector3 (0, 0, TOAST_DISTANCE);
		} else if (followHead) {
			messageObj.transform.parent = head;
			messageObj.transform.localPosition = new Vector3 (0, 0, TOAST_DISTANCE);
			messageObj.transform.localEulerAngles = Vector3.zero;
		} else {
			messageObj.transform.position = head.position + head.forward * TOAST_DISTANCE;
			messageObj.transform.eulerAngles = head.eulerAngles;
		}
		return messageObj;
	}

	public static void destroyToast ()
	{
		if (mToast != null) {
			Object.Destroy (mToast);
		}
		mToast = null;
	}
}
