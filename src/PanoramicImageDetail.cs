/*
 * Shows the detail page for one panoramic image picked from a list, with play and download
 * buttons. setPanoramicInfo must supply the list and index before Start runs, because initData
 * reads infoList[currIndex] for the texts, poster and download state. Download state lives in
 * currentDownloadInfo, fed by progress updates and the device's list of local panoramic images.
 * checkDownloadState maps it onto the DownloadButton. Play opens the panoramic sphere, whose index
 * changes come back and refill this page.
 */
using UnityEngine;
using UnityEngine.UI;
using MELSALIOVodSDK.DownLoad;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Download.Data;
using Download.Interface;
using Download;
using System.IO;
using DG.Tweening;
public class PanoramicImageDetail : FocusGroup
{
	public GameObject posterQuard;
	public Text titleText;
	public Text sizeText;
	public Text tagText;
	public Text directorText;
	public Text introText;

	public GameObject playBtnObj;
	public GameObject downloadBtnObj;
	public Image progressImage;
	public Transform topTrans;
	public Transform bottomTrans;
	/// <summary>
	/// How far the top and bottom panels sit above and below the view before sliding in and after
	/// sliding out.
	/// </summary>
	private float uiHeight = 3000f;
	[Header("Button sprite")]
	public Sprite[] playSprite;
	private DownloadButton downloadButton;
	private GalleryDownloadInfo currentDownloadInfo;
	private DirectoryInfo directory;

	public static string PANORAMIC_IMAGE_PATH
		= Androidispacher.IMAGE_CACHE_PATH;//图片下载的路径
	enum afterLoginAction {
		NONE,
		GoToPlayMovie,
		GoToBuy,
		GoToDownload
	}

	private PanoramicSphere panoramicSphere;
	private System.Collections.Generic.List<PictureInfo> infoList;
	private GameObject currentFocus;
	private bool isTipShowNNotClick;
	private int currIndex;
	private bool isDownloading = false;
	private afterLoginAction action = afterLoginAction.NONE;

	void Start()
	{
		topTrans.gameObject.SetActive(false);
		topTrans.localPosition = new Vector3(0, uiHeight, 0);
		bottomTrans.localPosition = new Vector3(0, -uiHeight, 0);
		// Both panels wait one AnimDuration, then take another to arrive. The top panel stays
		// inactive until its tween starts.
		topTrans.DOLocalMoveY(0, AnimDuration, false).SetDelay(AnimDuration).OnStart(delegate { topTrans.gameObject.SetActive(true); });
		bottomTrans.DOLocalMoveY(0, AnimDuration, false).SetDelay(AnimDuration);
		// Both listeners are removed in OnDestroy.
		Androidispacher.Instance.RegistDownloadFinishedListener(OnDownloadFinishedListener);
		DELocalManager.getInstance().setOnImageDwnDataListener(OnImageDwnDataListener);

		posterQuard.transform.localPosition = new Vector3(-18f, 2.3f, -0.92f);
		posterQuard.transform.DOLocalMoveX(-7.15f, AnimDuration, false);
		currentFocus = playBtnObj;

		CreateFolder();
		initData();
		ActionBarDispatcher.GetInstance().DisableDirection(true);
		if (GvrViewer.Instance.GazeInputEnabled)
		{
			playBtnObj.GetComponent<Image>().sprite = playSprite[0];
		}
	}

	public override void OnDestroy()
	{
		Androidispacher.Instance.UnRegistDownloadFinishedListener(OnDownloadFinishedListener);
		DELocalManager.getInstance().removeImageDwnDataListener(OnImageDwnDataListener);
		ActionBarDispatcher.GetInstance().DisableDirection(false);
		base.OnDestroy();
	}

