/*
 * Tests the download manager and the calls between Unity and the native side, in Android and in
 * editor mode. Start builds the scene and wires listeners into the test's fields. Each test then
 * issues requests through NativeInterfaceHelper or Androidispacher and runs frames with Poll or
 * EditorLoop.Tick so that the queued reports arrive. The asserts read those fields, so a test that
 * checks them calls Start first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using com.pelbefen.vrlauncher;
using com.pelbefen.vrlauncher.manager;
using Download.Data;
using UnityEngine;
using Xunit;

// Unity -> Java calls and the download monitor, on the Android side stand-in and in the editor.
public class AndroidTests : SceneTest
{
    /// <summary>
    /// Each report replaces these, so they hold only the latest list, and they stay null until the
    /// first report.
    /// </summary>
    List<APKDownloadInfo> apps;
    List<VideoDownloadInfo> videos;
    List<GalleryDownloadInfo> photos;
    /// <summary>
    /// These keep every report in order, so the tests can assert the exact sequence of counts and
    /// create codes.
    /// </summary>
    readonly List<int> videoCounts = new List<int>();
    readonly List<int> createCodes = new List<int>();

    /// <summary>
    /// The flag picks Android or editor mode. The manager is fetched only after the scene exists.
    /// </summary>
    DELocalManager Start(bool android)
    {
        FirstScene.Create(android);
        DELocalManager manager = DELocalManager.getInstance();
        manager.setOnApkDwnDataListener(list => apps = list);
        manager.setOnVideoDwnDataListener(list => videos = list);
        manager.setOnImageDwnDataListener(list => photos = list);
        manager.AddOnVideoDownloadSizeChangeListener(count => videoCounts.Add(count));
        Androidispacher.Instance.RegistDownloadErrorCall(code => createCodes.Add(code));
        return manager;
    }

    /// <summary>
    /// Reports from the manager arrive only as frames run, so each test lets 2.1 s of frames pass
    /// between its requests and its asserts.
    /// </summary>
    static void Poll()
    {
        EditorLoop.RunFor(2.1f, 0.1f);
    }

    static BoxApkInfo App(string packageName, int type)
    {
        return new BoxApkInfo {
            appId = "452", appKey = 540, title = "Pops", packageName = packageName, versionCode = 341, type = type,
            fileSize = 1700, remoteVersion = "r1", packageType = 1, controllerConfig = "", displayMode = ""
        };
    }

    [Fact]
    public void CreatedTasksReachListenersAsTypedRecords()
    {
        Start(true);
        NativeInterfaceHelper helper = NativeInterfaceHelper.getInstance();

        helper.createAppTask(App("com.example.pops", 2));
        helper.createVideoTask(new CmsProductPriceInfo(), "Snail", 78, 738, 3, "http://127.0.0.1/p.png", "[]");
        helper.createPhotoTask(new PictureInfo {
            id = 870, title = "Lake", authorId = "123", authorName = "Ann", description = "calm", type = "photo",
            mode = 4, url = "http://127.0.0.1/lake.png", fileSize = 2048, tags = new[] { "film" }
        });
        // The same package again adds no second record (Assert.Single below) and reports 10002.
        // With the network off, the next call returns -1 and reports no code, so five calls give
        // the four expected codes: 10000, 10000, 10000, 10002.
        helper.createAppTask(App("com.example.pops", 2));
        MainActivity.NetworkAvailable = false;
        Assert.Equal(-1, helper.createAppTask(App("com.example.other", 1)));
        Poll();

        Assert.Equal(new[] { 10000, 10000, 10000, 10002 }, createCodes);
        APKDownloadInfo app = Assert.Single(apps);
        Assert.Equal(("com.example.pops", "452", 540, 341, 1, "r1", "Pops.apk", 2, 1700L),
            (app.pkgName, app.mAppId, app.mAppkey, app.versioncode, app.packageType, app.aRemoteVersion, app.mTitle, app.downloadType, app.mFileSize));
        // The video title comes back with ".mp4" appended, and a new task waits. For the photo,
        // the title comes back as "Lake.png" and the string authorId as the int 123.
        VideoDownloadInfo video = Assert.Single(videos);
        Assert.Equal((78, 738, 3, "http://127.0.0.1/p.png", "[]", "Snail.mp4", DownloadInfo.WAITING),
            (video.albumnId, video.videoId, video.mode, video.poster, video.mSubTitleInfos, video.mTitle, video.state));
        // This round trips user data with only albumnId set; the unset text fields come back null,
        // not empty.
        VideoDownloadInfo restored = new VideoDownloadInfo();
        restored.decodeUserData(new VideoDownloadInfo { albumnId = 78 }.getUserData());
        Assert.Equal((78, (string)null, (string)null), (restored.albumnId, restored.mSubTitleInfos, restored.udid));
        GalleryDownloadInfo photo = Assert.Single(photos);
        Assert.Equal((870, 123, "Ann", "calm", "photo", 4, "http://127.0.0.1/lake.png", "Lake.png", 2048L),
            (photo.mId, photo.mAuthorId, photo.mAuthorName, photo.mDescription, photo.mType, photo.mode, photo.poster, photo.mTitle, photo.mFileSize));
        Assert.Equal(new[] { 1 }, videoCounts);
    }

    [Fact]
    public void PricedAlbumIsRefusedWhileUnpaid()
    {
        DELocalManager manager = Start(true);
        CmsProductPriceInfo price = new CmsProductPriceInfo {
            productId = 78, prices = new List<CmsProductPriceInfoPricesItem> { new CmsProductPriceInfoPricesItem { price = 500, currencyId = 1 } }
        };

        // Album 78 costs 500 in currency 1 and is unpaid, so creation fails with the fetch-URL
        // error and no task is kept.
        NativeInterfaceHelper.getInstance().createVideoTask(price, "Snail", 78, 738, 3, "", "");
        Poll();

        Assert.Equal(new[] { Androidispacher.RET_CREATE_DOWNLOAD_FETCHURL_ERROR }, createCodes);
        Assert.Empty(manager.getDownloadLists());
    }

    [Fact]
    public void PauseResumeDeleteChangeTaskState()
    {
        DELocalManager manager = Start(true);
        NativeInterfaceHelper helper = NativeInterfaceHelper.getInstance();
        // A null price lets the task through. Its mode 16 shows in the local video list, where the
        // unfinished download appears with vType -1.
        helper.createVideoTask(null, "Snail", 78, 738, 16, "", "");
        Poll();
        int id = videos.Single().downloadId;
        VideoInfoObject frame = helper.getLocalVideos()[0];
        Assert.Equal((-1, 16), (frame.vType, frame.mode));

        // Pausing takes effect before any frame runs, and lookup goes by album id as a string.
        // After resuming, frames must run before the reported state is waiting again.
        manager.pauseDownloadTask(id);
        Assert.True(manager.getDownloadInfo("78", true).isPaused());
        manager.resumeDownloadTask(id);
        Poll();
        Assert.True(videos.Single().isWaiting());

        // Forcing SUCCESS makes the reported video count fall from 1 to 0.
        ApkDownloadMgr.SetTaskState(id, DownloadInfo.SUCCESS, 100);
        Poll();
        Assert.Equal(DownloadInfo.SUCCESS, videos.Single().state);
        Assert.Equal(new[] { 1, 0 }, videoCounts);

        // Deleting removes the task from the list and from the lookup, and removes its
        // negative-vType entry from the local videos.
        manager.deleteDownloadTask(id);
        Assert.Empty(manager.getDownloadLists());
        Assert.Null(manager.getDownloadInfo("78"));
        Assert.DoesNotContain(helper.getLocalVideos(), v => v.vType < 0);
    }

    [Fact]
    public void InstalledAppsComeBackFilteredAndRanked()
    {
        DELocalManager manager = Start(true);
        // The last argument is the type that getInstallApps filters on. Type 1 has four apps, but
        // three are expected: the gallery package is left out, and tdweather ranks ahead of music
        // and other. Type 0 returns all five.
        ApkDownloadMgr.AddInstalledApp("1", "com.example.other", "Other", 3, 1);
        ApkDownloadMgr.AddInstalledApp("2", "com.pelbefen.music", "Music", 1, 1);
        ApkDownloadMgr.AddInstalledApp("3", "com.pelbefen.gallery", "Gallery", 1, 1);
        ApkDownloadMgr.AddInstalledApp("4", "cn.tenone.archery", "Archery", 1, 2);
        ApkDownloadMgr.AddInstalledApp("5", "com.pelbefen.tdweather", "Weather", 1, 1);

        Assert.Equal(new[] { "com.pelbefen.tdweather", "com.pelbefen.music", "com.example.other" },
            manager.getInstallApps(1).Select(a => a.packagename));
        Assert.Equal(new[] { "Archery" }, manager.getInstallApps(2).Select(a => a.title));
        Assert.Equal(5, manager.getInstallApps(0).Count);

        // "other" was added with 3 as its fourth argument, while the task carries versionCode 341,
        // and the expected installState is STATE_UPDATE. checkAppState fills info through ref.
        NativeInterfaceHelper.getInstance().createAppTask(App("com.example.other", 1));
        Poll();
        APKDownloadInfo info = null;
        manager.checkAppState(App("com.example.other", 1), ref info);
        Assert.Equal(DownloadInfo.STATE_UPDATE, info.installState);

        // All seventeen type-3 apps come back, so the list is not cut short.
        for (int i = 0; i < 17; i++)
            ApkDownloadMgr.AddInstalledApp("9" + i, "com.example.book" + i, "Book", 1, 3);
        Assert.Equal(17, manager.getInstallApps(3).Count);
    }

    [Fact]
    public void InstanceAskedForBeforeStartIsTheReadySceneManager()
    {
        // This runs with no Start and no frame. The hand-added component is the instance returned,
        // a lookup on it gives null rather than failing, and a Tick keeps the same instance.
        DELocalManager scene = new GameObject("DELocalManager").AddComponent<DELocalManager>();
        Assert.Same(scene, DELocalManager.getInstance());
        Assert.Null(DELocalManager.getInstance().getDownloadInfo("78"));
        EditorLoop.Tick();
        Assert.Same(scene, DELocalManager.getInstance());
    }

    [Fact]
    public void LocalMediaSplitByStereoMode()
    {
        Start(true);
        foreach (string folder in new[] { ApkDownloadMgr.MoviesPath, ApkDownloadMgr.PicturesPath })
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
        }
        foreach (string name in new[] { "alps_360.mp4", "news.mp4" })
            File.WriteAllBytes(Path.Combine(ApkDownloadMgr.MoviesPath, name), new byte[1]);
        // The files hold one byte each, so classification goes by name: _360 means panorama and
        // _lr means 3D. Titles lose their extension, and getLocalImage returns all three pictures.
        foreach (string name in new[] { "beach_lr.jpg", "cat.png", "city_360.jpg" })
            File.WriteAllBytes(Path.Combine(ApkDownloadMgr.PicturesPath, name), new byte[1]);
        NativeInterfaceHelper helper = NativeInterfaceHelper.getInstance();

        List<VideoInfoObject> localVideos = helper.getLocalVideos();
        Assert.Equal(new[] { "alps_360.mp4" }, localVideos.Where(v => StereoMode.isPanorama(v.mode)).Select(v => v.vName));
        Assert.Equal(new[] { "news.mp4" }, localVideos.Where(v => !StereoMode.isPanorama(v.mode)).Select(v => v.vName));
        Assert.Equal(new[] { "city_360" }, helper.getLocalPanoImage().Select(p => p.title));
        Assert.Equal(new[] { "beach_lr" }, helper.getLocal3DImage().Select(p => p.title));
        Assert.Equal(3, helper.getLocalImage().Count);
    }

    [Fact]
    public void PlayRecordIsWrittenAndReadBack()
    {
        Start(true);
        NativeInterfaceHelper helper = NativeInterfaceHelper.getInstance();
        // After login the user id is 10001, so the record key becomes "78_10001".
        Androidispacher.Instance.RequestLogin();
        string userId = "" + helper.getUserId();

        // Both records share album and sub id. The later one replaces the first, so reads give
        // position 300 and resolution 2.
        helper.insertOrReplaceHistory(new PlayRecord("78", userId, "738", 1463046695021, 5400, 1, "Snail", "", 120, 3, "[]", 0, 1));
        helper.insertOrReplaceHistory(new PlayRecord("78", userId, "738", 1463046699000, 5400, 1, "Snail", "", 300, 3, "[]", 0, 2));

        PlayRecord record = helper.getPlayRecord("78");
        Assert.Equal(("78_10001", "738", 1463046699000L, 5400, 300, 3, "[]", 2),
            (record.getKId(), record.getSubId(), record.getCreateTime(), record.getDuration(), record.getPlayPos(), record.getMode(),
             record.getSubtilteStrInfo(), record.getPlayResolution()));
        Assert.Null(helper.getPlayRecord("79"));
    }

    [Fact]
    public void PayIsRefusedAndLoginLogoutReachListeners()
    {
        Start(true);
        Androidispacher dispatcher = Androidispacher.Instance;
        var payResults = new List<string>();
        var loginStates = new List<string>();
        dispatcher.RegistOnLoginStateChangedCall(state => loginStates.Add(state));

        // State changes reach the listener only after a Tick: login reports "0" and logout reports
        // "1".
        dispatcher.RequestLogin();
        EditorLoop.Tick();
        Assert.Equal((int)MemberState.LOGIN, dispatcher.getLoginState());

        // Payment is refused at once with PAY_FAILED. The callback gets "-1" on the next frame and
        // is not kept in onPayStateList.
        Assert.Equal(MainActivity.PAY_FAILED, dispatcher.RequestBuyVideoItem("{\"productId\":78}", 0, result => payResults.Add(result)));
        EditorLoop.Tick();
        Assert.Equal(new[] { "-1" }, payResults);
        Assert.Empty(dispatcher.onPayStateList);

        dispatcher.Logout();
        EditorLoop.Tick();
        Assert.Equal(new[] { "0", "1" }, loginStates);
        Assert.Equal((int)MemberState.LOGOUT, dispatcher.getLoginState());
        Assert.Null(dispatcher.getUserInfo());
    }

    [Fact]
    public void EditorModeHandsFakeRecordsByType()
    {
        // Editor mode gives fixed sample records: six apps alternating types 2 and 1, three videos
        // titled "video  N" (two spaces), no photos, a video count of 3, and five installed type-1
        // apps.
        DELocalManager manager = Start(false);
        Poll();

        Assert.Equal(new[] { 2, 1, 2, 1, 2, 1 }, apps.Select(a => a.downloadType));
        Assert.Equal(new[] { "video  0", "video  1", "video  2" }, videos.Select(v => v.mTitle));
        Assert.Empty(photos);
        Assert.Equal(new[] { 3 }, videoCounts);
        Assert.Equal(5, manager.getInstallApps(1).Count);
    }
}
