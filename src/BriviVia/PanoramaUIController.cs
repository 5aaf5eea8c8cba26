/*
 * Runs the gaze and remote UI for panoramic playback, where a floating canvas is placed in front
 * of wherever the head faces. Each frame, Update casts a head ray. Looking at the movieUITrigger
 * collider shows and repositions the canvas, and looking away schedules HideControllerUI after
 * HIDE_UI_ELEMENT_TIME. The brightness and volume bars replace the control bar for 8 seconds, then
 * HideBrightBarUI2 and HideVolumnBarUI2 bring it back. Menus and progress dialogs are placed
 * relative to the canvas and then detached to the scene root, so they stay put when the canvas
 * moves.
 */
namespace BriviVia {

	using DG.Tweening;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	public class PanoramaUIController : PlayerUIWithGazeController {
	    /// <summary>
	    /// Floating control canvas: setUIPosition moves it, and HideControllerUI deactivates it as
	    /// a whole.
	    /// </summary>
	    public GameObject canvasUIObj;
	    /// <summary>
	    /// Whether the canvas is showing; Update opens the canvas only while this is false and
	    /// schedules hides only while it is true.
	    /// </summary>
	    private bool isUIVisible;
	    private bool isFacingTrigger;

	    public override void initUI() {
	        base.initUI();

	        // Set after base.initUI, so the base initialisation still runs with the flag at its
	        // earlier value.
	        base.isPanoraicScene = true;
	        setUIPosition();
	        GvrViewer.Instance.setGazeReticleDistanceMax(36f);
	        SceneLoader.Instance.onPlayStateCallback(1000);
	        if (isPlayLocalMovie) {
	            // For local files the menu icon is grayed out and stops taking raycasts, in line
	            // with the resolution menu returning early for them.
	            this.gazeMenuGo.GetComponent<Image>().color = UIColor.Gray_3;
	            this.gazeMenuGo.GetComponent<Image>().raycastTarget = false;
	        }
	        // The loading dialog stays up until setLoadingVisible(false) is called.
	        setLoadingVisible(true);
	    }

	    public override void OnDestroy() {
	        // Cancels every pending Invoke on this component before teardown.
	        CancelInvoke();
	        if (GvrViewer.Instance != null) {
	            GvrViewer.Instance.setGazeReticleDistanceMax(15f);
	        }
	        base.OnDestroy();
	    }

	    /// <summary>
	    /// Reaches the base HideControllerUI, bypassing the override below that deactivates the
	    /// whole canvas.
	    /// </summary>
	    private void hideContrUIByBase() {
	        base.HideControllerUI();
	    }

	    public override void HideControllerUI() {
	        canvasUIObj.SetActive(false);
	        isUIVisible = false;
	    }

	    /// <summary>
	    /// Serves as the timer target for showBrightBar and is also called directly; it closes the
	    /// brightness bar and brings the control canvas back.
	    /// </summary>
	    public void HideBrightBarUI2() {
	        HideBrightBarUI();
	        BoxLog.debug("HideBrightBarUI  showGazeControlBarUI");
	        // When this is called directly rather than by the timer, it drops the pending 8-second
	        // call so that call can't fire later.
	        if (IsInvoking("HideBrightBarUI2")) {
	            CancelInvoke("HideBrightBarUI2");
	        }
	        // The canvas may have been hidden while the bar was up, so it is reactivated before
	        // the control bar for the current input mode is shown.
	        canvasUIObj.SetActive(true);
	        if (isGazeEnable) {
	            this.showGazeControlBarUI();
	        } else {
	            this.showRmcControlBarUI();
	        }
	    }

	    public override void showBrightBar() {
	        BoxLog.debug("showBrightBar  showBrightBar");
	        // Both cancels keep the canvas from being hidden and restart the 8-second bar timer
	        // from this call, so opening the bar again extends its time.
	        if (IsInvoking("HideControllerUI")) {
	            CancelInvoke("HideControllerUI");
	        }
	        if (IsInvoking("HideBrightBarUI2")) {
	            CancelInvoke("HideBrightBarUI2");
	        }
	        Invoke("HideBrightBarUI2", 8);
	        hideContrUIByBase();
	        isRmcBrightBarShown = true;
	        if (isGazeEnable) {
	            gazeBrightBarGo.SetActive(true);
	            // The slider runs from 0 to 1: the default brightValue of 136 becomes 136/255,
	            // about 0.53.
	            gazeBrightBarGo.GetComponentInChildren<Slider>().value = (float)brightValue / 255;
	        } else {
	            rmcBrightBarGo.SetActive(true);
	            rmcBrightBarGo.GetComponentInChildren<Slider>().value = (float)brightValue / 255;
	        }
	        setBright();
	    }

	    /// <summary>
	    /// Volume counterpart of HideBrightBarUI2: it closes the sound bar, drops its own pending
	    /// call and restores the control canvas.
	    /// </summary>
	    public void HideVolumnBarUI2() {
	        HideVolumnBarUI();
	        BoxLog.debug("HideVolumnBarUI  showGazeControlBarUI");
	        if (IsInvoking("HideVolumnBarUI2")) {
	            CancelInvoke("HideVolumnBarUI2");
	        }
	        canvasUIObj.SetActive(true);
	        if (isGazeEnable) {
	            this.showGazeControlBarUI();
	        } else {
	            this.showRmcControlBarUI();
	        }
	    }

	    public override void showVolumeBar() {
	        BoxLog.debug("showVolumeBar  showVolumeBar");
	        if (IsInvoking("HideControllerUI")) {
	            CancelInvoke("HideControllerUI");
	        }
	        if (IsInvoking("HideVolumnBarUI2")) {
	            CancelInvoke("HideVolumnBarUI2");
	        }
	        Invoke("HideVolumnBarUI2", 8);
	        hideContrUIByBase();
	        // While this flag is set, Update doesn't reopen the canvas from the trigger.
	        isRmcSoundBarShown = true;
	        if (isGazeEnable) {
	            gazeSoundBarGo.SetActive(true);
	        } else {
	            rmcSoundBarGo.SetActive(true);
	        }
	        setVolunm();
	    }

	    public override void OnGazeItemClick(GameObject gazeItem) {
	        // The light and sound icons open their bars directly; the menu icon becomes a Menu key
	        // release.
	        if (gazeItem == this.gazeLightGo) {
	            this.showBrightBar();
	        } else if (gazeItem == this.gazeSoundGo) {
	            this.showVolumeBar();
	        } else if (gazeItem == this.gazeMenuGo) {
	            FocusManager.Singleton.OnKeyCodeUp(KeyCode.Menu);
	        } else {
	            base.OnGazeItemClick(gazeItem);
	        }
	    }

	    public override void OnFocusMenuClick(GameObject focusItem) {
	        if (!mIPlayerInterface.onGetIsSeeking() && !mIPlayerInterface.onGetIsBuffering() && mIPlayerInterface.onGetIsPrepared()) {
	            // Checked after the player guards: with the UI disabled, nothing happens.
	            if (!isUIEnable) {
	                return;
	            }
	            // Closing both bars first brings back the canvas and control bar and cancels their
	            // pending 8-second timers before a menu opens.
	            this.HideBrightBarUI2();
	            this.HideVolumnBarUI2();
	            if (GvrViewer.Instance.GazeInputEnabled) {
	                loadPlaySolutionModeMenu();
	            } else {
	                loadSettingMenu();
	            }
	        }
	    }

	    private void loadSettingMenu() {
	        string solution_setting = LanguageTool.Instance.GetValue("player_solution");
	        string light_setting = LanguageTool.Instance.GetValue("player_bright");

	        List<MenuButton> settingList = new List<MenuButton>();

	        MenuNextButton solutionNext = new MenuNextButton(solution_setting, (sender) => {
	            loadPlaySolutionModeMenu();
	        }, true, !isPlayLocalMovie);
	        settingList.Add(solutionNext);

	        MenuNextButton lightNext = new MenuNextButton(light_setting, (sender) => {
	            showBrightBar();
	        }, false, true);
	        settingList.Add(lightNext);
	        GameObject menu = SceneLoader.Instance.LoadNextMenu(settingList, true);
	        // Places the menu the same way setUIPosition(GameObject) does, but 22 units back
	        // instead of 28.
	        menu.transform.localEulerAngles = canvasUIObj.transform.localEulerAngles;
	        menu.transform.localPosition = canvasUIObj.transform.localPosition + canvasUIObj.transform.forward * -22 + canvasUIObj.transform.up * 4;
	        menu.transform.SetParent(null);
	    }

	    private void loadPlaySolutionModeMenu() {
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
	            // Index 0 is the 1080 entry, added first; 1 is the 720 entry.
	            if (CurrentSolutionMode == PlayerContants.HIGH_VOD_1080_URL) {
	                selectIndex = 0;
	            } else {
	                selectIndex = 1;
	            }
	            BoxLog.debug("is720pAvailable  " + is720pAvailable + " is1080pAvailable " + is1080pAvailable);
	        }
	        List<MenuButton> settingList = new List<MenuButton>();

	        MenuSelectButton max = new MenuSelectButton(txt1080, (sender) => {
	            if (!mIPlayerInterface.onGetIsSeeking()) {
	                if (CurrentSolutionMode != PlayerContants.HIGH_VOD_1080_URL) {
	                    BoxLog.debug("setSolutionMode  HIGH_VOD_1080_URL");
	                    setSolutionMode(PlayerContants.HIGH_VOD_1080_URL);
	                    string messageTip = LanguageTool.Instance.GetValue("player_changeto_super_high");
	                    // Unlike the cinema version, the dialog is then moved in front of the
	                    // canvas.
	                    showProgressDialog(messageTip);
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
	                    showProgressDialog(messageTip);
	                }
	            }
	        }, CurrentSolutionMode == PlayerContants.NORMAL_VOD_720_URL, is720pAvailable);
	        settingList.Add(normal);
	        GameObject menu = SceneLoader.Instance.LoadSelectMenu(settingList, selectIndex, true);
	        setUIPosition(menu);
	    }

