/*
 * Singleton bridge from Unity to the Android side, through two AndroidJavaObject handles taken
 * from Androidispacher on the first getInstance call. The activity handle serves network, playback
 * settings, head pose, brightness and volume; the download handle serves tasks, local media and
 * play records. Each call reaches Java only when running on Android. On other platforms a default
 * comes back instead (0, false, null or empty), and the editor gets local lists from
 * FAKE_CMSAPPDATA. Structured arguments and results cross as JSON strings built with LitJson, and
 * Newtonsoft serializes the price info. Both handles are static and assigned only inside
 * getInstance, so callers go through it before using any other member.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class NativeInterfaceHelper
{
    public const string TAG = "NativeInterfaceHelper";

    private static AndroidJavaObject mMainInterfaceObject;
    private static AndroidJavaObject mDownloadInterfaceObject;
    private static NativeInterfaceHelper _instance = null;
    private static bool isFirstDownloadClick = true;

    public static NativeInterfaceHelper getInstance()
    {
        // The instance and both Java handles are created together on first use and reused
        // afterwards.
        if (_instance == null)
        {
            _instance = new NativeInterfaceHelper();
            mMainInterfaceObject = Androidispacher.Instance.activity;
            mDownloadInterfaceObject = Androidispacher.Instance.mDownloadInterfaceObject;
        }
        return _instance;
    }


    public int createAppTask(BoxApkInfo mBoxApkInfo)
    {
        // Returns -1 with no network, 0 off Android, otherwise whatever the Java createAppTask
        // returns.
        if (!isNetworkAviliable())
            return -1;
        BoxLog.debug("NativeInterfaceHelper; createAppTask mBoxApkInfo.controllerConfig : " + mBoxApkInfo.controllerConfig);
        // Fields are copied one to one, except that controllerConfig is sent as controlUrl and
        // packageName as packagename.
        AppInfoObject mAppInfoObject = new AppInfoObject();
        mAppInfoObject.appId = mBoxApkInfo.appId;
        mAppInfoObject.versionCode = mBoxApkInfo.versionCode;
        mAppInfoObject.title = mBoxApkInfo.title;
        mAppInfoObject.fileSize = mBoxApkInfo.fileSize;
        mAppInfoObject.controlUrl = mBoxApkInfo.controllerConfig;
        mAppInfoObject.appKey = mBoxApkInfo.appKey;
        mAppInfoObject.packagename = mBoxApkInfo.packageName;
        mAppInfoObject.type = mBoxApkInfo.type;
        mAppInfoObject.remoteVersion = mBoxApkInfo.remoteVersion;
        mAppInfoObject.packageType = mBoxApkInfo.packageType;
        mAppInfoObject.displayMode = mBoxApkInfo.displayMode;

        if (Application.platform == RuntimePlatform.Android)
        {
            string mAppInfoObjectJson = JsonMapper.ToJson(mAppInfoObject);
            return mDownloadInterfaceObject.Call<int>("createAppTask", mAppInfoObjectJson);
        }
        return 0;
    }

    public int createVideoTask(CmsProductPriceInfo mPriceInfo, string title, int albumId, int videoid, int mode, string picurl, string subtitles = "")
    {
        // Price info and video details go as two separate JSON strings: the first from Newtonsoft,
        // the second written by hand with LitJson.
        string mPriceInfoJson = Newtonsoft.Json.JsonConvert.SerializeObject(mPriceInfo);

        // Key names differ from parameters, e.g. title is written under fileName and picurl under
        // poster, giving
        // {"albumId":..,"fileName":..,"videoId":..,"mode":..,"subtitles":..,"poster":..}.
        JsonWriter writer = new JsonWriter();
        writer.WriteObjectStart();
        {
            writer.WritePropertyName("albumId");
            writer.Write(albumId);
            writer.WritePropertyName("fileName");
            writer.Write(title);
            writer.WritePropertyName("videoId");
            writer.Write(videoid);
            writer.WritePropertyName("mode");
            writer.Write(mode);
            writer.WritePropertyName("subtitles");
            writer.Write(subtitles);
            writer.WritePropertyName("poster");
            writer.Write(picurl);
        }
        writer.WriteObjectEnd();

        int ret = 0;
        BoxLog.debug("NativeInterfaceHelper; createVideoTask priceJson=" + mPriceInfoJson);

        if (Application.platform == RuntimePlatform.Android)
        {
            ret = mDownloadInterfaceObject.Call<int>("createVideoTask", mPriceInfoJson, writer.ToString());
        }

        return ret;
    }


    public int createPhotoTask(PictureInfo info)
    {
        BoxLog.debug("NativeInterfaceHelper; createPhotoTask: ");

        JsonWriter writer = new JsonWriter();
        writer.WriteObjectStart();
        {
            writer.WritePropertyName("id");
            writer.Write(info.id);
            writer.WritePropertyName("title");
            writer.Write(info.title);
            // The author id is sent under the key mAuthorId while the other keys match the field
            // names.
            writer.WritePropertyName("mAuthorId");
            writer.Write(info.authorId);
            writer.WritePropertyName("authorName");
            writer.Write(info.authorName);
            writer.WritePropertyName("description");
            writer.Write(info.description);
            writer.WritePropertyName("type");
            writer.Write(info.type);
            writer.WritePropertyName("mode");
            writer.Write(info.mode);
            writer.WritePropertyName("url");
            writer.Write(info.url);
            writer.WritePropertyName("filesize");
            writer.Write(info.fileSize);
            writer.WritePropertyName("tags");
            // Tags are flattened into one space-separated string, e.g. ["sky","city"] becomes "sky
            // city"; string.Join throws ArgumentNullException if tags is null.
            writer.Write(string.Join(" ", info.tags));
        }
        writer.WriteObjectEnd();

        int ret = 0;
        if (Application.platform == RuntimePlatform.Android) {
            ret = mDownloadInterfaceObject.Call<int>("createPhotoTask", writer.ToString());
        }

        return ret;
    }

    public List<VideoInfoObject> getLocalVideos()
    {
        // The editor gets fake data, Android parses the JSON list, and any other platform gets
        // null, unlike getLocalImage which returns an empty list.
        if (Application.platform == RuntimePlatform.WindowsEditor)
            return FAKE_CMSAPPDATA.getInstance().getLocalVideoList();
        else if (Application.platform == RuntimePlatform.Android) {
            string jsonresult = mDownloadInterfaceObject.Call<string>("getLocalVideoList");
            return JsonMapper.ToObject<List<VideoInfoObject>>(jsonresult);
        }
        return null;
    }

    public List<PhotoInfoObject> getLocalImage()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
            return FAKE_CMSAPPDATA.getInstance().getLocalImageList();
        else if (Application.platform == RuntimePlatform.Android) {
            string jsonresult = mDownloadInterfaceObject.Call<string>("getLocalGallery");
            return JsonMapper.ToObject<List<PhotoInfoObject>>(jsonresult);
        }
        // An empty list here lets the pano and 3D filters below loop without a null check off
        // Android and the editor.
        return new List<PhotoInfoObject>();
    }

    public List<PhotoInfoObject> getLocalPanoImage()
    {
        // Keeps the order of getLocalImage and retains only entries whose mode
        // StereoMode.isPanorama accepts.
        List<PhotoInfoObject> allLocalImage = getLocalImage();
        List<PhotoInfoObject> panoImages = new List<PhotoInfoObject>();
        for (int i = 0; i < allLocalImage.Count; i++) {
            if (StereoMode.isPanorama(allLocalImage[i].mode))
                panoImages.Add(allLocalImage[i]);
        }

        return panoImages;
    }

    public List<PhotoInfoObject> getLocal3DImage()
    {
        List<PhotoInfoObject> allLocalImage = getLocalImage();
        List<PhotoInfoObject> threeDImages = new List<PhotoInfoObject>();
        // Same filtering as getLocalPanoImage, but with StereoMode.is3DMode as the test.
        for (int i = 0; i < allLocalImage.Count; i++) {
            if (StereoMode.is3DMode(allLocalImage[i].mode))
                threeDImages.Add(allLocalImage[i]);
        }

        return threeDImages;
    }

    public int updateLocalPhoto(PhotoInfoObject info)
    {
        int ret = 0;
        // The adjust values are logged separately before the whole object is serialized and sent.
        BoxLog.debug("updateLocalPhoto adjust mode:" + info.adjustMode + " paralex:" + info.adjustParallax);
        string jsonresult = JsonMapper.ToJson(info);
        BoxLog.debug("updateLocalPhoto json arg:" + jsonresult);
        if (Application.platform == RuntimePlatform.Android) {
            ret = mDownloadInterfaceObject.Call<int>("updateLocalPhoto", jsonresult);
            // Java's return value on Android; 0 everywhere else.
            return ret;
        }

        return ret;
    }

    public void deleteLocalVideo(string vId)
    {
        if (Application.platform == RuntimePlatform.Android) {
            mDownloadInterfaceObject.Call("deleteVideoObject", vId);
        }
    }

    public void replaceDownloadUrl(string beankey, string url)
    {
    }

    public int launchApp(string pkgName, string data, bool isSDRemounted = false)
    {
        if (Application.platform == RuntimePlatform.Android) {
            // isSDRemounted defaults to false and is passed straight through to Java.
            return mDownloadInterfaceObject.Call<int>("launchApp", pkgName, data, isSDRemounted);
        }

        return 0;
    }

    public PlayRecord getPlayRecord(string vid)
    {
        if (Application.platform == RuntimePlatform.Android) {
            string jsonresult = mDownloadInterfaceObject.Call<string>("getPlayRecord", vid);
            // The JSON string from Java is mapped to a PlayRecord; off Android the result is null.
            return JsonMapper.ToObject<PlayRecord>(jsonresult);
        }
        return null;
    }

    public string getPosterImage(string vid)
    {
        if (Application.platform == RuntimePlatform.Android) {
            return mDownloadInterfaceObject.Call<string>("getPosterImage", vid);
        }
        return string.Empty;
    }

    public long getUserId()
    {
        if (Application.platform == RuntimePlatform.Android) {
            // 0 is returned as the user id when not on Android.
            return mDownloadInterfaceObject.Call<long>("getUserId");
        }
        return 0;
    }

    public void insertOrReplaceHistory(PlayRecord playRecord)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // The int result of the Java call is discarded.
            mDownloadInterfaceObject.Call<int>("insertOrReplaceHistory", JsonMapper.ToJson(playRecord));
        }
    }

    public int createLaunchUpdateTask(string downloadUrl, long filesize)
    {
        if (Application.platform == RuntimePlatform.Android) {
            return mDownloadInterfaceObject.Call<int>("createLaunchUpdateTask", downloadUrl, filesize);
        }

        return 0;
    }

    public bool isNetworkAviliable()
    {
        bool isAviliable = false;
        // Off Android the network always counts as available, so BaseContentController never waits
        // in the editor.
        if (Application.platform == RuntimePlatform.Android)
        {
            isAviliable = mMainInterfaceObject.Call<bool>("isNetworkAvailable");
            BoxLog.debug("isAviliable=" + isAviliable);
        }
        else
        {
            isAviliable = true;
        }
        return isAviliable;
    }
    public  int GetPlayModel(){
        if (Application.platform == RuntimePlatform.Android) {
            return mMainInterfaceObject.Call<int>("onUnityGetPlayModel");
        }

        return 0;
    }

    public   bool GetLoopModel(){
        if (Application.platform == RuntimePlatform.Android) {
            return mMainInterfaceObject.Call<bool>("onUnityGetLoopModel");
        }

        return false;
    }

    public   int GetCacheModel(){
        if (Application.platform == RuntimePlatform.Android) {
            return mMainInterfaceObject.Call<int>("onUnityGetCacheModel");
        }

        return 0;
    }
    public  void SetPlayModel(int model){
        if (Application.platform == RuntimePlatform.Android) {
             mMainInterfaceObject.Call("onUnitySetPlayModel",model);
        }
    }

    public void SetCacheModel(int model){
        if (Application.platform == RuntimePlatform.Android) {
             mMainInterfaceObject.Call("onUnitySetCacheModel",model);
        }
    }


    /// <summary>
    /// Fills a caller-supplied array of at least 16 floats with the 4x4 pose transposed:
    /// headData[i*4+j] takes androidHeadData[j*4+i], so headData[1] comes from androidHeadData[4];
    /// the diagonal is copied as is. If Java returns null, or off Android, headData is left
    /// unchanged.
    /// </summary>
    public void GetSensorHeadPose(float[] headData) {
        if (Application.platform == RuntimePlatform.Android) {
            float[] androidHeadData = mMainInterfaceObject.Call<float[]>("onUnityGetSensorHeadPose");
            if (androidHeadData != null) {
                if (androidHeadData != null) {
                    for (int i = 0; i < 4; i++) {
                        for (int j = 0; j < 4; j++) {
                            if (i == j) {
                                headData[i * 4 + j] = androidHeadData[i * 4 + j];
                            } else {
                                headData[i * 4 + j] = androidHeadData[j * 4 + i];
                            }
                        }
                    }
                }
            }
        }
    }

    public void Recenter() {
        if (Application.platform == RuntimePlatform.Android) {
            mMainInterfaceObject.Call("Recenter");
        }
    }

    public string GetHuaShuCDNUrl(string glsbUrlInfo)
    {
        if (Application.platform == RuntimePlatform.Android){
            // Null is returned off Android, so callers must handle a missing URL.
            return mMainInterfaceObject.Call<string>("onUnityGetHuaShuCDNUrl",glsbUrlInfo);
        }
        return null;
    }


    public bool isFastInstallOpen() {
        if (Application.platform == RuntimePlatform.Android) {
            return mMainInterfaceObject.Call<bool>("onUnityReqFastInstallState");
        }
        return false;
    }
    public void onUnityReqFastInstallSet() {
        if (Application.platform == RuntimePlatform.Android) {
            mMainInterfaceObject.Call("onUnityReqFastInstallSet");
        }
    }

    public void onUnityHomeSceneResume(bool isResume) {
        if (Application.platform == RuntimePlatform.Android) {
            // The int result of the Java call is discarded.
            mMainInterfaceObject.Call<int>("onUnityHomeSceneResume" ,isResume );
        }
    }

    public void startIatSearch(){
        if (Application.platform == RuntimePlatform.Android) {
            mMainInterfaceObject.Call("startIatSearch");
        }
    }

    public void cancelIatSearch(){
        if (Application.platform == RuntimePlatform.Android) {
            mMainInterfaceObject.Call("cancelIatSearch");
        }
    }

    public int getScreenBrightness(){
        int ret = 0;
        if (Application.platform == RuntimePlatform.Android) {
            ret = mMainInterfaceObject.Call<int>("getScreenBrightness");
        }
        return ret;
    }

    public void setBrightness(int brightness){
        if (Application.platform == RuntimePlatform.Android) {
            mMainInterfaceObject.Call("setBrightness" ,brightness);
            BoxLog.debug("setBrightness  " + brightness);
        }
    }

    public  int getMusicVolume() {
        int ret = 0;
        if (Application.platform == RuntimePlatform.Android) {
            ret = mMainInterfaceObject.Call<int>("getMusicVolume");
        }
        return ret;
    }

    /// <summary>
    /// Both changeMusicVolume overloads call the same Java name, passing either a bool direction or
    /// an int index.
    /// </summary>
    public int changeMusicVolume (bool isUp) {
        int ret = 0;
        if (Application.platform == RuntimePlatform.Android) {
            ret = mMainInterfaceObject.Call<int>("changeMusicVolume", isUp);
        }
        return ret;
    }

    public int changeMusicVolume (int index) {
        int ret = 0;
        if (Application.platform == RuntimePlatform.Android) {
            ret = mMainInterfaceObject.Call<int>("changeMusicVolume", index);
        }
        return ret;
    }
}
