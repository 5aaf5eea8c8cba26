/*
 * Drives a voice search screen in one of four modes: video, app, gallery or panoramic. Start
 * registers for speech recognition results and starts listening. onIatResearchResult turns each
 * recognized phrase into a SearchFunction call, whose response callback filters the server data
 * into the mode's list and hands it to the Gallery cover flow through a new adapter. Focus moves
 * between the search button area and the result cover flow, tracked by isInSearchFunction, and
 * isEnableUpAndDown lets focus go down only when results exist. setSearchType must run before
 * Start, because Start picks the cover flow from searchType.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Box.Core.Utils;
using Newtonsoft.Json;

public class SearchContentManager : FocusGroup
{
	#region define key

	/// <summary>
	/// Mode codes held in searchType; the response callback writes the same numbers into each new
	/// adapter's searchType.
	/// </summary>
	public const int						SEARCH_TYPE_VIDEO = 0;
	public const int						SEARCH_TYPE_APP = 1;
	public const int						SEARCH_TYPE_GALLERY = 2;
	public const int						SEARCH_TYPE_PANORAMIC = 3;


	#endregion
	#region define enum

	private enum SearchButtonImageType
	{   //搜索键的三种状态：正常，热门，按下
		SearchButtonImageTypeNormal = 0,    
		SearchButtonImageTypeHot = 1,
		SearchButtonImageTypeDown = 2 
	}
	#endregion
	#region define member
	//searchType,0是影片,1是应用,2是相册,3是全景
	private int								searchType ;	
	
	private string							mNoMovieSearchResultsString;     //影片搜索结果为空
	private string							mNoAppSearchResultsString;       //应用搜索结果为空
	private string							mEmptyStringSearchResultsString; //提示输入为空

	public Text								searchText;							//搜索输入栏
	public Text								noSearchResultsText;                    //没有搜索到结果字母
	public GameObject						searchMovieContent;                     //搜索视频结果
	public GameObject						searchAppContent;                       //搜索应用结果
	public GameObject						searchGalleryContent;                       //搜索相册结果
	public GameObject						searchPanoramicContent;                       //搜索全景结果
	private Gallery							searchCoverFlow;                //搜索coverflow
	public GameObject						TipPanel;                       //搜索前提示
	//搜索到的电影和程序列表
	private static List<MovieInfo>			videoSearchResults;
	private static List<BoxApkInfo>			apkSearchResults;
	private static List<PictureInfo>		gallerySearchResults;
	private static List<IResourceInfo>		panoraSearchResults;
	//相册图标 
	private CmsModuleInfo mBoxGalleryInfo;

	private int								mSearchResultsFocusIndex;
	
	//控制向下导航的bool值
	private bool 							isEnableUpAndDown = false;
	private ProgressDialog					mDialog;
	private EmptyInputSearchDialog			mEmptyInputDialog;
	/// <summary>
	/// Last trimmed phrase passed to SearchFunction; a repeat of it sends no request, and clicking
	/// the search button clears it so the same phrase can run again.
	/// </summary>
	private string							preSearchContentStr;
	private Text							searchWordsMaskText;
	public Text								tipPanelText;
	public GameObject						searchButton;
	public GameObject						searchPanel;
	/// <summary>
	/// Id of the in-flight search request, kept so a newer search can cancel it; INVALID_TASK_ID
	/// when none is pending.
	/// </summary>
	private int								preRequestTaskId = DataSourceProxy.INVALID_TASK_ID;
	public GameObject						iatSpeak;
	private Animator						iatSpeakAnimator;
	/// <summary>
	/// True while focus belongs to the search button area, false while it is inside the result
	/// cover flow; FindFocus, GetCurrentFocus and OnFocusItemClick all branch on it.
	/// </summary>
	private bool							isInSearchFunction =  true;



	#endregion
	/// <summary>
	/// Shows the localized placeholder for the chosen mode in the input text; a value outside 0–3
	/// is stored but leaves the text unchanged.
	/// </summary>
	public void setSearchType(int type)
	{
		searchType = type;
		switch (searchType)
		{
			case SEARCH_TYPE_VIDEO:
				string placeHolder = LanguageTool.Instance.GetValue ("SearchContentManager_MovieSearchPlaceHolder");
				searchText.text =  placeHolder;
				break;
			case SEARCH_TYPE_APP:
				placeHolder = LanguageTool.Instance.GetValue ("SearchContentManager_AppGameSearchPlaceHolder");
				searchText.text =  placeHolder;
				break;
			case SEARCH_TYPE_GALLERY:
				placeHolder = LanguageTool.Instance.GetValue ("SearchContentManager_GallerySearchPlaceHolder");
				searchText.text =  placeHolder;
				break;
			case SEARCH_TYPE_PANORAMIC:
				placeHolder = LanguageTool.Instance.GetValue ("SearchContentManager_PanoramicSearchPlaceHolder");
				searchText.text = placeHolder;
				break;
		}

	}
	/// <summary>
	/// Order matters here: searchCoverFlow must be found before SwitchTipPanel deactivates it, and
	/// the result lists must exist before a recognition result can reach SearchFunction.
	/// </summary>
	void Start()
	{
		Androidispacher.Instance.RegistIatResearchResult (onIatResearchResult);

		mNoMovieSearchResultsString = LanguageTool.Instance.GetValue ("SearchContentManager_NoSearchResults"); 
		mNoAppSearchResultsString = LanguageTool.Instance.GetValue ("SearchContentManager_NoSearchResults");
		mEmptyStringSearchResultsString = LanguageTool.Instance.GetValue ("SearchContentManager_EmptyInputTips");
		string languageCode = CmsCommonInfoHelper.CurrentLanguageCode();
		// searchType defaults to 0, so without an earlier setSearchType call the video content is
		// used; a value outside 0–3 leaves searchCoverFlow null and the next line throws.
		if (searchType == SEARCH_TYPE_VIDEO) {
			searchCoverFlow = searchMovieContent.GetComponent<Gallery>(); 
		} else if (searchType == SEARCH_TYPE_GALLERY) {
			searchCoverFlow = searchGalleryContent.GetComponent<Gallery>(); 
		} else if (searchType == SEARCH_TYPE_PANORAMIC) {
			searchCoverFlow = searchPanoramicContent.GetComponent<Gallery>();
		}else if (searchType == SEARCH_TYPE_APP) {
			searchCoverFlow = searchAppContent.GetComponent<Gallery>(); 
		}
		searchCoverFlow.SetHasParentFocus(true);
		SwitchTipPanel(true);
		// The lists are static, so every instance shares them; recreating them here drops results
		// left over from an earlier screen.
		videoSearchResults = new List<MovieInfo>();
		apkSearchResults = new List<BoxApkInfo>();
		gallerySearchResults = new List<PictureInfo>();
		panoraSearchResults = new List<IResourceInfo>();

		Transform target = this.transform.FindChild ("VideoPanel/Canvas/TopTitleTab");
		// The canvas uses worldCamera for its UI event raycasts, so it needs the stereo main
		// camera.
		this.transform.FindChild ("VideoPanel/Canvas").GetComponent<Canvas>().worldCamera = SuperDStereoCamera.mainCamera;
		iatSpeakAnimator = iatSpeak.GetComponent<Animator> ();

		// Listening begins at once; recognized text arrives later through onIatResearchResult.
		startIatSearch ();
	}
	/// <summary>
	/// Puts the screen into its listening state and starts native recognition. It is also reached
	/// through Invoke by its name string, so renaming it breaks the delayed restart in
	/// onIatResearchResult.
	/// </summary>
	private void startIatSearch()
	{
		iatSpeakAnimator.Play ("speak");
		searchPanel.SetActive (false);
		tipPanelText.text =  LanguageTool.Instance.GetValue ("SearchScene_TipPanel_Prefab");
		NativeInterfaceHelper.getInstance().startIatSearch ();
	}
	/// <summary>
	/// The searchType parameter shadows the field, and the response callback captures this
	/// parameter.
	/// </summary>
	private void SearchFunction(int searchType,string searchKeyWords)
	{
		BoxLog.debug("search start search:"+searchKeyWords);
		// Only trailing whitespace is trimmed, so "cat " and "cat" count as the same phrase, while
		// " cat" does not.
		searchKeyWords = searchKeyWords.TrimEnd();
		// A repeated phrase sends no request: a repeated empty phrase resets the view to the tip
		// panel, and a repeated non-empty one keeps the results already on screen.
		if (preSearchContentStr == searchKeyWords) 
		{
			if (string.IsNullOrEmpty(searchKeyWords)) {
				BoxLog.debug("search empty string,do not search");
				searchPanel.SetActive (false);
				TipPanel.gameObject.SetActive (true);
				noSearchResultsText.gameObject.SetActive(false);
				isEnableUpAndDown = false;
				searchCoverFlow.gameObject.SetActive(false);
				return;
			} 
			else {
				BoxLog.debug("search ***** same content");
				return;
			}
		}
		preSearchContentStr = searchKeyWords;
		// The mode's list is cleared and wrapped in a new adapter before the request, so the cover
		// flow stops showing results for the previous phrase.
		if (searchType == SEARCH_TYPE_VIDEO) {
			videoSearchResults.Clear ();
			SearchVideoResultsAdapter loader = new SearchVideoResultsAdapter (videoSearchResults);
			searchCoverFlow.setAdapter (loader);
		} else if (searchType == SEARCH_TYPE_GALLERY) {
			gallerySearchResults.Clear ();
			SearchGalleryResultsAdapter loader = new SearchGalleryResultsAdapter (gallerySearchResults);
			searchCoverFlow.setAdapter (loader);
		} else if (searchType == SEARCH_TYPE_PANORAMIC) {
			panoraSearchResults.Clear ();
			SearchPanoraResultsAdapter loader = new SearchPanoraResultsAdapter (panoraSearchResults);
			searchCoverFlow.setAdapter (loader);
		}else if (searchType == SEARCH_TYPE_APP) {
			apkSearchResults.Clear ();
			SearchAppResultsAdapter loader = new SearchAppResultsAdapter (apkSearchResults);
			searchCoverFlow.setAdapter (loader);
		}
		// An empty phrase is still stored in preSearchContentStr but is never sent to the server.
		if (string.IsNullOrEmpty(searchKeyWords)) {
			BoxLog.debug("search empty string,do not search");
			TipPanel.gameObject.SetActive (true);
			noSearchResultsText.gameObject.SetActive(false);
			isEnableUpAndDown = false;
			searchCoverFlow.gameObject.SetActive(false);
			return ;
		}
		//取消上一次搜索
		if (preRequestTaskId != DataSourceProxy.INVALID_TASK_ID) 
		{
			DataSourceProxy.ShareInstance().cancelTask(preRequestTaskId);
			BoxLog.debug("search cancel previous task!!!! taskid is:" + preRequestTaskId);
			preRequestTaskId = DataSourceProxy.INVALID_TASK_ID;
		}
		//展示搜索中
		string dialogString = LanguageTool.Instance.GetValue ("SearchContentManager_Searching");

		tipPanelText.text =  dialogString;

		iatSpeakAnimator.Play ("search");

		// The callback runs when the request completes; rtn 0 means success, and any other value
		// shows the no-results text.
		preRequestTaskId = DataSourceProxy.ShareInstance().requestVrsSearchResultInfo(searchKeyWords,
			delegate(int rtn, string errMessage, VrsSearchResultInfo searchResultInfo){
				BoxLog.debug("search ************* result: " + JsonConvert.SerializeObject(searchResultInfo));
				if(mDialog != null)//dismiss并置空
				{
					mDialog.dismiss();
					mDialog = null;
				}
				// Once isDestroy is set the screen is gone, so the callback stops before touching
				// any UI object.
				if(isDestroy)
				{//界面销毁了/
					return;
				}
				if (rtn != 0)
				{
					BoxLog.debug("search Request return Error: " + rtn + "message:" + errMessage);
					SwitchNoSearchResultsTipText(true,searchType);
					searchCoverFlow.gameObject.SetActive(false);
				}
				else
				{
					///根据原始数据来分到各个list中去，搜索全景已有相册里的视频和图片
					if (searchType == SEARCH_TYPE_PANORAMIC)
					{
						// Panoramic mode keeps only panorama-mode items from ALBUM, LIGHTALBUM and
						// MODEL, in that order, which mixes MovieInfo and PictureInfo in one list.
						if (searchResultInfo.ALBUM.list.Count > 0)
						{
							foreach (MovieInfo searchResultMovieInfo in searchResultInfo.ALBUM.list)
							{
								if (StereoMode.isPanorama(searchResultMovieInfo.getMode()))
								{
									panoraSearchResults.Add(searchResultMovieInfo);
								}
							}
						}

						if (searchResultInfo.LIGHTALBUM.list.Count > 0)
						{
							foreach (MovieInfo searchResultMovieInfo in searchResultInfo.LIGHTALBUM.list)
							{
								if (StereoMode.isPanorama(searchResultMovieInfo.getMode()))
								{
									panoraSearchResults.Add(searchResultMovieInfo);
								}
							}
						}

						if (searchResultInfo.MODEL.list.Count > 0)
						{
							foreach (PictureInfo info in searchResultInfo.MODEL.list)
							{
								if (StereoMode.isPanorama(info.mode))
								{
									panoraSearchResults.Add(info);
								}
							}
						}

						// SwitchNoSearchResultsTipText(false) sets isEnableUpAndDown before the
						// synthetic Down key, because FindFocus moves down into the cover flow
						// only while that flag is true.
						if (panoraSearchResults.Count == 0)
						{
							SwitchNoSearchResultsTipText(true,SEARCH_TYPE_PANORAMIC);
							searchCoverFlow.gameObject.SetActive(false);
						}
						else
						{
							SwitchNoSearchResultsTipText(false,SEARCH_TYPE_PANORAMIC);
							searchCoverFlow.gameObject.SetActive(true);
							SearchPanoraResultsAdapter searchResultsAdapter = new SearchPanoraResultsAdapter(panoraSearchResults);
							searchResultsAdapter.searchType = 3;
							searchCoverFlow.setAdapter(searchResultsAdapter);
							FocusManager.Singleton.OnKeyCodeUp(KeyCode.DownArrow);
						}
					}
					else if (searchType == SEARCH_TYPE_VIDEO)//video search
					{
						// Video mode is the complement of panoramic mode for ALBUM and LIGHTALBUM:
						// it keeps only items whose mode is not panorama.
						if (searchResultInfo.ALBUM.list.Count > 0)
						{
							foreach (MovieInfo info in searchResultInfo.ALBUM.list)
							{
								if (!StereoMode.isPanorama(info.getMode()))
								{
									videoSearchResults.Add(info);
								}
							}
						}

						if (searchResultInfo.LIGHTALBUM.list.Count > 0)
						{
							foreach (MovieInfo info in searchResultInfo.LIGHTALBUM.list)
							{
								if (!StereoMode.isPanorama(info.getMode()))
								{
									videoSearchResults.Add(info);
								}
							}
						}

						if (videoSearchResults.Count == 0)
						{
							SwitchNoSearchResultsTipText(true,SEARCH_TYPE_VIDEO);
							searchCoverFlow.gameObject.SetActive(false);
						}
						else
						{
							SwitchNoSearchResultsTipText(false,SEARCH_TYPE_VIDEO);
							searchCoverFlow.gameObject.SetActive(true);
							SearchVideoResultsAdapter searchResultsAdapter = new SearchVideoResultsAdapter(videoSearchResults);
							searchResultsAdapter.searchType = 0;
							searchCoverFlow.setAdapter(searchResultsAdapter);
							FocusManager.Singleton.OnKeyCodeUp(KeyCode.DownArrow);
						}
					}
					else if (searchType == SEARCH_TYPE_GALLERY) //gallery search
					{
						// Gallery mode keeps the non-panorama pictures from MODEL, the same
						// section that panoramic mode filters the other way.
						if (searchResultInfo.MODEL.list.Count > 0)
						{
							foreach (PictureInfo info in searchResultInfo.MODEL.list)
							{
								if (!StereoMode.isPanorama(info.mode))
								{
									gallerySearchResults.Add(info);
								}
							}
						}

						if (gallerySearchResults.Count == 0)
						{
							SwitchNoSearchResultsTipText(true,SEARCH_TYPE_GALLERY);
							searchCoverFlow.gameObject.SetActive(false);
						}
						else
						{
							SwitchNoSearchResultsTipText(false,SEARCH_TYPE_GALLERY);
							searchCoverFlow.gameObject.SetActive(true);
							SearchGalleryResultsAdapter searchResultsAdapter = new SearchGalleryResultsAdapter(gallerySearchResults);
							searchResultsAdapter.searchType = 2;
							searchCoverFlow.setAdapter(searchResultsAdapter);
							FocusManager.Singleton.OnKeyCodeUp(KeyCode.DownArrow);
						}
					}
					else if (searchType == SEARCH_TYPE_APP) //app search
					{
						// App mode keeps every entry without filtering: GAME first, then APP, then
						// BOOK.
						if (searchResultInfo.GAME.list.Count > 0)
						{
							foreach (BoxApkInfo info in searchResultInfo.GAME.list)
							{
								apkSearchResults.Add(info);
							}
						}

						if (searchResultInfo.APP.list.Count > 0)
						{
							foreach (BoxApkInfo info in searchResultInfo.APP.list)
							{
								apkSearchResults.Add(info);
							}
						}

						if (searchResultInfo.BOOK.list.Count > 0)
						{
							foreach (BoxApkInfo info in searchResultInfo.BOOK.list)
							{
								apkSearchResults.Add(info);
							}
						}
						if (apkSearchResults.Count == 0)
						{
							SwitchNoSearchResultsTipText(true,SEARCH_TYPE_APP);
							searchCoverFlow.gameObject.SetActive(false);
						}
						else
						{
							SwitchNoSearchResultsTipText(false,SEARCH_TYPE_APP);
							searchCoverFlow.gameObject.SetActive(true);
							SearchAppResultsAdapter searchResultsAdapter = new SearchAppResultsAdapter(apkSearchResults);
							searchResultsAdapter.searchType = 1;
							searchCoverFlow.setAdapter(searchResultsAdapter);
							FocusManager.Singleton.OnKeyCodeUp(KeyCode.DownArrow);
						}
					}
					
				}
			});
		// The request has only been issued at this point; its results are handled later in the
		// callback.
		BoxLog.debug("search : The previous request id : " + preRequestTaskId);
	}

	///切换提示“没有搜索到视频”的文字的出现
	private void SwitchNoSearchResultsTipText(bool isShowNoSearchResultTip, int searchType)
	{
		// Hides the pre-search tip in both cases. With results it allows focus to move down;
		// without results it shows the empty message and blocks downward focus. Video mode uses
		// the movie message and every other mode uses the app message.
		TipPanel.gameObject.SetActive(false);
		if (isShowNoSearchResultTip)
		{
			if (searchType == SEARCH_TYPE_VIDEO){
				noSearchResultsText.text = mNoMovieSearchResultsString;}
			else{
				noSearchResultsText.text = mNoAppSearchResultsString;}
			noSearchResultsText.gameObject.SetActive(true);
			isEnableUpAndDown = false;
		}
		else
		{
			noSearchResultsText.gameObject.SetActive(false);
			isEnableUpAndDown = true;
		}
	}
	///切换提示“没有搜索到视频”的文字的出现
	private void SwitchNoSearchResultsTipTextWithString(bool isShowNoSearchResultTip, int searchType,string tipString)
	{
		// Works like SwitchNoSearchResultsTipText, but takes its message from the caller and
		// leaves the tip panel as it is.
		if (isShowNoSearchResultTip)
		{
			if (searchType == SEARCH_TYPE_VIDEO){
				noSearchResultsText.text = tipString;}
			else{
				noSearchResultsText.text = tipString;}
			noSearchResultsText.gameObject.SetActive(true);
			isEnableUpAndDown = false;
		}
		else
		{
			noSearchResultsText.gameObject.SetActive(false);
			isEnableUpAndDown = true;
		}
	}
	//切换搜索前的提示界面
	private void SwitchTipPanel(bool isShowTipPanel)
	{
		// Showing the tip also hides the cover flow and the no-results text, so only the tip is
		// visible; hiding the tip leaves the other two as they are.
		if (isShowTipPanel)
		{
			TipPanel.SetActive(true);
			searchCoverFlow.gameObject.SetActive(false);
			noSearchResultsText.gameObject.SetActive(false);
		}
		else
		{
			TipPanel.SetActive(false);
		}
	}
	private void SwitchInputFieldSelectedImage(bool isInputFieldSelectedImageShow)
	{		
	}
	void SwitchToSearchButtonAfterEndEdit(string currentString)
	{
		BoxLog.debug("search switchToSearchButtonAfterEndEdit currentString is:" + currentString);
		
	}
	//输入值改变，为输入值为空的时候隐藏提示界面
	private void HideTipPanelWhenInputEmpty(string currentString)
	{
		BoxLog.debug("search field value change is:" + currentString);
		// Empty input hides the tip panel; any other input sends a Right arrow key-up to the focus
		// manager.
		if (currentString == string.Empty || currentString == null)
		{
			BoxLog.debug("search input string is empty");
			SwitchTipPanel(false);
		}
		else
		{
			BoxLog.debug("search input string is :" + currentString);
			
			string shortcutString = currentString;
			//输入栏输入限制
			if (currentString.Length > 15)
			{
				shortcutString = currentString.Substring(0,15);
			}
			FocusManager.Singleton.OnKeyCodeUp(KeyCode.RightArrow);
		}
	}
	//是不是空白字符
	private bool isBlankString(string inputString)
	{
		// Returns true for non-empty input that contains at least one space anywhere, for example
		// "a b"; null and empty input give false.
		if (!string.IsNullOrEmpty (inputString)) 
		{

			Regex spacesRegex = new Regex("( )+");  
			if(spacesRegex.IsMatch(inputString))  
			{  
				return true;
			} 


		}
		return false;
	}
	private void destroyMEmptyInputDialog()
	{
		// Dismisses and drops the empty-input dialog only while it is on screen.
		if(mEmptyInputDialog != null && mEmptyInputDialog.isShowing())//点击空白字符，触发的对话框
		{
			mEmptyInputDialog.dismiss();
			mEmptyInputDialog = null;
		}
	}

	#region overide method

	//焦点查找
	public override GameObject FindFocus(ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup)
	{
		BoxLog.debug("direction  "+ direction + "   " + isInSearchFunction + "   " + isEnableUpAndDown);
		// While either dialog is showing, focus stays pinned on the search button. Down leaves the
		// button area only when results exist, and then enters the cover flow at its current item.
		if (isInSearchFunction) {
			if(mDialog != null && mDialog.isShowing())
			{
				mNextFocusGroup = this;
				return searchButton;
			}
			if(mEmptyInputDialog != null && mEmptyInputDialog.isShowing())
			{
				mNextFocusGroup = this;
				return searchButton;
			}
			if (direction == ViewFocus.NextFoucsDirection.nextDown && isEnableUpAndDown) {
				isInSearchFunction = false;
				mNextFocusGroup = this;
				return searchCoverFlow.getCurrent ();
			}
		} else {
			// Inside the results, Up returns focus to the search button. With gaze input, Left and
			// Right flip a whole page and return null; without it, they move one item and focus
			// it.
			if (direction == ViewFocus.NextFoucsDirection.nextUp) {
				isInSearchFunction = true;
				mNextFocusGroup = this;
				return searchButton;
			}
			if (GvrViewer.Instance.GazeInputEnabled == true) {
				if (direction == ViewFocus.NextFoucsDirection.nextLeft) {
					searchCoverFlow.FlipPageLeft ();
				} else if (direction == ViewFocus.NextFoucsDirection.nextRight) {
					searchCoverFlow.FlipPageRight ();
				}
				mNextFocusGroup = this;
				return null;
			} else {
				if (direction == ViewFocus.NextFoucsDirection.nextLeft) {
					searchCoverFlow.MoveLeft ();
					mNextFocusGroup = this;
					return searchCoverFlow.getCurrent ();
				} else if (direction == ViewFocus.NextFoucsDirection.nextRight) {
					searchCoverFlow.MoveRight ();
					mNextFocusGroup = this;
					return searchCoverFlow.getCurrent ();
				}			
			}
		}

		// Directions not handled above fall through to the base FocusGroup search.
		mNextFocusGroup = this;
		return base.FindFocus(direction, out mNextFocusGroup);
	}
	
	//焦点变化
	public override void OnFocusChange(bool hasFocus, GameObject focusItem)
	{
		BoxLog.debug("OnFocusChange  "+focusItem);
		// The search button fades to full opacity on focus and to 0.46 when focus leaves. Any
		// other item, including null from gaze, goes to the cover flow, which is told it has
		// parent focus while focus is in the results.
		if (focusItem == searchButton) {
			searchButton.GetComponent<Image>().DOFade(hasFocus ? 1f : 0.46f, AnimDuration);	
		} else {
			searchCoverFlow.onSelectIndexChange (focusItem, hasFocus, !isInSearchFunction);
		}		
	}
	//点击事件
	public override void OnFocusItemClick(GameObject focusItem)
	{
		// Clicking a result opens its detail page for the current mode; clicking in the button
		// area restarts listening.
		if (!isInSearchFunction) 
		{
			object data =searchCoverFlow.GetGameObjectData(focusItem);
			BoxLog.debug("search attention  " + data);
			string eventData = string.Empty;
			string labelDefault = string.Empty;
			string snapshotSourcePageName = string.Empty;
			// The gallery detail receives a one-item list that holds only the clicked picture,
			// opened at index 0.
			if (searchType == SEARCH_TYPE_GALLERY)
			{
				List<PictureInfo> selectList = new List<PictureInfo>();
				selectList.Add((PictureInfo)data);
				GalleryImageScanner galleryDetailScript =  SceneLoader.Instance.loadGalleryDetail() ;
				galleryDetailScript.setListData(selectList, 0);
			}
			else if (searchType == SEARCH_TYPE_APP)
			{
				SceneLoader.Instance.loadDetail(data, string.Empty, string.Empty,string.Empty,false);
			}
			else if (searchType == SEARCH_TYPE_VIDEO)
			{
				SceneLoader.Instance.loadDetail(data, eventData, labelDefault,snapshotSourcePageName,false);
			}
			else if (searchType == SEARCH_TYPE_PANORAMIC)
			{
				// Panoramic results mix two types, and the exact runtime type picks the movie or
				// picture detail, so a subclass of either type opens nothing.
				if (data.GetType() == typeof(MovieInfo))
				{
					BoxLog.debug("search attention MovieInfo " + data);
					SceneLoader.Instance.loadDetail(data, eventData, labelDefault,snapshotSourcePageName,false);
				}
				else if (data.GetType() == typeof(PictureInfo))
				{
					BoxLog.debug("search attention PictureInfo " + data);					
					SceneLoader.Instance.loadPictureDetail(data, 0,eventData, labelDefault,snapshotSourcePageName);
				}
			}
		}
		else
		{	
			string sqlSearch = string.Empty;
			// Clearing preSearchContentStr lets the next recognized phrase run even if it matches
			// the last one; the remaining steps mirror startIatSearch and restore the placeholder.
			preSearchContentStr = string.Empty;
			isEnableUpAndDown = false;
			SwitchTipPanel(true);
			setSearchType (searchType);
			searchPanel.SetActive (false);
			tipPanelText.text =  LanguageTool.Instance.GetValue ("SearchScene_TipPanel_Prefab");
			iatSpeakAnimator.Play ("speak");
			NativeInterfaceHelper.getInstance().startIatSearch ();

		}
	}
	//返回当前focusItem
	public override GameObject GetCurrentFocus()
	{
		// In the results area, returns the cover flow's current item, or null if no cover flow was
		// set up; otherwise returns the search button.
		if(!isInSearchFunction)
		{
			if(searchCoverFlow == null)
			{
				return null;
			}
			return searchCoverFlow.getCurrent();
		}
		return searchButton;
	}
	
	//back键销毁可能存在的提示对话框
	public override bool OnBackPress()
	{
		// Dismisses any dialog still showing and returns false in every case.
		if(mDialog != null && mDialog.isShowing())
		{
			mDialog.dismiss();
			mDialog = null;
		}
		if(mEmptyInputDialog != null && mEmptyInputDialog.isShowing())
		{
			mEmptyInputDialog.dismiss();
			mEmptyInputDialog = null;
		}
		return false;
	}
	//视图销毁
	public override void OnDestroy()
	{
		// Dialogs are dismissed, the recognition callback is unregistered and native recognition
		// is cancelled, so no recognized text arrives after teardown; a search response that still
		// arrives stops at the isDestroy check in its callback.
		base.OnDestroy();
		if(mDialog != null)
		{
			mDialog.dismiss();
			mDialog = null;
		}
		if(mEmptyInputDialog != null && mEmptyInputDialog.isShowing())
		{
			mEmptyInputDialog.dismiss();
			mEmptyInputDialog = null;
		}
		Androidispacher.Instance.UnRegistIatResearchResultl (onIatResearchResult);
		NativeInterfaceHelper.getInstance().cancelIatSearch ();
	}
	private void onIatResearchResult(string results)
	{
		BoxLog.debug("onIatResearchResult   " + results);
		// results must contain at least one '#': the part before it is a type code and the part
		// after it is the text, and anything after a second '#' is dropped. For "1#cat", the type
		// is "1" and the text is "cat".
		string[] outString = results.Split('#');
		string type = outString[0];
		string text = outString[1];
		// Type 1 shows the recognized text and searches for it, unless a dialog is open.
		if (type == "1") {
			//设置搜索字符串
			searchPanel.SetActive (true);
			searchText.text = text;
			string currentContent = text;
			if(mDialog != null && mDialog.isShowing())
			{
				return;
			}
			if(mEmptyInputDialog != null && mEmptyInputDialog.isShowing())
			{
				return;
			}
			SearchFunction(searchType,currentContent);		
		} else if (type == "2") {
			if (!isInSearchFunction) {
				return;
			}
			//结束
			searchPanel.SetActive (false);
			tipPanelText.text =  LanguageTool.Instance.GetValue ("SearchScene_TipPanel_noSound");
			iatSpeakAnimator.Play ("nospeak");
			//延迟2秒重新开始
			Invoke ("startIatSearch", 2.0f);
		}
		else if (type == "3") {
			iatSpeakAnimator.Play ("search");
			tipPanelText.text =  LanguageTool.Instance.GetValue ("SearchScene_TipPanel_endOfSpeech");
		}
	}

	#endregion
	#region re-define gaze
	public override void OnGazeItemStart(GameObject gazeItem)
	{
		// Items with a running tween are ignored so gaze does not interrupt their animation. A
		// null item is passed on through OnFocusChange, and cover flow items react only when
		// getGazeItemIndex finds them (index 0 or more).
		if(DOTween.IsTweening(gazeItem))//有inout动画，不做处理 
		{
			return;
		}
		if (gazeItem == null) 
		{
			this.OnFocusChange (true, null);
		} 
		else if (gazeItem == this.searchButton) {
			this.OnFocusChange(true, gazeItem);
		} 
		else {
			int index = searchCoverFlow.getGazeItemIndex (gazeItem);
			BoxLog.debug ("index=" + index);
			if (index >= 0) {
				this.OnFocusChange(true, gazeItem);
			}
		}
	}
	
	public override void OnGazeItemExit(GameObject gazeItem)
	{
		// Mirrors OnGazeItemStart with hasFocus false, and also skips cover flow items when
		// searchCoverFlow is null.
		if(DOTween.IsTweening(gazeItem))//有inout动画，不做处理 
		{
			return;
		}
		if (gazeItem == null) 
		{
			this.OnFocusChange (false, null);
		} 
		else if (gazeItem == this.searchButton) {
			this.OnFocusChange(false, gazeItem);
		} 
		else if (searchCoverFlow != null) {
			int index = searchCoverFlow.getGazeItemIndex (gazeItem);
			BoxLog.debug ("index=" + index);
			if(index >= 0)
			{			
				this.OnFocusChange (false, gazeItem);
			}
		}
	}
	
	public override void OnGazeItemClick(GameObject gazeItem)
	{
		// Gazing at the button switches to the button area first, so OnFocusItemClick takes its
		// restart branch even if focus was in the results.
		if (gazeItem == this.searchButton) {
			isInSearchFunction = true;
			this.OnFocusItemClick(gazeItem);
		} else if (searchCoverFlow != null) {
			int index = searchCoverFlow.getGazeItemIndex (gazeItem);
			if(index >= 0)
			{			
				this.OnFocusItemClick(gazeItem);
				
			}
		}
	}
	#endregion
}		