	void initData()
	{
		PictureInfo curInfo = infoList[currIndex];
		if(Application.platform == RuntimePlatform.Android)
		{
			System.Collections.Generic.List<PhotoInfoObject> list = NativeInterfaceHelper.getInstance().getLocalPanoImage();
			foreach (PhotoInfoObject info in list)
			{
				if (curInfo.id == info.mId)
				{
					currentDownloadInfo = new GalleryDownloadInfo();
					currentDownloadInfo.state = (int)DBDownloadInfo.STATE.FINISHED;
					break;
				}
			}
			BoxLog.debug("SetAlbumid  currentDownloadInfo:  " + currentDownloadInfo);
		}
		
		downloadButton = downloadBtnObj.GetComponent<DownloadButton>();
		checkDownloadState();
		titleText.text = curInfo.title;
		posterQuard.GetComponent<ImageView>().setDisplay(curInfo.image, StereoMode.SDS2D, true, null);
		// Size is truncated, not rounded. 3,500,000 bytes is about 3.338 MB, shown as "3.33M".
		// 500,000 bytes is 0.477 MB, so the kilobyte value 488.28 is used and shown as "488K".
		float mb = curInfo.fileSize / 1024f / 1024f;
		string mbText = mb.ToString(), kbText = (curInfo.fileSize / 1024f).ToString();
		sizeText.text = mb > 1 ? mbText.Substring(0, Mathf.Min(4, mbText.Length)) + "M" : kbText.Substring(0, Mathf.Min(3, kbText.Length)) + "K";
		tagText.text = string.Empty;
		// Tags are joined with "/" and the trailing slash is dropped, so ["city", "night"] becomes
		// "city/night". No tags leaves the text empty.
		foreach (string s in curInfo.tags)
		{
			tagText.text += s + "/";
		}
		if (tagText.text.Length > 0)
		{
			tagText.text = tagText.text.Substring(0, tagText.text.Length - 1);
		}
		directorText.text = LanguageTool.Instance.GetValue("ImageDetail_From") + ": " + curInfo.authorName;
		introText.text = curInfo.description;
	}
	private void fadePoster(bool visable)
	{
		// Fades the poster quad, and each renderer under it whose material has _Color, to fully
		// shown or hidden over AnimDuration.
		float visableValue = visable ? 1f : 0f;
		float duration = AnimDuration;

		Renderer renderer = posterQuard.GetComponent<Renderer>();
		Renderer[] renderers = posterQuard.GetComponentsInChildren<Renderer>();
		renderer.material.DOFade(visableValue, duration);
		foreach (Renderer temprenderer in renderers)
		{
			if (temprenderer.material.HasProperty("_Color"))
			{
				temprenderer.material.DOFade(visableValue, duration);
			}

		}
	}
	private void CreateFolder()
	{
		// Directory.CreateDirectory makes any missing folders on the path and returns their
		// DirectoryInfo.
		directory = Directory.CreateDirectory(PANORAMIC_IMAGE_PATH);
		if (!directory.Exists)
		{
			directory.Create();
		}
	}

	public void setPanoramicInfo(System.Collections.Generic.List<PictureInfo> item, int index)
	{
		// index selects the shown item and is later moved by the panoramic sphere.
		infoList = item;
		currIndex = index;
	}
	/// <summary>
	/// 图片下载回调
	/// </summary>
	/// <param name="info"></param>
	private void OnImageDwnDataListener(System.Collections.Generic.List<GalleryDownloadInfo> info)
	{
        BoxLog.debug("OnImageDwnDataListener  info:" + info.Count + " currentDownloadInfo:" + currentDownloadInfo);
        // The update for the current image, if present, is adopted and shown. An image found among
        // the local panoramic images then overrides it with a finished state, so a completed local
        // file beats any reported progress.
        foreach (GalleryDownloadInfo dataInfo in info)
        {
            BoxLog.debug("PanoramicImageDetail item.id = " + dataInfo.mId + ", infoList[" + currIndex + "].id = " + infoList[currIndex].id);
			if (dataInfo.mId == infoList[currIndex].id)
			{
				currentDownloadInfo = dataInfo;
                BoxLog.debug("OnImageDwnDataListener  currentDownloadInfo  " + currentDownloadInfo.state);
				checkDownloadState();
				if (dataInfo.progress < 100)
				{
                    BoxLog.debug("current panoImage ：" + dataInfo.mTitle + " progress: " + dataInfo.progress);
				}
				break;
			}
		}
		System.Collections.Generic.List<PhotoInfoObject> list = NativeInterfaceHelper.getInstance().getLocalPanoImage();
		foreach (PhotoInfoObject localImage in list)
		{
			if (infoList[currIndex].id == localImage.mId)
			{
				currentDownloadInfo = new GalleryDownloadInfo();
				currentDownloadInfo.state = (int)DBDownloadInfo.STATE.FINISHED;
				break;
			}
		}
		checkDownloadState();
	}

