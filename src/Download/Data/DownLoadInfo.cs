/*
 * Defines the download record types: a base class holding state, type, path, size and progress,
 * with codes for download states, install states and download kinds, plus subclasses for apps,
 * videos and gallery images. Each subclass supplies its own bean key, which DELocalManager matches
 * on, and a userdata JSON round trip through LitJson. getUserData writes that JSON, and
 * decodeUserData reads it back under the same property names. The base versions of these four
 * methods throw, so only subclass instances work where a key or userdata is needed.
 */
using LitJson;

namespace Download.Data
{
	public class DownloadInfo
	{
		
		//下载的状态
		public const int WAITING = 0;// wating 
		public const int RUNNING = 1;// running
		public const int PAUSE = 2;//pause
		public const int SUCCESS = 3; //success
		public const int FAILED = 4;//failed
		public const int DELETED = 5;//delete
		public const int READY = 6;//ready
		// the same states under the names the download lists use
		public const int downloadType_wait = WAITING;
		public const int downloadType_process = RUNNING;
		public const int downloadType_pause = PAUSE;
		public const int downloadType_download_end = SUCCESS;
		public const int downloadType_error = FAILED;
		
		/// <summary>
		/// Install states continue from 7, after the download states end at 6, so the two sets
		/// never share a value.
		/// </summary>
		public const int STATE_INSTALLING = 7;
		public const int STATE_INSTALLFAILED = 8;
		public const int STATE_INSTALL = 9;
		public const int STATE_UPDATE = 10;
		
		
		//下载的类型
		public const int DOWNLOAD_TYPE_GETALL = 0;//all
		public const int DOWNLOAD_TYPE_APP = 1;// app
		public const int DOWNLOAD_TYPE_GAME = 2; //game
		public const int DOWNLOAD_TYPE_VIDEO = 3; //VIDEO
		public const int DOWNLOAD_TYPE_GALLERY = 4;//PANO
		
		public int downloadId;//download的id
		
		public string  mUserData;//extended info
		
		public string  mTitle;//title
		
		public string  starttime;//开始时间
		
		public string  finishtime;//结束时间
		
		public string  mPath;//本地存放路径
		
		public long mFileSize; //文件大小
		
		public string downloadUrl;//download url
		
		public int downloadType;// download type
		
		public long downloadSpeed;// download speed

		/// <summary>
		/// Joins the folder and the title with a slash; for example, mPath "dir" and mTitle "a.apk"
		/// give "dir/a.apk".
		/// </summary>
		public string fullPath
		{
			get{return mPath + "/" + mTitle;}
		}
		public int state = 0;// down state
		
		public int errorCode = 0;
		public bool  isSelected = false;
		public int progress = 0;
		
		public DownloadInfo()
		{
			
		}

		/// <summary>
		/// Every subclass must override this and the other three throwing methods.
		/// </summary>
		public virtual void setBeanKey(string key)
		{
			throw new System.Exception();
		}
		public virtual string getBeanKey()
		{
			throw new System.Exception();
		}
		public virtual string getUserData()
		{
			throw new System.Exception ();
		}
		
		public virtual void decodeUserData(string userdata)
		{
			throw new System.Exception();
		}
		
		/// <summary>
		/// True only at STATE_INSTALL (9), so a download at SUCCESS (3) does not count as finished
		/// here.
		/// </summary>
		public bool isFinish()
		{
			return (state == STATE_INSTALL);
		}
		
		public bool isRunning()
		{
			return (state == RUNNING);
		}
		
		public bool isPaused()
		{
			return (state == PAUSE);
		}
		
		public bool isWaiting()
		{
			return (state == WAITING);
		}
		
		public void setDownloadState(int state)
		{
			this.state = state;
		}
		
		public int getState()
		{
			return state;
		}
		
		
		public bool isVideo()
		{
			return downloadType == (DOWNLOAD_TYPE_VIDEO);
		}
		
