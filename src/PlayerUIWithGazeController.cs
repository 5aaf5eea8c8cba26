/*
 * Drives a media player's on-screen controls in two modes, gaze and remote control, and swaps the
 * active UI root whenever the viewer's gaze-input setting changes. Play, pause, seek, volume and
 * brightness actions go through the player interface or the native helper. Each action shows its
 * bar and schedules a hide by name with Invoke, cancelling any pending hide first so the countdown
 * restarts. Focus directions map left/right to seeking and up/down to volume or brightness. Back
 * presses need a double press unless gaze is on. Slow-move gestures preview a seek value and
 * commit it on release.
 */
using UnityEngine;
using UnityEngine.UI;
using BriviVia;

public class PlayerUIWithGazeController : MediaPlayerController
{
    /// <summary>
    /// Seconds a shown control, volume or brightness bar stays visible before its scheduled hide
    /// runs.
    /// </summary>
    public const float HIDE_UI_ELEMENT_TIME = 5f;
    public GameObject gazeUI;
    public GameObject remoteControlUI;
    public Text titleText;

    [Header("RemoteControl UI")]
    //reoute UI
    public GameObject rmcControlBar;
    public GameObject rmcPlayGo;
    public GameObject rmcStopGo;
    public GameObject rmcProgressGo;
    public Text rmcSeekStartText;
    public Text rmcSeekEndText;
    public GameObject rmcSoundBarGo;
    public GameObject rmcBrightBarGo;

    [Header("Gaze UI")]
    //gaze UI
    public GameObject gazeControlBar;
    public GameObject gazeGobackGo;
    public GameObject gazeMenuGo;
    public GameObject gazePlayGo;
    public GameObject gazeStopGo;
    public GameObject gazeLightGo;
    public GameObject gazeSoundGo;

    public GameObject gazeProgressGo;
    public Text gazeSeekStartText;
    public Text gazeSeekEndText;

    public GameObject gazeSoundBarGo;
    public GameObject gazeBrightBarGo;

    public GameObject gazeSoundUpGo;
    public GameObject gazeSoundDownGo;

    public GameObject gazeBrightUpGo;
    public GameObject gazeBrightDownGo;

    public GameObject gazeSoundSliderObj;
    public GameObject gazeBrightSliderObj;

    /// <summary>
    /// Cached from GvrViewer in Start and on each change event; it selects which mode's buttons and
    /// bars the actions update.
    /// </summary>
    protected bool isGazeEnable = false;
    /// <summary>
    /// Remote-mode button returned by GetCurrentFocus; it follows whichever of play or stop is
    /// currently visible.
    /// </summary>
    protected GameObject currentObj = null;
    protected bool isPlayLocalMovie = false;

    [Header("Others")]
    //other
    protected bool isPanoraicScene;
    public GameObject loadingObj;

    /// <summary>
    /// Set while the matching bar is showing and cleared by its hide method. While either flag is
    /// set, showGazeControlBarUI does nothing, and while the brightness flag is set, up/down input
    /// changes brightness instead of volume.
    /// </summary>
    protected bool isRmcBrightBarShown;
    protected bool isRmcSoundBarShown;
    
    public override void onSetSolutionModeDone(bool success)
    {
        // Hides the loading dialog once the base class has handled the result.
        base.onSetSolutionModeDone(success);
        SceneLoader.Instance.showLoadingProgressDialog(string.Empty, false);
    }

    void Start()
    {
        currentObj = rmcStopGo;
        isGazeEnable = GvrViewer.Instance.GazeInputEnabled;
        // OnDestroy unregisters this same handler and resets OnlyVisisbleWhenGaze, so the two
        // methods must stay paired.
        GvrViewer.Instance.RegisterOnGazeEnableChanged(onGazeEnableChanged);
        initUI();
        GazeInputModule.OnlyVisisbleWhenGaze = true;
    }

    public override void OnDestroy()
    {
        GvrViewer.Instance.UnRegisterOnGazeEnableChanged(onGazeEnableChanged);
        GazeInputModule.OnlyVisisbleWhenGaze = false;
        SceneLoader.Instance.showLoadingProgressDialog(string.Empty, false);
        base.OnDestroy();
    }

