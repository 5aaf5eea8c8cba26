/*
 * Shows one message dialog built from a prefab loaded from Resources. A static reference keeps
 * only the latest instance, and each new call destroys the previous one. The returned component
 * can replace the text, dismiss the dialog and report whether dismiss has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmptyInputSearchDialog : MonoBehaviour  {

	private static GameObject mDialog;
	private bool isDestroy;
	
	public static EmptyInputSearchDialog showProgressDialog (string message) {
		if (mDialog != null) {
			mDialog.SetActive (false);
			Destroy (mDialog);
		}
		mDialog = Instantiate (Resources.Load ("prefabs/EmptySearchDialog")) as GameObject;
		mDialog.transform.SetAsLastSibling();
		// The text is found by object name across the whole scene, so any other active object
		// named message could be matched instead.
		GameObject textItem = GameObject.Find ("message");
		Text messageText = textItem.GetComponent<Text> ();
		if (message != null) {
			messageText.text = message;
		}
		
		EmptyInputSearchDialog dialog = mDialog.AddComponent<EmptyInputSearchDialog> ();
		return dialog;
	}
	
	public void dismiss () {
		isDestroy = true;
		Object.Destroy (gameObject);
	}

	public bool isShowing () {
		return !isDestroy;
	}

	public void updateMessage(string message){
		GameObject textItem = GameObject.Find ("message");
		Text messageText = textItem.GetComponent<Text> ();
		if (message != null) {
			messageText.text = message;
		}
	}
}