	private void OnDownloadFinishedListener(string beankey, int type)
	{
		System.Collections.Generic.List<PhotoInfoObject> list = NativeInterfaceHelper.getInstance().getLocalPanoImage();
		foreach (PhotoInfoObject info in list)
		{
			// A toast appears for every finished gallery download that matches a local image, but
			// the button turns to Finish only for the current image. A trailing .jpg, .png, .bmp
			// or .tif is cut from the title, so "beach.jpg" shows as "beach".
			if (type == DownloadInfo.DOWNLOAD_TYPE_GALLERY && beankey.Equals(info.mId + string.Empty))
			{
				if (info.mId == infoList[currIndex].id)
					downloadButton.SetState(DownloadButton.DownloadState.Finish);
				string title = info.title;
				title = Regex.Replace(title, @"(\.jpg|\.png|\.bmp|\.tif)$", string.Empty);
				string downloadSuccess = LanguageTool.Instance.GetValue("VideoDownloadListManager_DownLoadSuccess");
				GameObject topToast = Toast.showToast(title + downloadSuccess, 1f,false);
				topToast.transform.localPosition = new Vector3(0, 0, -8f);
			}
		}
	}
	/// <summary>
	/// 检查图片下载状态更新UI
	/// </summary>
	private void checkDownloadState()
	{
		// No info means nothing has started, so the button offers Start. The Start and Finish
		// branches return early if the button already shows that state. States not listed leave
		// the button unchanged.
		if (currentDownloadInfo == null)
		{
			if (downloadButton.DState == DownloadButton.DownloadState.Start)
				return;
			downloadButton.SetState(DownloadButton.DownloadState.Start);
		}
		else if (currentDownloadInfo.state == (int)DBDownloadInfo.STATE.NOTEXISTS)
		{//下载失败，显示失败状态
			downloadButton.SetState(DownloadButton.DownloadState.Failed);
		}
		else if (currentDownloadInfo.state == (int)DBDownloadInfo.STATE.FINISHED)
		{
			if (downloadButton.DState == DownloadButton.DownloadState.Finish)
				return;
			downloadButton.SetProgress(currentDownloadInfo.progress);
			downloadButton.SetState(DownloadButton.DownloadState.Finish);
			isDownloading = false;
		}
		else if (currentDownloadInfo.state == (int)DBDownloadInfo.STATE.PAUSE)
		{
			downloadButton.SetState(DownloadButton.DownloadState.Pause);
		}
		else if (currentDownloadInfo.state == (int)DBDownloadInfo.STATE.DOWNLOADING)
		{
			downloadButton.SetProgress(currentDownloadInfo.progress);
			downloadButton.SetState(DownloadButton.DownloadState.Downloading);
		}
		else if (currentDownloadInfo.state == (int)DBDownloadInfo.STATE.WAITING)
		{
			downloadButton.SetState(DownloadButton.DownloadState.Waiting);
		}

	}



	/// <summary>
	/// UIButton item对象获取焦点事件
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="isFocus"></param>
	/// <param name="isStayGroupFocus"></param>
	private void UIButtonOnFocusChangeListener(GameObject sender, bool isFocus, bool isStayGroupFocus)
	{
		// Tints every RawImage under the sender white on focus and gray otherwise, over 0.4 s.
		RawImage[] images = sender.GetComponentsInChildren<RawImage>();
		foreach (RawImage img in images)
		{
			img.DOColor(isFocus ? Color.white : UIColor.Gray, 0.4f);
		}
	}