    void onGazeEnableChanged(bool enable)
    {
        // Rereads the setting from GvrViewer instead of using the argument. Only the remote
        // branch's bar gets a hide timer.
        isGazeEnable = GvrViewer.Instance.GazeInputEnabled;
        gazeUI.SetActive(isGazeEnable);
        remoteControlUI.SetActive(!isGazeEnable);
        if (isGazeEnable)
        {
            showGazeControlBarUI();
        }
        else
        {
            showRmcControlBarUI();
        }
    }

    public virtual void initUI()
    {
        // Sliders start at the system values; setVolunm reads the volume again on its own.
        volumeValue = NativeInterfaceHelper.getInstance().getMusicVolume();
        brightValue = NativeInterfaceHelper.getInstance().getScreenBrightness();
        BoxLog.debug("getScreenBrightness " + brightValue);
        setBright();
        setVolunm();
        this.titleText.gameObject.SetActive(true);
        if (mIPlayerInterface != null)
        {
            this.titleText.text = mIPlayerInterface.onGetDisplayName();
            isPlayLocalMovie = mIPlayerInterface.onGetIsLocal();
        }

        gazeUI.SetActive(isGazeEnable);
        remoteControlUI.SetActive(!isGazeEnable);
    }

    public override void onComplete()
    {
        string msg = LanguageTool.Instance.GetValue("player_complete");
        // The toast lasts one second and quitPlayer runs after the same delay.
        Toast.showToast(msg, 1.0f,false);
        Invoke("quitPlayer", 1f);
    }

    void quitPlayer()
    {
        // Escape is sent twice without gaze input and once with it, which parallels OnBackPress: a
        // single press quits in gaze mode, while remote mode needs a second press within waitTime.
        if (!GvrViewer.Instance.GazeInputEnabled)
        {
            FocusManager.Singleton.OnKeyCodeUp(KeyCode.Escape);
        }
        FocusManager.Singleton.OnKeyCodeUp(KeyCode.Escape);
    }

    #region seek
    public override void setDuration(string duration)
    {
        // Both modes' labels get the value, so switching modes shows current text.
        this.rmcSeekEndText.text = duration;
        this.gazeSeekEndText.text = duration;
    }

    public override void setCurrentPosition(string pos)
    {
        this.rmcSeekStartText.text = pos;
        this.gazeSeekStartText.text = pos;
        BoxLog.debug("setCurrentPosition " + pos);
    }
    #endregion

    #region play
    public override void playMovie()
    {
        if (mIPlayerInterface != null) {
            // Acts only when the player is prepared, not seeking, and the UI is enabled; otherwise
            // nothing changes, including the buttons.
            if (!mIPlayerInterface.onGetIsSeeking() && mIPlayerInterface.onGetIsPrepared()) {
                if (!isUIEnable) {
                    return;
                }
                this.isPlaying = true;
                if (isGazeEnable) {
                    gazeStopGo.SetActive(true);
                    gazePlayGo.SetActive(false);
                } else {
                    rmcStopGo.SetActive(true);
                    rmcPlayGo.SetActive(false);
                    currentObj = rmcStopGo;
                }
                if (mIPlayerInterface != null) {
                    mIPlayerInterface.onActionedPlay();
                }
                // Cancelling before scheduling restarts the countdown. Without it, an earlier
                // pending hide would still fire first.
                if (IsInvoking("HideControllerUI")) {
                    CancelInvoke("HideControllerUI");
                }
                Invoke("HideControllerUI", HIDE_UI_ELEMENT_TIME);
            }
        }
    }

    /// <summary>
    /// Same button swap as playMovie but with no readiness check, player call or hide timer; it
    /// syncs the UI to a playing state.
    /// </summary>
    public override void setPlayerState()
    {
        this.isPlaying = true;
        if (isGazeEnable)
        {
            gazeStopGo.SetActive(true);
            gazePlayGo.SetActive(false);
        }
        else
        {
            rmcStopGo.SetActive(true);
            rmcPlayGo.SetActive(false);
            currentObj = rmcStopGo;
        }
    }
    #endregion

