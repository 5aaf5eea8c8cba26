/*
 * Keeps an in-memory cache of download records taken from a platform download backend, and pushes
 * that cache to registered listeners every two seconds. One component instance is reached through
 * getInstance, which finds or creates it and runs init. init picks the Android backend or the base
 * IDownload, fills the cache and schedules update. Each update refreshes the cache, splits it into
 * app, video and gallery lists, and calls the matching listener delegates; the video size-change
 * listeners are also called when the count of unfinished videos changes. Task control and install
 * queries go straight to the backend.
 */
using UnityEngine;
using System.Collections.Generic;
using Download.Interface;
using Download.Data;



public class DELocalManager:MonoBehaviour{
	
	public const string TAG = "DELocalManager";
	
	/// <summary>
	/// Seconds before the first update and between later updates; init passes this to
	/// InvokeRepeating.
	/// </summary>
	private const float UPDATE_INTERVALS = 2.0f;
	
	private IDownload mDownloadManager;
	
	/// <summary>
	/// syncDownloadInfo refills this same list in place, so a reference returned earlier by
	/// getDownloadLists sees every later refresh.
	/// </summary>
	private List<DownloadInfo> mDownloadList; 
	
	public delegate void OnApkDwnDataListener(List<APKDownloadInfo> info);
	
	public delegate void OnImageDwnDataListener(List<GalleryDownloadInfo> info);
	
	public delegate void OnVideoDwnDataListener(List<VideoDownloadInfo> info);
	
	public delegate void OnVideoDownloadSizeChangeListener(int size);

	[HideInInspector]
	public int mLastVideoDownloadSize = -1;// -1 for init
	
	[HideInInspector]
	public int mLastPanoramicImageDownloadSize = -1;
	
	private List<OnVideoDownloadSizeChangeListener> videoDownloadSizeChangeListeners = new List<OnVideoDownloadSizeChangeListener>();
	private List<OnApkDwnDataListener> apkListeners = new List<OnApkDwnDataListener>();

	private List<OnImageDwnDataListener> imageListeners = new List<OnImageDwnDataListener> ();

	private List<OnVideoDwnDataListener> videoListeners = new List<OnVideoDwnDataListener>();
	
	
	private static DELocalManager _instance;

	/// <summary>
	/// Reuses a DELocalManager already in the scene, or adds one to a new GameObject named TAG,
	/// then runs init. Later calls return the stored instance without running init again.
	/// </summary>
	public static DELocalManager getInstance() {
		if (_instance == null) {
			_instance = FindObjectOfType<DELocalManager> ();
			if (_instance == null) {
				_instance = new GameObject (TAG).AddComponent<DELocalManager> ();
			}
			_instance.init ();
		}
		return _instance;
	}

	/// <summary>
	/// init is skipped when getInstance has already set the backend, because each init call
	/// schedules one more repeating update.
	/// </summary>
	public void Start () {
		_instance = this;
		if (mDownloadManager == null) {
			init ();
		}
	}
	
	/// <summary>
	/// Looks up the cached record by package name and asks the backend for the install state, then
	/// copies that state onto the record. dwnInfo comes back null when there is no record. The
	/// state is returned either way, and the base backend gives -1.
	/// </summary>
	public int checkAppState(BoxApkInfo mAppItem, ref APKDownloadInfo  dwnInfo){
		APKDownloadInfo downloadInfo = (APKDownloadInfo) getDownloadInfo (mAppItem.packageName);
		int installState = getInstallState (mAppItem.packageName, mAppItem.versionCode);
		if (downloadInfo != null) {
			downloadInfo.installState = installState;
		}
		dwnInfo = downloadInfo;
		return installState;
	}
	/// <summary>
	/// Returns the shared cache itself, not a copy; realTime refreshes it first.
	/// </summary>
	public List<DownloadInfo> getDownloadLists(bool realTime=false){
		if(realTime){
			syncDownloadInfo();
		}
		return mDownloadList;
	}
	
	/// <summary>
	/// Builds a new list of the records whose downloadType equals type. The list is empty, not
	/// null, when nothing matches. For example, type 3 keeps only video records.
	/// </summary>
	public List<DownloadInfo> getTypeDownloadLists(int type,bool realTime =false) {
		if (realTime) {
			syncDownloadInfo();
		}
		List<DownloadInfo> list = new List<DownloadInfo> ();
		if (mDownloadList != null && mDownloadList.Count > 0) {
			foreach (DownloadInfo info in mDownloadList) {
				if(info.downloadType==type)
				{
					list.Add(info);
				}
			}
		}
		
		return list;
	}
	
	
	/// <summary>
	/// The backend must exist before the first sync, and the list must exist before the sync fills
	/// it. Every non-Android platform gets the base IDownload, which reads fake data.
	/// </summary>
	public void init () {
		if (Application.platform == RuntimePlatform.Android) {
			mDownloadManager = new AndroidDwnMgr ();
		} else {
			mDownloadManager = new IDownload();
		}
		mDownloadManager.init ();
		
		mDownloadList = new List<DownloadInfo> ();

		getDownloadLists (true);

		// Unity calls the method named "update" by its string name every 2 s after a 2 s delay, so
		// renaming that method stops the polling.
		InvokeRepeating ("update", UPDATE_INTERVALS, UPDATE_INTERVALS);
	}
	
	/// <summary>
	/// When realTime is false, the cache is scanned by bean key and the backend is asked only on a
	/// miss, so null means neither source knows the key. Keys compare as strings: the package name
	/// for apps, and the numeric id for videos and gallery items.
	/// </summary>
	public DownloadInfo getDownloadInfo(string beankey,bool realTime=false){
		if (realTime) {
			return mDownloadManager.getDownloadInfo (beankey);
		} else {
			foreach (DownloadInfo di in mDownloadList) {
				if (di.getBeanKey () == beankey) {
					return di;
				}
			}
		}
		return mDownloadManager.getDownloadInfo (beankey);
	}
	
