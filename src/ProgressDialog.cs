/*
 * A waiting message in front of the view, shown until dismiss is called. It is built in code: a
 * GameObject named "ProgressDialog" with a TextMesh holding the message, at the distance
 * SceneLoader puts its dialogs in front of GvrViewer's Head. As with its sibling
 * EmptyInputSearchDialog, only one shows at a time: a new one dismisses the old.
 */
using UnityEngine;

public class ProgressDialog : MonoBehaviour
{
	private const float DIALOG_DISTANCE = 8.6f;

	private static ProgressDialog mDialog;
	private bool isDestroy;

	public static ProgressDialog showProgressDialog (string message)
	{
		BoxLog.debug ("showProgressDialog message=" + message);
		if (mDialog != null) {
			mDialog.dismiss ();
		}
		GameObject dialogObj = new GameObject ("ProgressDialog");
		TextMesh messageText = dialogObj.AddComponent<TextMesh> ();
		if (message != null) {
			messageText.text = message;
		}
		messageText.fontSize = 60;
		messageText.alignment = TextAlignment.Center;
		messageText.anchor = TextAnchor.MiddleCenter;
		messageText.color = Color.white;
		dialogObj.transform.localScale = new Vector3 (0.1f, 0.1f, 0.1f);

		Transform head = GvrViewer.Instance != null ? GvrViewer.Instance.transform.FindChild ("Head") : null;
		if (head == null) {
			dialogObj.transform.position = new Vector3 (0, 0, DIALOG_DISTANCE);
		} else {
			dialogObj.transform.position = head.position + head.forward * DIALOG_DISTANCE;
			dialogObj.transform.eulerAngles = head.eulerAngles;
		}
		mDialog = dialogObj.AddComponent<ProgressDialog> ();
		return mDialog;
	}

	public void dismiss ()
	{
		isDestroy = true;
		Object.Destroy (gameObject);
	}

	public bool isShowing ()
	{
		return !isDestroy;
	}
}