    #region stop
    /// <summary>
    /// Mirror of playMovie: shows play, hides stop, calls onActionedPause and restarts the hide
    /// timer. goback calls it, so leaving pauses first when the player is ready.
    /// </summary>
    public override void pauseMovie()
    {
        if (mIPlayerInterface != null) {
            if (!mIPlayerInterface.onGetIsSeeking() && mIPlayerInterface.onGetIsPrepared()) {
                if (!isUIEnable) {
                    return;
                }
                BoxLog.debug("pauseMovie  " + isPlaying);
                this.isPlaying = false;
                if (isGazeEnable) {
                    gazeStopGo.SetActive(false);
                    gazePlayGo.SetActive(true);
                } else {
                    rmcStopGo.SetActive(false);
                    rmcPlayGo.SetActive(true);
                    currentObj = rmcPlayGo;
                }
                if (mIPlayerInterface != null) {
                    mIPlayerInterface.onActionedPause();
                }
                if (IsInvoking("HideControllerUI")) {
                    CancelInvoke("HideControllerUI");
                }
                Invoke("HideControllerUI", HIDE_UI_ELEMENT_TIME);
            }
        }
    }
    #endregion

    #region gaze hide control bar

    /// <summary>
    /// Called by name through Invoke and IsInvoking strings, so renaming it breaks those calls. It
    /// hides both modes' bars and the title whichever mode is active.
    /// </summary>
    public virtual void HideControllerUI()
    {
        this.gazeControlBar.SetActive(false);
        this.rmcControlBar.SetActive(false);
        this.titleText.gameObject.SetActive(false);
    }
    #endregion

    #region gaze show control bar
    public void showGazeControlBarUI()
    {
        if (isRmcSoundBarShown || isRmcBrightBarShown)
        {
            return;
        }
        this.gazeControlBar.SetActive(true);
        this.titleText.gameObject.SetActive(true);
    }

    #endregion

    #region volume

    /// <summary>
    /// volumeValue moves by one on a 0–15 scale, while the native helper steps the real volume by
    /// direction. showVolumeBar then calls setVolunm, which replaces volumeValue with the native
    /// reading. Example: 15 going up clamps to 15.
    /// </summary>
    protected void changeVolumnByStep(bool isUp)
    {
        volumeValue += isUp ? 1 : -1;
        volumeValue = Mathf.Clamp(volumeValue, 0, 15);
        NativeInterfaceHelper.getInstance().changeMusicVolume(isUp);
        showVolumeBar();
    }

    public void changeVolumnByProgress(float progress)
    {
        // Truncates a 0–1 progress to 0–15; for example 0.5 gives (int)7.5 = 7.
        volumeValue = (int)(progress * 15f);
        NativeInterfaceHelper.getInstance().changeMusicVolume(volumeValue);
        showVolumeBar();
        BoxLog.debug("changeVolumnByProgress  " + volumeValue);
    }

    public virtual void showVolumeBar()
    {
        // This flag is set in both modes, so up/down input and showGazeControlBarUI see it in
        // either mode.
        isRmcSoundBarShown = true;
        if (isGazeEnable)
        {
            gazeSoundBarGo.SetActive(true);
        }
        else
        {
            rmcSoundBarGo.SetActive(true);
        }
        setVolunm();
        if (IsInvoking("HideVolumnBarUI"))
        {
            CancelInvoke("HideVolumnBarUI");
        }
        Invoke("HideVolumnBarUI", HIDE_UI_ELEMENT_TIME);
    }
    #endregion

    #region brightness

    protected void changeBrightByStep(bool isUp)
    {
        BoxLog.debug("changeBrightByProgress  " + brightValue);
        // Seventeen per step lets 15 steps cover 0–255. Example: 250 going up gives 267, clamped
        // to 255.
        brightValue += isUp ? 17 : -17;
        brightValue = Mathf.Clamp(brightValue, 0, 255);
        NativeInterfaceHelper.getInstance().setBrightness(brightValue);
        showBrightBar();
    }

    public void changeBrightByProgress(float progress)
    {
        // Truncates progress to 0–255; for example 0.5 gives 127.
        brightValue = (int)(progress * 255f);
        NativeInterfaceHelper.getInstance().setBrightness(brightValue);
        showBrightBar();
        BoxLog.debug("changeBrightByProgress  " + brightValue);
    }

    public virtual void showBrightBar()
    {
        if (IsInvoking("HideBrightBarUI"))
        {
            CancelInvoke("HideBrightBarUI");
        }
        Invoke("HideBrightBarUI", HIDE_UI_ELEMENT_TIME);
        // Only the remote branch sets isRmcBrightBarShown. In gaze mode, up/down keeps adjusting
        // volume and OnBackPress does not close this bar.
        if (isGazeEnable)
        {
            gazeBrightBarGo.SetActive(true);
            gazeBrightBarGo.GetComponentInChildren<Slider>().value = brightValue / 255f;
        }
        else
        {
            isRmcBrightBarShown = true;
            rmcBrightBarGo.SetActive(true);
            rmcBrightBarGo.GetComponentInChildren<Slider>().value = brightValue / 255f;
        }


        setBright();
    }
    #endregion

