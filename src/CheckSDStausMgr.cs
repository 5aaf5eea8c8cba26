/*
 * The panel shown when an SD card is mounted (SceneLoader.LoadSdcardPannel). It is a FocusGroup so
 * FocusManager can stack it like other scenes; inite is called once the panel is created. The
 * panel's buttons are laid out in its scene, so this class only logs what it is asked.
 */
using UnityEngine;

public class CheckSDStausMgr : FocusGroup
{
	public void inite ()
	{
		BoxLog.debug ("CheckSDStausMgr inite");
	}

	public override void OnFocusItemClick (GameObject focusItem)
	{
		BoxLog.debug ("CheckSDStausMgr OnFocusItemClick " + focusItem);
	}

	public override GameObject GetCurrentFocus ()
	{
		return null;
	}
}
