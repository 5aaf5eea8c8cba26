/*
 * Bridges a Unity scene and a hosting Android activity. Awake looks up the Java activity and
 * download-manager singletons through AndroidJavaClass, Start resolves the cache directories and
 * calls OnUnityStarted, and 0.2 seconds later UnityInitfinish marks Unity as initialized. The
 * notify* methods take string payloads (plain numbers, booleans or JSON arrays), parse them, and
 * pass the values to listener lists that other Unity code fills through matching Regist/UnRegist
 * pairs. Outgoing queries for login, account, payment and app info go straight to the activity,
 * and some have editor or non-Android fallbacks. Play and gallery requests become SceneLoader
 * calls, and a play request that arrives before initialization is retried until it can run.
 */
using UnityEngine;
using Download.Data;
using Newtonsoft.Json;
using System.Collections.Generic;
using System;

public class Androidispacher : MonoBehaviour {
	public const int RET_CREATE_DOWNLOAD_SUCCESS_1 = 0;

	/// <summary>
	/// Download-creation result codes sit in the 10000 range, apart from the 0 constant above and
	/// the small or negative play error codes below.
	/// </summary>
	public const int  RET_CREATE_DOWNLOAD_SUCCESS = 10000; // 成功开始
	public const int  RET_CREATE_DOWNLOAD_STORAGEFULL = 10001; // 空间不足
	public const int  RET_CREATE_DOWNLOAD_ALREADY_EXIST = 10002; // 已经存在
	public const int  RET_CREATE_DOWNLOAD_JSON_ERROR = 10003; // 参数错误
	public const int  RET_CREATE_DOWNLOAD_FILESIZE_ERROR = 10004; // 文件大小不匹配
	public const int  RET_CREATE_DOWNLOAD_INSTALLING = 10005; // 安装中
	public const int  RET_CREATE_DOWNLOAD_FETCHURL_ERROR = 10006; // 获取下载地址失败
	public const int  CMS_PLAY_URL_ERROR = 101;
	public const int  PLAY_ERROR_NOT_PAY = -607;
	public const int  PLAY_ERROR_PAYING = -608;
	public const int  PLAY_ERROR_LOGIN_UNAVAILABLE = -609;

	/// <summary>
	/// Codes in the 30000 range name Java exception kinds; notifyDownloadErrorCallback parses codes
	/// like these from its string payload.
	/// </summary>
	public const int UNKNOWN_ERROR = 20000;
	public const int ClientProtocolException = 30000;
	public const int JSONException = 30001;
	public const int SocketException = 30002;
	public const int SocketTimeoutException = 30003;
	public const int ParseException = 30004;
	public const int IOException = 30005;
	public const int UnknownHostException = 30006;
	public const int UnsupportedEncodingException = 30007;
	public const int JsonParseException = 30008;
	public const int NullPointerException = 30009;
	public const int CertificateException = 30010;
	public const int NoSpaceException = 30011;
	public const int GetConnectionException = 30012;
	public const int FileDeleteException = 30013;
	public const int DownloadUrlInvalidException = 30014;
	public const int ProtocolException =  30015;

	/// <summary>
	/// Install results are strings rather than ints, so they can be compared directly with the
	/// errorCode string that notifyAppInstallState forwards unparsed.
	/// </summary>
	public const string INSTALL_SUCCESSED = "1"; // 安装成功
	public const string INSTALL_FAILED_AREADY_EXIST = "-1"; // 应用已安装
	public const string INSTALL_FAILED_INSUFFICIENT_STORAGE = "-4";	// 没有足够存储空间；
	public const string INSTALL_FAILED_UPDATE_INCOMPATIBLE = "-7"; // 版本冲突
	public const string INSTALL_FAILED_SIGN_ERROR = "-104"; // json解析错误 或 签名错误
	public const string INSTALL_FAILED_PACKAGE_CONFIG_ERROR = "1000"; // 配置解析出错
	public const string INSTALL_FAILED_DIR_NOFOUND_ERROR = "1001"; // 没有找到对应的目录
	public const string INSTALL_FAILED_UNZIP_ERROR = "1002"; // 解压文件过程错误


