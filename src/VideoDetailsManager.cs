/*
 * Drives a video detail panel. SetAlbumid stores the album, reads any existing download record and
 * fires two asynchronous requests, one for movie details and one for price info. The detail
 * callback fills the text fields and shows the buttons. Listeners registered in Start (and removed
 * in OnDestroy) keep the download button in step with the download record. Play and download both
 * require login state 0; otherwise a dialog offers login, and the pending step is kept in `action`
 * so onLoginStateChanged can replay it. Focus and gaze clicks reach the same handlers, which are
 * ignored while any DOTween tween is playing.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Download.Data;
using DG.Tweening;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

/// <summary>
/// The details of the video you have chosen
/// </summary>
public class VideoDetailsManager : FocusGroup {
    #region UI

    /// <summary>
    /// Shown only when SetAlbumid gets isNeedPoster true; it slides in on open and slides out on
    /// close.
    /// </summary>
    public GameObject posterQuard;

    //Title:The ,Score...
    public Text titleText;
    public Text scoreText;
    public Text typeText;
    public Text directorText;
    public Text actorText;
    public Text introText;
    //Play Donwload button,progress
    public GameObject playButtonObj;
    public GameObject downloadBtnObj;
    public Image progressImage;
    public Text progressText;


    //play btn sprite
    [Header("Button sprite")]
    public Sprite[] playSprite;
    #endregion
    /// <summary>
    /// Fetched in SetAlbumid, so checkDownloadState and the click handlers rely on SetAlbumid
    /// having run first.
    /// </summary>
    private DownloadButton downloadButton;
    //movieInfo && priceInfo
    private BoxMoviewDetailInfo movieDetailInfo;
    /// <summary>
    /// Keeps its last value when a price response is null, and is passed unchanged to the online
    /// player and to createVideoTask.
    /// </summary>
    private CmsProductPriceInfo mProductPriceInfo;

    private ViewFocus vf;
    //ailibum Film.And be about to start up video
    private VideoDownloadInfo currentDownloadInfo;

    public Transform topTrans;

    public Transform bottomTrans;
    //album binded File to be downloaded
    private int albumid = 68;

    //is it is downloading
    private bool isDownloading = false;

    /// <summary>
    /// Vertical offset the top and bottom panels start from in Start and return to in
    /// OnFinishSelfAnimation.
    /// </summary>
    private float uiHeight = 3000;

    /// <summary>
    /// Alternates between the play and download buttons in FindFocus.
    /// </summary>
    private GameObject currentFocusObj;

    private bool isNeedPoster;

    /// <summary>
    /// Records which click was waiting for login. While it is not NONE, OnFocusLost and
    /// OnFocusAgain skip the list poster toggling.
    /// </summary>
    private enum afterLoginAction
    {
        NONE = 0,
        GoToPlayMovie,
        GoToBuy,
        GoToDownload
    }
    private afterLoginAction action = afterLoginAction.NONE;

    /// <summary>
    /// Poster size requested for both the detail poster and the download task poster.
    /// </summary>
    private static int DEFINE_WIDTH = 600;
    private static int DEFINE_HEIGHT = 400;

    /// <summary>
    /// Registers the download, error and login listeners, then plays the opening animation. The
    /// panels start at ±uiHeight and move to 0 over AnimDuration after a delay of AnimDuration, so
    /// clicks are ignored for about two AnimDuration while those tweens play.
    /// </summary>
    void Start () {
        Androidispacher.Instance.RegistDownloadFinishedListener(OnDownloadFinishedListener);
        Androidispacher.Instance.RegistDownloadErrorCall(onDownloadErrorCallback);

        DELocalManager.getInstance().setOnVideoDwnDataListener(OnVideoDwnDataListener);
        Androidispacher.Instance.RegistOnLoginStateChangedCall(onLoginStateChanged);
        topTrans.localPosition = new Vector3(0, uiHeight, 0);
        bottomTrans.localPosition =new Vector3(0,-uiHeight, 0);

        topTrans.DOLocalMoveY(0, AnimDuration).SetDelay(AnimDuration);
        bottomTrans.DOLocalMoveY(0, AnimDuration).SetDelay(AnimDuration);

        // The poster starts at local x -18 and slides to -8.1 with no delay.
        posterQuard.transform.localPosition = new Vector3(-18f, 0.7f, -0.92f);
        posterQuard.transform.DOLocalMoveX(-8.1f, AnimDuration);

        currentFocusObj = playButtonObj;
        // Paired with DisableDirection(false) in OnDestroy.
        ActionBarDispatcher.GetInstance().DisableDirection(true);

        //init GazeInput
        if (GvrViewer.Instance.GazeInputEnabled)
        {
            playButtonObj.GetComponent<Image>().sprite = playSprite[0];
        }
	}

    /// <summary>
    /// Each listed code in the second group clears isDownloading, so a later Start click can create
    /// a task again. 0, 10000 and any unlisted code leave the flag unchanged.
    /// </summary>
    private void onDownloadErrorCallback(int errorCode)
    {
        BoxLog.debug("VideoDetailsManager onDownloadErrorCallback errorCode  " + errorCode);
        switch (errorCode)
        {
            case 10000:
            case 0:
                break;
            case 10001:
            case 10002:
            case 10003:
            case 10004:
            case 10006:
                isDownloading = false;
                break;
        }
    }
    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    public override void OnDestroy()
    {
        // Removes the same delegates Start registered, so callbacks stop reaching this destroyed
        // panel.
        Androidispacher.Instance.UnRegistDownloadFinishedListener(OnDownloadFinishedListener);
        Androidispacher.Instance.UnRegistDownloadErrorCall(onDownloadErrorCallback);
        DELocalManager.getInstance().removeVideoDwnDataListener(OnVideoDwnDataListener);
        Androidispacher.Instance.UnRegistOnLoginStateChangedCall(onLoginStateChanged);
        ActionBarDispatcher.GetInstance().DisableDirection(false);
        base.OnDestroy();
    }

    /// <summary>
    /// Entry point for showing an album. The existing download record is looked up by the album id
    /// as a string, and the download button is hidden until details arrive and decide its
    /// visibility.
    /// </summary>
    public void SetAlbumid(MovieInfo boxMovieBaseInfoContentObject, int id, bool _isNeedPoster = false)
    {
        albumid = id;
        isNeedPoster = _isNeedPoster;
        posterQuard.SetActive(isNeedPoster);
        currentDownloadInfo = DELocalManager.getInstance().getDownloadInfo(albumid+string.Empty, false) as VideoDownloadInfo;
        BoxLog.debug("SetAlbumid  currentDownloadInfo  " + currentDownloadInfo);

        downloadButton = downloadBtnObj.GetComponent<DownloadButton>();
        downloadBtnObj.SetActive(false);

        StartLoadData();
    }

    /// <summary>
    /// The price request is sent right after the detail request without waiting for it, so either
    /// callback can arrive first. The UI is filled only when detailInfo is not null.
    /// </summary>
    private void StartLoadData()
    {
        DataSourceProxy.ShareInstance().requestBoxMovieDetailInfo(
            albumid,
            delegate (int rtn, string errMessage, BoxMoviewDetailInfo detailInfo) {
                BoxLog.debug("The errMessage is : " + errMessage + ",rtn=" + rtn + ", detailInfo is : " + detailInfo);
                movieDetailInfo = detailInfo;

                if (movieDetailInfo != null)
                {
                    var releaseDate = movieDetailInfo.releaseDate;
                    // Rich text: the title, followed by the release year in parentheses in a
                    // second colour.
                    titleText.text = "<color=#4caafc>" + movieDetailInfo.title + "</color>" + "<color=#20f2f7>  (" + releaseDate.Year + ")</color>";

                    // The score is rounded to one decimal and split into whole and tenth parts.
                    // For example "7.46" gives 7.5, so scoreInt 7 and scoreDecimal
                    // round(0.5*10)=5, shown as "7." at size 125 and "5" at size 90.
                    var scoreValue = (float)System.Math.Round(float.Parse(movieDetailInfo.getScore()), 1);
                    int scoreInt = (int)scoreValue;
                    int scoreDecimal = (int)System.Math.Round((scoreValue - scoreInt) * 10);
                    scoreText.text = "<size=125>" + scoreInt + ".</size>" + "<size=90>" + scoreDecimal + "</size>";

                    // The first film's duration is in milliseconds. 5400000 / 60000 = 90 gives
                    // "90" plus the localized minutes text; 45000 gives 0.75, below 1, so
                    // (int)(0.75*60)=45 and "45s". Region, language and the joined genres follow.
                    var minutes = movieDetailInfo.films[0].duration / 60000f;
                    string type = (minutes >= 1 ? (int)minutes + LanguageTool.Instance.GetValue("VideoDetailsManager_Minutes"):
                        (int)(minutes * 60) +"s")+ movieDetailInfo.region + "  " +movieDetailInfo.language+"  "+ getListShortStr(movieDetailInfo.genres, "/");
                    typeText.text = type;

                    // When an uploader is set it takes the director line, and the director and
                    // actor fields are left as they were.
                    if (movieDetailInfo.uploadUser != null && movieDetailInfo.uploadUser != string.Empty)
                    {
                        directorText.text = LanguageTool.Instance.GetValue("VideoDetailsManager_Uploader") + "："+movieDetailInfo.uploadUser;
                    }
                    else
                    {
                        string directors = getListShortStr(movieDetailInfo.directors, "/");
                        if (directors != string.Empty)
                        {
                            directorText.text = LanguageTool.Instance.GetValue("VideoDetailsManager_Director") + "：" + directors;
                        }
                        string actors = getListShortStr(movieDetailInfo.actors, "/");
                        if (actors != string.Empty)
                        {
                            actorText.text = LanguageTool.Instance.GetValue("VideoDetailsManager_Starring") + "：" + actors;
                        }
                    }


                    // The summary is cut to 64 characters plus "..." when longer.
                    introText.text = getShortStr(movieDetailInfo.summary, 64);


                    if (isNeedPoster)
                    {
                        // The poster is requested only when SetAlbumid asked for one, at
                        // DEFINE_WIDTH x DEFINE_HEIGHT.
                        posterQuard.GetComponent<ImageView>().setDisplay(TDImageWrap.getVideoDetailPoster(movieDetailInfo, DEFINE_WIDTH, DEFINE_HEIGHT), StereoMode.SDS2D, true, null);
                }
                    playButtonObj.SetActive(true);
                    // The download button appears only for downloadable movies. checkDownloadState
                    // then sets its state from the record read in SetAlbumid.
                    downloadBtnObj.SetActive(movieDetailInfo.downloadable);

                    checkDownloadState();
            }
            });

        getPricesInfo();
    }
    /// <summary>
    /// Requests price info by the album id string. A null response returns early, so
    /// mProductPriceInfo keeps any earlier value.
    /// </summary>
    private void getPricesInfo()
    {
        DataSourceProxy.ShareInstance().requestCmsProductPriceInfo(
            this.albumid + string.Empty,
            "3",
            delegate (int rtn2, string errMessage2, CmsProductPriceInfo productPriceInfo)
            {

                if (productPriceInfo == null)
                {
                    return;
                }
                mProductPriceInfo = productPriceInfo;
        });
    }

    /// <summary>
    /// Maps the record's state to the button: null to Start, 4 to Failed, 3 to Finish, 2 to Pause,
    /// 1 to Downloading with progress, 0 to Waiting. Any other value leaves the button as it is.
    /// Start and Finish return early when the button is already in that state, so repeated listener
    /// updates do not set it again.
    /// </summary>
    private void checkDownloadState()
    {
        if (currentDownloadInfo == null)
        {
            if (downloadButton.DState == DownloadButton.DownloadState.Start)
            {
                return;
            }

            downloadButton.SetState(DownloadButton.DownloadState.Start);
        }else if (currentDownloadInfo.state == 4)
        {
            downloadButton.SetState(DownloadButton.DownloadState.Failed);
        }else if(currentDownloadInfo.state == 3)
        {
            if (downloadButton.DState == DownloadButton.DownloadState.Finish)
            {
                return;
            }

            downloadButton.SetProgress(currentDownloadInfo.progress);
            downloadButton.SetState(DownloadButton.DownloadState.Finish);
        }else if (currentDownloadInfo.state == 2)
        {
            downloadButton.SetState(DownloadButton.DownloadState.Pause);
        }else if(currentDownloadInfo.state== 1)
        {
            downloadButton.SetProgress(currentDownloadInfo.progress);
            downloadButton.SetState(DownloadButton.DownloadState.Downloading);
        }else if(currentDownloadInfo.state== 0)
        {
            downloadButton.SetState(DownloadButton.DownloadState.Waiting);
        }
    }

    /// <summary>
    /// Joins the items with the separator and adds none after the last item, then truncates the
    /// result to 26 characters. For example ["Drama","Comedy"] with "/" gives "Drama/Comedy". A
    /// null or empty list gives an empty string.
    /// </summary>
    private string getListShortStr(List<string> list, string sperator)
    {
        if (list == null || list.Count == 0)
        {
            return string.Empty;
        }
        string result = string.Empty;
        int i = 0;
        // The loop stops one short, so i ends on the last index and that item is appended without
        // a separator; a single item is returned as it is.
        for (; i < list.Count - 1; i++)
        {
            result += list[i] + sperator;
        }
        result += list[i];
        return getShortStr(result, 26);
    }

    /// <summary>
    /// Strings longer than length keep their first length characters plus "...". For example, a
    /// 30-character string with length 26 becomes 29 characters. Shorter strings are returned
    /// unchanged.
    /// </summary>
    private string getShortStr(string _str, int length)
    {
        string result = _str;
        if (result.Length > length)
        {
            result = result.Substring(0, length) + "...";
        }
        return result;
    }
    /// <summary>
    /// Ignores the passed string and reads getLoginState, where 0 counts as logged in, as in the
    /// click handlers. A pending download is replayed through OnDownloadClick. The action is reset
    /// only on login, so it fires at most once per login; while logged out it stays pending.
    /// </summary>
    private void onLoginStateChanged(string state)
    {
        BoxLog.debug("onLoginStateChanged = " + state);
        var loginState = Androidispacher.Instance.getLoginState();
        if (loginState==0)
        {
            switch (action)
            {
                case afterLoginAction.GoToPlayMovie:
                    if (movieDetailInfo.isFree)
                    {
                    }
                    break;
                case afterLoginAction.GoToDownload:
                    OnDownloadClick(null);
                    break;
            }
            action = afterLoginAction.NONE;
        }
    }

    /// <summary>
    /// Checks run in order: details loaded, logged in, finished local file, and finally online
    /// playback of the first film together with the current price info.
    /// </summary>
    private void OnPlayClick(GameObject sender)
    {
        if (movieDetailInfo == null)
        {
            return;
        }
        var loginState = Androidispacher.Instance.getLoginState();
        //NOTLOGIN Must login
        if (loginState!=0)
        {
            //check if user has login
            string dialogTitle = LanguageTool.Instance.GetValue("Play_Login");
            // Set before the dialog opens so the login callback knows which click to replay.
            // Cancel does nothing and leaves it set.
            action = afterLoginAction.GoToPlayMovie;
            SceneLoader.Instance.ShowAlertDialog(dialogTitle,
                 delegate (GameObject cancelButton) { },
                 delegate (GameObject sureButton) {
                     SceneLoader.Instance.ShowCountDown(delegate {
                         Androidispacher.Instance.RequestLogin();
                     }, false);
                 });
            return;
        }
        // State 3 is the same value checkDownloadState maps to Finish, so a finished download
        // plays from its local path.
        if (currentDownloadInfo != null
               && currentDownloadInfo.state == 3)
        {
            BoxLog.debug("loadLocalPlayer videoUrl= " + currentDownloadInfo.fullPath);
            SceneLoader.Instance.loadLocalPlayer(
                false,
                currentDownloadInfo.mTitle,
                currentDownloadInfo.fullPath,
                currentDownloadInfo.videoId+string.Empty,
                currentDownloadInfo.mode);
            return;
        }
        SceneLoader.Instance.loadOnlinePlayer(
            false,
            movieDetailInfo.title,
            movieDetailInfo.albumId + string.Empty,
            movieDetailInfo.films[0].videoId + string.Empty,
            movieDetailInfo.films[0].mode,
            movieDetailInfo.films[0].subtitles,
            mProductPriceInfo);
    }

    /// <summary>
    /// Can be called with a null sender when replayed after login. For a finished record the toast
    /// does not end the method; the switch below then only clears isDownloading for the Finish
    /// state.
    /// </summary>
    public void OnDownloadClick(GameObject sender)
    {
        BoxLog.debug("OnDownloadClick " + downloadButton.DState);
        if (currentDownloadInfo!=null  && currentDownloadInfo.state== 3)
        {
            string hasDownloaded = LanguageTool.Instance.GetValue("Detail_Movie_HasDownload");
            Toast.showToast(hasDownloaded, 1f, false);
        }

        // Without a network the click is dropped with no message.
        if (!NativeInterfaceHelper.getInstance().isNetworkAviliable())
        {
            return;
        }
        int ret = 0;
        //check if the user has login
       var loginState = Androidispacher.Instance.getLoginState();
        if (loginState!= 0)
        {
            string dialogTitle = LanguageTool.Instance.GetValue("Download_Login");
            action = afterLoginAction.GoToDownload;

            SceneLoader.Instance.ShowAlertDialog(dialogTitle,
               delegate (GameObject cancelButton) { },
                delegate (GameObject sureButton) {
                    SceneLoader.Instance.ShowCountDown(delegate {
                        Androidispacher.Instance.RequestLogin();
                    }, false);
                });

            return;
        }
        // Branches on the button's state rather than the record, so the result depends on the last
        // checkDownloadState or SetState call.
        switch (downloadButton.DState)
        {
            case DownloadButton.DownloadState.Start:
                startDownload();
                break;

            case DownloadButton.DownloadState.Downloading:
                pauseDownload();
                break;

            // Pause and Failed both resume the same task and report the result code. Failed also
            // resets the button to Start at once.
            case DownloadButton.DownloadState.Pause:
                ret = DELocalManager.getInstance().resumeDownloadTask(currentDownloadInfo.downloadId);
                showToastFromResume(ret);
                break;
            case DownloadButton.DownloadState.Failed:
                ret = DELocalManager.getInstance().resumeDownloadTask(currentDownloadInfo.downloadId);
                showToastFromResume(ret);
                downloadButton.SetState(DownloadButton.DownloadState.Start);
                break;

            // A waiting task is paused; the button is not changed here and waits for the next
            // record update.
            case DownloadButton.DownloadState.Waiting:
                DELocalManager.getInstance().pauseDownloadTask(currentDownloadInfo.downloadId);
                break;

            case DownloadButton.DownloadState.Finish:
                isDownloading = false;
                break;
        }
    }

    /// <summary>
    /// Codes 0, 2, 3 and 4 each show their own localized toast; any other code shows nothing.
    /// </summary>
    private void showToastFromResume(int ret)
    {
        switch (ret)
        {
            case 0:
                string continueDownLoading = LanguageTool.Instance.GetValue("AppDetailManager_ContinueDownLoading");
                Toast.showToast(continueDownLoading, 1f, false);
                break;
            case 2:
                string innerStorageLack = LanguageTool.Instance.GetValue("AppDetailManager_InnerStorageLack");
                Toast.showToast(innerStorageLack, 1f, false);
                break;
            case 3:
                string externalStorageLack = LanguageTool.Instance.GetValue("AppDetailManager_ExternalStorageLack");
                Toast.showToast(externalStorageLack, 1f, false);
                break;
            case 4:
                string fileNotExists = LanguageTool.Instance.GetValue("AppDetailManager_FileNotExistsAndReDownLoad");
                Toast.showToast(fileNotExists, 1f, false);
                break;
        }
    }
    /// <summary>
    /// Sets the button to Pause right away instead of waiting for the listener to report the new
    /// state.
    /// </summary>
    private void pauseDownload()
    {
        string pauseDownLoad = LanguageTool.Instance.GetValue("VideoDetailsManager_PauseDownLoad");
        Toast.showToast(pauseDownLoad, 1f, false);

        DELocalManager.getInstance().pauseDownloadTask(currentDownloadInfo.downloadId);
        downloadButton.SetState(DownloadButton.DownloadState.Pause);
    }

    /// <summary>
    /// isDownloading is set before the tip check. So when loadDownloadingTips returns true, no task
    /// is created but the flag stays set until OnBackPress, an error code or a finish clears it.
    /// Subtitles are sent as JSON, and the button's progress arrives later through
    /// OnVideoDwnDataListener.
    /// </summary>
    private void startDownload()
    {
        if (isDownloading)
        {
            return;
        }
        isDownloading = true;
        bool isWaiting = SceneLoader.Instance.loadDownloadingTips();
        if (isWaiting)
        {
            return;
        }
        string subtitles = JsonConvert.SerializeObject(movieDetailInfo.films[0].subtitles);
        NativeInterfaceHelper.getInstance().createVideoTask(mProductPriceInfo, movieDetailInfo.title, movieDetailInfo.albumId, movieDetailInfo.films[0].videoId, 
            movieDetailInfo.films[0].mode, TDImageWrap.getShortVideoPoster(movieDetailInfo.getId() + string.Empty, DEFINE_WIDTH, DEFINE_HEIGHT), subtitles);
        BoxLog.debug("startDownload and setOnVideoDwnDataListener ");
    }

    /// <summary>
    /// Reacts only to type 3 for this panel's album key. The toast title has one trailing video
    /// extension removed, so "Movie.mp4" becomes "Movie"; the match is case-sensitive and anchored
    /// at the end.
    /// </summary>
    private void OnDownloadFinishedListener(string beankey, int type)
    {
        if (type == 3  && beankey.Equals(albumid+string.Empty))
        {
            DownloadInfo vd = DELocalManager.getInstance().getDownloadInfo(beankey, false);

            string title = vd.mTitle;
            title = Regex.Replace(title, "(\\.mp4|\\.mkv|\\.mov|\\.avi|\\.3gp|\\.mpg|\\.rmvb|\\.flv|\\.wmv|\\.dts|\\.m4v|\\.rmf|\\.ts)$", string.Empty);
            string downLoadSuccess  = LanguageTool.Instance.GetValue("VideoDownloadListManager_DownLoadSuccess");
            Toast.showToast(title + downLoadSuccess, 1f, false);
            //reset the flag is_downlloding
            isDownloading = false;
        }
    }

    /// <summary>
    /// Ignored until details load, because matching uses movieDetailInfo.albumId. An empty list
    /// means no task, so the button returns to Start. Otherwise the first record with this album id
    /// is adopted; if none matches, the record and button stay unchanged.
    /// </summary>
    private void OnVideoDwnDataListener(List<VideoDownloadInfo> info)
    {
        if (movieDetailInfo == null)
        {
            return;
        }

        BoxLog.debug("OnVideoDwnDataListener  info:" + info.Count  +" currentDownloadInfo:"+currentDownloadInfo);

        if (info.Count == 0)
        {
            currentDownloadInfo = null;
            checkDownloadState();
            return;
        }
        foreach (VideoDownloadInfo downloadInfo in info)
        {
            if (downloadInfo.albumnId == movieDetailInfo.albumId)
            {
                currentDownloadInfo = downloadInfo;
                BoxLog.debug("OnVideoDwnDataListener  currentDownloadInfo  " + currentDownloadInfo.state);
                checkDownloadState();
                if (downloadInfo.progress < 100)
                {
                    BoxLog.debug("current video ：" + downloadInfo.mTitle + " progress: " + downloadInfo.progress);
                }
                break;
            }
        }
    }


    /// <summary>
    /// Sends focus changes to the gaze highlight handlers, so focus and gaze share the same
    /// visuals.
    /// </summary>
    public override void OnFocusChange(bool hasFocus, GameObject focusItem)
    {
        if (hasFocus)
            OnGazeItemStart(focusItem);
        else
            OnGazeItemExit(focusItem);
    }

    public override GameObject GetCurrentFocus()
    {
        return currentFocusObj;
    }

    /// <summary>
    /// On the current focus "Items" click
    /// </summary>
    /// <param name="focusItem"> The click "Items" </param>
    public override void OnFocusItemClick(GameObject focusItem)
    {
        // TotalPlayingTweens counts all DOTween tweens, so clicks are ignored during any
        // animation, including the opening slide.
        if (DOTween.TotalPlayingTweens() != 0)
        {
            return;
        }

        if (focusItem == playButtonObj )
        {
            OnPlayClick(focusItem);
        }
        else if (focusItem == downloadBtnObj)
        {
            OnDownloadClick(focusItem);
        }      
    }

    /// <summary>
    /// This method is not the system Back key is pressed to call back method of your own registration
    /// </summary>
    /// <returns>returns the true represent this method has taken over the back key</returns>
    public override bool OnBackPress()
    {
        // While the downloading tip is shown, back closes it and cancels. It clears the flag,
        // deletes the task when a record exists, resets the button and returns true to consume the
        // key.
        bool isDownloadTipShown = SceneLoader.Instance.getIsLoadDownloading();
        if (isDownloadTipShown)
        {
            SceneLoader.Instance.setDestoryDwonloadTip();
            this.isDownloading = false;
            if (currentDownloadInfo != null)
            {
                DELocalManager.getInstance().deleteDownloadTask(currentDownloadInfo.downloadId);
            }
            downloadButton.SetState(DownloadButton.DownloadState.Start);
            return true;
        }

        //if current animation is running
        //back key can't be seccessfully 
        if (DOTween.TotalPlayingTweens() != 0)
        {
            // During any running tween the back key is consumed without doing anything.
            return true;
        }
        //go back relatively and return false
        return false;
    }

    /// <summary>
    /// Next Focus. If other shows up then overrides this method
    /// </summary>
    /// <param name="direction">The Direction of the Focus Towards</param>
    /// <param name="mNextFocusGroup">The next's inDeed Control . Self return if the next is it Self</param>
    /// <returns></returns>
    public override GameObject FindFocus(ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup)
    {

        // The direction is ignored. Focus toggles between the two buttons and stays on play while
        // the download button is hidden.
        if (currentFocusObj == playButtonObj)
        {
            if (downloadBtnObj.activeSelf)
            currentFocusObj = downloadBtnObj;
        }
        else if (currentFocusObj == downloadBtnObj)
        {
            currentFocusObj = playButtonObj;
        }
        mNextFocusGroup = this;

        return currentFocusObj;
    }


    /// <summary>
    /// If you need Execute the Animations please registry "OnCompleteShow" and "OnCompleteHide" call backs and manupliate your animation .
    /// </summary>
    /// <returns>false for close the panel "return true" for close it after executing the OnCompleteHide call back </returns>
    public override bool OnFinishSelfAnimation()
    {
        // Slides both panels back to ±uiHeight. The object is destroyed when the bottom tween
        // completes, and returning true tells the caller the close is handled here.
        topTrans.DOLocalMoveY(uiHeight, AnimDuration);
        bottomTrans.DOLocalMoveY(-uiHeight, AnimDuration).OnComplete(delegate ()
        {
            Destroy(gameObject);
        });
        // Unlike Start, this tween moves the poster along world x to -18.
        posterQuard.transform.DOMoveX(-18f, AnimDuration);

        return true;
    }

    /// <summary>
    /// Fades to 1 or 0 over AnimDuration. Child renderers are faded only when their material has a
    /// _Color property, which DOFade animates.
    /// </summary>
    private void fadePoster(bool visable)
    {
        float endValue = visable ? 1 : 0;
        float duration = AnimDuration;
        Renderer render = posterQuard.GetComponent<Renderer>();
        Renderer[] renders = posterQuard.GetComponentsInChildren<Renderer>();
        render.material.DOFade(endValue, duration);
        foreach (Renderer r in renders)
        {
            if (r.material.HasProperty("_Color"))
            {
                r.material.DOFade(endValue, duration);
            }
        }
    }

    /// <summary>
    /// Without a pending login action, tells ClassifyListManager or, failing that,
    /// VideoContentManager to show its detail poster again.
    /// </summary>
    public override void OnFocusAgain()
    {
        BoxLog.debug("OnFocusAgain " + action);
        base.OnFocusAgain();

        if (action != afterLoginAction.NONE)
        {
            return;
        }
        var classifyManager = FindObjectOfType<ClassifyListManager>();
        if (classifyManager)
        {
            classifyManager.setDetailPosterVisible(true);
        }
        else
        {
            var channelVideoManager = FindObjectOfType<VideoContentManager>();
            if (channelVideoManager)
            {
                channelVideoManager.setDetailPosterVisible(true);
            }
        }
    }

    /// <summary>
    /// Mirrors OnFocusAgain by hiding that poster, then calls the base method last. It is skipped
    /// while a login action is pending, so the login flow does not toggle the poster.
    /// </summary>
    public override void OnFocusLost()
    {
        if (action != afterLoginAction.NONE)
        {
            return;
        }

        var classifyManager = FindObjectOfType<ClassifyListManager>();
        if (classifyManager)
        {
            classifyManager.setDetailPosterVisible(false);
        }
        else
        {
            var channelVideoManager = FindObjectOfType<VideoContentManager>();
            if (channelVideoManager)
            {
                channelVideoManager.setDetailPosterVisible(false);
            }
        }
        base.OnFocusLost();
    }

    #region GazeInput
    /// <summary>
    /// Uses the same tween guard and routing as OnFocusItemClick.
    /// </summary>
    public override void OnGazeItemClick(GameObject gazeItem)
    {
        if (DOTween.TotalPlayingTweens() != 0)
        {
            return;
        }

        if (gazeItem == playButtonObj)
        {
            OnPlayClick(gazeItem);
        }
        else if (gazeItem == downloadBtnObj)
        {
            OnDownloadClick(gazeItem);
        }
    }

    /// <summary>
    /// Highlights the play button with playSprite[1], or tells the download button it is gazed at.
    /// </summary>
    public override void OnGazeItemStart(GameObject gazeItem)
    {
        if (gazeItem == playButtonObj)
        {
            gazeItem.GetComponent<Image>().sprite = playSprite[1];
        }
        else if (gazeItem == downloadBtnObj)
        {
            downloadButton.OnGaveChange(true);
        }
    }

    /// <summary>
    /// Restores playSprite[0] or clears the download button's gaze highlight.
    /// </summary>
    public override void OnGazeItemExit(GameObject gazeItem)
    {
        if (gazeItem == playButtonObj)
        {
            gazeItem.GetComponent<Image>().sprite = playSprite[0];
        }
        else if (gazeItem == downloadBtnObj)
        {
            downloadButton.OnGaveChange(false);
        }
    }
    #endregion
}
