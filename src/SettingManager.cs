/*
 * Drives a three-row settings panel: fast install at focusList index 0, playback quality at 1 and
 * cache quality at 2. Start registers a fast-install state listener and reads all three values
 * from NativeInterfaceHelper, and OnDestroy clears that listener again. Remote keys move focus up
 * and down, and left or right flips a row's quality. Gaze and clicks act on the same rows. Every
 * quality flip updates the label and writes the new value back through NativeInterfaceHelper.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;

public class SettingManager : FocusGroup {

	/// <summary>
	/// Quality codes stored in playModel and cacheModel: 1 shows the higher-quality label, and any
	/// other value shows the lower one.
	/// </summary>
	public const int HIGH_VOD_URL = 1;
	public const int NORMAL_VOD_URL = 2;

	public Text hasOpenFastInstall;
    public Text currentPlaySolution;
    public Text currentCacheSolution;
    public List<GameObject> focusList;
	static AlertDialog.OnDismissListener onDismissListener = null;
    /// <summary>
    /// Index into focusList for key navigation. It starts at 0 and stays within the list's bounds.
    /// </summary>
    private int currentFocusIndex;
	int playModel;
	int cacheModel;

	// Use this for initialization
	void Start () {
        // Later changes to the fast-install state arrive through this listener, which rewrites the
        // label.
        Androidispacher.Instance.mFastInstallStateChangeListener = FastInstallStateChangeListener;
		bool isFastInstallOpen = NativeInterfaceHelper.getInstance ().isFastInstallOpen ();
		hasOpenFastInstall.text = isFastInstallOpen ? "已开启" : "未开启";

		playModel = NativeInterfaceHelper.getInstance ().GetPlayModel ();  
		currentPlaySolution.text = playModel == HIGH_VOD_URL ? "超清" : "高清";
		cacheModel = NativeInterfaceHelper.getInstance ().GetCacheModel ();
		currentCacheSolution.text = cacheModel == HIGH_VOD_URL ? "超清" : "高清";
	}


    public void FastInstallStateChangeListener(bool state)
    {
        hasOpenFastInstall.text = state ? "已开启" : "未开启";
    }

	public override void OnDestroy()
    {
        base.OnDestroy();
        Androidispacher.Instance.mFastInstallStateChangeListener = null;        
    }

	// Update is called once per frame
	void Update () {
    }

    public override void OnFocusItemClick(GameObject focusItem)
    {
        if (focusItem == focusList[0])
        {
            // The fast-install request runs as the callback of ShowCountDown rather than at once.
            // Its label changes only when the listener reports the new state.
            SceneLoader.Instance.ShowCountDown(() => { NativeInterfaceHelper.getInstance().onUnityReqFastInstallSet();}, false);
        }
        else if (focusItem == focusList[1])
        {
            // Flips between the two codes: 2 becomes 1, 1 becomes 2, and any other stored value
            // becomes 1.
            playModel = playModel == HIGH_VOD_URL ? NORMAL_VOD_URL : HIGH_VOD_URL;
            currentPlaySolution.text = playModel == HIGH_VOD_URL ? "超清" : "高清";
            NativeInterfaceHelper.getInstance().SetPlayModel(playModel);
        }
        else if (focusItem == focusList[2])
        {
            cacheModel = cacheModel == HIGH_VOD_URL ? NORMAL_VOD_URL : HIGH_VOD_URL;
            currentCacheSolution.text = cacheModel == HIGH_VOD_URL ? "超清" : "高清";
            NativeInterfaceHelper.getInstance().SetCacheModel(cacheModel);
        }
    }

    public override GameObject GetCurrentFocus()
    {
        return focusList[currentFocusIndex];
    }

    public override void OnFocusChange(bool hasFocus,GameObject focusItem)
    {
        // Fades the item's ImageHolo highlight to full or zero alpha over 0.2 seconds.
        focusItem.transform.FindChild("ImageHolo").GetComponent<Image>().DOFade(hasFocus ? 1 : 0, 0.2f);
    }

    public override GameObject FindFocus(ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup)
    {
        switch (direction)
        {
            case ViewFocus.NextFoucsDirection.nextLeft:
            case ViewFocus.NextFoucsDirection.nextRight:
                // Left and right never move focus. On a quality row they flip its value the same
                // way a click does, and on the fast-install row they do nothing.
                if (currentFocusIndex == 1)
                {
                    playModel = playModel == HIGH_VOD_URL ? NORMAL_VOD_URL : HIGH_VOD_URL;
                    currentPlaySolution.text = playModel == HIGH_VOD_URL ? "超清" : "高清";
                    NativeInterfaceHelper.getInstance().SetPlayModel(playModel);
                }
                else if (currentFocusIndex == 2)
                {
                    cacheModel = cacheModel == HIGH_VOD_URL ? NORMAL_VOD_URL : HIGH_VOD_URL;
                    currentCacheSolution.text = cacheModel == HIGH_VOD_URL ? "超清" : "高清";
                    NativeInterfaceHelper.getInstance().SetCacheModel(cacheModel);
                }
                break;
            case ViewFocus.NextFoucsDirection.nextUp:
                if (currentFocusIndex > 0)
                    currentFocusIndex--;
                break;
            case ViewFocus.NextFoucsDirection.nextDown:
                if (currentFocusIndex < focusList.Count - 1)
                    currentFocusIndex++;
                break;
        }
        // Focus always stays in this group.
        mNextFocusGroup = this;
        return GetCurrentFocus();
    }

	public override void OnGazeItemClick (GameObject gazeItem) {
		// Gaze acts on the item directly and leaves currentFocusIndex unchanged, so the key focus
		// and the gaze highlight can point at different rows.
		if (gazeItem == focusList [0] || gazeItem == focusList [1] || gazeItem == focusList [2]) {
			OnFocusItemClick (gazeItem);
		}
	}

	public override void OnGazeItemStart (GameObject gazeItem) {
		if (gazeItem == focusList [0] || gazeItem == focusList [1] || gazeItem == focusList [2]) {
			OnFocusChange (true, gazeItem);
		}
	}

	public override void OnGazeItemExit (GameObject gazeItem) {
		if (gazeItem == focusList [0] || gazeItem == focusList [1] || gazeItem == focusList [2]) {
			OnFocusChange (false, gazeItem);
		}
	}

}