	/// <summary>
	/// Only Awake assigns these, and only on Android; on other platforms they stay null.
	/// </summary>
	public AndroidJavaObject activity;
	public AndroidJavaClass DownloadManagerClass;
	public AndroidJavaObject mDownloadInterfaceObject;

	/// <summary>
	/// Awake sets this, so Instance is null until the component has woken, and if more than one
	/// instance wakes, the last one wins.
	/// </summary>
	private static Androidispacher instance = null;
	public static Androidispacher Instance {
		get {
			return instance;
		}
	}

	/// <summary>
	/// These three paths are set in Start and stay null until it has run.
	/// </summary>
	public static string DATA_PATH; // 该常量用于与android java的定义相对应，可用于java调用unity时的URL判断。
	public static string DATA_CACHE_PATH; // java层下载的剧集、spk的数据缓存地址。
	public static string IMAGE_CACHE_PATH; // java层下载的图片数据的缓存地址

	public bool LoginBox = false; // 非安卓平台操作登陆状态使用
	public delegate void onLoginStateChangeListener (string state);// 登陆状态 回调委托
	public List<onLoginStateChangeListener> onLoginStateList = new List<onLoginStateChangeListener>(); // 登陆回调容器
	/// <summary>
	/// Evaluated when the component object is constructed, and used by most bridge calls to skip
	/// Java on other platforms.
	/// </summary>
	private bool isAndroid = Application.platform == RuntimePlatform.Android;

	public delegate void onAccountChangeListener (int amount);
	/// <summary>
	/// -1 means no balance is known yet. GetVirtualAccount or notifyUnityAccountChange replaces it,
	/// and RegistonAccountChangedCall only replays a known value.
	/// </summary>
	private int savedAccount = -1;
	public List<onAccountChangeListener> onAccountChangeListenerList = new List<onAccountChangeListener> ();

	public delegate void onPayStateChangeListener (string  result);
	public List<onPayStateChangeListener> onPayStateList = new List<onPayStateChangeListener> ();

	public delegate void onDownloadErrorCallback (int  errorCode);
	public List<onDownloadErrorCallback> onDwnErrorList =new List<onDownloadErrorCallback>();

	public delegate void OnDownloadFinished (string beankey, int type);
	public List<OnDownloadFinished> mDownloadFinishedListeners = new List<OnDownloadFinished>();

	public delegate void OnLocalVideoChange ();
	public List<OnLocalVideoChange> localVideoChangeListeners =new List<OnLocalVideoChange> ();

	public delegate void onExternalSdStausChanged ();
	public List<onExternalSdStausChanged> onExternalSdStausChangedList = new List<onExternalSdStausChanged> ();

	public delegate void onPlayCallback (int evt,int errorCode);
	public List<onPlayCallback> onPlayCallbackList =new List<onPlayCallback>();
	/// <summary>
	/// Becomes true 0.2 seconds after Start through UnityInitfinish; notifyStartOnlinePlayer defers
	/// its work until then.
	/// </summary>
	private bool isUnityInited = false;

	public delegate void onAppInstallCallback (string package,string errorCode,string title );
	public List<onAppInstallCallback> onInstallCallList =new List<onAppInstallCallback>();
	public delegate void onAppInstallStartCallback (string package);
	/// <summary>
	/// Unlike the list-based callbacks, this is an event, so it is null when nothing is subscribed,
	/// which is why notifyAppInstallStart checks it.
	/// </summary>
	public event onAppInstallStartCallback onInstallStartCallList;

	public delegate void onIatResearchResult (string result);

	public List<onIatResearchResult> onIatResults = new List<onIatResearchResult>();

	/// <summary>
	/// Starts at 0, is returned by getLoginState in the Windows and macOS editors, and within this
	/// class only Logout changes it.
	/// </summary>
	private int editorLoginState;

	public delegate void FastInstallStateChangeListener (bool state);
	/// <summary>
	/// A single delegate rather than a list, so assigning it replaces any earlier listener.
	/// </summary>
	public FastInstallStateChangeListener mFastInstallStateChangeListener;

