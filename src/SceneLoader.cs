/*
 * Central scene navigation for this app: each load method instantiates a prefab from Resources,
 * configures the manager component on it, and passes it to FocusManager.Singleton.LoadScene,
 * usually with a callback that animates or hides the scene being replaced. Flags shared across
 * methods block re-entry: isLoadingPlayer and isPlayingVideo stop home navigation during playback,
 * and isLoadDownloading stops duplicate download requests. Player and download flows run in two
 * phases: a loading tip is shown and its flag is set, then a callback from Androidispacher or
 * MediaPlayerInterface dismisses the tip, clears the flag and shows a toast or changes scene
 * state. A countdown dialog driven by InvokeRepeating serves both the install-start path and the
 * no-network path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SceneLoader : MonoBehaviour
{

		/// <summary>
		/// Duration in seconds of every DOTween move and scale this class starts for scene
		/// transitions.
		/// </summary>
		public const float AnimDuration = 0.6f;
		/// <summary>
		/// Assigned in OnEnable only while empty, so the first enabled instance wins; nothing here
		/// clears it.
		/// </summary>
		public static SceneLoader Instance;
		/// <summary>
		/// Set to true when the home prefabs are first created; no code in this class reads it.
		/// </summary>
		public bool isHomeSceneInit = false;
		public GameObject homeObj;
		public GameObject floorObj;
		/// <summary>
		/// Seconds left on the countdown dialog. ShowCountDown resets it to 5 and UpdateCountDown
		/// lowers it by one each tick.
		/// </summary>
		private int countDown = 5;
		/// <summary>
		/// The one shared loading dialog used by showLoadingProgressDialog; a non-null value means
		/// it is on screen.
		/// </summary>
		private ProgressDialog mDialog;

		/// <summary>
		/// True from loadDownloadingTips until setDestoryDwonloadTip, which onDownloadErrorCallback
		/// calls for every result code.
		/// </summary>
		private bool isLoadDownloading = false;
		/// <summary>
		/// True from loadVideoPlayerLoadingTips until setDestoryPlayerLoadingTip; while true,
		/// loadHomeScene and any new player request are ignored.
		/// </summary>
		public bool isLoadingPlayer = false;
		/// <summary>
		/// Records whether the current playback came from the Android side. It decides how
		/// changePlayerScene hides the old scene and whether PLAYER_GOBACK returns to the Android
		/// activity.
		/// </summary>
		private bool loadPlayerFromAndroid = false;
		/// <summary>
		/// True from PLAYER_START until PLAYER_GOBACK in onPlayStateCallback; loadHomeScene is
		/// blocked while it is set.
		/// </summary>
		private bool isPlayingVideo = false;

		private ProgressDialog loadDownloadDialog;
		/// <summary>
		/// The countdown dialog. ShowCountDown will not open a second one while this dialog is
		/// still alive.
		/// </summary>
		private AlertDialog mAlertDialog;
		private ProgressDialog loadVideoDialog;

	// Use this for initialization
	void Start ()
	{
		// Routes native download results to onDownloadErrorCallback and install starts to
		// onInstallStart for as long as this component exists.
		Androidispacher.Instance.RegistDownloadErrorCall (new Androidispacher.onDownloadErrorCallback (onDownloadErrorCallback));
		Androidispacher.Instance.RegistAppInstallStartCall (new Androidispacher.onAppInstallStartCallback (onInstallStart));
	}


	void OnEnable ()
	{
		if (Instance == null) {
			Instance = this;
		}
	}

	void OnDestroy ()
	{
		// Unregisters the two callbacks registered in Start, passing new delegates that wrap the
		// same methods.
		Androidispacher.Instance.UnRegistDownloadErrorCall (new Androidispacher.onDownloadErrorCallback (onDownloadErrorCallback));
		Androidispacher.Instance.UnRegistAppInstallStartCall (new Androidispacher.onAppInstallStartCallback (onInstallStart));
	}

	/// <summary>
	/// Does nothing while a player is loading or a video is playing. The first call creates the
	/// home and floor objects and keeps them; later calls reuse them, reactivate them and switch to
	/// the given tab.
	/// </summary>
	public void loadHomeScene (int tab)
	{
		if (isLoadingPlayer || isPlayingVideo) {
			return;		
		}
		if (homeObj == null) {
			isHomeSceneInit = true;
			homeObj = Instantiate (Resources.Load ("Prefab/HomeScene")) as GameObject;
			homeObj.name = "HomeScene";

			floorObj = Instantiate (Resources.Load ("Prefab/Quad-floor")) as GameObject;
			floorObj.name = "Quad-floor";
		} 
		// Reactivates home and floor, which the gallery and player flows turn off with
		// setBgObjActive(false).
		setBgObjActive ();

		homeObj.GetComponent<HomeCtrl> ().ReqSwitchTab (tab);
	}

	/// <summary>
	/// Opens the pay scene with the price, picture and state listener, using the AddScene fly-in
	/// transition.
	/// </summary>
	public void loadPayScene (CmsProductPriceInfo priceInfo, string picUrl, Androidispacher.onPayStateChangeListener callback)
	{
		GameObject mPayScene = Instantiate (Resources.Load ("Prefab/Video/PayScene")) as GameObject;
		PayManager mPayManager = mPayScene.GetComponent<PayManager> ();
		mPayManager.setPriceInfo (priceInfo, picUrl, callback);
		AddScene (mPayScene);
	}

	public void loadPayConfimScene (CmsProductPriceInfo priceInfo, Androidispacher.onPayStateChangeListener callback)
	{
		GameObject mPayScene = Instantiate (Resources.Load ("Prefab/Video/PayConfirm")) as GameObject;
		PayConfrim mPayManager = mPayScene.GetComponent<PayConfrim> ();
		mPayManager.setPriceInfo (priceInfo, callback);
		AddScene (mPayScene);
	}

	/// <summary>
	/// Picks a scene by comparing the exact runtime type of item with GetType, so a subclass
	/// matches no branch and an unlisted type opens nothing. The title strings are passed to the
	/// list managers.
	/// </summary>
	public void loadDetail (object item, string firsttilte, string secondtitle, string threetitle, bool isdetailAnim = false)
	{
		BoxLog.debug ("loadDetail item.GetType()=" + item.GetType () + ",firsttilte=" + firsttilte + ",secondtitle=" + secondtitle);
		if (item.GetType () == typeof(CmsContextItem)) {//热词点击
			CmsContextItem context = (CmsContextItem)item;
			// Hotword contexts branch on the hotword type to open an app category list, a gallery
			// list or a classify list. All three use links[0], so the hotword needs at least one
			// link.
			if (context.type.value == CmsJsonCreationConverter.HOTWORD) {
				BoxHostwordInfo info = context.content as BoxHostwordInfo;
				BoxLog.debug ("mHotWordInfo.type =" + info.type);
				if (info.type == BoxHostwordInfo.TYPE_GAME) {
					GameObject mCategoryListScene = Instantiate (Resources.Load ("Prefab/AppCategoryListScene")) as GameObject;
					AppCategoryListManager mAppCategoryListMgr = mCategoryListScene.GetComponent<AppCategoryListManager> ();
					object dataObject = info.links [0].link;
					mAppCategoryListMgr.setShowData (dataObject, firsttilte, secondtitle);
					AddScene (mCategoryListScene);
				} else if (info.type == BoxHostwordInfo.TYPE_GALLERY) {  
					GameObject pictureScene = Instantiate (Resources.Load ("Prefab/GalleryCategoryListScene")) as GameObject;
					GalleryCategoryListManager mPictureCategoryListMgr = pictureScene.GetComponent<GalleryCategoryListManager> ();
					object dataObject = info.links [0].link;
					mPictureCategoryListMgr.setShowData (dataObject, firsttilte, secondtitle);
					AddScene (pictureScene);
				} else {
					GameObject classifyScene;
					// A hotword whose first title equals the localized movie label gets the poster
					// layout; every other title gets the plain list layout.
					if (LanguageTool.Instance.GetValue ("VideoContentManager_Movie").Equals (firsttilte)) {
						classifyScene = Instantiate (Resources.Load ("Prefab/ClassifyPosterListScene")) as GameObject;
					} else {
						classifyScene = Instantiate (Resources.Load ("Prefab/ClassifyListScene")) as GameObject;
					}
					ClassifyListManager mClassifyListMgr = classifyScene.GetComponent<ClassifyListManager> ();
					object dataObject = info.links [0].link;
					mClassifyListMgr.setShowData (ClassifyListManager.ShowType.TypeHotWord, dataObject, firsttilte, secondtitle, info.getTitle ());
					AddScene (classifyScene);
				}
			} else if (context.type.value == CmsJsonCreationConverter.TYPE_ALBUM) {
				MovieInfo info = context.content as MovieInfo;
				GameObject mVideoDetail = Instantiate (Resources.Load ("Prefab/Video/VideoDetails")) as GameObject;
				VideoDetailsManager mVideoDetailsManager = mVideoDetail.GetComponent<VideoDetailsManager> ();
				// Album contexts call FocusManager directly with no callback. The old scene is
				// neither animated nor hidden here, and the new scene gets no AddScene fly-in.
				mVideoDetailsManager.SetAlbumid (info, info.getId (), false);

				FocusManager.Singleton.LoadScene (mVideoDetail, null);
			} else if (context.type.value == CmsJsonCreationConverter.TYPE_APP || context.type.value == CmsJsonCreationConverter.TYPE_GAME) {
				BoxApkInfo mItemInfo = (BoxApkInfo)context.content;
				GameObject mAppDetail = Instantiate (Resources.Load ("Prefab/StoreDetailPage")) as GameObject;
				AppDetailManager mAppDetailMgr = mAppDetail.GetComponent<AppDetailManager> ();
				mAppDetailMgr.setAppInfo (mItemInfo, mItemInfo.appId);
				AddScene (mAppDetail);
			}
		} else if (item.GetType () == typeof(MovieInfo)) {//视频电影/点播
			MovieInfo info = item as MovieInfo;
			// Light movies skip the detail page and start online playback of films[0] with its
			// mode and subtitles, so films must not be empty.
			if (info.light) {//light情况下 直接播放视频
				Instance.loadOnlinePlayer (false, info.title, info.albumId + "", info.getVideoId () + "", info.films [0].mode, info.films [0].subtitles);
			} else {
				GameObject VideoDetailObj = Instantiate (Resources.Load ("Prefab/Video/VideoDetails")) as GameObject;
				VideoDetailsManager mVideoDetailsManager = VideoDetailObj.GetComponent<VideoDetailsManager> ();
				// With isdetailAnim, SetAlbumid gets false and no transition runs. Otherwise it
				// gets true, and the old scene drops to y -20 over AnimDuration and is then
				// deactivated.
				if (isdetailAnim) {
					mVideoDetailsManager.SetAlbumid (info, info.getId (), false);

					FocusManager.Singleton.LoadScene (VideoDetailObj, null);
				} else {
					mVideoDetailsManager.SetAlbumid (info, info.getId (), true);

					FocusManager.Singleton.LoadScene (VideoDetailObj, delegate(GameObject oldScene) {
						oldScene.transform.DOMoveY (-20, AnimDuration).OnComplete (delegate() {
							oldScene.SetActive (false);
						});
					});
				}
			}
		} else if (item.GetType () == typeof(BoxApkInfo)) {//从选集库跳转
			BoxApkInfo info = item as BoxApkInfo;
			GameObject mAppDetail = Instantiate (Resources.Load ("Prefab/StoreDetailPage")) as GameObject;
			AppDetailManager mAppDetailMgr = mAppDetail.GetComponent<AppDetailManager> ();
			mAppDetailMgr.setAppInfo (info, info.appId);
			AddScene (mAppDetail);
		} else if (item.GetType () == typeof(VrsAppUpdateInfo)) {//来自更新
			VrsAppUpdateInfo info = item as VrsAppUpdateInfo;
			GameObject mAppDetail = Instantiate (Resources.Load ("Prefab/StoreDetailPage")) as GameObject;
			AppDetailManager mAppDetailMgr = mAppDetail.GetComponent<AppDetailManager> ();
			// Update entries supply only the appId and no BoxApkInfo.
			mAppDetailMgr.setAppInfo (null, info.appId);
			AddScene (mAppDetail);
		} else if (item.GetType () == typeof(CmsModuleInfoItem)) {//聚合栏目
			GameObject classifyScene = Instantiate (Resources.Load ("Prefab/ClassifyListScene")) as GameObject;
			ClassifyListManager mClassifyListMgr = classifyScene.GetComponent<ClassifyListManager> ();
			List<CmsContextItem> dataObject = (item as CmsModuleInfoItem).contents;
			BoxLog.debug ("CmsModuleInfoItem  " + (item as CmsModuleInfoItem).type);
			mClassifyListMgr.setShowData (ClassifyListManager.ShowType.TypeComponent, dataObject, firsttilte, secondtitle, "");
			AddScene (classifyScene);
		} else if (item.GetType () == typeof(VrsAppListInfo)) {//下载列表
			// Opens the download list without calling setDownloadtype, unlike
			// startAppDownloadingView.
			GameObject mDetailPage = Instantiate (Resources.Load ("Prefab/DownloadingScene")) as GameObject;

			AddScene (mDetailPage);
		}
	}

	/// <summary>
	/// A List&lt;PictureInfo&gt; is used as is and a single PictureInfo is wrapped in a one-item
	/// list. Any other type leaves the list empty, and the detail scene still opens with the given
	/// index.
	/// </summary>
	public void loadPictureDetail (object item, int index, string firsttitle, string secondtitle, string threetitle)
	{
		List<PictureInfo> mPanoramicInfo = new List<PictureInfo> ();
		if (item.GetType () == typeof(List<PictureInfo>)) {
			mPanoramicInfo = item as List<PictureInfo>;
		} else if (item.GetType () == typeof(PictureInfo)) {
			mPanoramicInfo.Add (item as PictureInfo);
		}
		GameObject mPictureDetail = Instantiate (Resources.Load ("Prefab/ImageDetails")) as GameObject;
		PanoramicImageDetail mPictureDetailMgr = mPictureDetail.GetComponent<PanoramicImageDetail> ();
		mPictureDetailMgr.setPanoramicInfo (mPanoramicInfo, index);
		AddScene (mPictureDetail);
	}
		
	/// <summary>
	/// From Android, the old scene is hidden at once; otherwise it drops to y -40 and is then
	/// hidden. The component is returned so the caller can set up playback.
	/// </summary>
	public PanoramicSphere loadPanoramicSphere (bool isCallFromAndroid = false)
	{
		GameObject playerObj = Instantiate (Resources.Load ("Prefab/Panoramic_equi_sphere")) as GameObject;
		PanoramicSphere sphere = playerObj.GetComponent<PanoramicSphere> ();

		FocusManager.Singleton.LoadScene (
			playerObj, delegate(GameObject oldScene) {
				if (isCallFromAndroid) {
					oldScene.SetActive (false);
				} else {
					oldScene.transform.DOMoveY (-40, AnimDuration).OnComplete (delegate() {
						oldScene.SetActive (false);
					});
				}
			}
		);

		return sphere;
	}

	public void loadVideoDownloadList ()
	{
		GameObject playerObj = Instantiate (Resources.Load ("Prefab/Video/VideoDownloadList")) as GameObject;
		AddScene (playerObj);
	}

	/// <summary>
	/// The old scene and the home and floor objects are hidden at once, with no animation; the
	/// scanner is returned for the caller to fill.
	/// </summary>
	public GalleryImageScanner loadGalleryDetail ()
	{
		GameObject galleryObj = (GameObject)Instantiate (Resources.Load ("Prefab/Gallery/GalleryDetail_Scene"));
		GalleryImageScanner scanner = galleryObj.GetComponent<GalleryImageScanner> ();
		FocusManager.Singleton.LoadScene (
			galleryObj, delegate(GameObject oldScene) {
				oldScene.SetActive (false);
				setBgObjActive (false);
			}
		);
		return scanner;
	}

	/// <summary>
	/// The null checks let this run before loadHomeScene has created the objects.
	/// </summary>
	public void setBgObjActive (bool flag = true)
	{
		BoxLog.debug ("setBgObjActive flag=" + flag + ",homeObj=" + homeObj + ",floorObj=" + floorObj);
		if (homeObj != null) {
			homeObj.SetActive (flag);
		}
		if (floorObj != null) {
			floorObj.SetActive (flag);
		}
	}

	/// <summary>
	/// The type value is passed unchanged to the downloading list manager before the scene flies
	/// in.
	/// </summary>
	public void startAppDownloadingView (int downloadType)
	{

		GameObject mDetailPage = Instantiate (Resources.Load ("Prefab/DownloadingScene")) as GameObject;
		AppDownloadingListManager mDownloadScene = mDetailPage.GetComponent<AppDownloadingListManager> ();
		mDownloadScene.setDownloadtype (downloadType);
		AddScene (mDetailPage);
	}

	/// <summary>
	/// The type value is passed unchanged to the search manager before the scene flies in.
	/// </summary>
	public void startSearchView (int showType)
	{
		GameObject mSearchScene = Instantiate (Resources.Load ("Prefab/SearchScene")) as GameObject;
		SearchContentManager mSearchScript = mSearchScene.GetComponent<SearchContentManager> ();
		mSearchScript.setSearchType (showType);
		AddScene (mSearchScene);
	}

	/// <summary>
	/// Common fly-in: the new object starts 20 units further along z and tweens back to its prefab
	/// position, while the old scene drops to y -40 and then deactivates. A prefab at (0,0,5)
	/// starts at (0,0,25) and reaches (0,0,5) after 0.6 s.
	/// </summary>
	private void AddScene (GameObject addObject)
	{
		Vector3 addpoint = addObject.transform.position;
		addObject.transform.position = new Vector3 (addpoint.x, addpoint.y, addpoint.z + 20);
		addObject.transform.DOMove (addpoint, AnimDuration);
		FocusManager.Singleton.LoadScene (
			addObject, delegate(GameObject oldScene) {
				oldScene.transform.DOMoveY (-40, AnimDuration).OnComplete (delegate() {
					oldScene.SetActive (false);
				});
			}
		);
	}

	/// <summary>
	/// sceneType values 0 to 4 map to prefabs; any other value loads nothing and returns false.
	/// extra matters only for type 1, where 1 opens the video scene on tab 4.
	/// </summary>
	public bool loadSecondaryScene (int sceneType, int extra)
	{
		bool result = false;
		GameObject pScene = null;
		switch (sceneType) {
		case 0:
			pScene = Instantiate (Resources.Load ("Prefab/PanoramicScene")) as GameObject;
			break;
		case 1:
			pScene = Instantiate (Resources.Load ("Prefab/Video/VideoScene")) as GameObject;
			if (extra == 1) {//需要跳转到本地tab
				VideoFocusManager mVideoMgr = pScene.GetComponent<VideoFocusManager> ();
				mVideoMgr.setInitialTab (4);
			}
			break;
		case 2:
			pScene = Instantiate (Resources.Load ("Prefab/StoreScene")) as GameObject;

			break;
		case 3:
			pScene = Instantiate (Resources.Load ("Prefab/Gallery/GalleryScene")) as GameObject;

			break;
		case 4:
			pScene = Instantiate (Resources.Load ("Prefab/LocalScene")) as GameObject;
			break;
		}
		if (pScene != null) {
			result = true;
			// The scene is registered while inactive and only appears when SetVisible turns it on
			// 0.4 s later.
			pScene.SetActive (false);
			FocusManager.Singleton.LoadScene (pScene);
			StartCoroutine (SetVisible (pScene, 0.4f));
		}
		return result;
	}

	/// <summary>
	/// Runs as a coroutine on this component, so it stops if this object is disabled or destroyed
	/// before the delay ends.
	/// </summary>
	private IEnumerator SetVisible (GameObject gameobject, float delay)
	{
		yield return new WaitForSeconds (delay);
		gameobject.SetActive (true);
	}

	/// <summary>
	/// Registers the user center with no transition callback and returns it to the caller.
	/// </summary>
	public GameObject LoadUserCenter ()
	{
		GameObject mUserCenter = GameObject.Instantiate ((GameObject)Resources.Load ("Prefab/UserCenter"));
		FocusManager.Singleton.LoadScene (mUserCenter);
		return mUserCenter;
	}

	/// <summary>
	/// The three menu loaders differ only in the MenuManager setter they call; each one registers
	/// the menu with no transition callback.
	/// </summary>
	public GameObject LoadMenu (List<MenuButton> contents, bool needDestoryMenu = true)
	{
		GameObject prefab = GameObject.Instantiate ((GameObject)Resources.Load ("Prefab/Menu/MenuCanvas"));
		MenuManager mMenu = prefab.GetComponent<MenuManager> ();
		mMenu.SetNormalButtons (contents, needDestoryMenu);
		FocusManager.Singleton.LoadScene (prefab);
		return prefab;
	}

	public GameObject LoadNextMenu (List<MenuButton> contents, bool needDestoryMenu = true)
	{
		GameObject prefab = GameObject.Instantiate ((GameObject)Resources.Load ("Prefab/Menu/MenuCanvas"));
		MenuManager mMenu = prefab.GetComponent<MenuManager> ();
		mMenu.SetNextButtons (contents, needDestoryMenu);
		FocusManager.Singleton.LoadScene (prefab);
		return prefab;
	}

	public GameObject LoadSelectMenu (List<MenuButton> contents, int curretSelected, bool needDestoryMenu = true)
	{
		GameObject prefab = GameObject.Instantiate ((GameObject)Resources.Load ("Prefab/Menu/MenuCanvas"));
		MenuManager mMenu = prefab.GetComponent<MenuManager> ();
		mMenu.SetSingleSelectButtons (contents, curretSelected, needDestoryMenu);
		FocusManager.Singleton.LoadScene (prefab);
		return prefab;
	}

	/// <summary>
	/// Unregisters gaze input for the current focus group before the dialog appears. The local
	/// mAlertDialog hides the field of the same name; only ShowCountDown stores a dialog in the
	/// field.
	/// </summary>
	public AlertDialog ShowAlertDialog (string title, AlertDialog.OnButtonItemClick cancelListener, AlertDialog.OnButtonItemClick sureListener)
	{
		GazeInputModule.UnRegistOnGazeCallback (FocusManager.Singleton.getCurrentFocusGroup ());
		GameObject prefab = GameObject.Instantiate ((GameObject)Resources.Load ("Prefab/AlertDialog"));
		AlertDialog mAlertDialog = prefab.GetComponent<AlertDialog> ();
		mAlertDialog.ShowDialog (title, cancelListener, sureListener);
		FocusManager.Singleton.LoadScene (prefab);
		return mAlertDialog;
	}

	/// <summary>
	/// Loads any Resources path as a scene, with no configuration and no transition.
	/// </summary>
	public void LoadScene (string resource)
	{
		GameObject obj = Instantiate (Resources.Load (resource) as GameObject);
		FocusManager.Singleton.LoadScene (obj);
	}

	/// <summary>
	/// Unless needSelfAnim is set, the old scene drops to y -18; in both cases it stays active.
	/// </summary>
	public GameObject LoadDeletTipPanel (string content, Texture2D iconTxt, DeleteTipManager.onDeleteClick call, bool needSelfAnim = false)
	{
		GameObject prefab = GameObject.Instantiate ((GameObject)Resources.Load ("Prefab/DeleteTipCanvas"));
		DeleteTipManager mComp = prefab.GetComponent<DeleteTipManager> ();
		mComp.SetContent (content, iconTxt, call, needSelfAnim);
		FocusManager.Singleton.LoadScene (prefab, delegate(GameObject oldScene) {
			if (!needSelfAnim) {
				oldScene.transform.DOMoveY (-18, AnimDuration);
			}
		});
		return prefab;
	}

	public GameObject LoadDeleteAppPanel (string content, Texture2D iconTxt, DeleteAppManager.onDeleteClick call, bool needSelfAnim = false)
	{
		GameObject prefab = GameObject.Instantiate ((GameObject)Resources.Load ("Prefab/DeleteAppCanvas"));
		// A null icon falls back to the Preset3DIcon/General texture.
		if (iconTxt == null) {
			BoxLog.debug ("iconTxt  iconTxt is null ");
			iconTxt = Resources.Load<Texture2D> ("Preset3DIcon/General");
		}
		DeleteAppManager mComp = prefab.GetComponent<DeleteAppManager> ();
		mComp.SetContent (content, iconTxt, call, needSelfAnim);
		FocusManager.Singleton.LoadScene (prefab, delegate(GameObject oldScene) {
			if (!needSelfAnim) {
				oldScene.transform.DOMoveY (-18, AnimDuration);
			}
		});
		return prefab;
	}

	/// <summary>
	/// Flies in like AddScene and also tweens scale to 1. The old scene is pushed to z 10 instead
	/// of being hidden.
	/// </summary>
	public GameObject LoadSdcardPannel ()
	{
		GameObject prefab = GameObject.Instantiate ((GameObject)Resources.Load ("Prefab/SdCardMounted"));

		prefab.GetComponent<CheckSDStausMgr> ().inite ();
		Vector3 addpoint = prefab.transform.position;
		prefab.transform.position = new Vector3 (addpoint.x, addpoint.y, addpoint.z + 20);
		prefab.transform.DOMove (addpoint, AnimDuration);
		prefab.transform.DOScale (1, AnimDuration);
		FocusManager.Singleton.LoadScene (prefab, delegate(GameObject oldScene) {
			oldScene.transform.DOMoveZ (10, AnimDuration);
		});
		return prefab;
	}

	/// <summary>
	/// Showing reuses a dialog that is already open and ignores the new content. Hiding dismisses
	/// it, clears the field and always returns null.
	/// </summary>
	public ProgressDialog showLoadingProgressDialog (string content, bool isShow)
	{
		BoxLog.debug ("isShow " + isShow + "  mDialog=" + mDialog);
		if (isShow) {
			if (mDialog == null) {
				mDialog = ProgressDialog.showProgressDialog (content);
			}
			return mDialog;
		} else {
			if (mDialog != null) {
				mDialog.dismiss ();
				mDialog = null;		
			}
			return null;
		}
	}

	/// <summary>
	/// Cancel does nothing; confirm starts the countdown with an empty dismiss listener.
	/// </summary>
	private void onInstallStart (string package)
	{
		string mContent = LanguageTool.Instance.GetValue ("NativeInterfaceHelper_GotoInstall");
		Instance.ShowAlertDialog (mContent, delegate(GameObject cancelButton) {
		}, delegate(GameObject sureButton) {
			ShowCountDown (delegate() {
			});
		});
	}

	/// <summary>
	/// Every code, success included, first clears the download tip and flag and then shows a toast.
	/// Unknown codes append the code and "]" to the localized prefix.
	/// </summary>
	private void onDownloadErrorCallback (int errorCode)
	{
		BoxLog.debug ("errorCode  " + errorCode);
		setDestoryDwonloadTip ();
		switch (errorCode) {
		case Androidispacher.RET_CREATE_DOWNLOAD_SUCCESS:
		case Androidispacher.RET_CREATE_DOWNLOAD_SUCCESS_1:
			string string_downloadadd = LanguageTool.Instance.GetValue ("SceneLoader_AddedToCacheQueue");
			Toast.showToast (string_downloadadd, 1);
			break;
		case Androidispacher.RET_CREATE_DOWNLOAD_STORAGEFULL:
			//应用磁盘剩余空间为0
			string string_sPaceLack = LanguageTool.Instance.GetValue ("SceneLoader_BoxStorageLack");
			Toast.showToast (string_sPaceLack, 1);
			break;
		case Androidispacher.RET_CREATE_DOWNLOAD_ALREADY_EXIST:
			//已经分配了相同apk的任务
			string string_sameTask = LanguageTool.Instance.GetValue ("SceneLoader_TaskAllocatedAlready");
			Toast.showToast (string_sameTask, 1);
			break;
		case Androidispacher.RET_CREATE_DOWNLOAD_JSON_ERROR:
		case Androidispacher.RET_CREATE_DOWNLOAD_FILESIZE_ERROR:
		case Androidispacher.RET_CREATE_DOWNLOAD_FETCHURL_ERROR:
			//分配下载任务失败(未知原因)
			string string_allocateFail = LanguageTool.Instance.GetValue ("SceneLoader_TaskAllocateFailed");
			Toast.showToast (string_allocateFail, 1);
			break;
		default:
			string string_downloadbaderror = LanguageTool.Instance.GetValue ("SceneLoader_DownLoadError");
			Toast.showToast (string_downloadbaderror + errorCode + "]", 1);
			break;
		}
	}

	/// <summary>
	/// Returns true when a request is already pending, and the caller should stop. Otherwise it
	/// sets the flag, shows the tip and returns false; setDestoryDwonloadTip ends this state.
	/// </summary>
	public bool loadDownloadingTips ()
	{
		if (isLoadDownloading) {
			return true;
		}
		isLoadDownloading = true;
		string mString = LanguageTool.Instance.GetValue ("SceneLoader_GettingDownLoadUrl");
		loadDownloadDialog = ProgressDialog.showProgressDialog (mString);
		BoxLog.debug ("loadDownloadingTips  " + mString);
		return false;
	}

	public void setDestoryDwonloadTip ()
	{
		if (loadDownloadDialog != null) {
			loadDownloadDialog.dismiss ();
			loadDownloadDialog = null;
		}
		isLoadDownloading = false;
	}

	public bool getIsLoadDownloading ()
	{
		return isLoadDownloading;
	}

	/// <summary>
	/// Returns early while an earlier countdown dialog is still alive. When isRotateWithCamera is
	/// set, the dialog is parented to the GvrViewer Head child with zero local rotation at z 8.6,
	/// so it follows head movement.
	/// </summary>
	public void ShowCountDown (AlertDialog.OnDismissListener dismissListener, bool isRotateWithCamera = false)
	{
		BoxLog.debug ("mAlertDialog=" + mAlertDialog);
		if (mAlertDialog != null && mAlertDialog.isDestroy == false) {
			return;
		}

		string takeoutphone = LanguageTool.Instance.GetValue ("SceneLoader_Takeout_Phone");
		mAlertDialog = ShowAlertDialog (takeoutphone + "\n(5s)", null, null);
		mAlertDialog.SetOnDismissListener (dismissListener);
		countDown = 5;
		// Cancelling first keeps an earlier repeat from running next to the new one, which would
		// double the tick rate.
		CancelInvoke ("UpdateCountDown");
		InvokeRepeating ("UpdateCountDown", 1f, 1f);

		if (isRotateWithCamera) {
			Transform trans_Head = GvrViewer.Instance.transform.FindChild ("Head");
			Transform trans_Dialog = mAlertDialog.gameObject.transform;
			trans_Dialog.parent = trans_Head.transform;
			trans_Dialog.localEulerAngles = new Vector3 (0f, 0f, 0f);
			trans_Dialog.localPosition = new Vector3 (0f, 0f, 8.6f);
		}

	}

	/// <summary>
	/// Stops the ticks and leaves the dialog open.
	/// </summary>
	public void CancelCountDown ()
	{
		CancelInvoke ("UpdateCountDown");
	}

	/// <summary>
	/// Ticks at 1 s intervals: the first tick shows 4s and the fifth, at 5 s, reaches 0, shows 0s,
	/// stops the repeat and closes the dialog. countDown is lowered before the null check.
	/// </summary>
	void UpdateCountDown ()
	{
		countDown--;
		string takeoutphone = LanguageTool.Instance.GetValue ("SceneLoader_Takeout_Phone");

		if (mAlertDialog == null) {
			CancelInvoke ("UpdateCountDown");
			return;
		}
		BoxLog.debug ("countDown=" + countDown);
		mAlertDialog.UpdateTitle (takeoutphone + "\n(" + countDown + "s)");
		if (countDown == 0) {
			CancelInvoke ("UpdateCountDown");
			mAlertDialog.FinishSelf ();
		} 
	}

	/// <summary>
	/// Uses the same guard pattern as loadDownloadingTips: true means a player request is already
	/// loading.
	/// </summary>
	public bool loadVideoPlayerLoadingTips ()
	{
		if (isLoadingPlayer) {
			return true;
		}
		isLoadingPlayer = true;
		string mString = LanguageTool.Instance.GetValue ("SceneLoader_GettingPlayUrl");
		Debug.Log ("loadVideoPlayerLoadingTips  " + mString);
		loadVideoDialog = ProgressDialog.showProgressDialog (mString);
		return false;
	}

	public void setDestoryPlayerLoadingTip ()
	{
		if (loadVideoDialog != null) {
			loadVideoDialog.dismiss ();
			loadVideoDialog = null;
		}
		isLoadingPlayer = false;
	}

	public bool IsPlayFromAndroid {
		get {
			return loadPlayerFromAndroid;
		}
	}

	/// <summary>
	/// Called by name through Invoke, 2 s after the no-network toast for Android requests; closing
	/// the countdown returns to the Android activity.
	/// </summary>
	private void afterNoNet ()
	{
		ShowCountDown (delegate() {
			Androidispacher.Instance.backActivity ();
		});
	}

	/// <summary>
	/// Checks the network first, then the loading guard, so an offline request never sets
	/// isLoadingPlayer. onPlayStateCallback receives the result.
	/// </summary>
	public void loadOnlinePlayer (bool isFromAndroid, string vName, string albumId, string videoId, int mode,
	                             List<MovieSubtitlesItem> subtitleArrs, CmsProductPriceInfo productInfo = null)
	{
		if (!NativeInterfaceHelper.getInstance ().isNetworkAviliable ()) {
			string noNetError = LanguageTool.Instance.GetValue ("EmptyTips_NetError");
			Toast.showToast (noNetError, 2f);
			Debug.Log ("loadOnlinePlayer isFromAndroid " + isFromAndroid);
			if (isFromAndroid) {
				Invoke ("afterNoNet", 2f);
			}
			return;
		}

		if (loadVideoPlayerLoadingTips ()) {
			return;
		}
		// Set only after the guard passes, so a rejected duplicate keeps the origin of the request
		// already in progress.
		loadPlayerFromAndroid = isFromAndroid;
		MediaPlayerInterface.PlayOnlineVideo (vName, albumId, videoId, mode, subtitleArrs,
		                                     new PlayerStartParams.OnPlayVideoPlayerCallback (onPlayStateCallback),
		                                     productInfo, isFromAndroid);
	}

	/// <summary>
	/// Same as loadOnlinePlayer, but with no network check.
	/// </summary>
	public void loadLocalPlayer (bool isFromAndroid, string vName, string filepath, string videoId, int mode)
	{
		if (loadVideoPlayerLoadingTips ()) {
			return;
		}
		loadPlayerFromAndroid = isFromAndroid;
		MediaPlayerInterface.PlayLocalVideo (vName, filepath, videoId, mode, 
		                                    new PlayerStartParams.OnPlayVideoPlayerCallback (onPlayStateCallback), isFromAndroid);
	}

	public bool CheckPlayingVideo ()
	{
		return isPlayingVideo;
	}

	/// <summary>
	/// For Android playback, the old scene and background are hidden at once. Otherwise the old
	/// scene is hidden only when removePrevious is false; when it is true, this callback leaves the
	/// old scene as it is.
	/// </summary>
	public void changePlayerScene (GameObject gameObject, bool removePrevious)
	{
		FocusManager.Singleton.LoadScene (gameObject, delegate(GameObject oldScene) {
			if (loadPlayerFromAndroid) {
				BoxLog.debug ("call from android");
				oldScene.SetActive (false);
				setBgObjActive (false);
			} else if (!removePrevious) {
				oldScene.SetActive (false);
			}
		});
	}

	/// <summary>
	/// Clears the loading tip for every code, so any result ends the loading phase. Start marks
	/// playing, hides the background and recenters; go-back undoes this and, for Android playback,
	/// returns to the Android activity. Most other codes show a toast.
	/// </summary>
	public void onPlayStateCallback (int errorCode)
	{
		setDestoryPlayerLoadingTip ();
		BoxLog.debug ("onPlayCallback  [" + errorCode + "]");
		switch (errorCode) {
		case MediaPlayerManager.PLAYER_START://开始播放
			isPlayingVideo = true;
			setBgObjActive (false);
			GvrViewer.Instance.Recenter ();
			break;
		case MediaPlayerManager.PLAYER_GOBACK:
			setBgObjActive ();
			isPlayingVideo = false;
			GvrViewer.Instance.Recenter ();
			BoxLog.debug ("loadPlayerFromAndroid  " + loadPlayerFromAndroid);
			if (loadPlayerFromAndroid) {
				Androidispacher.Instance.backActivity ();
			}
			break;
		case Androidispacher.CMS_PLAY_URL_ERROR: //无法获取到当前视频播放信息
			string string_cantPlay = LanguageTool.Instance.GetValue ("SceneLoader_PlayInfoError");
			Toast.showToast (string_cantPlay, 1);
			break;
		// Handled with no toast and no state change.
		case -607://码流超时 
			break;
		case Androidispacher.PLAY_ERROR_LOGIN_UNAVAILABLE://身份验证失败，需要重新登录
			string string_autherFail = LanguageTool.Instance.GetValue ("LoginFaileTips");
			Toast.showToast (string_autherFail, 1);
			Androidispacher.Instance.RequestLogin ();
			break;
		case -608://视频地址请求失败，请重试
			string string_urlrequestFail = LanguageTool.Instance.GetValue ("SceneLoader_PlayInfoError");
			Toast.showToast (string_urlrequestFail, 1);
			break;
		case Androidispacher.SocketException://网络连接超时，请检查您的网络并重试
		case Androidispacher.SocketTimeoutException:
		case Androidispacher.IOException:
		case Androidispacher.UnknownHostException:
			string string_cannotconnect = LanguageTool.Instance.GetValue ("SceneLoader_NetError");
			Toast.showToast (string_cannotconnect, 1);
			break;
		default:
			string string_onPlayerror = LanguageTool.Instance.GetValue ("SceneLoader_PlayError");
			Toast.showToast (string_onPlayerror + errorCode + "]", 1);
			break;
		}
	}
}