	    private void setUIPosition(GameObject uiObj) {

	        uiObj.transform.localEulerAngles = canvasUIObj.transform.localEulerAngles;
	        // Copies the canvas rotation, then offsets the object 28 units against the canvas's
	        // forward axis, which points away from the head, and 4 units along its up axis.
	        // SetParent(null) keeps the resulting world position, so the object stays in place
	        // when the canvas later moves.
	        uiObj.transform.localPosition = canvasUIObj.transform.localPosition + canvasUIObj.transform.forward * -28 + canvasUIObj.transform.up * 4;
	        uiObj.transform.SetParent(null);
	    }

	    private void showProgressDialog(string tips) {
	        ProgressDialog dialog = SceneLoader.Instance.showLoadingProgressDialog(tips, true);
	        setUIPosition(dialog.gameObject);
	    }

	    public override void setBufferingVisible(bool isVisible) {
	        string tip = LanguageTool.Instance.GetValue("player_buffering");
	        // One call both shows and hides the dialog; it is repositioned only when shown.
	        ProgressDialog dialog = SceneLoader.Instance.showLoadingProgressDialog(tip, isVisible);
	        if (isVisible) {
	            setUIPosition(dialog.gameObject);
	        }
	    }

	    public override void setLoadingVisible(bool isVisible) {
	        string tip = LanguageTool.Instance.GetValue("Panoramic_Image_Loading");
	        ProgressDialog dialog = SceneLoader.Instance.showLoadingProgressDialog(tip, isVisible);
	        if (isVisible) {
	            setUIPosition(dialog.gameObject);
	        }
	    }