	/// <summary>
	/// 点击事件
	/// </summary>
	/// <param name="sender"></param>
	public void OnDownloadClick(GameObject sender)
	{
		if (!NativeInterfaceHelper.getInstance().isNetworkAviliable())
		{
			return;
		}
		int ret = 0;
		int state = Androidispacher.Instance.getLoginState();

		// The action follows the button's current state. Start creates a task and Downloading
		// pauses it. Pause and Failed resume by currentDownloadInfo.downloadId, Waiting pauses,
		// and Finish does nothing.
		switch (downloadButton.DState)
		{
			case DownloadButton.DownloadState.Start:
				startDownload();
				break;
			case DownloadButton.DownloadState.Downloading:
				pauseDownload();
				break;
			case DownloadButton.DownloadState.Pause:
				ret = DELocalManager.getInstance().resumeDownloadTask(currentDownloadInfo.downloadId);
				showToastFromResume(ret);
				break;
			case DownloadButton.DownloadState.Failed:
				ret = DELocalManager.getInstance().resumeDownloadTask(currentDownloadInfo.downloadId);
				showToastFromResume(ret);
				downloadButton.SetState(DownloadButton.DownloadState.Start);
				break;
			case DownloadButton.DownloadState.Waiting:
				DELocalManager.getInstance().pauseDownloadTask(currentDownloadInfo.downloadId);
				break;

			case DownloadButton.DownloadState.Finish:
				break;
		}
	}

	private void pauseDownload()
	{
		string pauseDownLoad = LanguageTool.Instance.GetValue("VideoDetailsManager_PauseDownLoad");
		GameObject topToast = Toast.showToast(pauseDownLoad, 1f,false);
		topToast.transform.localPosition = new Vector3(0, 0, -8f);
		// The button switches to Pause at once, without waiting for a progress update.
		DELocalManager.getInstance().pauseDownloadTask(currentDownloadInfo.downloadId);
		downloadButton.SetState(DownloadButton.DownloadState.Pause);
	}
	/// <summary>
	/// 开启下载任务
	/// </summary>
	private void startDownload()
	{
		isDownloading = true;
		// Only the task is created here. The button changes when the download listener reports
		// progress for this image's id.
		NativeInterfaceHelper.getInstance().createPhotoTask(infoList[currIndex]);
		BoxLog.debug("startDownload and setOnImageDwnDataListener ");
	}
	/// <summary>
	/// 断点下载返回结果
	/// </summary>
	/// <param name="ret">返回值</param>
	private void showToastFromResume(int ret)
	{
		GameObject topToast = null;
		// Codes 0, 2, 3 and 4 map to continue, low internal storage, low external storage and
		// missing-file messages. Any other code shows no toast.
		switch (ret)
		{
			case 0:
				string downloadContiue = LanguageTool.Instance.GetValue("AppDetailManager_ContinueDownLoading");
				topToast = Toast.showToast(downloadContiue, 1f,false);
				break;
			case 2:
				string downloadDeviceNotEnough = LanguageTool.Instance.GetValue("AppDetailManager_InnerStorageLack");
				topToast = Toast.showToast(downloadDeviceNotEnough, 1f, false);
				break;
			case 3:
				string downloadSDCardLack = LanguageTool.Instance.GetValue("AppDetailManager_ExternalStorageLack");
				topToast = Toast.showToast(downloadSDCardLack, 1f, false);
				break;
			case 4:
				string pleaseReDown = LanguageTool.Instance.GetValue("AppDetailManager_FileNotExistsAndReDownLoad");
				topToast = Toast.showToast(pleaseReDown, 1f, false);
				break;
		}
		if (topToast != null)
		{
			topToast.transform.localPosition = new Vector3(0, 0, -8f);
		}
	}


	private void OnPlayClick(GameObject sender)
	{
        launchPanoramicScene();
	}
    //加载全景播放场景
    private void launchPanoramicScene() {
        // The sphere gets the whole list and current index, and each index change comes back
        // through onCurrIndexChanged.
        PanoramicSphere panoramicSphere = SceneLoader.Instance.loadPanoramicSphere(false);
        panoramicSphere.setListData(infoList, currIndex);
        panoramicSphere.AddOnItemIndexChangeHandler(onCurrIndexChanged); 
    }

