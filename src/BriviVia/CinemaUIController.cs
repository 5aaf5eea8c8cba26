/*
 * Drives the gaze-based cinema player UI. While the scene exists it shortens the gaze reticle's
 * reach, switches the cinema scene between play and normal states as movie events arrive, and
 * opens resolution or settings menus from the menu action. On each frame with gaze input on,
 * castRay stores what the head ray hits on the movieUI layer. checkHit then compares that with the
 * previous frame's hit: entering a trigger shows its control, and leaving one starts that
 * control's hide timer. Resolution choices reach the player interface through the inherited
 * setSolutionMode.
 */
namespace BriviVia {
	using System.Collections.Generic;
	using UnityEngine;
	public class CinemaUIController : PlayerUIWithGazeController {
	    /// <summary>
	    /// Assigned in the inspector or, when left empty, looked up among child objects by initUI;
	    /// every call on it is null-checked.
	    /// </summary>
	    public CinemaSceneStateManager mCinemaSceneStateManager;
	    /// <summary>
	    /// Trigger hit in the previous frame; checkHit compares it with currentHitObj to detect
	    /// gaze entering or leaving a trigger.
	    /// </summary>
	    private GameObject preHitObj = null;
	    /// <summary>
	    /// Trigger hit by this frame's head ray, written by castRay, and null when nothing on the
	    /// movieUI layer is hit.
	    /// </summary>
	    private GameObject currentHitObj = null;
	    public override void initUI() {
	        base.initUI();
	        if (mCinemaSceneStateManager == null) {
	            mCinemaSceneStateManager = GetComponentInChildren<CinemaSceneStateManager>();
	        }
	        // Shortens the reticle's maximum distance for this scene; OnDestroy sets it back to
	        // 15.
	        GvrViewer.Instance.setGazeReticleDistanceMax(6.8f);
	        if (isPlayLocalMovie) {
	            // For local files the gaze menu collider is disabled, so the gaze can't hit it;
	            // loadPlaySolutionModeMenu also returns early for local files.
	            this.gazeMenuGo.GetComponent<Collider>().enabled = false;
	        }
	    }

	    public override void setUIEnable(bool enable) {
	        base.setUIEnable(enable);
	        // Each enable or disable call schedules the control bar to hide HIDE_UI_ELEMENT_TIME
	        // seconds later.
	        Invoke("HideControllerUI", HIDE_UI_ELEMENT_TIME);
	    }
	    public override void setDuration(string duration) {
	        base.setDuration(duration);
	        if (mCinemaSceneStateManager != null) {
	            // Receiving the duration puts the scene into its play state, the same as
	            // setMovieStart does.
	            mCinemaSceneStateManager.setPlayState();
	        }
	    }
	    public override void setMovieStart() {
	        if (mCinemaSceneStateManager != null) {
	            mCinemaSceneStateManager.setPlayState();
	        }
	    }

	    public override void setMovieFinished() {
	        if (mCinemaSceneStateManager != null) {
	            mCinemaSceneStateManager.setNormalState();
	        }
	    }

	    public override void OnDestroy() {
	        // The viewer may already be gone during teardown, so the reticle distance is restored
	        // only when it still exists.
	        if (GvrViewer.Instance != null) {
	            GvrViewer.Instance.setGazeReticleDistanceMax(15f);
	        }
	        base.OnDestroy();
	    }

	    public override void OnGazeItemClick(GameObject gazeItem) {
	        if (gazeItem == this.gazeMenuGo) {
	            // The menu item is turned into a Menu key release, so it goes through the same
	            // focus path as a remote's menu key.
	            FocusManager.Singleton.OnKeyCodeUp(KeyCode.Menu);
	        } else {
	            base.OnGazeItemClick(gazeItem);
	        }
	    }

	    public override void OnFocusMenuClick(GameObject focusItem) {
	        // Menus open only when the player is prepared and neither seeking nor buffering;
	        // otherwise the click does nothing. Gaze users go straight to the resolution list, and
	        // everyone else gets the settings list first.
	        if (!mIPlayerInterface.onGetIsSeeking() && !mIPlayerInterface.onGetIsBuffering() && mIPlayerInterface.onGetIsPrepared()) {
	            if (GvrViewer.Instance.GazeInputEnabled) {
	                loadPlaySolutionModeMenu();
	            } else {
	                loadSettingMenu();
	            }
	        }
	    }