	public int resumeDownloadTask(int taskId) {
		return	mDownloadManager.resumeDownloadTask (taskId);
	}
	
	public void pauseDownloadTask(int taskId) {
		mDownloadManager.pauseDownloadTask (taskId);
	}
	
	public void deleteDownloadTask(int taskId) {
		mDownloadManager.deleteDownloadTask (taskId);
		// Resyncing at once removes the deleted task from the cache instead of waiting for the
		// next update.
		syncDownloadInfo ();
	}
	
	public int getInstallState(string packageName,int versionCode) {
		return mDownloadManager.getInstallState (packageName,versionCode);
	}
	
	public List<AppInfoObject> getInstallApps(int showType) {
		// In the Windows editor, the installed-app list comes from fake data instead of the
		// backend.
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			return FAKE_CMSAPPDATA.getInstance().getInstalledDataList();
		} else {
			return mDownloadManager.getInstallApps (showType);
		}
	}
	
	/// <summary>
	/// A null result from the backend leaves the previous cache as it was; otherwise the result's
	/// entries replace the cache contents in order.
	/// </summary>
	void syncDownloadInfo()
	{
		if (mDownloadManager != null) {
			List<DownloadInfo> result = mDownloadManager.getDownloadList (false);
			if (result != null) {
				mDownloadList.Clear ();
				for(int i=0;i<result.Count;i++){
					mDownloadList.Add(result[i]);
				}
			}
		}
	}
	
	/// <summary>
	/// Any record that is neither video nor gallery is cast to APKDownloadInfo, so app and game
	/// records must be of that subclass. The counts include every state except SUCCESS, so paused,
	/// waiting and failed tasks all count as unfinished.
	/// </summary>
	void update() {
		getDownloadLists(true);
		
		if(mDownloadList == null) {
			return;
		}
		
		List<APKDownloadInfo> appInfos = new List<APKDownloadInfo>();
		List<VideoDownloadInfo> videoInfos = new List<VideoDownloadInfo>();
		List<GalleryDownloadInfo> galleryInfos = new List<GalleryDownloadInfo>();
		int videoDownloadingCount = 0;
		int galleryDownloadingCount = 0;
		int appDownloadingCount = 0;
		foreach(DownloadInfo info in mDownloadList) {
			if(info.downloadType == DownloadInfo.DOWNLOAD_TYPE_VIDEO) {
				if(info.state != DownloadInfo.SUCCESS) {
					videoDownloadingCount ++;
				}
				videoInfos.Add((VideoDownloadInfo)info);
			} else if(info.downloadType == DownloadInfo.DOWNLOAD_TYPE_GALLERY) {
				if(info.state != DownloadInfo.SUCCESS) {
					galleryDownloadingCount ++;
				}
				galleryInfos.Add((GalleryDownloadInfo)info);
			} else {
				if(info.state!= DownloadInfo.SUCCESS){
					appDownloadingCount ++;
				}
				appInfos.Add((APKDownloadInfo)info);
			}
		}
		// App and video listeners are skipped when their list is empty, while image listeners run
		// on every update. A listener must not add or remove listeners during its callback,
		// because the foreach over that list would throw.
		foreach(OnApkDwnDataListener listener in apkListeners) {
			if(appInfos.Count>0) {
				listener(appInfos);
			}
		}
		foreach(OnVideoDwnDataListener listener in videoListeners) {
			if(videoInfos.Count>0) {
				listener(videoInfos);
			}
		}
		
		foreach(OnImageDwnDataListener listener in imageListeners) {
			if (galleryInfos.Count >=0) {
				listener(galleryInfos);
			}
			
		}
		
		// For example, if the last count was 2 and it is now 1, each size-change listener receives
		// 1; when the count has not changed, none are called.
		if(mLastVideoDownloadSize != videoDownloadingCount) {
			foreach(OnVideoDownloadSizeChangeListener listener in videoDownloadSizeChangeListeners) {
				listener(videoDownloadingCount);
			}
		}
		mLastVideoDownloadSize = videoDownloadingCount;	
	}
	
	public void AddOnVideoDownloadSizeChangeListener(OnVideoDownloadSizeChangeListener listener) {
		videoDownloadSizeChangeListeners.Add(listener);
	}
	
	/// <summary>
	/// Only APK listeners are deduplicated. Adding the same image or video listener twice makes it
	/// run twice per update, and each remove call drops only one registration.
	/// </summary>
	public void setOnApkDwnDataListener(OnApkDwnDataListener listener) {
		if(!apkListeners.Contains(listener)) {
			apkListeners.Add(listener);
		}
	}
	
	public void setOnImageDwnDataListener(OnImageDwnDataListener listener) {
		imageListeners.Add(listener);
	}
	
	public void setOnVideoDwnDataListener(OnVideoDwnDataListener listener) {
		videoListeners.Add(listener);
	}
	
	public void RemoveOnVideoDownloadSizeChangeListener(OnVideoDownloadSizeChangeListener listener) {
		videoDownloadSizeChangeListeners.Remove(listener);
	}
	
	public void removeApkDwnDataListener(OnApkDwnDataListener listener) {
		apkListeners.Remove(listener);
	}
	
	public void removeVideoDwnDataListener(OnVideoDwnDataListener listener) {
		videoListeners.Remove(listener);
	}
	
	public void removeImageDwnDataListener(OnImageDwnDataListener listener) {
		imageListeners.Remove(listener);
	}
}
