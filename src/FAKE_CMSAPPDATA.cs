/*
 * Builds fixed sample lists in memory: store app entries, download entries, installed apps, local
 * and history videos, and local photos. The lists are created once, when getInstance first
 * constructs the shared instance. The getters hand out those same list objects. Several entries
 * take localized names from LanguageTool, and building the installed list also queries
 * DELocalManager, so both must be usable before the first getInstance call.
 */
using UnityEngine;
using System.Collections.Generic;

public class FAKE_CMSAPPDATA
{
    private List<BoxApkInfo> mList;

    private List<Download.Data.DownloadInfo> mDownloadList;

    private List<AppInfoObject> mInstalledList;

    private List<VideoInfoObject> mLocalVideoList;

    private List<VideoInfoObject> mHistoryVideoList;

    private List<PhotoInfoObject> mLocalImageList;

    /// <summary>
    /// Each init method allocates its own list, so this order only decides when LanguageTool and
    /// DELocalManager are first touched.
    /// </summary>
    public FAKE_CMSAPPDATA()
    {
        initDownload();
        initInfos();
        initVideoData();
        initInstallList();
        initLocalImage();
    }

    //数据列表
    public List<BoxApkInfo> getInfoDataList()
    {
        // Returns the live list rather than a copy, so a caller's changes are seen by every later
        // caller of the shared instance.
        return mList;
    }

    //假的下载List
    public List<Download.Data.DownloadInfo> getDownloadDataList()
    {
        return mDownloadList;
    }

    public List<AppInfoObject> getInstalledDataList()
    {
        return mInstalledList;
    }

    public List<VideoInfoObject> getLocalVideoList()
    {
        return mLocalVideoList;
    }

    public List<VideoInfoObject> getHistoryVideoList()
    {
        return mHistoryVideoList;
    }

    public List<PhotoInfoObject> getLocalImageList()
    {
        return mLocalImageList;
    }

    private static FAKE_CMSAPPDATA thizz;
    /// <summary>
    /// Lazy creation on first use; later calls return the same object, so localized names keep the
    /// language that was active when it was built.
    /// </summary>
    public static FAKE_CMSAPPDATA getInstance()
    {
        if (thizz == null)
        {
            thizz = new FAKE_CMSAPPDATA();
        }
        return thizz;
    }

    private void initVideoData()
    {
        mLocalVideoList = new List<VideoInfoObject>();
        mHistoryVideoList = new List<VideoInfoObject>();
        addLocalVideoData();
    }

    private void initLocalImage()
    {
        mLocalImageList = new List<PhotoInfoObject>();
        addLocalImageData();
    }

    /// <summary>
    /// Adds five local entries with vType 1, named from the localized text plus 0 to 4. It then
    /// adds two history entries with vType 0, suffixed 0 and 1. All seven share the same sVid and
    /// poster.
    /// </summary>
    private void addLocalVideoData()
    {
        for (int i = 0; i < 5; ++i)
        {
            VideoInfoObject info = new VideoInfoObject();

            string languageValueTheCroods = LanguageTool.Instance.GetValue("FAKE_CMSAPPDATA_TheCroods");
            info.vName = languageValueTheCroods + i;
            info.sVid = "63";
            info.vType = 1;
            info.postUrl = "http://cdn.store.example/public/image/albums/63/zh/img.png?ratio=poster";
            mLocalVideoList.Add(info);
        }

        for (int i = 0; i < 2; ++i)
        {
            VideoInfoObject info = new VideoInfoObject();

            string languageValueOutAmazon = LanguageTool.Instance.GetValue("FAKE_CMSAPPDATA_OutAmazon");
            info.vName = languageValueOutAmazon + i;
            info.sVid = "63";
            info.vType = 0;
            info.postUrl = "http://cdn.store.example/public/image/albums/63/zh/img.png?ratio=poster";
            mHistoryVideoList.Add(info);
        }
    }
    /// <summary>
    /// Sixteen photos share one file and poster and differ only in title, test0 to test15, and in
    /// mode, which alternates: even i gives 0 and odd i gives 4, so i=0 gives 0 and i=1 gives 4.
    /// </summary>
    private void addLocalImageData()
    {
        for (int i = 0; i < 16; ++i)
        {
            PhotoInfoObject info = new PhotoInfoObject();
            info.filepath = PanoramicImageDetail.PANORAMIC_IMAGE_PATH + "Panoramic_Image_778.jpg";
            info.title = "test" + i;
            info.createTime = 1463046695021;
            info.mode = i % 2 == 0 ? 0 : 4;
            info.comeFrom = 2;
            info.mId = 870;
            info.mAuthorId = 123;
            info.mAuthorName = string.Empty;
            info.mDescription = "lalala";
            info.tags = "film";
            info.poster = "http://cdn.store.example/public/image/models/870/img.png?ratio=snapshot";
            mLocalImageList.Add(info);
        }
    }