	    private void Update() {
	        // Runs every frame whatever the input mode; the ray reaches 200 units on the movieUI
	        // layer only.
	        Transform cameraTransform = GvrViewer.Instance.transform.FindChild("Head");
	        RaycastHit hit;
	        int mask = 1 << LayerMask.NameToLayer("movieUI");

	        if (Physics.Raycast(cameraTransform.position, cameraTransform.forward, out hit, 200.0f, mask) && hit.collider != null) {
	                if (hit.collider.transform.name == "movieUITrigger") {
	                    isFacingTrigger = true;
	                    // Opens the canvas at the current head direction only when it is hidden
	                    // and the sound bar isn't up; otherwise, while the trigger is looked at,
	                    // one hide is kept pending.
	                    if (!isUIVisible && !isRmcSoundBarShown) {
	                        isUIVisible = true;
	                        canvasUIObj.SetActive(true);
	                        setUIPosition();
	                        if (IsInvoking("HideControllerUI")) {
	                            CancelInvoke("HideControllerUI");
	                        }
	                        BoxLog.debug("isUIVisible  " + isUIVisible + "  isRmcSoundBarShown=" + isRmcSoundBarShown);
	                    } else {
	                        // The IsInvoking guards keep a single hide pending instead of adding
	                        // one per frame, so it fires HIDE_UI_ELEMENT_TIME after the first
	                        // frame that scheduled it.
	                        if (!IsInvoking("HideControllerUI")) {
	                            Invoke("HideControllerUI", HIDE_UI_ELEMENT_TIME);
	                        }
	                    }
	                } else {
	                    // Hitting a movieUI collider other than the trigger counts as looking
	                    // away.
	                    isFacingTrigger = false;
	                    if (isUIVisible) {
	                        if (!IsInvoking("HideControllerUI")) {
	                            Invoke("HideControllerUI", HIDE_UI_ELEMENT_TIME);
	                        }
	                    }
	                }
	        } else {
	                // With no hit on the layer within range, the handling is the same as looking
	                // away.
	                isFacingTrigger = false;
	                if (isUIVisible) {
	                    if (!IsInvoking("HideControllerUI")) {
	                        Invoke("HideControllerUI", HIDE_UI_ELEMENT_TIME);
	                    }
	                }
	        }
	    }

