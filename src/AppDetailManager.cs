/*
 * Shows the detail panel for one app package and drives a single button that downloads, updates or
 * launches it. The app data either comes in through setAppInfo before Start, or Start requests it
 * by id from the data source. SetData then fills the text fields, the screenshots and the icon,
 * and asks the local download manager for the current install state. Start registers callbacks for
 * download-list changes, install results and download errors, and OnDestroy removes them. Each
 * callback updates mDownloadInfo, installState or mButtonClick, then SetDownloadState redraws the
 * button. Focus moves up and down between the button and the screenshot scroll view, which Start
 * links to each other.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Download.Data;

public class AppDetailManager : FocusGroup
{
	/// <summary>
	/// Bytes per megabyte (1024 × 1024); coverrAppSize divides the file size by it, so 5,242,880
	/// bytes is shown as "5M".
	/// </summary>
	private const long FORMAT_SIZE = 1048576;

	/// <summary>
	/// True while focus is on the download button and false while it is in the screenshot scroll
	/// view; left and right moves in FindFocus keep focus on whichever side this records.
	/// </summary>
	private bool isFocusOnButton = true;
	/// <summary>
	/// Gate for OnDownloadButtonClick, which ignores clicks while this is false. The click itself
	/// clears it. SetDownloadState sets it again only for states that allow an action, and a
	/// download-error callback may also set it.
	/// </summary>
	private bool mButtonClick = true;

	public GameObject AppIcon;
	public GameObject AppTitle;
	public GameObject AppInfoMessage;
	public GameObject AppSize;
	public GameObject AppDetailMsg;
	public GameObject Screenshot;
	/// <summary>
	/// If this is still null when Start runs, Start fetches the info by mShowAppId instead.
	/// </summary>
	public BoxApkInfo mBoxApkItemInfo;

	private StoreDetailScrollview mStoreDetailScrollview;
	/// <summary>
	/// Null means no download task is known for this package. checkAppState can fill it through
	/// ref, the download listener replaces it, and a successful install clears it.
	/// </summary>
	private APKDownloadInfo mDownloadInfo;

	public GameObject downloadBtnObj;
	public DownloadButton downloadButton;
	/// <summary>
	/// Compared against the DownloadInfo state constants; -1 is shown as a plain Start button.
	/// </summary>
	private int installState;

	/// <summary>
	/// Has an effect only if called before Start runs; appId is used only when appInfo is null.
	/// </summary>
	public void setAppInfo(BoxApkInfo appInfo, string appId)
	{
		this.mBoxApkItemInfo = appInfo;
		this.mShowAppId = appId;
	}

	private string mShowAppId;	

	private void Start ()
	{
		DELocalManager.getInstance ().setOnApkDwnDataListener (mOnDownloadChangeListener);
		Androidispacher.Instance.RegistAppInstallCall(notifyAppInstallState);
		Androidispacher.Instance.RegistDownloadErrorCall(onDownloadErrorCallback);
		// Both components are looked up before SetData can run, because SetData and
		// SetDownloadState use them.
		downloadButton = downloadBtnObj.GetComponent<DownloadButton> ();
		downloadButton.setIsApkButton (true);
		mStoreDetailScrollview = Screenshot.GetComponent<StoreDetailScrollview> ();
		mNextFocusDown = mStoreDetailScrollview;
		mStoreDetailScrollview.mNextFocusUp = this;
		if( mBoxApkItemInfo != null ){
			SetData();		
		}else{
			// The request is asynchronous. If no info comes back, the panel stays unfilled and
			// mBoxApkItemInfo stays null.
			DataSourceProxy.ShareInstance().requestApkInfo(mShowAppId,( rtn,  errMessage,  boxApkInfo )=> {			
				BoxLog.debug("The video ApkInfo is:"+rtn);			
				if (boxApkInfo != null) {
					mBoxApkItemInfo = boxApkInfo;
					SetData ();
				}
			});
				

		}
		// Direction handling stays disabled while this panel exists; OnDestroy turns it back on.
		ActionBarDispatcher.GetInstance ().DisableDirection (true);

		// In gaze mode the button starts in its unfocused look.
		if (GvrViewer.Instance.GazeInputEnabled) {
			OnFocusChange (false, downloadBtnObj);
		}
	}

	/// <summary>
	/// Undoes each registration made in Start so the managers stop calling into a destroyed panel.
	/// </summary>
	public override void OnDestroy()
	{
		DELocalManager.getInstance ().removeApkDwnDataListener (mOnDownloadChangeListener);
		Androidispacher.Instance.UnRegistAppInstallCall(notifyAppInstallState);
		ActionBarDispatcher.GetInstance ().DisableDirection (false);
		Androidispacher.Instance.UnRegistDownloadErrorCall(onDownloadErrorCallback);
	}

	private void SetData()
	{
		Text appTitle = AppTitle.GetComponent<Text> ();
		// The version is appended in rich-text tags, e.g. title "Game" with version "1.2" renders
		// as "Game  V1.2" with the version in a larger cyan font.
		appTitle.text = mBoxApkItemInfo.title + "  <color=#20f2f7><size=58>V" + mBoxApkItemInfo.versionName + "</size></color>";

		Text appInfoMsg = AppInfoMessage.GetComponent<Text> ();
		appInfoMsg.text = coverAppMessage();

		Text appsize = AppSize.GetComponent<Text> ();
		appsize.text = coverrAppSize();

		Text appDetailMsg = AppDetailMsg.GetComponent<Text> ();
		string appDetailMsgInfo = mBoxApkItemInfo.description;
		// Descriptions over 50 characters are cut to the first 50 plus "...", so an 80-character
		// text shows as 53 characters.
		if (appDetailMsgInfo.Length > 50) {
			appDetailMsgInfo = appDetailMsgInfo.Substring (0, 50) + "...";
		}
		appDetailMsg.text = appDetailMsgInfo;

		mStoreDetailScrollview.SetUrlList(mBoxApkItemInfo.id);
		AppIcon.GetComponent<ImageView>().setDisplay(TDImageWrap.getAppIcon(mBoxApkItemInfo.appId,100,100),StereoMode.SDS2D,true,null);

		// Returns the install state and may also set mDownloadInfo through ref, so both are
		// current before the button is drawn.
		installState = DELocalManager.getInstance ().checkAppState (mBoxApkItemInfo, ref mDownloadInfo);
		SetDownloadState ();
	}

	/// <summary>
	/// With no task, the button follows installState; with a task, it follows the task's state.
	/// mButtonClick is cleared first and set again only for no task, SUCCESS, or STATE_INSTALL.
	/// </summary>
	private void SetDownloadState()
	{
		BoxLog.debug("SetDownloadState mDownloadInfo=" + mDownloadInfo+", installState="+installState);
		mButtonClick = false;
		if( mDownloadInfo==null ){
			mButtonClick = true;
			if( installState == -1 ){

				downloadButton.SetState(DownloadButton.DownloadState.Start);
			}else if( installState == DownloadInfo.STATE_INSTALL ){
				downloadButton.SetState(DownloadButton.DownloadState.STATE_INSTALL);
			}else if( installState == DownloadInfo.STATE_UPDATE ){
				downloadButton.SetState(DownloadButton.DownloadState.STATE_UPDATE);
			}

			// Relies on the numeric order of the state constants: any state from STATE_INSTALLING
			// upward shifts the info texts.
			if( installState >= DownloadInfo.STATE_INSTALLING ){
				MoveMessagePosition();
			}

		}else{
			BoxLog.debug("SetDownloadState mDownloadInfo.state=" + mDownloadInfo.state);
			if( mDownloadInfo.state == DownloadInfo.FAILED ){
				downloadButton.SetState(DownloadButton.DownloadState.Failed);
				// A failed download of an app that already has an older version installed shows
				// Update instead of Failed.
				if( installState == DownloadInfo.STATE_UPDATE ){
					downloadButton.SetState(DownloadButton.DownloadState.STATE_UPDATE);
				}
			}else if( mDownloadInfo.state == DownloadInfo.PAUSE ){
				downloadButton.SetState(DownloadButton.DownloadState.Pause);
			}else if( mDownloadInfo.state == DownloadInfo.WAITING ){
				downloadButton.SetProgress(mDownloadInfo.progress);
				downloadButton.SetState(DownloadButton.DownloadState.Waiting);
			}else if( mDownloadInfo.state == DownloadInfo.SUCCESS ){
				mButtonClick = true;
				MoveMessagePosition();
				downloadButton.SetState(DownloadButton.DownloadState.Finish);
			}else if( mDownloadInfo.state == DownloadInfo.STATE_INSTALLING ){
				downloadButton.SetState(DownloadButton.DownloadState.STATE_INSTALLING);
				BoxLog.debug("SetDownloadState show installing");
			}else if( mDownloadInfo.state == DownloadInfo.STATE_INSTALLFAILED ){
				BoxLog.debug("SetDownloadState show install failed");
				downloadButton.SetState(DownloadButton.DownloadState.STATE_INSTALLFAILED);
			}else if( mDownloadInfo.state == DownloadInfo.STATE_INSTALL ){
				mButtonClick = true;
				downloadButton.SetState(DownloadButton.DownloadState.STATE_INSTALL);
			}else if( mDownloadInfo.state == DownloadInfo.RUNNING ){
				downloadButton.SetProgress( mDownloadInfo.progress );
				downloadButton.SetState(DownloadButton.DownloadState.Downloading);
			}
			if( mDownloadInfo.state>=DownloadInfo.STATE_INSTALLING ){
				MoveMessagePosition();
			}
		}
	}
	/// <summary>
	/// Moves the info and size texts to x = 200 and keeps their y, so calling it more than once
	/// gives the same layout.
	/// </summary>
	private void MoveMessagePosition(){
		Vector3 msgPos = AppInfoMessage.GetComponent<RectTransform> ().anchoredPosition3D;
		Vector3 sizePos = AppSize.GetComponent<RectTransform> ().anchoredPosition3D;
		AppInfoMessage.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3(200f, msgPos.y, 0);
		AppSize.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3(200f, sizePos.y, 0);
	}

	/// <summary>
	/// Receives the full task list and uses only the first entry whose key equals this package
	/// name. For that entry it re-reads the install state and redraws; an empty list or a list
	/// without a match changes nothing.
	/// </summary>
	private void mOnDownloadChangeListener(List<APKDownloadInfo> info)
	{
		BoxLog.debug("mOnDownloadChangeListener info = "+info);
		if (info.Count > 0)
		{
			foreach(APKDownloadInfo download in info)
			{
				if( download.getBeanKey() == mBoxApkItemInfo.packageName ){
					mDownloadInfo = download;
					installState = DELocalManager.getInstance().getInstallState(mBoxApkItemInfo.packageName,mBoxApkItemInfo.versionCode);
					BoxLog.debug ("AppDetailManager packageName:"+ download.getBeanKey()+" installState:"+download.installState+" downloadSpeed:"+download.downloadSpeed+" progress:"+download.progress);
					SetDownloadState();
					return;
				}
			}
		}
	}

	/// <summary>
	/// Joins genre titles with "|", e.g. Action and Puzzle give "Action|Puzzle"; null or empty
	/// genres give an empty string.
	/// </summary>
	private String coverAppMessage(){
		string appMessage = string.Empty;
		List<BoxApkGenresItem> genres = mBoxApkItemInfo.genres;
		bool isFirst = true;
		if (genres != null) {
			foreach (BoxApkGenresItem item in genres) {
				if (isFirst) {
					isFirst = false;
				} else {
					appMessage += "|";

				}
				appMessage += item.title;
			}
		}
		return appMessage;
	}

	/// <summary>
	/// Produces e.g. "5M  1200" followed by the localized install-times suffix.
	/// </summary>
	private String coverrAppSize(){
		string times = LanguageTool.Instance.GetValue ("AppDetailManager_InstallTimes");
		string appSize = mBoxApkItemInfo.fileSize/FORMAT_SIZE +"M";
		appSize = appSize +"  "+mBoxApkItemInfo.installationTimes+times;
		return appSize;
	}

	public override void OnFocusChange(bool hasFocus, GameObject focusItem)
	{
		// Only the download button has a focus look to update.
		if (focusItem == downloadBtnObj)
		{
			downloadButton.OnGaveChange(hasFocus);
		}
	}

	/// <summary>
	/// Up always lands on the download button in this group, and down always lands on the scroll
	/// view's current item. Left and right keep focus on the side isFocusOnButton records, and
	/// other directions fall back to the base class.
	/// </summary>
	public override GameObject FindFocus(ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup)
	{
		if (direction == ViewFocus.NextFoucsDirection.nextUp || direction == ViewFocus.NextFoucsDirection.nextDown )
		{
			if (isFocusOnButton)
			{
				switch (direction)
				{
				case ViewFocus.NextFoucsDirection.nextUp:
					BoxLog.debug ("ViewFocus.NextFoucsDirection.nextDown isFocusOnButton is :" + isFocusOnButton);
					isFocusOnButton = true;
					mNextFocusGroup = this;
					return GetCurrentFocus ();
				case ViewFocus.NextFoucsDirection.nextDown:
					BoxLog.debug ("ViewFocus.NextFoucsDirection.nextUp isFocusOnButton is :" + isFocusOnButton);
					isFocusOnButton = false;
					mNextFocusGroup = mStoreDetailScrollview;
					return mStoreDetailScrollview.GetCurrentFocus ();
				}
			}
			else
			{
				switch (direction)
				{
				case ViewFocus.NextFoucsDirection.nextUp:
					isFocusOnButton = true;
					mNextFocusGroup = this;
					return GetCurrentFocus ();
				case ViewFocus.NextFoucsDirection.nextDown:
					isFocusOnButton = false;
					mNextFocusGroup = mStoreDetailScrollview;
					return mStoreDetailScrollview.GetCurrentFocus ();
				}
			}

		}

		if (direction == ViewFocus.NextFoucsDirection.nextLeft || direction == ViewFocus.NextFoucsDirection.nextRight)
		{
			if (isFocusOnButton)
			{
				isFocusOnButton = true;
				mNextFocusGroup = this;
				return GetCurrentFocus ();
			}
			else
			{
				isFocusOnButton = false;
				mNextFocusGroup = mStoreDetailScrollview;
				return mStoreDetailScrollview.GetCurrentFocus ();
			}
		}

		return base.FindFocus (direction, out mNextFocusGroup);
	}

	/// <summary>
	/// Any click is treated as a button click, since GetCurrentFocus only ever returns the download
	/// button.
	/// </summary>
	public override void OnFocusItemClick(GameObject focusItem)
	{
		OnDownloadButtonClick ();
	}

	public override GameObject GetCurrentFocus()
	{
		return downloadBtnObj;
	}

	/// <summary>
	/// Does nothing without network or while the gate is closed. With no task, it starts a download
	/// or update, or launches the installed app. With a task, a finished download asks for
	/// confirmation and then resumes the task after a countdown, and an installed app is launched.
	/// The final SetDownloadState reopens the gate where the state allows it.
	/// </summary>
	public void OnDownloadButtonClick()
	{		
		if (!NativeInterfaceHelper.getInstance ().isNetworkAviliable ()) {
			return;
		}
		BoxLog.debug("OnDownloadButtonClick mDownloadInfo=" + mDownloadInfo+",installState="+installState+"  mButtonClick ="+mButtonClick);
		if(!mButtonClick){
			return;
		}
		mButtonClick = false;
		if (mDownloadInfo == null) {
			// Covers -1 and 0, i.e. not yet installed.
			if (installState <= 0) {
				// True means the downloading-tips screen was shown instead; the click is given
				// back and no task is created.
				bool showDownloadingTipsResult = SceneLoader.Instance.loadDownloadingTips ();
				if (showDownloadingTipsResult) {
					mButtonClick = true;
					return;
				}
				NativeInterfaceHelper.getInstance().createAppTask(mBoxApkItemInfo);
			} else if (installState == DownloadInfo.STATE_INSTALL) {
				NativeInterfaceHelper.getInstance ().launchApp (mBoxApkItemInfo.packageName, string.Empty, false);
			} else if (installState == DownloadInfo.STATE_UPDATE) {
				bool showDownloadingTipsResult = SceneLoader.Instance.loadDownloadingTips ();
				if (showDownloadingTipsResult) {
					mButtonClick = true;
					return;
				}
				NativeInterfaceHelper.getInstance().createAppTask(mBoxApkItemInfo);
			}
		} else {
			BoxLog.debug("OnDownloadButtonClick mDownloadInfo.state=" + mDownloadInfo.state);
			if ( mDownloadInfo.state == DownloadInfo.SUCCESS ) {
				string showMsg = LanguageTool.Instance.GetValue ("NativeInterfaceHelper_GotoInstall");
				// Cancel does nothing; only the confirm path resumes the task.
				SceneLoader.Instance.ShowAlertDialog (showMsg, cancel => {
				}
				, sure => {
					SceneLoader.Instance.ShowCountDown(()=>{
						DELocalManager.getInstance().resumeDownloadTask(mDownloadInfo.downloadId);
					}, false);

				});

			} else if ( mDownloadInfo.state == DownloadInfo.STATE_INSTALL ) {
				BoxLog.debug ("OnDownloadButtonClick mBoxApkItemInfo.packageName = " + mBoxApkItemInfo.packageName);
				NativeInterfaceHelper.getInstance ().launchApp (mBoxApkItemInfo.packageName, string.Empty, false);
			}
		}
		SetDownloadState ();
	}

	/// <summary>
	/// Any code except the two creation-success codes re-enables the button. The success codes keep
	/// it disabled until a later SetDownloadState sets it again.
	/// </summary>
	private void onDownloadErrorCallback(int errorCode)
	{
		BoxLog.debug("AppDetailManager onDownloadErrorCallback errorCode  "+errorCode);
		mButtonClick = true;
		switch (errorCode)
		{
		case Androidispacher.RET_CREATE_DOWNLOAD_SUCCESS:
		case Androidispacher.RET_CREATE_DOWNLOAD_SUCCESS_1:
			mButtonClick = false;
			break;
		case Androidispacher.RET_CREATE_DOWNLOAD_STORAGEFULL:
			break;
		case Androidispacher.RET_CREATE_DOWNLOAD_ALREADY_EXIST:
			break;
		case Androidispacher.RET_CREATE_DOWNLOAD_JSON_ERROR:
		case Androidispacher.RET_CREATE_DOWNLOAD_FILESIZE_ERROR:
		case Androidispacher.RET_CREATE_DOWNLOAD_FETCHURL_ERROR:
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Strips a trailing ".apk" or ".zip" from the title, e.g. "Game.apk" becomes "Game". The
	/// message defaults to the localized failure text followed by the code, and known codes replace
	/// it. A toast is shown for every package, but only code "1" for this panel's package resets
	/// the button to the installed state.
	/// </summary>
	public void notifyAppInstallState(string package, string errorCode, string title)
	{
		title = Regex.Replace(title, @"(\.apk|\.zip)$", String.Empty);
		string message =  LanguageTool.Instance.GetValue("AppDetailManager_InstallFailed")+errorCode;
		if ("1".Equals(errorCode))
		{
			message = title + LanguageTool.Instance.GetValue("AppDetailManager_InstallSuccess");
			if (mBoxApkItemInfo != null && package == mBoxApkItemInfo.packageName) {
				mDownloadInfo = null;
				installState = DownloadInfo.STATE_INSTALL;
				SetDownloadState();
			}
		}
		else if ("-1".Equals(errorCode))
		{
			message = LanguageTool.Instance.GetValue("AppDetailManager_AppExistsAlready");
		}
		else if ("-4".Equals(errorCode))
		{
			message = LanguageTool.Instance.GetValue("AppDetailManager_BuiltInStorageLack");
		}
		else if ("-104".Equals(errorCode))
		{
			message = LanguageTool.Instance.GetValue("AppDetailManager_ApkSignError");
		}
		else if ("1000".Equals(errorCode))
		{
			message = LanguageTool.Instance.GetValue("AppDetailManager_ApkFileError");
		}
		else if ("1001".Equals(errorCode))
		{
			message = LanguageTool.Instance.GetValue("AppDetailManager_ApkInstallPathError");
		}
		else if ("1002".Equals(errorCode))
		{
			message = LanguageTool.Instance.GetValue("AppDetailManager_ApkDecompressError");
		}
		Toast.showToast(message, 1, false);
	}

	/// <summary>
	/// Codes 0, 2, 3 and 4 show localized toasts; code 1 and any other code show nothing.
	/// </summary>
	private void showToastFromResume(int ret)
	{
		switch(ret)
		{
		case 0:
			string showcontineMsg = LanguageTool.Instance.GetValue ("AppDetailManager_ContinueDownLoading");
			Toast.showToast (showcontineMsg , 1, false);
			break;
		case 1:
			break;
		case 2:
			string showInnerStorageLackMsg = LanguageTool.Instance.GetValue ("AppDetailManager_InnerStorageLack");
			Toast.showToast (showInnerStorageLackMsg , 1, false);
			break;
		case 3:
			string showExternalStorageLackMsg = LanguageTool.Instance.GetValue ("AppDetailManager_ExternalStorageLack");
			Toast.showToast (showExternalStorageLackMsg , 1, false);
			break;
		case 4:
			string showFileNotExistMsg = LanguageTool.Instance.GetValue ("AppDetailManager_FileNotExistsAndReDownLoad");
			Toast.showToast (showFileNotExistMsg , 1, false);
			break;
		}
	}

	public override bool OnBackPress()
	{
		// Clears the downloading tip, then lets the scroll view handle back and returns its
		// result.
		SceneLoader.Instance.setDestoryDwonloadTip ();
		return mStoreDetailScrollview.OnBackPress ();
	}

	public override void OnGazeItemClick(GameObject gazeItem)
	{
		BoxLog.debug ("OnGazeItemClick gazeItem = " + gazeItem+", downloadBtnObj = "+downloadBtnObj);
		if (gazeItem == downloadBtnObj) {
			OnFocusItemClick (gazeItem);
		}
		// A gaze click inside the screenshot area sends an Up-arrow key-up to the focus manager.
		if(mStoreDetailScrollview!=null && mStoreDetailScrollview.isGazeItemInThis(gazeItem)){
			FocusManager.Singleton.OnKeyCodeUp (KeyCode.UpArrow);
		}
	}

	public override void OnGazeItemStart(GameObject gazeItem)
	{
		if (gazeItem == downloadBtnObj) {
			OnFocusChange (true, downloadBtnObj);
		}
	}

	public override void OnGazeItemExit(GameObject gazeItem)
	{
		if (gazeItem == downloadBtnObj) {
			OnFocusChange (false, downloadBtnObj);
		}
	}

	public override void OnFocusLost()
	{
		base.OnFocusLost ();
		// The raycaster is disabled so gaze input stops hitting this panel while another group has
		// focus.
		transform.GetComponentInChildren<UnityEngine.UI.GraphicRaycaster>().enabled = false;
	}

	public override void OnFocusAgain()
	{
		base.OnFocusAgain ();
		// Restores the raycaster only if the base class reports this group as focused again.
		transform.GetComponentInChildren<UnityEngine.UI.GraphicRaycaster>().enabled = focused;
	}

	private static AlertDialog.OnButtonItemClick ep;
}