	private string args = "{'albumId':'78','voPrice':{'productName':'极速蜗牛','prices':[{'symbol':'￥','price':'0','realPrice':'0','currencyId':1,'channelId':15},{'symbol':'sd','price':'0','realPrice':'0','currencyId':6,'channelId':15}],'productId':78,'id':1094,'productType':3},'vName':'极速蜗牛','subtitleArrs':[],'mode':3,'videoId':738,'isLocal':true}";

	private string argsPan = "{'albumId':'500','vName':'4096*2048巴厘岛之旅','subtitleArrs':[],'mode':17,'videoId':1039,'isLocal':false}";

	private string picArgs = "{'link':'http://api.example/api/v1/hotwords/22?sort=common','launchType':1,'picIndex':1}";
	/// <summary>
	/// The Java objects must be fetched before onUnityLoaded runs, because that call goes through
	/// activity.
	/// </summary>
	void Awake(){
		BoxLog.isDebug = false;
		instance = this;
		if(isAndroid){
			// These Java class names and the static members read from them must match the Android
			// side exactly, or the lookups fail at runtime.
			AndroidJavaClass jc = new AndroidJavaClass ("com.pelbefen.vrlauncher.MainActivity");
			activity = jc.GetStatic<AndroidJavaObject>("Instance");

			DownloadManagerClass = new AndroidJavaClass("com/pelbefen/vrlauncher/manager/ApkDownloadMgr");
			mDownloadInterfaceObject = DownloadManagerClass.CallStatic<AndroidJavaObject>("getInstance");
		}
		onUnityLoaded();
	}

	// Use this for initialization
	void Start () {
		// If Java reports no download path, all three paths fall back to the temporary cache path,
		// and no directories are created in that branch.
		if(isAndroid){
			string dataPath = activity.Call<string> ("getDownloadCachePath");

			if(dataPath==null||dataPath.Equals(string.Empty)) {
					DATA_PATH = Application.temporaryCachePath;
					DATA_CACHE_PATH = Application.temporaryCachePath + "/DataCache/";
					IMAGE_CACHE_PATH = Application.temporaryCachePath + "/ImageCache/";
			} else {
				DATA_PATH = dataPath;
				DATA_CACHE_PATH =	dataPath + "/DataCache/";
				IMAGE_CACHE_PATH =	dataPath + "/ImageCache/";

				// CreateDirectory creates every missing level and returns the existing directory
				// if it is already there, so repeated starts are harmless.
				System.IO.DirectoryInfo dirinfo = System.IO.Directory.CreateDirectory (DATA_CACHE_PATH);
				if (!dirinfo.Exists)
					dirinfo.Create();
				
				dirinfo = System.IO.Directory.CreateDirectory (IMAGE_CACHE_PATH);
				if (!dirinfo.Exists)
					dirinfo.Create();
			}
			// Sent only after the cache paths are set.
			activity.Call ("OnUnityStarted");
		}
		BoxLog.debug("DATA_PATH  "+DATA_CACHE_PATH);
		// Invoke finds the method by its string name, so renaming UnityInitfinish would leave
		// isUnityInited false, and play requests would keep deferring.
		this.Invoke("UnityInitfinish",0.2f);
	}

	public void ReqHomeSwitchTab(string message) {
		// int.Parse throws FormatException on a non-numeric message, and then no scene switch
		// happens.
		int index = int.Parse (message);
		SceneLoader.Instance.loadHomeScene(index);
	}

	// 收到蓝牙信号的回调
	void OnInputBluetoothChangeListener(string value){
		// bool.Parse accepts "true" or "false" in any letter case. A connected Bluetooth device
		// turns gaze input off and a disconnect turns it back on, and the property is only written
		// when its value actually changes.
		bool isConnect = bool.Parse (value);
		BoxLog.debug ("isConnect="+isConnect);
		bool isEnable = GvrViewer.Instance.GazeInputEnabled;
		if (isConnect) {
			if(isEnable)
				GvrViewer.Instance.GazeInputEnabled = false;
		} else {
			if(!isEnable)
				GvrViewer.Instance.GazeInputEnabled = true;
		}
	}