		public bool isGame()
		{
			return downloadType == (DOWNLOAD_TYPE_GAME);
		}
		
		
		/// <summary>
		/// Calls getBeanKey, so on a plain DownloadInfo it throws.
		/// </summary>
		public virtual string ToString() {
			return "DownloadInfo [downloadId=" + downloadId + ", mTitle=" + mTitle + ", state=" + state + ", getBeanKey()="
			+ getBeanKey() + ", progress=" + progress + "]";
		}
	}

	/// <summary>
	/// Keyed by package name, which is the key that checkAppState passes to getDownloadInfo.
	/// </summary>
	public class APKDownloadInfo:DownloadInfo{
		public int mAppkey;
		public string mAppId;
		public string pkgName;
		public int versioncode;
		public int installState;
		public int packageType;
		public string aRemoteVersion;
		public APKDownloadInfo(){
		}
		public override void setBeanKey(string key)
		{
			pkgName=key;
		}
		
		public override string getBeanKey()
		{
			return pkgName;
		}
		
		public override string getUserData()
		{
			// Produces one flat object, for example
			// {"mAppkey":3,"mAppId":"12","pkgName":"pkg","versioncode":5,"packageType":1,"aRemoteVersion":"1.0"}.
			JsonWriter write=new JsonWriter();
			write.WriteObjectStart();
			write.WritePropertyName("mAppkey");
			write.Write(mAppkey);
			write.WritePropertyName("mAppId");
			write.Write(mAppId);
			write.WritePropertyName("pkgName");
			write.Write(pkgName);
			write.WritePropertyName("versioncode");
			write.Write(versioncode);
			write.WritePropertyName("packageType");
			write.Write(packageType);
			write.WritePropertyName("aRemoteVersion");
			write.Write(aRemoteVersion);
			
			write.WriteObjectEnd();
			return write.ToString();
			
		}
		
		public override void decodeUserData(string userdata)
		{
			// Every key written by getUserData must be present, because the JsonData indexer
			// throws on a missing key.
			JsonData jsonData = JsonMapper.ToObject(userdata);
			string keystr = jsonData["mAppkey"].ToString();
			// An empty value maps to 0; for example "" becomes "0", then 0, and "7" becomes 7.
			mAppkey = int.Parse(string.Empty.Equals(keystr)?"0":keystr);
			// The ?. operator yields null when the stored JSON value is null. Numeric fields have
			// no such guard and must hold integers.
			mAppId = jsonData["mAppId"]?.ToString();
			pkgName = jsonData["pkgName"]?.ToString();
			versioncode = int.Parse(jsonData["versioncode"].ToString());
			packageType = int.Parse(jsonData["packageType"].ToString());
			aRemoteVersion=jsonData["aRemoteVersion"]?.ToString();
		}
		
		public override string ToString(){
			return "APKDownloadInfo [mTitle="+mTitle+", mAppkey=" + mAppkey + ", mAppId="
				+ mAppId + ", pkgName=" + pkgName + ", versioncode="
					+ versioncode  + ", state="
					    + state + ", progress=" + progress + ", packageType=" + packageType+ ", aRemoteVersion=" 
					        +aRemoteVersion+", downloadUrl="+downloadUrl+"]";
		}

	}
	
	/// <summary>
	/// Keyed by album id, so the bean key is a numeric string.
	/// </summary>
	public class VideoDownloadInfo : DownloadInfo
	{
		
		public int albumnId;//video albumn id
		
		public int videoId;//video id
		
		public int mode;//2d or 360 video
		
		public string poster;//video icon url
		
		//subtitle infomation
		public string mSubTitleInfos;
		public string udid;
		public VideoDownloadInfo()
		{
		
			
		}

