/*
 * A waiting message in front of the view, shown until dismiss is called. It is built in code as a
 * Toast is, on a GameObject named "ProgressDialog". As with its sibling EmptyInputSearchDialog,
 * only one shows at a time: a new one dismisses the old.
 */
using UnityEngine;

public class ProgressDialog : MonoBehaviour
{
	private static ProgressDialog mDialog;
	private bool isDestroy;

	public static ProgressDialog showProgressDialog (string message)
	{
		BoxLog.debug ("showProgressDialog message=" + message);
		if (mDialog != null) {
			mDialog.dismiss ();
		}
		GameObject dialogObj = Toast.buildMessage ("ProgressDialog", message, false);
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