	void UnityInitfinish(){
		isUnityInited = true;
	}

	// Home键
	public void backActivity(){
		// The background object is hidden on every platform; only on Android is the task sent to
		// the back with moveTaskToBack(false), and its bool result is ignored.
		SceneLoader.Instance.setBgObjActive(false);
		if(isAndroid){
			activity.Call<bool>("moveTaskToBack",false);
		}
	}

	// 登陆状态
	public int getLoginState() {
		// On Android the state comes from Java. The Windows and macOS editors return the locally
		// held editorLoginState, and any other platform reports LOGOUT.
		if (isAndroid) {
			return activity.Call<int> ("onUnityGetLoginState");
		} else if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor){
			return editorLoginState;
		}
		return (int)MemberState.LOGOUT;
	}

	// 获取会员信息
	public MemberInfo getUserInfo () {
		// Returns null off Android or when Java returns null; otherwise the JSON is deserialized
		// into MemberInfo.
		string info = isAndroid ? activity.Call<string>("onUnityGetMemberInfo") : null;
		if (info != null) {
			return (MemberInfo) JsonConvert.DeserializeObject(info,typeof(MemberInfo));
		}
		return null;
	}

	/// <summary>
	/// Calls activity with no platform check, so this and onUnityReqAppVersionCode may only be used
	/// on Android, where Awake has set activity.
	/// </summary>
	public string onUnityReqAppName() {
		return activity.Call<string>("onUnityReqAppName");
	}

	public int onUnityReqAppVersionCode() {
		return activity.Call<int>("onUnityReqAppVersionCode");
	}

	// 注销登陆
	public void Logout(){
		if (isAndroid) {
			activity.Call ("onUnityReqLogout");
		}
		// Reset on every platform, so an editor session reads LOGOUT after logging out.
		editorLoginState = (int) MemberState.LOGOUT;
	}

 //   获取会员V币
	public int GetVirtualAccount(){
		// Off Android this returns the last value pushed by notifyUnityAccountChange, or -1 if
		// none has arrived.
		if (isAndroid) {
			savedAccount = activity.Call<int> ("onUnityGetVirtualAccount");
		} 
		return savedAccount;
	}
	// 请求登陆（此处打开主界面）
	public void RequestLogin(){
		if (isAndroid) {
			BoxLog.debug("onUnityReqLogin");
			activity.Call ("onUnityReqLogin");
		}
	}

	// 注册 登陆状态变化回调
	public void RegistOnLoginStateChangedCall(onLoginStateChangeListener call){
		onLoginStateList.Add (call);
	}

	// 取消注册 登陆状态变化回调
	public void UnRegistOnLoginStateChangedCall(onLoginStateChangeListener call){
		onLoginStateList.Remove (call);
	}

 //   Androidj调用，  登陆状态变化回调
	public void notifyUnityLoginStateChange(string state) {
		// foreach over a List throws InvalidOperationException if a listener registers or
		// unregisters during notification, so listeners must not change this list from inside the
		// callback.
		foreach(onLoginStateChangeListener call in onLoginStateList){
			if (call!=null) {
				call.Invoke (state);
			}
		}
	}


	//
	// @param void
	///** 注册会员V币变化回调
	
	public void RegistonAccountChangedCall(onAccountChangeListener call){
		// A late subscriber gets the cached balance at once; for example, after
		// notifyUnityAccountChange("120"), a new listener is invoked with 120 before being added.
		if (savedAccount != -1) {
			call.Invoke (savedAccount);
		}
		onAccountChangeListenerList.Add (call);
	}
	
	// @param void
	///** 取消注册会员V币变化回调
	
	public void UnRegistonAccountChangedCall(onAccountChangeListener call){
		onAccountChangeListenerList.Remove (call);
	}
	
	//
	// @param void
	///** Android线程调用，会员V币变化回调
	
	public void notifyUnityAccountChange(string saccount) {
		// savedAccount is updated before listeners run; a non-numeric string throws here, and then
		// nobody is notified.
		savedAccount = int.Parse (saccount);
		foreach(onAccountChangeListener call in onAccountChangeListenerList){
			if (call!=null) {
				call.Invoke (savedAccount);
			}
		}
	}

	/// <summary>
	/// The callback is queued on every platform, but payState stays 0 unless Java is called. The
	/// queue is one-shot: if two purchases are requested before a result arrives,
	/// notifyUnityPayResult gives both callbacks that same result and then empties the list.
	/// </summary>
	public int RequestBuyVideoItem(string priceInfo,int type,onPayStateChangeListener callback){
		int payState = 0;
		if (Application.platform == RuntimePlatform.Android) {
			//	  	Type 0为专辑购买 1为蛋支付 2 为V币支付
			payState = activity.Call<int> ("onUnityReqPay", priceInfo, type);
		}
		onPayStateList.Add (callback);

		return payState;
	}

	// Android线程调用，支付成功回调
	public void notifyUnityPayResult(string result) {
		foreach(onPayStateChangeListener call in onPayStateList){
			if (call!=null) {
				call.Invoke (result);
			}
		}
		onPayStateList.Clear ();
	}


	/*	---------------------------------------------------------------------	*/


	//
	// @param void
	// @desc Unity场景初始化完毕后回调 
	public void onUnityLoaded() {
		if (isAndroid) {
			// The int returned by the Java method is ignored.
			activity.Call<int>("OnUnityLoaded", null);
		}
	}

	//
	// JAVA线程调用
	public void notifyFastInstallStateChange(string message) {
		// "0" maps to true and any other number to false; for example, "1" gives false. A
		// non-numeric message throws before the listener runs.
		int result = int.Parse (message);
		if (mFastInstallStateChangeListener != null) {
			mFastInstallStateChangeListener (result == 0);
		}
	}

	//
	// @param void
	///** 注册下载异常回调
	
	public void RegistDownloadErrorCall(onDownloadErrorCallback call){
		onDwnErrorList.Add (call);
	}
	//
	// @param void
	///** 取消注册下载异常回调
	
	public void UnRegistDownloadErrorCall(onDownloadErrorCallback call){
		onDwnErrorList.Remove (call);
	}
 
	//
	// @param String message.
	///** Android线程调用，下载异常回调 
	
	public void notifyDownloadErrorCallback(string result) {
		BoxLog.debug ("notifyDownloadErrorCallback retult:"+result);
		foreach(onDownloadErrorCallback call in onDwnErrorList){
			if (call!=null) {
				// The payload is parsed again for each listener, so a non-numeric result throws at
				// the first listener, and with no listeners nothing is parsed.
				call.Invoke (int.Parse(result));
			}
		}
	}
	
	//
	// @param void
	///** 注册下载完成的回调
	
	public void RegistDownloadFinishedListener(OnDownloadFinished call){
		mDownloadFinishedListeners.Add (call);
	}
	//
	// @param void
	///** 取消注册下载完成的回调
	
	public void UnRegistDownloadFinishedListener(OnDownloadFinished call){
		mDownloadFinishedListeners.Remove (call);
	}
	
	
	// 下载当前列表完成时艇
	/// @beankey数据类型的key (电影片花娱乐综艺体育...)
	/// @type 视频类型 videoType  具体含义如下:
	///@NORMAL = 0; // 点播，普通视频
	///@EMBED = 9; // 嵌入式节目/VR应用
	///@LIVESTREAM = 10; // 直播
	///@SECTION = 18; // 专区
	///@CMS = 21; // 自媒体
	///@WEBPAGE = 22; // 网页
	///@REPLAY = 29; // 回放
	///@IN_APP_PURCHASE_MOVIE = 32;    // 应用内购买付费专辑
	///@MANUAL_CHARGING_MOVIE = 33;     // 人工收费/计时
	///@GALLERY_DETAIL = 36; // 应用内的详情
	///@GALLERY = 37; // 应用内图库
	///@SEARCH = 38;
	///@NATIVE_3D_PLAYER = 16;    // 默认的3D播放器
	
	public void notifyDownloadFinished(string result) {
		BoxLog.debug ("notifyDownloadFinished typeMsg = "+result);
		// Expects a JSON array of at least two strings; for example, ["movies","21"] gives beanKey
		// "movies" and type 21. There is no null check on listeners here, so a null entry or any
		// listener exception is caught and logged, and the listeners after it are skipped.
		List<string> infos = JsonConvert.DeserializeObject<List<string>>(result);
		if (infos == null || infos.Count < 2)
			return;
		try {
			string beanKey = infos[0];
			int type = int.Parse(infos[1]);
			for ( int i=0;i<mDownloadFinishedListeners.Count;i++) {
				OnDownloadFinished listener = mDownloadFinishedListeners[i];
				listener(beanKey,type);
			}
		} catch(Exception e) {
			BoxLog.debugException (e);
		}
	}

	//
	// @param void
	///** 注册本地视频变化回调
	
	public void RegistLocalVideoChangeListener(OnLocalVideoChange call){
		localVideoChangeListeners.Add (call);
	}
	//
	// @param void
	///** 取消注册本地视频变化回调
	
	public void UnRegistLocalVideoChangeListener(OnLocalVideoChange call){
		localVideoChangeListeners.Remove (call);
	}

	// 扩展存储卡状态变化回调
	public void RegistExternalSdStausChangedCall(onExternalSdStausChanged call) {
		onExternalSdStausChangedList.Add (call);
	}
	//
	// @param void
	///** 取消注册扩展存储卡状态变化回调
	public void UnRegistExternalSdStausChangedCall(onExternalSdStausChanged call){
		onExternalSdStausChangedList.Remove (call);
	}

	// JAVA线程调用, 通知本地视频变化回调
	public void notifyLocalVideoChange( string changeReason) {
		BoxLog.debug ("notifyLocalVideoChange typeMsg = "+changeReason);
		// Local-video listeners are notified for every reason, even one that will not parse;
		// external-storage listeners are notified only when the reason parses to 1.
		for (int i = 0; i < localVideoChangeListeners.Count; i++) {
			OnLocalVideoChange listener = localVideoChangeListeners [i];
			if(listener!= null)
				listener ();
		}
		try{
			int lChangeReason = int.Parse (changeReason);
			if (lChangeReason == 1) {
				for(int i =0;i<onExternalSdStausChangedList.Count;i++){
					onExternalSdStausChanged call = onExternalSdStausChangedList[i];
					if(call!=null){
						call.Invoke();
					}
				}
			}
		}catch(Exception e){
			BoxLog.debugException(e);
		}
	}
	

	///
	///<summary>注册视频播放回调
	/// </summary>
	/// 
	public void RegistPlayReqCall(onPlayCallback call){
		onPlayCallbackList.Add (call);
	}
	///
	///<summary>取消注册视频播放回调
	/// </summary>
	/// 
	public void UnRegistPlayReqCall(onPlayCallback call){
		onPlayCallbackList.Remove (call);
	}
	
	
	/// <summary> JAVA线程 通知在线播放失败失败
	/// </summary>
	/// 
	public void notifyOnlinePlayError(string result) {
		BoxLog.debug ("notifyOnlinePlayError result:"+result);
		// Expects a JSON array of at least two ints; for example, "[1,-607]" gives evt 1 and
		// errorCode -607, which matches PLAY_ERROR_NOT_PAY. Shorter or null input is silently
		// dropped.
		List<int> results = JsonConvert.DeserializeObject<List<int>>(result);
		if (results == null || results.Count < 2)
			return;
		

		int evt = results[0];
		int errorV = results[1];
		for(int i=0;i<onPlayCallbackList.Count;i++){
			onPlayCallback call = onPlayCallbackList[i];
			if (call!=null){
				call(evt,errorV);
			}
		}
	}