		public override string getUserData()
		{
			JsonWriter write=new JsonWriter();
			write.WriteObjectStart();
			write.WritePropertyName("albumnId");
			write.Write(albumnId);
			write.WritePropertyName("videoId");
			write.Write(videoId);
			write.WritePropertyName("mode");
			write.Write(mode);
			write.WritePropertyName("poster");
			write.Write(poster);
			write.WritePropertyName("mSubTitleInfos");
			write.Write(mSubTitleInfos);
			write.WritePropertyName("udid");
			write.Write(udid);
			
			write.WriteObjectEnd();
			return write.ToString();
			
		}
		
		public override void decodeUserData(string userdata) {
			JsonData jsonData = JsonMapper.ToObject(userdata);
			albumnId = int.Parse(jsonData["albumnId"].ToString());
			videoId = int.Parse(jsonData["videoId"].ToString());
			mode = int.Parse(jsonData["mode"].ToString());
			poster = jsonData["poster"]?.ToString();
			mSubTitleInfos = jsonData["mSubTitleInfos"]?.ToString();
			udid = jsonData["udid"]?.ToString();
		}
		
		public override void setBeanKey(string key)
		{
			// The key must be an integer string, or int.Parse throws; "42" sets albumnId to 42.
			albumnId=int.Parse(key);
		}
		
		public override string getBeanKey()
		{
			// Returns the same digits that setBeanKey parsed; for example, albumnId 42 gives "42".
			return string.Empty+albumnId;
		}
		
		
		public override string ToString(){

			return "VideoDownloadInfo [mTitle="+mTitle+", albumnId=" 
				+ albumnId +", videoId=" + videoId+", mode=" + mode  + ", poster=" + poster+", mSubTitleInfos=" +
					mSubTitleInfos+", progress=" + progress + ", udid=" + udid
						+", downloadUrl="+downloadUrl+"]";
		}
		
	}

	/// <summary>
	/// Keyed by mId, with the same numeric-string rules as video records.
	/// </summary>
	public class GalleryDownloadInfo:DownloadInfo{

		public int mId;
		public int mAuthorId;
		public string mAuthorName;
		public string mDescription;
		public string mType;
		public string poster;
		public int mode;
		public GalleryDownloadInfo(){

		}
		public override void setBeanKey(string key)
		{
			mId=int.Parse(key);
		}

		public override string getBeanKey()
		{
			return string.Empty + mId;
		}

		public override string getUserData()
		{
			JsonWriter write=new JsonWriter();
			write.WriteObjectStart();
			write.WritePropertyName("mId");
			write.Write(mId);
			write.WritePropertyName("mAuthorId");
			write.Write(mAuthorId);
			write.WritePropertyName("mAuthorName");
			write.Write(mAuthorName);
			write.WritePropertyName("mDescription");
			write.Write(mDescription);
			write.WritePropertyName("mType");
			write.Write(mType);
			write.WritePropertyName("poster");
			write.Write(poster);
			write.WritePropertyName("mode");
			write.Write(mode);
			write.WriteObjectEnd();
			return write.ToString();
		}

		public override void decodeUserData(string userdata)
		{
			JsonData jsonData = JsonMapper.ToObject(userdata);
			// As with the other subclasses, mId, mAuthorId and mode must be integers, while the
			// string fields may be null.
			mId = int.Parse(jsonData["mId"].ToString());
			mAuthorId = int.Parse(jsonData["mAuthorId"].ToString());
			mAuthorName = jsonData["mAuthorName"]?.ToString();
			mDescription = jsonData["mDescription"]?.ToString();
			mType = jsonData["mType"]?.ToString();
			poster = jsonData["poster"]?.ToString();
			mode = int.Parse(jsonData["mode"].ToString());
		}

		public override string ToString() {
			return "APKDownloadInfo [mTitle="+mTitle+", mId=" + mId + ", mAuthorId="
			+ mAuthorId + ", mAuthorName=" + mAuthorName + ", mType="
				+mType + ", state=" + state + ", progress=" + progress + ", mode="+mode+ ", poster=" 
				+poster+", downloadUrl="+downloadUrl+"]";
		}
	}


}