    #region seek
    protected void changeSeekPosition(bool forward)
    {
        BoxLog.debug("changeSeekPosition forward " + forward);
        // The remote bar is shown even in gaze mode. onFlip runs only when the player is ready,
        // but the hide timer restarts either way.
        this.rmcControlBar.SetActive(true);
        if (mIPlayerInterface != null)
        {
            if (!mIPlayerInterface.onGetIsSeeking() && mIPlayerInterface.onGetIsPrepared())
            {
                BoxLog.debug( "changeSeekPosition onFlip");
                mIPlayerInterface.onFlip(forward);
            }
        }
        if (IsInvoking("HideControllerUI"))
        {
            CancelInvoke("HideControllerUI");
        }
        Invoke("HideControllerUI", HIDE_UI_ELEMENT_TIME);
    }
    #endregion

    public override void setVolunm()
    {
        // Reads the native volume each time and writes value/15 to both sliders; for example 9
        // gives 0.6.
        volumeValue = NativeInterfaceHelper.getInstance().getMusicVolume();
        this.rmcSoundBarGo.GetComponentInChildren<Slider>().value = volumeValue / 15f;
        this.gazeSoundBarGo.GetComponentInChildren<Slider>().value = volumeValue / 15f;
    }
    public override void setBright()
    {
        // Uses the cached brightValue, not a native read, so it shows the last value set here or
        // read in initUI.
        this.rmcBrightBarGo.GetComponentInChildren<Slider>().value = brightValue / 255f;
        this.gazeBrightBarGo.GetComponentInChildren<Slider>().value = brightValue / 255f;
    }

    #region gaze hide volumn bar
    public virtual void HideVolumnBarUI()
    {
        this.rmcSoundBarGo.SetActive(false);
        this.gazeSoundBarGo.SetActive(false);
        // Clearing this flag lets showGazeControlBarUI show the gaze bar again.
        isRmcSoundBarShown = false;
    }
    #endregion

    #region gaze hide brightness bar
    public virtual void HideBrightBarUI()
    {
        this.rmcBrightBarGo.SetActive(false);
        this.gazeBrightBarGo.SetActive(false);
        isRmcBrightBarShown = false;
    }
    #endregion

    #region remote control show control bar
    public void showRmcControlBarUI()
    {
        this.titleText.gameObject.SetActive(true);
        this.rmcControlBar.SetActive(true);
        if (IsInvoking("HideControllerUI"))
        {
            CancelInvoke("HideControllerUI");
        }
        Invoke("HideControllerUI", HIDE_UI_ELEMENT_TIME);
    }
    #endregion

    #region buffering
    public override void setBufferingVisible(bool isVisible)
    {
        string value = LanguageTool.Instance.GetValue("player_buffering");
        // The shared loading dialog also serves as the buffering indicator, with a localized
        // message.
        SceneLoader.Instance.showLoadingProgressDialog(value, isVisible);
    }

    public override void setBufferingProgress(string progress)
    {

    }
    #endregion
    public override GameObject FindFocus(ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup)
    {
        // With the UI disabled, directions go straight to the base class. Otherwise they trigger
        // seek, brightness or volume below, and the base result is still returned.
        if (!isUIEnable)
        {
            return base.FindFocus(direction, out mNextFocusGroup);
        }

        if (direction == ViewFocus.NextFoucsDirection.nextLeft)
        {
            changeSeekPosition(false);
        }
        else if (direction == ViewFocus.NextFoucsDirection.nextRight)
        {
            changeSeekPosition(true);
        }
        else if (direction == ViewFocus.NextFoucsDirection.nextUp)
        {
            if (isRmcBrightBarShown)
            {
                changeBrightByStep(true);
            }
            else
            {
                changeVolumnByStep(true);
            }
        }
        else if (direction == ViewFocus.NextFoucsDirection.nextDown)
        {
            if (isRmcBrightBarShown)
            {
                changeBrightByStep(false);
            }
            else
            {
                changeVolumnByStep(false);
            }
        }
        return base.FindFocus(direction, out mNextFocusGroup);
    }