    /// <summary>
    /// 翻图的视图切内容会切
    /// </summary>
    /// <param name="index"></param>
    private void onCurrIndexChanged(int index) {
        // The old image's download info is cleared first so its state does not carry over.
        // initData then rebuilds it.
        currIndex = index;
        currentDownloadInfo = null;
        initData();    
    }


	public override void OnFocusChange(bool hasFocus, GameObject focusItem)
	{
		// Key focus reuses the gaze highlight handlers, so both input modes look the same.
		if (hasFocus)
		{
			OnGazeItemStart(focusItem);
		}
		else
		{
			OnGazeItemExit(focusItem);
		}
	}

	public override void OnFocusLost()
	{
		
		base.OnFocusLost();
	}

	public override void OnFocusItemClick(GameObject focusItem)
	{
		// Clicks are ignored while any DOTween tween plays, such as the panels sliding in. The
		// action follows currentFocus, not the passed item.
		if (DOTween.TotalPlayingTweens() != 0)
		{
			return;
		}
		if (currentFocus == playBtnObj)
		{
			OnPlayClick(focusItem);
		}
		else if (currentFocus == downloadBtnObj)
		{
			OnDownloadClick(focusItem);
		}
	}

	public override GameObject GetCurrentFocus()
	{
		return currentFocus;
	}


	public override bool OnBackPress()
	{
		if (DOTween.TotalPlayingTweens() != 0)
		{
			return true;
		}
		return false;
	}

	public override GameObject FindFocus(ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup)
	{
		// While isTipShowNNotClick is set, focus stays on this group with no item.
		if (isTipShowNNotClick)
		{
			mNextFocusGroup = this;
			return null;
		}
		// Every direction toggles between the two buttons. The download button is reachable only
		// when it is active.
		if (currentFocus == playBtnObj)
		{
			if (downloadBtnObj.activeSelf)
			{
				currentFocus = downloadBtnObj;
			}
		}
		else if (currentFocus == downloadBtnObj)
		{
			currentFocus = playBtnObj;
		}
		mNextFocusGroup = this;
		return currentFocus;
	}


	public override bool OnFinishSelfAnimation()
	{
		// Panels slide back off screen and the poster moves away along Z. The GameObject is
		// destroyed when the bottom panel's tween completes.
		topTrans.DOLocalMoveY(uiHeight, AnimDuration, false);
		bottomTrans.DOLocalMoveY(-uiHeight, AnimDuration, false).OnComplete(delegate { Destroy(gameObject); });

		posterQuard.transform.DOLocalMoveZ(20f, AnimDuration, false);
		return true;
	}

	public override void OnFocusAgain()
	{
		BoxLog.debug("OnFocusAgain " + action);
		base.OnFocusAgain();
	}



	public override void OnGazeItemClick(GameObject gazeItem)
	{

		if (DOTween.TotalPlayingTweens() != 0)
		{
			return;
		}
		if (gazeItem == playBtnObj)
		{
			OnPlayClick(gazeItem);
		}
		else if (gazeItem == downloadBtnObj)
		{
			OnDownloadClick(gazeItem);
		}
	}

	public override void OnGazeItemStart(GameObject gazeItem)
	{
		// The play button shows sprite 1 while gazed at and sprite 0 otherwise. The download
		// button handles its own gaze look.
		if (gazeItem == playBtnObj)
		{
			gazeItem.GetComponent<Image>().sprite = playSprite[1];
		}
		else if (gazeItem == downloadBtnObj)
		{
			downloadButton.OnGaveChange(true);
		}
	}

	public override void OnGazeItemExit(GameObject gazeItem)
	{
		if (gazeItem == playBtnObj)
		{
			gazeItem.GetComponent<Image>().sprite = playSprite[0];
		}
		else if (gazeItem == downloadBtnObj)
		{
			downloadButton.OnGaveChange(false);
		}
	}
}