	    public override void setLoadingVisible(bool isVisible) {
	        loadingObj.SetActive(isVisible);
	    }

	    private void loadPlaySolutionModeMenu() {
	        BoxLog.debug("isPlayLocalMovie  loadPlaySolutionModeMenu  " + isPlayLocalMovie);
	        // Local files get no resolution menu at all.
	        if (isPlayLocalMovie) {
	            return;
	        }
	        string txt1080 = LanguageTool.Instance.GetValue("player_super_high_definition");
	        string txt720 = LanguageTool.Instance.GetValue("player_high_definition");
	        bool is720pAvailable = false;
	        bool is1080pAvailable = false;
	        int selectIndex = 0;
	        if (mIPlayerInterface != null) {
	            is720pAvailable = mIPlayerInterface.onGet720SolutionModeAvailable();
	            is1080pAvailable = mIPlayerInterface.onGet1080SolutionModeAvailable();
	            CurrentSolutionMode = mIPlayerInterface.onGetCurrentSolutionMode();
	            // selectIndex follows the order in which the buttons are added below: 0 is the
	            // 1080 entry and 1 is the 720 entry. Any mode other than the 1080 constant selects
	            // the 720 entry.
	            if (CurrentSolutionMode == PlayerContants.HIGH_VOD_1080_URL) {
	                selectIndex = 0;
	            } else {
	                selectIndex = 1;
	            }
	            BoxLog.debug("is720pAvailable  " + is720pAvailable + " is1080pAvailable " + is1080pAvailable);
	        }
	        List<MenuButton> settingList = new List<MenuButton>();

	        MenuSelectButton max = new MenuSelectButton(txt1080, (sender) => {
	            // The callback reads CurrentSolutionMode when it is clicked, not when it is built.
	            // It does nothing while seeking or when 1080 is already current, so a repeated
	            // click after a switch starts no second switch and no second dialog.
	            if (!mIPlayerInterface.onGetIsSeeking()) {
	                if (CurrentSolutionMode != PlayerContants.HIGH_VOD_1080_URL) {
	                    BoxLog.debug("setSolutionMode  HIGH_VOD_1080_URL");
	                    setSolutionMode(PlayerContants.HIGH_VOD_1080_URL);
	                    string messageTip = LanguageTool.Instance.GetValue("player_changeto_super_high");
	                    SceneLoader.Instance.showLoadingProgressDialog(messageTip, true);
	                }
	            }
	        }, CurrentSolutionMode == PlayerContants.HIGH_VOD_1080_URL, is1080pAvailable);
	        settingList.Add(max);
	        MenuSelectButton normal = new MenuSelectButton(txt720, (sender) => {
	            if (!mIPlayerInterface.onGetIsSeeking()) {
	                if (CurrentSolutionMode != PlayerContants.NORMAL_VOD_720_URL) {
	                    BoxLog.debug("setSolutionMode  NORMAL_VOD_720_URL");
	                    setSolutionMode(PlayerContants.NORMAL_VOD_720_URL);
	                    string messageTip = LanguageTool.Instance.GetValue("player_changeto_high");
	                    SceneLoader.Instance.showLoadingProgressDialog(messageTip, true);
	                }
	            }
	        }, CurrentSolutionMode == PlayerContants.NORMAL_VOD_720_URL, is720pAvailable);
	        settingList.Add(normal);
	        // Each button receives whether its mode is current and whether it is available;
	        // selectIndex goes to the menu together with the list.
	        GameObject menu = SceneLoader.Instance.LoadSelectMenu(settingList, selectIndex, true);
	        menu.GetComponent<MenuManager>().setPosition(new Vector3(0, 1.27f, -16));
	    }

	    private void loadSettingMenu() {
	        BoxLog.debug("isPlayLocalMovie  loadSettingMenu " + isPlayLocalMovie);
	        string solution_setting = LanguageTool.Instance.GetValue("player_solution");
	        string light_setting = LanguageTool.Instance.GetValue("player_bright");
	        List<MenuButton> settingList = new List<MenuButton>();

	        // The resolution entry is given !isPlayLocalMovie, which is false for local files, in
	        // line with loadPlaySolutionModeMenu returning early for them.
	        MenuNextButton solutionNext = new MenuNextButton(solution_setting, (sender) => {
	            loadPlaySolutionModeMenu();
	        }, true, !isPlayLocalMovie);
	        settingList.Add(solutionNext);

	        MenuNextButton lightNext = new MenuNextButton(light_setting, (sender) => {
	            showBrightBar();
	        }, false, true);
	        settingList.Add(lightNext);
	        GameObject menu = SceneLoader.Instance.LoadNextMenu(settingList, true);
	        menu.GetComponent<MenuManager>().setPosition(new Vector3(0, 1.27f, -16));
	    }