	    private void setUIPosition() {
	        Transform cameraTransform = GvrViewer.Instance.transform.FindChild("Head");
	        // Temporary pivot at the head with a pitch of 32 degrees, the head's yaw and no roll,
	        // so the head's own pitch and roll don't affect placement.
	        GameObject temp = new GameObject("tmp");
	        temp.transform.position = cameraTransform.position;
	        temp.transform.localEulerAngles = new Vector3(32, cameraTransform.localEulerAngles.y, 0);
	        canvasUIObj.transform.parent = temp.transform;
	        canvasUIObj.transform.localEulerAngles = new Vector3(0, 0, 0);
	        // Puts the canvas 40 units along the pivot's forward: with a pitch of 32 that is about
	        // 33.9 units ahead horizontally and 21.2 units below the head, facing the same tilted
	        // direction. Assigning parent keeps the world pose, so reparenting to this object
	        // doesn't move the canvas.
	        canvasUIObj.transform.localPosition = new Vector3(0, 0, 40);
	        canvasUIObj.transform.parent = this.transform;
	        // Removes the pivot in the same frame; this method runs on every open, so a pivot is
	        // created each time.
	        DestroyImmediate(temp);
	    }

	    public override void OnSlowMove(float x, float y) {
	        // Only mostly horizontal moves close open bars: x 0.8, y 0.3 hides them, while x 0.2,
	        // y 0.5 leaves them open. Any move then shows and repositions the canvas and cancels
	        // its pending hide before the base handles the move.
	        if (Mathf.Abs(x) > Mathf.Abs(y)) {
	            if (isRmcBrightBarShown) {
	                HideBrightBarUI();
	            }
	            if (isRmcSoundBarShown) {
	                HideVolumnBarUI();
	            }
	        }
	        isUIVisible = true;
	        canvasUIObj.SetActive(true);
	        setUIPosition();
	        if (IsInvoking("HideControllerUI")) {
	            CancelInvoke("HideControllerUI");
	        }
	        base.OnSlowMove(x, y);
	    }

	    public override void OnFocusItemClick(GameObject focusItem) {
	        // Play and stop clicks close any open bars. Every click reveals the canvas at the
	        // current head direction and cancels the pending hide before the base handles the
	        // item.
	        if (focusItem == this.rmcPlayGo || focusItem == this.rmcStopGo) {
	            if (isRmcBrightBarShown) {
	                HideBrightBarUI();
	            }
	            if (isRmcSoundBarShown) {
	                HideVolumnBarUI();
	            }
	        }

	        isUIVisible = true;
	        canvasUIObj.SetActive(true);
	        setUIPosition();
	        if (IsInvoking("HideControllerUI")) {
	            CancelInvoke("HideControllerUI");
	        }
	        base.OnFocusItemClick(focusItem);
	    }
	}
}