///
///<summary>注册或取消注册App安装通知回调
/// </summary>
	///
/// <summary>java层通知安装完成
/// </summary>
///@String log 应用包名：安装状态
///@ pkg;errorcode;title;
	
	public void RegistAppInstallCall(onAppInstallCallback call){
		onInstallCallList.Add (call);
	}

	public void UnRegistAppInstallCall(onAppInstallCallback call){
		onInstallCallList.Remove (call);
	}
	
	public void notifyAppInstallState(string args) {
		BoxLog.debug ("notifyAppInstallState retult:"+args);
		// The array holds package, error code and an optional title; for example, ["pkg","-1"]
		// notifies with errorCode "-1" and an empty title, and arrays with fewer than two elements
		// are ignored.
		List<string> results = JsonConvert.DeserializeObject<List<string>>(args);
		if(results!=null && results.Count >1){
			string package = results[0];
			string errorcode = results[1];
			string title = results.Count > 2 ? results[2] : string.Empty;
			for(int i=0;i<onInstallCallList.Count;i++){
				onAppInstallCallback call = onInstallCallList[i];
				if (call!=null){
					call(package,errorcode,title);
				}
			}
		} 
	}



	public void RegistAppInstallStartCall(onAppInstallStartCallback call){
	// Adding the same delegate twice makes it fire twice, and each -= removes only one copy.
	onInstallStartCallList += call;
	}

	public void UnRegistAppInstallStartCall(onAppInstallStartCallback call){
	onInstallStartCallList -= call;
	}

	public void notifyAppInstallStart(string package) {
		BoxLog.debug ("notifyAppInstallStart retult:"+package);
		if (onInstallStartCallList != null) {
				onInstallStartCallList (package);
		}
	}
	// 语音搜索
	public void RegistIatResearchResult(onIatResearchResult call) {
		onIatResults.Add (call);
	}

	public void UnRegistIatResearchResultl(onIatResearchResult call) {
		onIatResults.Remove (call);
	}

	public void notifyIatResult(string result) {
		// Indexed loop; null entries are skipped.
		for (int i = 0; i<onIatResults.Count; i++) {
			if (onIatResults[i] != null)
				onIatResults[i] (result);
		}
	}

	/// <summary>
	/// Holds only the latest request. If requests A and B both arrive before initialization, both
	/// scheduled retries replay B.
	/// </summary>
	string onlinePlayerArgs = null;
	public void notifyStartOnlinePlayer(string args) {
		onlinePlayerArgs = args;
		// Each early call schedules WaitUnityInit 0.2 seconds later, which calls back in with
		// onlinePlayerArgs, so the request keeps retrying until isUnityInited is true.
		if (!isUnityInited) {
			this.Invoke ("WaitUnityInit",0.2f);
			return;
		}
		BoxLog.debug("requestPlayVideo data="+args);
		PlayerStartParams playArgument = (PlayerStartParams) JsonConvert.DeserializeObject(args, typeof(PlayerStartParams));
		// Local requests pass albumId as the player's second string argument. For streamed
		// requests, a download entry for that albumId in state 3 is played from its fullPath
		// instead, and otherwise the online player receives the subtitles and price data.
		if (playArgument.isLocal) {
			SceneLoader.Instance.loadLocalPlayer(true, playArgument.vName, playArgument.albumId, playArgument.videoId, playArgument.mode);
		} else {
			VideoDownloadInfo info = (VideoDownloadInfo) DELocalManager.getInstance ().getDownloadInfo (playArgument.albumId, false);
			BoxLog.debug ("currentDownloadInfo = "+info);
			if (info != null && info.state == 3) {
				BoxLog.debug("loadLocalPlayer videoUrl= "+info.fullPath);
				// Appending string.Empty turns the numeric videoId into the string this overload
				// takes.
				SceneLoader.Instance.loadLocalPlayer(true, info.mTitle, info.fullPath, info.videoId + string.Empty, info.mode);
			} else {
				SceneLoader.Instance.loadOnlinePlayer(true,playArgument.vName,playArgument.albumId,playArgument.videoId,playArgument.mode,playArgument.subtitleArrs, playArgument.voPrice);
			}
		}
	}

	void WaitUnityInit () {
		notifyStartOnlinePlayer(onlinePlayerArgs);
	}

	public void notifyStartLocalGallery(string args) {
		BoxLog.debug("notifyStartLocalGallery args:"+args);
		// launchType 0 opens the panoramic sphere and 1 opens the gallery detail scene, each
		// indexing the local picture list by picIndex; other types and null JSON are only logged.
		GalleryLaunchParams argument = JsonConvert.DeserializeObject<GalleryLaunchParams>(args);
		BoxLog.debug ("notifyStartLocalGallery argument:"+argument);
		if (argument != null) {
			int type = argument.launchType;
			int index = argument.picIndex;
			if (type == 0) {
				PanoramicSphere sphere = SceneLoader.Instance.loadPanoramicSphere(true);
				sphere.setLocalInfoList(index);
				sphere.SetLoadFromAndroid();
			} else if (type == 1) {
				GalleryImageScanner galleryDetail = SceneLoader.Instance.loadGalleryDetail();
				galleryDetail.setLocalImageUrls(index);
				galleryDetail.SetLoadFromAndroid();
				BoxLog.debug ("notifyStartGallery start 3d scene.");
			} else {
				BoxLog.debug ("notifyStartGallery bad argument input. type:"+type);
			}
		} else {
			BoxLog.debug ("notifyStartGallery argument error. argument null;");
		}
	}

	public void notifyOnlineGallery(string args) {
		BoxLog.debug("notifyOnlineGallery args:"+args);
		GalleryLaunchParams argument = JsonConvert.DeserializeObject<GalleryLaunchParams>(args);
		BoxLog.debug ("notifyOnlineGallery argument:"+argument);
		if (argument != null) {
			int type = argument.launchType;
			int index = argument.picIndex;
			// Same launchType branching as the local gallery, but the target scene is given the
			// link to query together with picIndex.
			string link = argument.link;
			if (type == 0) {
				BoxLog.debug("notifyOnlineGallery start online panorama scene. index:"+index+" link:"+link);
				PanoramicSphere sphere = SceneLoader.Instance.loadPanoramicSphere(true);
				sphere.setOnlineQuery(link,index);
				sphere.SetLoadFromAndroid();
			} else if (type == 1) {
				BoxLog.debug("notifyOnlineGallery start online 3d scene. index:"+index);
				GalleryImageScanner galleryDetail = SceneLoader.Instance.loadGalleryDetail();
				galleryDetail.setOnlineQuery(link,index);
				galleryDetail.SetLoadFromAndroid();
			} else {
				BoxLog.debug ("notifyOnlineGallery bad argument input. type:"+type);
			}
		} else {
			BoxLog.debug ("notifyOnlineGallery argument error. argument null");
		}
		
	}

	// 通知gallery打开对应的图片
	public void notifyOnlineGalleryWithSearch(string args) {
		BoxLog.debug("notifyOnlineGallery args:"+args);
		GalleryLaunchParams argument = JsonConvert.DeserializeObject<GalleryLaunchParams>(args);
		BoxLog.debug ("notifyOnlineGallery argument:"+argument);
		if (argument != null) {
			int type = argument.launchType;
			// Builds a single-item list from photoItemInfo and always opens it at index 0, so
			// picIndex and link are not used on this path.
			List<PictureInfo> mData = new List<PictureInfo>();
			mData.Add(argument.photoItemInfo);
			if (type == 0) {
				BoxLog.debug("notifyOnlineGalleryWithSearch start panorama scene. argument.photoItemInfo:"+argument.photoItemInfo);
				PanoramicSphere sphere = SceneLoader.Instance.loadPanoramicSphere(true);
				sphere.setListData(mData,0);
				sphere.SetLoadFromAndroid();
			} else if (type == 1) {
				BoxLog.debug("notifyOnlineGalleryWithSearch start 3d scene. argument.photoItemInfo:"+argument.photoItemInfo);
				GalleryImageScanner galleryDetail = SceneLoader.Instance.loadGalleryDetail();
				galleryDetail.setListData(mData,0);
				galleryDetail.SetLoadFromAndroid();
			} else {
				BoxLog.debug ("notifyOnlineGallery bad argument input. type:"+type);
			}
		} else {
			BoxLog.debug ("notifyOnlineGallery argument error. argument null;");
		}
	}

	void OnGUI () {
	}
}