    private void initInstallList()
    {
        mInstalledList = new List<AppInfoObject>();
        // Five installed entries, testApp:0 to testApp:4, all with the same package name, appId
        // "0" and version fields.
        for (int i = 0; i < 5; ++i)
        {
            AppInfoObject info = new AppInfoObject();
            info.appId = "0";
            info.versionCode = 0;
            info.title = "testApp:" + i;
            info.packagename = "com.example.gallery";
            info.versionname = "1.0.0.1";
            info.type = 1;
            mInstalledList.Add(info);
        }

        List<Download.Data.DownloadInfo> appDownloadList = DELocalManager.getInstance().getTypeDownloadLists(2, false);
        int count = 0;
        // The foreach casts every entry to APKDownloadInfo, so an entry of another DownloadInfo
        // subtype in the type 2 list would throw InvalidCastException.
        foreach (Download.Data.APKDownloadInfo info in appDownloadList)
        {
            if (!info.isFinish())
            {
                ++count;
            }
        }
    }

    /// <summary>
    /// Builds nine entries, three per pass in a fixed order: an APK entry of downloadType 2 titled
    /// game:i, a video entry of downloadType 3 with state 1 titled "video  i", and an APK entry of
    /// downloadType 1 titled apk:i.
    /// </summary>
    private void initDownload()
    {
        mDownloadList = new List<Download.Data.DownloadInfo>();
        // One variable is reused for all three objects of a pass; each gets a fresh instance
        // before it is filled and added.
        Download.Data.DownloadInfo info;
        for (int i = 0; i < 3; ++i)
        {
            info = new Download.Data.APKDownloadInfo();
            info.downloadType = 2;
            string title = "game:" + i;
            info.mTitle = title;
            // Integer math truncates the progress: i=0 gives 0, i=1 gives 100/12 = 8, and i=2
            // gives 200/12 = 16.
            info.progress = 100 * i / 12;
            mDownloadList.Add(info);

            info = new Download.Data.VideoDownloadInfo();
            info.downloadType = 3;
            title = "apk:" + i;
            info.state = 1;
            info.mTitle = "video  " + i;
            info.progress = 100 * i / 12;
            mDownloadList.Add(info);

            info = new Download.Data.APKDownloadInfo();
            info.downloadType = 1;
            title = "apk:" + i;
            info.mTitle = title;
            info.progress = 100 * i / 12;
            mDownloadList.Add(info);
        }
    }

