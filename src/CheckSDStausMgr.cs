/*
 * The panel shown when an SD card is mounted (SceneLoader.LoadSdcardPannel). It is a FocusGroup so
 * FocusManager can stack it like other scenes; inite is called once the panel is created. Its three
 * buttons are set in its prefab: focus starts on Videos and moves left/right among them. A click
 * closes the panel through FinishSelf and then Videos opens the Video module at its local tab,
 * Pictures the Local module; Music has no module in the app and only closes the panel. HomeCtrl's
 * isShowSDChoice is set while the panel is shown, so a second one is not stacked.
 */
using UnityEngine;

public class CheckSDStausMgr : FocusGroup
{
	public GameObject videoButton;
	public GameObject galleryButton;
	public GameObject musicButton;
	private GameObject currentFocus;
	private HomeCtrl home;

	public void inite ()
	{
		BoxLog.debug ("CheckSDStausMgr inite");
		home = GameObject.Find ("HomeScene").GetComponent<HomeCtrl> ();
		home.isShowSDChoice = true;
		currentFocus = videoButton;
	}

	public override void OnDestroy ()
	{
		if (home != null) {
			home.isShowSDChoice = false;
		}
		base.OnDestroy ();
	}

	public override void OnFocusItemClick (GameObject focusItem)
	{
		BoxLog.debug ("CheckSDStausMgr OnFocusItemClick " + focusItem);
		if (focusItem != videoButton && focusItem != galleryButton && focusItem != musicButton) {
			return;
		}
		this.FinishSelf ();
		if (focusItem == videoButton) {
			home.gotoLocalVideoTab ();
		} else if (focusItem == galleryButton) {
			home.ReqSwitchTab (4);
			home.OnFocusItemClick (home.Local);
		}
	}

	public override GameObject GetCurrentFocus ()
	{
		return currentFocus;
	}

	public override GameObject FindFocus (ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup)
	{
		GameObject[] buttons = { videoButton, galleryButton, musicButton };
		int index = System.Array.IndexOf (buttons, currentFocus);
		GameObject tempFocus = null;
		if (direction == ViewFocus.NextFoucsDirection.nextLeft && index > 0) {
			tempFocus = buttons [index - 1];
		} else if (direction == ViewFocus.NextFoucsDirection.nextRight && index < buttons.Length - 1) {
			tempFocus = buttons [index + 1];
		}
		mNextFocusGroup = this;
		if (tempFocus != null) {
			currentFocus = tempFocus;
		}
		return tempFocus;
	}
}