	    private void showHitObj(GameObject hitObj) {
	        // Triggers are told apart only by GameObject name, so a trigger whose name matches
	        // none of these three shows nothing.
	        if (hitObj.name == "movieUITrigger") {
	            this.showGazeControlBarUI();
	        } else if (hitObj.name == "volumnUITrigger") {
	            this.showVolumeBar();
	        } else if (hitObj.name == "brightUITrigger") {
	            this.showBrightBar();
	        }
	    }

	    private void hideHitObj(GameObject hitObj) {
	        // No hide timers are started while the UI is disabled.
	        if (!this.isUIEnable) {
	            return;
	        }
	        if (hitObj.name == "movieUITrigger") {
	            // Cancelling before rescheduling restarts the countdown, so the control hides
	            // HIDE_UI_ELEMENT_TIME seconds after the gaze leaves rather than when an earlier
	            // timer runs out.
	            if (IsInvoking("HideControllerUI")) {
	                CancelInvoke("HideControllerUI");
	            }
	            Invoke("HideControllerUI", HIDE_UI_ELEMENT_TIME);
	        } else if (hitObj.name == "volumnUITrigger") {
	            if (IsInvoking("HideVolumnBarUI")) {
	                CancelInvoke("HideVolumnBarUI");
	            }
	            Invoke("HideVolumnBarUI", HIDE_UI_ELEMENT_TIME);
	        } else if (hitObj.name == "brightUITrigger") {
	            if (IsInvoking("HideBrightBarUI")) {
	                CancelInvoke("HideBrightBarUI");
	            }
	            Invoke("HideBrightBarUI", HIDE_UI_ELEMENT_TIME);
	        }
	    }

	    public override void goback() {
	        if (mIPlayerInterface != null) {
	            mIPlayerInterface.onActionedGoBack();
	        }
	        // When launched from Android, the scene finishes only after the countdown dialog is
	        // dismissed; otherwise it finishes at once.
	        if (SceneLoader.Instance.IsPlayFromAndroid) {
	            SceneLoader.Instance.ShowCountDown(new AlertDialog.OnDismissListener(() => {
	                if (this.gameObject != null) {
	                    FinishSelf();
	                }
	            }), false);
	        } else {
	            FinishSelf();
	        }
	    }

	    private void Update() {
	        if (!GvrViewer.Instance.GazeInputEnabled) {
	            return;
	        }
	        // castRay must run first, because checkHit compares the hit it stores against the
	        // previous frame's hit.
	        castRay();
	        checkHit();
	    }

	    private void castRay() {
	        Transform cameraTransform = GvrViewer.Instance.transform.FindChild("Head");
	        RaycastHit hit;
	        // Bit mask with only the movieUI layer set; if that layer were index 8, the mask would
	        // be 256. The ray reaches 100 units from the head.
	        int mask = 1 << LayerMask.NameToLayer("movieUI");
	        if (Physics.Raycast(cameraTransform.position, cameraTransform.forward, out hit, 100.0f, mask)) {
	            if (hit.collider != null) {
	                currentHitObj = hit.collider.gameObject;
	            } else {
	                currentHitObj = null;
	            }
	        } else {
	            currentHitObj = null;
	        }
	    }

	    private void checkHit() {
	        // Nothing happens on frames where the hit object is unchanged.
	        if (currentHitObj == preHitObj) {
	            if (currentHitObj != null) {
	            }
	        } else {
	            // Trace of the three cases. Previous A, current B: hides A, stores B and shows B.
	            // Previous A, current null: hides A and clears preHitObj. Previous null, current
	            // B: stores B and shows it.
	            if (preHitObj != null) {
	                BoxLog.debug("Exit hit  " + preHitObj);
	                hideHitObj(preHitObj);
	                preHitObj = currentHitObj;
	            }
	            if (currentHitObj != null) {
	                BoxLog.debug("start hit  " + currentHitObj);
	                preHitObj = currentHitObj;
	                showHitObj(currentHitObj);
	            }
	        }
	    }
	}
}