    /// <summary>
    /// Time.time of the first back press in the double-press quit; 0 means no press is pending.
    /// </summary>
    private float firstQuitClickTime = 0;
    /// <summary>
    /// Once set, every later back press is consumed with no action.
    /// </summary>
    private bool isPrepareQuit = false;
    /// <summary>
    /// Seconds allowed for the second back press; it is also the delay before cancelTimer runs.
    /// </summary>
    float waitTime = 2f;

    void cancelTimer()
    {
        // Runs waitTime after a first press, so a press after that starts over with a new toast.
        firstQuitClickTime = 0;
    }
    public override bool OnBackPress()
    {
        // Checks run in priority order: a quit already under way, an open brightness bar, player
        // loading, gaze mode (quit at once), then the double press. Example: a first press at t=10
        // shows the toast, and a press at t=11.5 gives 1.5 < 2 and quits.
        BoxLog.debug("OnBackPress  isPrepareQuit  " + isPrepareQuit);
        if (isPrepareQuit)
        {
            return true;
        }
        if (isRmcBrightBarShown)
        {
            HideBrightBarUI();
            return true;
        }
        if (SceneLoader.Instance.isLoadingPlayer)
        {
            SceneLoader.Instance.setDestoryPlayerLoadingTip();
            return true;
        }
        if (GvrViewer.Instance.GazeInputEnabled)
        {
            isPrepareQuit = true;
            goback();
            return true;
        }
        if (firstQuitClickTime == 0)
        {
            string value = LanguageTool.Instance.GetValue("player_quit");
            Toast.showToast(value, 2f, isPanoraicScene);
            firstQuitClickTime = Time.time;
            Invoke("cancelTimer", waitTime);
            //返回在此返回 这里完成连续点击返回逻辑
            return true;
        }
        if (Time.time - firstQuitClickTime < waitTime)
        {
            firstQuitClickTime = 0;
            //返回点击后调用
            Toast.destroyToast();
            isPrepareQuit = true;
            goback();
            return true;
        }
        // Reached only if a first press is recorded but waitTime has passed before cancelTimer
        // ran; false leaves the press unhandled.
        return false;
    }

    public override void goback()
    {
        pauseMovie();
        if (mIPlayerInterface != null)
        {
            mIPlayerInterface.onActionedGoBack();
        }
        // When playback came from Android, FinishSelf waits for SceneLoader's countdown callback
        // instead of running now.
        if (SceneLoader.Instance.IsPlayFromAndroid)
        {
            SceneLoader.Instance.ShowCountDown(() =>
            {
                if (gameObject != null)
                {
                    FinishSelf();
                }
            }, true);
            return;
        }
        FinishSelf();
    }

    public override bool OnFinishSelfAnimation()
    {
        // The player object is destroyed before GoBack is called.
        DestroyImmediate(gameObject);
        MediaPlayerInterface.GoBack();
        return true;
    }

    public override void OnFocusItemClick(GameObject focusItem)
    {
        BoxLog.debug("OnFocusItemClick  " + focusItem);
        // Only the play and stop buttons are handled; each click also reshows the remote bar,
        // which restarts its hide timer.
        if (focusItem == this.rmcPlayGo)
        {
            playMovie();
            showRmcControlBarUI();
        }
        else if (focusItem == this.rmcStopGo)
        {
            pauseMovie();
            showRmcControlBarUI();
        }
    }