    /// <summary>
    /// Two app entries, both of type 2 and both with the same package name. Their titles,
    /// descriptions, genres and tags come from LanguageTool at build time.
    /// </summary>
    private void initInfos()
    {
        mList = new List<BoxApkInfo>();


        BoxApkInfo appInfo = new BoxApkInfo();
        appInfo.appId = "452";
        appInfo.appKey = 540;
        appInfo.developerId = 0;

        string languageValueThreePopDeveloper = LanguageTool.Instance.GetValue("FAKE_CMSAPPDATA_ThreePopsProducer");
        appInfo.developerTitle = languageValueThreePopDeveloper;

        string languageValueThreePop = LanguageTool.Instance.GetValue("FAKE_CMSAPPDATA_ThreePops");
        appInfo.title = languageValueThreePop;
		appInfo.type = 2;

        string languageValueThreePopDescription = LanguageTool.Instance.GetValue("FAKE_CMSAPPDATA_ThreePopsIntroduction");
        appInfo.description = languageValueThreePopDescription;

        appInfo.installationTimes = 59889;
        appInfo.score = 8.0f;
        appInfo.versionName = "3.4.1";
        appInfo.versionCode = 341;
        appInfo.upgradeMessage = "";

        appInfo.genres = new List<BoxApkGenresItem>();
        string languageValueWebGames = LanguageTool.Instance.GetValue("FAKE_CMSAPPDATA_WebGames");
        string languageValueCardGames = LanguageTool.Instance.GetValue("FAKE_CMSAPPDATA_CardGames");
        // Each genre pairs a numeric id with localized text, and the same two strings are reused
        // as the entry's tags.
        appInfo.genres.Add(new BoxApkGenresItem(239, languageValueWebGames));
        appInfo.genres.Add(new BoxApkGenresItem(269, languageValueCardGames));

        appInfo.tags = new List<string>();
        appInfo.tags.Add(languageValueWebGames);
        appInfo.tags.Add(languageValueCardGames);

        appInfo.releaseDate = "1447967920000";
        appInfo.updateDate = "1448320304000";
        appInfo.popular = 8;

        string languageValueHigh = LanguageTool.Instance.GetValue("FAKE_CMSAPPDATA_HighLight");
        appInfo.highlight = languageValueHigh;
        appInfo.packageName = "com.example.game.store";
        appInfo.fileSize = 170199315;
        appInfo.price = 0;
        appInfo.inAppPurchases = false;
        appInfo.remark = "";
        appInfo.sdkVersion = "";
        appInfo.remoteVersion = "";
        appInfo.boxROMVersion = "";
        appInfo.bluetoothHandle = false;
        appInfo.packageType = 0;
        appInfo.controllerConfig = "http://cdn.store.example/public/controller/com.example.game.store/341";
        appInfo.image = "http://cdn.store.example/public/image/apps/540/img.png?ratio=icon";

        mList.Add(appInfo);


        // The first entry is already in the list, so a new object is needed before the fields are
        // overwritten.
        appInfo = new BoxApkInfo();
        appInfo.appId = "418";
        appInfo.appKey = 440;
        appInfo.developerId = 999999999;
        string languageValueMt2Developer = LanguageTool.Instance.GetValue("FAKE_CMSAPPDATA_MT2Producer");
        appInfo.developerTitle = languageValueMt2Developer;

        string languageValueMt2 = LanguageTool.Instance.GetValue("FAKE_CMSAPPDATA_MT2");
        appInfo.title = languageValueMt2;
		appInfo.type = 2;
        string languageValueMt2Description = LanguageTool.Instance.GetValue("FAKE_CMSAPPDATA_MT2Introduction");
        appInfo.description = languageValueMt2Description;

        appInfo.installationTimes = 57312;
        appInfo.score = 9.0f;
        appInfo.versionName = "2.1.4.0";
        appInfo.versionCode = 201040;
        appInfo.upgradeMessage = string.Empty;

        appInfo.genres = new List<BoxApkGenresItem>();

        string languageValueActionAdventure = LanguageTool.Instance.GetValue("FAKE_CMSAPPDATA_ActionAdventure");
        string languageValueHorizontalLevel = LanguageTool.Instance.GetValue("FAKE_CMSAPPDATA_HorizontalLevel");
        appInfo.genres.Add(new BoxApkGenresItem(231, languageValueActionAdventure));
        appInfo.genres.Add(new BoxApkGenresItem(257, languageValueHorizontalLevel));

        appInfo.tags = new List<string>();
        appInfo.tags.Add(languageValueActionAdventure);
        appInfo.tags.Add(languageValueHorizontalLevel);

        // The second entry ends up with four tags, and its last tag reuses the card games string
        // fetched for the first entry.
        string languageValueStrategyGames = LanguageTool.Instance.GetValue("FAKE_CMSAPPDATA_StrategyGames");
        appInfo.tags.Add(languageValueStrategyGames);
        appInfo.tags.Add(languageValueCardGames);

        appInfo.releaseDate = "1447967920000";
        appInfo.updateDate = "1448320304000";
        appInfo.popular = 8;

        string languageValueHigh2 = LanguageTool.Instance.GetValue("FAKE_CMSAPPDATA_HighLight");
        appInfo.highlight = languageValueHigh2;

        appInfo.packageName = "com.example.game.store";
        appInfo.fileSize = 241030011;
        appInfo.price = 0;
        appInfo.inAppPurchases = false;
        appInfo.remark = "";
        appInfo.sdkVersion = "";
        appInfo.remoteVersion = "";
        appInfo.boxROMVersion = "";
        appInfo.bluetoothHandle = false;
        appInfo.packageType = 0;
        // Unlike the first entry, this one has an empty controllerConfig.
        appInfo.controllerConfig = string.Empty;
        appInfo.image = "http://cdn.store.example/public/image/apps/440/img.png?ratio=icon";
        mList.Add(appInfo);
    }
}
