/*
 * Lists the download tasks of one type (game or app) in a Gallery cover flow and lets the user
 * pause, resume, launch or delete them. Start sets the labels, registers callbacks for
 * download-list changes and install results, and then initData builds the first list from
 * DELocalManager. Each later download-list change rebuilds the adapter. Both paths leave out
 * installed entries and one fixed package name. setDownloadtype must run before Start, which reads
 * the type for the heading and the first query.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Download.Data;

public class AppDownloadingListManager : FocusGroup
{
	/// <summary>
	/// Defaults to games unless setDownloadtype changes it.
	/// </summary>
	private int downloadType = DownloadInfo.DOWNLOAD_TYPE_GAME;

	private List<DownloadInfo> downloadingList;
	private BaseAdapter baseAdapter;
	private Gallery coverFlow;
	public GameObject contentView;
	public Text FirstLetter;
	public Text Downloading;

	/// <summary>
	/// Here true blocks clicks: OnFocusItemClick sets it, and the next download-list change clears
	/// it.
	/// </summary>
	private bool mButtonClick;

	/// <summary>
	/// Refills the shown list from the full task list, keeping entries of this type that are not
	/// installed and not the excluded package, and hands a new adapter to the gallery.
	/// </summary>
	void mOnDownloadChangeListener(List<APKDownloadInfo> info)
	{
		mButtonClick = false;
		downloadingList.Clear();

		foreach (APKDownloadInfo item in info) {
			if (item.downloadType == downloadType && item.state!=DownloadInfo.STATE_INSTALL && !"com.pelbefen.boxlauncher".Equals(item.pkgName)) {
				downloadingList.Add (item);
			}
		}
		baseAdapter = new DownloadingAdapter (downloadingList);
		coverFlow.OnDataChanged (baseAdapter);
	}
	
	public void setDownloadtype(int type){
		this.downloadType = type;
	}

	private void Start()
	{
		if(downloadType==DownloadInfo.DOWNLOAD_TYPE_APP){			
			FirstLetter.text = LanguageTool.Instance.GetValue ("AppDownloadingListManager_App");
		}else{			
			FirstLetter.text = LanguageTool.Instance.GetValue ("AppDownloadingListManager_Game");
		}
		Downloading.text = LanguageTool.Instance.GetValue("AppDownloadingListManager_Downloading");

		coverFlow = contentView.GetComponent<Gallery>();
		DELocalManager.getInstance ().setOnApkDwnDataListener (mOnDownloadChangeListener);
		Androidispacher.Instance.RegistAppInstallCall(notifyAppInstallState);
		initData();
	}

	private void initData(){
		// Asks the manager for only this type's tasks, so the loop below does not filter by type
		// again.
		List<DownloadInfo> downloadList= DELocalManager.getInstance ().getTypeDownloadLists(downloadType, false);
		BoxLog.debug("dlist="+downloadList.Count);
		{
			downloadingList = new List<DownloadInfo> ();
			foreach (DownloadInfo item in downloadList) {
				BoxLog.debug ("downloadingList info=" + item.getBeanKey () + ",status=" + item.getState () + ",name=" + item.mTitle);
				// Every entry is cast to APKDownloadInfo; any other type would throw
				// InvalidCastException here.
				APKDownloadInfo apk = (APKDownloadInfo)item;
				if (item.state!=DownloadInfo.STATE_INSTALL && !"com.pelbefen.boxlauncher".Equals(apk.pkgName)) {
					downloadingList.Add (item);
				}
			}
			baseAdapter = new DownloadingAdapter (downloadingList);
			// setAdapter is used for a full build; the listener uses OnDataChanged to refresh the
			// existing gallery.
			coverFlow.setAdapter (baseAdapter);
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		DELocalManager.getInstance ().removeApkDwnDataListener (mOnDownloadChangeListener);
		Androidispacher.Instance.UnRegistAppInstallCall(notifyAppInstallState);
	}

	/// <summary>
	/// Uses the same code-to-message mapping as the detail panel but only shows the toast; it
	/// changes no list state.
	/// </summary>
	public void notifyAppInstallState(string package, string errorCode, string title)
	{
		title = System.Text.RegularExpressions.Regex.Replace(title, @"(\.apk|\.zip)$", System.String.Empty);
		string message =  LanguageTool.Instance.GetValue("AppDetailManager_InstallFailed")+errorCode;
		if ("1".Equals(errorCode))
		{
			message = title + LanguageTool.Instance.GetValue("AppDetailManager_InstallSuccess");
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

	public override void OnFocusChange(bool hasFocus, GameObject focusItem)
	{
	}

	/// <summary>
	/// Reads the task bound to the clicked gallery item. Paused, finished, failed and
	/// install-failed tasks are resumed, and the result is reported by toast. Running and waiting
	/// tasks are paused. Installed apps are launched by their bean key. The gate stays closed until
	/// the next download-list change.
	/// </summary>
	public override void OnFocusItemClick(GameObject focusItem)
	{
		Download.Data.APKDownloadInfo gameInfo = (Download.Data.APKDownloadInfo)coverFlow.GetGameObjectData(focusItem);

		BoxLog.debug("OnDownloadButtonClick gameInfo="+gameInfo+"  mButtonClick ="+mButtonClick + "  state:" + gameInfo.getState());
		if (!NativeInterfaceHelper.getInstance ().isNetworkAviliable ()) {
			return;
		}
		if (mButtonClick) {
			return;
		}
		mButtonClick = true;
		int ret=0;
		switch (gameInfo.getState()) {
		case DownloadInfo.PAUSE: //暂停中
		case DownloadInfo.SUCCESS:
			ret = DELocalManager.getInstance().resumeDownloadTask(gameInfo.downloadId);
			showToastFromResume(ret);
			break;
		case DownloadInfo.RUNNING: //下载中
			Toast.showToast (LanguageTool.Instance.GetValue("AppDetailManager_PauseTask"), 1, false);
			DELocalManager.getInstance().pauseDownloadTask(gameInfo.downloadId);
			break;
		case DownloadInfo.FAILED: //错误
			ret = DELocalManager.getInstance().resumeDownloadTask(gameInfo.downloadId);
			showToastFromResume(ret);
			break;
		case DownloadInfo.STATE_INSTALLFAILED: //安装错误
			ret = DELocalManager.getInstance().resumeDownloadTask(gameInfo.downloadId);
			showToastFromResume(ret);
			break;
		case DownloadInfo.STATE_INSTALL: //安装成功
			NativeInterfaceHelper.getInstance().launchApp(gameInfo.getBeanKey(), string.Empty, false);
			break;
		case DownloadInfo.WAITING:
			Toast.showToast (LanguageTool.Instance.GetValue("AppDetailManager_PauseTask"), 1, false);
			DELocalManager.getInstance().pauseDownloadTask(gameInfo.downloadId);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Unlike the detail panel's version, code 1 here shows an "installing" toast.
	/// </summary>
	private void showToastFromResume(int ret){
		switch (ret) {
		case 0:
			string showcontineMsg = LanguageTool.Instance.GetValue ("AppDetailManager_ContinueDownLoading");
			Toast.showToast (showcontineMsg , 1, false);
			break;
		case 1:
			string showInstallingMsg = LanguageTool.Instance.GetValue ("AppDetailManager_Installing");
			Toast.showToast (showInstallingMsg , 1, false);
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

	public override GameObject GetCurrentFocus()
	{
		// coverFlow is set only in Start, so this returns null before then.
		if (coverFlow == null) {
			return null;
		}
		return coverFlow.getCurrent ();
	}

	public override GameObject FindFocus(ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup)
	{
		BoxLog.debug("direction=" + direction);
		// Left or right move the gallery one step and keep focus inside this group.
		if (direction == ViewFocus.NextFoucsDirection.nextLeft || direction == ViewFocus.NextFoucsDirection.nextRight)
		{
			if (direction == ViewFocus.NextFoucsDirection.nextLeft)
			{
				coverFlow.MoveLeft();
			}else if(direction == ViewFocus.NextFoucsDirection.nextRight)
			{
				coverFlow.MoveRight();
			}

			mNextFocusGroup = this;
			return coverFlow.getCurrent();
			
		}

		return base.FindFocus(direction, out mNextFocusGroup);
	}

	/// <summary>
	/// Opens a menu with a single delete entry.
	/// </summary>
	public override void OnFocusMenuClick(GameObject focusItem)
	{
		List<MenuButton> menus = new List<MenuButton>();
		menus.Add(new MenuButton("删除", onMenuDeleteClick));
		SceneLoader.Instance.LoadMenu(menus, false);
	}

	private void onMenuDeleteClick(GameObject sender){
		// Closes the menu first, then opens a delete panel with the current task's title and icon.
		// A copy of the current gallery item is placed in that panel, which slides in from y = 18
		// over AnimDuration.
		FocusManager.Singleton.OnBackPress ();
		APKDownloadInfo gameInfo = (APKDownloadInfo)coverFlow.GetGameObjectData(coverFlow.getCurrent());
		Texture2D gameIcon = coverFlow.getCurrentItemTexture ();

		GameObject view = SceneLoader.Instance.LoadDeleteAppPanel (gameInfo.mTitle, gameIcon, onDeletePanelSure,false);
		deleteCopiedGameObj =  coverFlow.showCurrentAppDelete (view.transform);

		view.transform.DOMoveY(18f, AnimDuration).From();
	}

	/// <summary>
	/// Copy of the current item made by showCurrentAppDelete for the delete panel.
	/// </summary>
	GameObject deleteCopiedGameObj;
	/**
	 * 确定删除
	 **/
	private void onDeletePanelSure(bool isSureDelete)
	{

		// Confirm deletes the task, removes the item and rebuilds the list with initData; cancel
		// hides the copy again.
		if (isSureDelete)
		{
			APKDownloadInfo gameInfo = (APKDownloadInfo)coverFlow.GetGameObjectData(coverFlow.getCurrent());
			BoxLog.debug("onDeletePanelSure gameInfo="+gameInfo.getBeanKey());
			DELocalManager.getInstance().deleteDownloadTask(gameInfo.downloadId);

			coverFlow.RemoveCurrentItem ();
			initData();
		}
		else {
			coverFlow.hideCureentDeleteCancel();
		}
	}

	public override void OnGazeItemClick(GameObject gazeItem)
	{
		// Gazing at the centered item acts as a click; any other item moves the gallery toward it.
		if (gazeItem == GetCurrentFocus()) {
			OnFocusItemClick (gazeItem);
		} else {
			checkGazeInGallery (gazeItem);
		}
	}
	private void checkGazeInGallery(GameObject gazeItem){
		if (coverFlow == null) {
			return;
		}
		int offset = coverFlow.getGazeItemIndex (gazeItem);
		// Only non-zero offsets start a move.
		if (offset != 0) {
			StartCoroutine (moveGallery (offset));
			BoxLog.debug (offset + "   " + gazeItem);
		}
	}
	/// <summary>
	/// Offsets ±1 send one arrow key. Offsets ±2 send one key, wait 0.4 s and then recurse with ±1,
	/// so -2 gives Left, a pause, then Left. Any other offset does nothing.
	/// </summary>
	private IEnumerator moveGallery(int offset){
		if (offset == -2) {
			FocusManager.Singleton.OnKeyCodeUp (KeyCode.LeftArrow);
			yield return new WaitForSeconds (0.4f);
			StartCoroutine (moveGallery(-1));
		} else if (offset == -1) {
			FocusManager.Singleton.OnKeyCodeUp (KeyCode.LeftArrow);
		}else if (offset == 1){
			FocusManager.Singleton.OnKeyCodeUp (KeyCode.RightArrow);
		}else if(offset==2){
			FocusManager.Singleton.OnKeyCodeUp (KeyCode.RightArrow);
			yield return new WaitForSeconds (0.4f);
			StartCoroutine (moveGallery(1));			
		}
	}
}