    public override void OnGazeItemClick(GameObject gazeItem)
    {
        if (gazeItem == this.gazeGobackGo)
        {
            // Back goes through focus handling as Escape, so it follows OnBackPress rather than
            // calling goback directly.
            FocusManager.Singleton.OnKeyCodeUp(KeyCode.Escape);
        }
        else if (gazeItem == this.gazePlayGo)
        {
            this.playMovie();
        }
        else if (gazeItem == this.gazeStopGo)
        {
            this.pauseMovie();
        }
        else if (gazeItem == this.gazeLightGo)
        {
            showBrightBar();
        }
        else if (gazeItem == this.gazeSoundGo)
        {
            showVolumeBar();
        }
        else if (gazeItem == this.gazeProgressGo)
        {

        }
        else if (gazeItem == this.gazeSoundUpGo)
        {
            changeVolumnByStep(true);
            // showVolumeBar has already scheduled a hide, and this cancel-and-reschedule still
            // leaves one pending hide.
            if (IsInvoking("HideVolumnBarUI"))
            {
                CancelInvoke("HideVolumnBarUI");
            }
            Invoke("HideVolumnBarUI", HIDE_UI_ELEMENT_TIME);
        }
        else if (gazeItem == this.gazeSoundDownGo)
        {
            changeVolumnByStep(false);
            if (IsInvoking("HideVolumnBarUI"))
            {
                CancelInvoke("HideVolumnBarUI");
            }
            Invoke("HideVolumnBarUI", HIDE_UI_ELEMENT_TIME);
        }
        else if (gazeItem == this.gazeBrightUpGo)
        {
            changeBrightByStep(true);
            if (IsInvoking("HideBrightBarUI"))
            {
                CancelInvoke("HideBrightBarUI");
            }
            Invoke("HideBrightBarUI", HIDE_UI_ELEMENT_TIME);
        }
        else if (gazeItem == this.gazeBrightDownGo)
        {
            changeBrightByStep(false);
            if (IsInvoking("HideBrightBarUI"))
            {
                CancelInvoke("HideBrightBarUI");
            }
            Invoke("HideBrightBarUI", HIDE_UI_ELEMENT_TIME);
        }
    }

    public override GameObject GetCurrentFocus()
    {
        return currentObj;
    }

    #region slider

    /// <summary>
    /// Shared by all three gaze sliders. While set, setSliderValue ignores player position updates,
    /// so the seek slider is not pulled back mid-drag.
    /// </summary>
    private bool isSliderDragging = false;
    public override void setSliderValue(float progress)
    {
        if (isSliderDragging)
        {
            return;
        }
        this.seekValue = progress;
        this.rmcProgressGo.GetComponent<Slider>().value = this.seekValue;
        this.gazeProgressGo.GetComponent<Slider>().value = this.seekValue;
    }

    /// <summary>
    /// Each change is applied at once. When a drag ends, the flag clears and the matching hide,
    /// which onSliderGazeStart or onSliderDrag cancelled, is scheduled again.
    /// </summary>
    public override void onSliderValueChange(GameObject slider, bool isExitDrag = false)
    {
        if (slider == gazeProgressGo)
        {
            float val = gazeProgressGo.GetComponent<Slider>().value;
            setSeekTo(val);
            BoxLog.debug("onSliderValueChange val " + val);
            if (isExitDrag && isSliderDragging)
            {
                isSliderDragging = false;
                Invoke("HideControllerUI", HIDE_UI_ELEMENT_TIME);
            }
        }
        if (slider == gazeSoundSliderObj)
        {
            float val = gazeSoundSliderObj.GetComponent<Slider>().value;
            changeVolumnByProgress(val);
            if (isExitDrag && isSliderDragging)
            {
                isSliderDragging = false;
                Invoke("HideVolumnBarUI", HIDE_UI_ELEMENT_TIME);
            }
        }
        if (slider == gazeBrightSliderObj)
        {
            float val = gazeBrightSliderObj.GetComponent<Slider>().value;
            changeBrightByProgress(val);
            if (isExitDrag && isSliderDragging)
            {
                isSliderDragging = false;
                Invoke("HideBrightBarUI", HIDE_UI_ELEMENT_TIME);
            }
        }
    }

    /// <summary>
    /// Looking at a slider cancels its bar's pending hide; nothing here schedules it again.
    /// </summary>
    public override void onSliderGazeStart(GameObject slider)
    {
        if (slider == this.gazeProgressGo)
        {
            if (IsInvoking("HideControllerUI"))
            {
                CancelInvoke("HideControllerUI");
            }
        }
        else if (slider == this.gazeBrightSliderObj)
        {
            if (IsInvoking("HideBrightBarUI"))
            {
                CancelInvoke("HideBrightBarUI");
            }
        }
        else if (slider == this.gazeSoundSliderObj)
        {
            if (IsInvoking("HideVolumnBarUI"))
            {
                CancelInvoke("HideVolumnBarUI");
            }
        }
    }

    public override void onSliderDrag(GameObject slider)
    {
        if (slider == this.gazeProgressGo)
        {
            isSliderDragging = true;
            if (IsInvoking("HideControllerUI"))
            {
                CancelInvoke("HideControllerUI");
            }
        }
        else if (slider == this.gazeSoundSliderObj)
        {
            isSliderDragging = true;
            if (IsInvoking("HideVolumnBarUI"))
            {
                CancelInvoke("HideVolumnBarUI");
            }
        }
        else if (slider == this.gazeBrightSliderObj)
        {
            isSliderDragging = true;
            if (IsInvoking("HideBrightBarUI"))
            {
                CancelInvoke("HideBrightBarUI");
            }
        }
    }
    /// <summary>
    /// True from the first horizontal slow move until a release is handled.
    /// </summary>
    bool mIsKeyDown = false;
    /// <summary>
    /// seekValue at the start of the gesture, used on release to enforce a minimum jump.
    /// </summary>
    float mLastKeyDownValue;

    public override void OnSlowMove(float x, float y)
    {
        BoxLog.debug("OnSlowMove  OnSlowMove x = " + x + " y = " + y);
        // Only mostly horizontal moves (|y| < |x|) count, and only while the player is prepared
        // and not buffering.
        if (Mathf.Abs(y) < Mathf.Abs(x) && mIPlayerInterface != null && mIPlayerInterface.onGetIsPrepared() && !mIPlayerInterface.onGetIsBuffering())
        {
            if (!mIsKeyDown)
            {
                mIsKeyDown = true;
                mLastKeyDownValue = seekValue;
            }
            // Each move adds x/2000 to the 0–1 value; for example x=200 moves it 0.1. Only a
            // preview is sent here, and OnSlowMoveUp commits the seek.
            seekValue += x / 2000f;
            if (seekValue > 1.0f)
            {
                seekValue = 1.0f;
            }
            if (seekValue < 0f)
            {
                seekValue = 0f;
            }

            BoxLog.debug("OnSlowMove seekValue = " + seekValue);
            this.rmcControlBar.SetActive(true);
            this.rmcProgressGo.GetComponent<Slider>().value = this.seekValue;
            this.gazeProgressGo.GetComponent<Slider>().value = this.seekValue;
            mIPlayerInterface.onActionedSlowMove(seekValue);
        }
    }

    /// <summary>
    /// Milliseconds of the last committed seek; releases within 1500 of it are dropped.
    /// </summary>
    private long lastSeekTime = 0;

    public override void OnSlowMoveUp()
    {
        BoxLog.debug("OnSlowMoveUp  OnSlowMoveUp");
        if (mIPlayerInterface != null)
        {
            mIPlayerInterface.onActionedSlowMoveUp();
        }
        // A release this soon after a seek ends the gesture without seeking, and seekValue keeps
        // the dragged value.
        if (System.Math.Abs(lastSeekTime - DateTimeExtensions.currentTimeMillis()) < 1500)
        {
            mIsKeyDown = false;
            return;
        }
        if (mIsKeyDown && mIPlayerInterface != null)
        {
            BoxLog.debug("seekValue = " + seekValue + " mLastKeyDownValue = " + mLastKeyDownValue + "mIPlayerInterface.onGetDuration() = " + mIPlayerInterface.onGetDuration());
            // A jump shorter than 10000 duration units is widened to exactly 10000 in the drag
            // direction. Example: duration 200000, start 0.5, drag to 0.52 is 4000, so seekValue
            // becomes 0.55. An unchanged value takes the backward branch.
            if (Mathf.Abs((seekValue - mLastKeyDownValue) * mIPlayerInterface.onGetDuration()) < 10000)
            {
                if (seekValue > mLastKeyDownValue)
                {
                    seekValue = mLastKeyDownValue + 10000f / mIPlayerInterface.onGetDuration();
                }
                else
                {
                    seekValue = mLastKeyDownValue - 10000f / mIPlayerInterface.onGetDuration();
                }
                if (seekValue > 1.0f)
                {
                    seekValue = 1.0f;
                }
                if (seekValue < 0f)
                {
                    seekValue = 0f;
                }
                this.rmcControlBar.SetActive(true);
                this.rmcProgressGo.GetComponent<Slider>().value = this.seekValue;
                this.gazeProgressGo.GetComponent<Slider>().value = this.seekValue;
                BoxLog.debug("seekValue = " + seekValue);
                mIPlayerInterface.onActionedSlowMove(seekValue);
            }

            // Commits the seek and records the time for the 1500 guard.
            mIPlayerInterface.onSeekTo(seekValue);
            lastSeekTime = DateTimeExtensions.currentTimeMillis();
            mIsKeyDown = false;
        }
    }
    #endregion

}
