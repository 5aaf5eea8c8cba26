/*
 * Checks rules of screens and data classes that can be exercised without prefabs. Each screen is
 * assembled from bare GameObjects carrying only the components the member under test touches.
 * Private fields are set or read by reflection where the test needs state with no public access.
 * EditorLoop ticks or Frames.Until drive the engine wherever a result only appears on a later
 * frame. A few tests start helpers of their own: a minimal paging adapter, a one-connection HTTP
 * server on loopback, and files placed in the picture folder or the HTTP cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using BriviVia;
using com.pelbefen.vrlauncher;
using com.pelbefen.vrlauncher.manager;
using DataSource.HttpCache;
using Download.Data;
using Download.Interface;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules inside the screens that need no prefab.
public class RuleTests : SceneTest
{

    // ---- adapters ----

    static void LookUpWraps<T>(Func<List<T>, BaseAdapter> make, bool emptyGivesNull = true) where T : class, new()
    {
        // Three items trace the wrap: 1 gives items[1], -1 gives items[2], -4 gives items[2] (-4
        // mod 3 is -1), 3 gives items[0] and 7 gives items[1]. Lookup is the index modulo the
        // count, with negatives counted back from the end.
        var items = new List<T> { new T(), new T(), new T() };
        BaseAdapter adapter = make(items);
        Assert.Same(items[1], adapter.getItemData(1));
        Assert.Same(items[2], adapter.getItemData(-1));
        Assert.Same(items[2], adapter.getItemData(-4));
        Assert.Same(items[0], adapter.getItemData(3));
        Assert.Same(items[1], adapter.getItemData(7));
        if (emptyGivesNull)
        {
            // An empty list must answer null rather than throw.
            Assert.Null(make(new List<T>()).getItemData(-1));
        }
    }

    [Fact]
    public void AdapterItemLookUpWrapsBothWaysAndEmptyListGivesNull()
    {
        LookUpWraps<MovieInfo>(l => new ApkListAdapter<MovieInfo>(l));
        LookUpWraps<MovieInfo>(l => new HomeMovieAdapter<MovieInfo>(l));
        LookUpWraps<MovieInfo>(l => new PosterVideoInfoAdapter(l));
        LookUpWraps<MovieInfo>(l => new SearchVideoResultsAdapter(l));
        LookUpWraps<MovieInfo>(l => new SearchPanoraResultsAdapter(l.Cast<IResourceInfo>().ToList()));
        LookUpWraps<MovieInfo>(l => new GalleryImageAdapter(l));
        LookUpWraps<CmsContextItem>(l => new VideoInfoAdapter(l));
        LookUpWraps<CmsContextItem>(l => new PanoramicImageAdapter(l, 0));
        LookUpWraps<BoxApkInfo>(l => new SearchAppResultsAdapter(l));
        LookUpWraps<PictureInfo>(l => new SearchGalleryResultsAdapter(l));
        LookUpWraps<APKDownloadInfo>(l => new DownloadingAdapter(l.Cast<DownloadInfo>().ToList()));
        LookUpWraps<VideoDownloadInfo>(l => new VideoDownloadListAdapter(l));
        // GameAdapter is checked for wrapping only, not for the empty-list case.
        LookUpWraps<AppInfoObject>(l => new GameAdapter(l), false);
    }

    static void RemovalWraps(Func<List<MovieInfo>, BaseAdapter> make)
    {
        // Trace on albumIds 0..3: removeAt(-1) drops the last item, leaving 0,1,2. removeAt(4)
        // then wraps to 4 mod 3 = 1, leaving 0,2. The adapter removes from the caller's own list,
        // which is why items itself is checked.
        var items = Enumerable.Range(0, 4).Select(i => new MovieInfo { albumId = i }).ToList();
        BaseAdapter adapter = make(items);
        adapter.removeAt(-1);
        adapter.removeAt(4);
        Assert.Equal(new[] { 0, 2 }, items.Select(m => m.albumId));
        var empty = new List<MovieInfo>();
        // removeAt on an empty list must leave it empty without throwing.
        make(empty).removeAt(-1);
        Assert.Empty(empty);
    }

    [Fact]
    public void AdapterRemovalWrapsOntoTheCallersListAndEmptyListIsLeftAlone()
    {
        RemovalWraps(l => new ApkListAdapter<MovieInfo>(l));
        RemovalWraps(l => new HomeMovieAdapter<MovieInfo>(l));
        var downloads = new List<VideoDownloadInfo> { new VideoDownloadInfo { albumnId = 1 }, new VideoDownloadInfo { albumnId = 2 } };
        // With two downloads, -2 wraps to index 0, so albumnId 1 goes and 2 remains.
        new VideoDownloadListAdapter(downloads).removeAt(-2);
        Assert.Equal(2, Assert.Single(downloads).albumnId);
    }

    [Fact]
    public void ModuleItemWithNoContentsGetsItsTitleWithoutAPoster()
    {
        Transform item = new GameObject("Item").transform;
        GameObject quad = new GameObject("Quad");
        quad.AddComponent<MeshRenderer>();
        quad.AddComponent<ImageView>().transform.parent = item;
        new GameObject("Title").AddComponent<TextMesh>().transform.parent = item;
        var module = new CmsModuleInfoItem { title = "Cinema", contents = new List<CmsContextItem>() };
        // A module whose contents list is empty must still get its title written to the Title
        // child's TextMesh during fillData.
        new HomeMovieAdapter<CmsModuleInfoItem>(new List<CmsModuleInfoItem> { module }).fillData(item, 0);
        Assert.Equal("Cinema", item.FindChild("Title").GetComponent<TextMesh>().text);
    }

    [Fact]
    public void EllipsizeCountsChineseCharactersTwiceAndCutsWithTheEnding()
    {
        // The ending counts toward the limit of 8, and each Chinese character counts 2.
        // "abcdefghij" has width 10, so it keeps 5 letters plus "..." for 8. "一二三四五六" has width 12
        // and keeps "一二" (4 + 3 = 7), since adding 三 would make 9. "a一b二c三" has width 9 and keeps
        // "a一b" for the same reason. Text of width 8 or less is returned unchanged.
        Assert.Equal("abc", BaseAdapter.ellipsize("abc", 8, "..."));
        Assert.Equal("abcdefgh", BaseAdapter.ellipsize("abcdefgh", 8, "..."));
        Assert.Equal("abcde...", BaseAdapter.ellipsize("abcdefghij", 8, "..."));
        Assert.Equal("一二三四", BaseAdapter.ellipsize("一二三四", 8, "..."));
        Assert.Equal("一二...", BaseAdapter.ellipsize("一二三四五六", 8, "..."));
        Assert.Equal("a一b...", BaseAdapter.ellipsize("a一b二c三", 8, "..."));
    }

    // ---- galleries ----

    class Pages : BaseAdapter
    {
        /// <summary>
        /// Minimal adapter of count plain items, each with a collider. fillData throws for a
        /// position at or past the count, so filling a stale index after the data shrinks fails the
        /// test.
        /// </summary>
        readonly int count;
        public Pages(int count) { this.count = count; }
        public override int getCount() { return count; }
        public override UnityEngine.Object getTypeView(int position)
        {
            GameObject item = new GameObject("Item");
            item.AddComponent<BoxCollider>();
            return item;
        }
        public override object getItemData(int position) { return position; }
        public override void fillData(Transform convertTransform, int position, bool isCurrent)
        {
            if (position >= count) throw new ArgumentOutOfRangeException(nameof(position));
        }
    }

    [Fact]
    public void GalleryPagesFollowTheDataAsItShrinksGrowsAndEmpties()
    {
        new GameObject("GvrViewer").AddComponent<GvrViewer>();
        Gallery gallery = new GameObject("Gallery").AddComponent<Gallery>();
        gallery.transform.SetParent(new GameObject("Page").transform, false);
        gallery.setAdapter(new Pages(10));
        gallery.FlipPageRight();
        // The expected indices reflect the gallery's page layout: 7 after one right flip over 10
        // items, 2 once the data shrinks to 7, and 10 after a left flip once it grows to 11.
        Assert.Equal(7, gallery.getCurrentDataIndex());

        gallery.OnDataChanged(new Pages(7));
        Assert.Equal(2, gallery.getCurrentDataIndex());
        gallery.OnDataChanged(new Pages(11));
        gallery.FlipPageLeft();
        Assert.Equal(10, gallery.getCurrentDataIndex());

        // The items shown before the data empties are copied, since mChildList itself changes.
        List<GameObject> shown = gallery.mChildList.ToList();
        // The empty view is a prefab; an object stands in for it.
        typeof(Gallery).GetField("mEmptyView", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(gallery, new GameObject("Empty"));
        gallery.OnDataChanged(new Pages(0));
        // After a tick, because Destroy is deferred, each earlier item must be destroyed and no
        // PagingText object may remain.
        EditorLoop.Tick();
        Assert.All(shown, item => Assert.True(item == null));
        Assert.True(GameObject.Find("PagingText") == null);
    }

    // ---- video detail ----

    [Fact]
    public void ScoreDefaultsTo65AndShowsOneDecimal()
    {
        // A score that is missing, empty or zero in either form falls back to 6.5.
        foreach (string none in new[] { null, "", "0", "0.0" })
        {
            Assert.Equal("6.5", new MovieInfo { score = none }.getScore());
        }
        // Other scores show one decimal with rounding: "7" gives 7.0 and "7.16" gives 7.2.
        Assert.Equal("7.0", new MovieInfo { score = "7" }.getScore());
        Assert.Equal("8.3", new MovieInfo { score = "8.3" }.getScore());
        Assert.Equal("10.0", new MovieInfo { score = "10" }.getScore());
        Assert.Equal("7.2", new MovieInfo { score = "7.16" }.getScore());
    }

    [Fact]
    public void CancelledDownloadTipLetsTheNextClickDownload()
    {
        FirstScene.Create(true);
        Androidispacher.Instance.RequestLogin();
        VideoDetailsManager details = new GameObject("Details").AddComponent<VideoDetailsManager>();
        DownloadButton button = new GameObject("Download").AddComponent<DownloadButton>();
        button.buttonImage = new GameObject("ProgressImage").AddComponent<Image>();
        button.buttonAni = button.gameObject.AddComponent<Animation>();
        button.label = new GameObject("ProgressText").AddComponent<Text>();
        var movie = new BoxMoviewDetailInfo { albumId = 1001, title = "Ocean Voyage", films = new List<VideoItem> { new VideoItem { videoId = 10011 } } };
        // Puts the button, the movie and an empty price info into the details screen's private
        // fields by reflection.
        foreach (var field in new (string, object)[] { ("downloadButton", button), ("movieDetailInfo", movie), ("mProductPriceInfo", new CmsProductPriceInfo()) })
            typeof(VideoDetailsManager).GetField(field.Item1, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(details, field.Item2);

        // The first click shows the download tip. Back closes it, reports the press as handled and
        // clears the flag. The second click must then show the tip again instead of being ignored.
        details.OnDownloadClick(null);
        Assert.True(SceneLoader.Instance.getIsLoadDownloading());
        Assert.True(details.OnBackPress());
        Assert.False(SceneLoader.Instance.getIsLoadDownloading());
        details.OnDownloadClick(null);
        Assert.True(SceneLoader.Instance.getIsLoadDownloading());
    }

    static CmsProductPriceInfo Prices(params int[] currencies)
    {
        // Each currency id c gets the price c * 100, so both the price and the id identify the
        // entry picked.
        return new CmsProductPriceInfo
        {
            prices = currencies.Select(c => new CmsProductPriceInfoPricesItem { currencyId = c, price = c * 100 }).ToList()
        };
    }

    [Fact]
    public void PriceIsTheVirtualOneOrTheRealOneOfTheDeviceLanguage()
    {
        CmsProductPriceInfo all = Prices(CmsProductPriceInfo.CHINA_CURRENCYID, CmsProductPriceInfo.US_CURRENCYID,
            CmsProductPriceInfo.TAIWAN_CURRENCYID, CmsProductPriceInfo.VIRTUAL_CURRENCYID);
        // The virtual price is found whenever present. A list without it, or with no prices at
        // all, gives null.
        Assert.Equal(CmsProductPriceInfo.VIRTUAL_CURRENCYID, all.getVirtualPriceInfo().currencyId);
        Assert.Null(Prices(CmsProductPriceInfo.CHINA_CURRENCYID).getVirtualPriceInfo());
        Assert.Null(new CmsProductPriceInfo().getVirtualPriceInfo());

        // Outside Android the real price follows the system language: Chinese picks the China
        // price and English the US price.
        Application.SetSystemLanguage(SystemLanguage.Chinese);
        Assert.Equal(CmsProductPriceInfo.CHINA_CURRENCYID, all.getDefaultRealPriceInfo().currencyId);
        Application.SetSystemLanguage(SystemLanguage.English);
        Assert.Equal(CmsProductPriceInfo.US_CURRENCYID, all.getDefaultRealPriceInfo().currencyId);
        // With no US price under English, the Taiwan price is chosen from a list where it precedes
        // the China one. A list holding only the virtual and gold-coin prices has no real price,
        // so it gives null.
        Assert.Equal(CmsProductPriceInfo.TAIWAN_CURRENCYID, Prices(CmsProductPriceInfo.VIRTUAL_CURRENCYID,
            CmsProductPriceInfo.TAIWAN_CURRENCYID, CmsProductPriceInfo.CHINA_CURRENCYID).getDefaultRealPriceInfo().currencyId);
        Assert.Null(Prices(CmsProductPriceInfo.VIRTUAL_CURRENCYID, CmsProductPriceInfo.GOLD_COIN_CURRENCYID).getDefaultRealPriceInfo());
        Assert.Null(new CmsProductPriceInfo().getDefaultRealPriceInfo());

        // On Android, java.util.Locale decides instead. zh-TW picks Taiwan even though the system
        // language is still English.
        Application.SetPlatform(RuntimePlatform.Android);
        java.util.Locale.setDefault(new java.util.Locale("zh", "TW"));
        Assert.Equal(CmsProductPriceInfo.TAIWAN_CURRENCYID, all.getDefaultRealPriceInfo().currencyId);
    }

    // ---- player ----

    [Theory]
    [InlineData("{'rtn':0,'module':'GSLB','data':[]}", false, false, false)]
    [InlineData("{'rtn':-609,'module':'UC','data':{}}", true, false, false)]
    [InlineData("{'rtn':-607,'module':'PAY','data':{'status':4}}", false, true, false)]
    [InlineData("{'rtn':-607,'module':'PAY','data':{'status':-1}}", false, false, true)]
    [InlineData("{'rtn':-607,'module':'PAY','data':{'status':0}}", false, false, false)]
    [InlineData("{'rtn':0,'module':'PAY','data':{'status':4}}", false, false, false)]
    [InlineData("{'rtn':-1,'module':'GSLB','data':{'status':4}}", false, false, false)]
    public void GslbReplyStatesComeFromItsModuleAndPayStatus(string reply, bool login, bool paying, bool notPaid)
    {
        // Per the cases above, the login state is unavailable only for module UC with rtn -609.
        // Paying and not-paid each need module PAY with rtn -607, with status 4 and status -1
        // respectively. Any other rtn, module or status sets none of the three.
        GLSBAlbumJson album = JsonConvert.DeserializeObject<GLSBAlbumJson>(reply);
        Assert.Equal((login, paying, notPaid), (album.isLoginStateUnavailable(), album.isPaying(), album.isNotPay()));
    }

    [Fact]
    public void StereoModeSplits3DFromPanorama()
    {
        foreach (int m in new[] { 0, 3, 4, 7, 8, 16, 17 })
        {
            // Modes up to 3 are 3D. Modes 4 to 7 and 17 are panoramas. 8 and 16 are neither.
            Assert.Equal(m <= 3, StereoMode.is3DMode(m));
            Assert.Equal((m >= 4 && m <= 7) || m == 17, StereoMode.isPanorama(m));
        }
    }

    [Fact]
    public void VideoSizeMessagesKeepOneDecodeLoopAndOneTextureAndTextureInfoReachesItsListener()
    {
        BriviVia.MediaPlayer player = new GameObject("Player").AddComponent<BriviVia.MediaPlayer>();
        var looper = (EventLooper)typeof(BriviVia.MediaPlayer).GetField("mEventLooper", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player);
        Texture available = null;
        player.setOnVideoTextureAvailableListener((p, texture) => available = texture);
        // Two size messages with different numbers arrive one after the other. After a tick the
        // player must run exactly one coroutine, read from MonoBehaviour's private coroutines
        // list. The first texture must also be destroyed, since a destroyed object compares equal
        // to null.
        looper.gameObject.SendMessage("postEventFromNative", "{\"what\":5,\"ext1\":4,\"ext2\":2}");
        Texture2D first = player.getVideoTexture();
        looper.gameObject.SendMessage("postEventFromNative", "{\"what\":5,\"ext1\":8,\"ext2\":4}");
        EditorLoop.Tick();
        var decoding = (System.Collections.IList)typeof(MonoBehaviour).GetField("coroutines", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player);
        Assert.Equal(1, decoding.Count);
        Assert.True(first == null);
        // This message must pass the player's current video texture to the available listener.
        looper.gameObject.SendMessage("postEventFromNative", "{\"what\":200,\"ext1\":706,\"ext2\":0}");
        Assert.Same(player.getVideoTexture(), available);
    }

    [Fact]
    public void MediaServerCommandsGoOutOnceEachInOrderAndAnswerOffTheFrame()
    {
        new GameObject("EventLooper").AddComponent<EventLooper>();
        // Port 0 lets the system choose a free loopback port, which is read back from
        // LocalEndpoint for the service.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var requests = new System.Collections.Concurrent.ConcurrentQueue<string>();
        // The fake server accepts a single connection, so all four commands must share it. It
        // records each GET target and answers every request with JSON. Content-Length tells the
        // client where each reply ends on that connection.
        Task.Run(() =>
        {
            using TcpClient client = listener.AcceptTcpClient();
            NetworkStream stream = client.GetStream();
            var reader = new StreamReader(stream, Encoding.ASCII);
            for (string line; (line = reader.ReadLine()) != null;)
            {
                if (!line.StartsWith("GET ")) continue;
                string url = line.Split(' ')[1];
                requests.Enqueue(url);
                // Only getVodErrorInfo gets a body with a response code, 7. The other requests get
                // an empty object.
                byte[] body = Encoding.UTF8.GetBytes(url.StartsWith("/getVodErrorInfo") ? "{\"ret\":0,\"msg\":\"出错\",\"resp\":{\"vod_resp_code\":7}}" : "{}");
                stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json;charset=utf-8\r\nContent-Length: " + body.Length + "\r\n\r\n"));
                stream.Write(body);
            }
        });
        var service = new CommandService("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
        service.setupCommandContext();
        int errorCode = 0;
        TimeSpan? answeredAt = null;
        Stopwatch watch = Stopwatch.StartNew();
        string[] urls = { "/playVodUrl?src_url=a", "/startDownload?src_url=a", "/getVodErrorInfo?src_url=a", "/getVodTaskInfo?src_url=a" };
        service.sendCommand(new Command { commandUrl = urls[0], commandType = Command.PLAY_URL_CMD });
        service.sendCommand(new Command { commandUrl = urls[1], commandType = Command.START_DOWNLOAD_CMD });
        service.sendCommand(new Command { commandUrl = urls[2], commandType = Command.GET_VOD_ERROR_INFO, errorDelegate = code => errorCode = code });
        service.sendCommand(new Command { commandUrl = urls[3], commandType = Command.GET_VOD_TASK_INFO, getVodTask = info => answeredAt = watch.Elapsed });

        // answeredAt records when the last command's answer arrived, and the wait must end less
        // than 500 ms after it. The error code must come from vod_resp_code. The recorded targets
        // must equal urls, each once and in send order.
        Assert.True(Frames.Until(() => answeredAt != null));
        Assert.True(watch.Elapsed - answeredAt.Value < TimeSpan.FromMilliseconds(500));
        Assert.Equal(7, errorCode);
        Assert.Equal(urls, requests);
        service.unsetupCommandContext();
        listener.Stop();
    }

    [Fact]
    public void PlayRecordKeySplitsAtTheLastUnderscore()
    {
        var read = new PlayRecord();
        // The key is split at its last underscore: everything before it, underscores included, is
        // the video id, and the rest is the user id.
        read.setKId("trailer_12_00000000");
        Assert.Equal(("trailer_12", "00000000"), (read.getVId(), read.getUId()));
    }

    [Fact]
    public void PlayRecordsOrderLatestFirst()
    {
        // compareTo orders by createTime, latest first. Equal times compare as 0.
        var records = new[] { 100L, 300L, 200L, 300L }.Select(t => new PlayRecord { createTime = t }).ToList();
        records.Sort((a, b) => a.compareTo(b));
        Assert.Equal(new[] { 300L, 300L, 200L, 100L }, records.Select(r => r.createTime));
        Assert.Equal(0, records[0].compareTo(records[1]));
    }

    // ---- store ----

    [Fact]
    public void AppDetailKeepsItsDownloadWhenAnotherAppInstalls()
    {
        FirstScene.Create(false);
        var detail = new GameObject("AppDetail").AddComponent<AppDetailManager>();
        detail.setAppInfo(new BoxApkInfo { packageName = "com.example.archery" }, "12");
        FieldInfo download = typeof(AppDetailManager).GetField("mDownloadInfo", BindingFlags.NonPublic | BindingFlags.Instance);
        // A download record with state 3 stands in the field. An install notice for a different
        // package must leave the same object there.
        var finished = new APKDownloadInfo { state = 3 };
        download.SetValue(detail, finished);
        detail.notifyAppInstallState("com.example.other", "1", "Other.apk");
        Assert.Same(finished, download.GetValue(detail));
    }

    // ---- gallery ----

    static T Part<T>(Transform parent, string name) where T : Component
    {
        // Creates a named child under parent with a RectTransform and component T, and returns
        // that component.
        GameObject part = new GameObject(name);
        part.AddComponent<RectTransform>();
        part.transform.SetParent(parent);
        return part.AddComponent<T>();
    }

    static GameObject Quad<T>(string name) where T : Component
    {
        // Creates a quad with an unlit material and component T, and returns the GameObject so
        // more components can be added.
        GameObject quad = new GameObject(name);
        quad.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Unlit/Texture"));
        quad.AddComponent<T>();
        return quad;
    }

    [Fact]
    public void PanoramaDetailShowsEachFileSizeAndTheDownloadStateOfItsOwnImage()
    {
        FirstScene.Create(true);
        // The pictures folder is emptied and recreated so that lake_360.jpg, one byte long, is the
        // only file in it.
        if (Directory.Exists(ApkDownloadMgr.PicturesPath)) Directory.Delete(ApkDownloadMgr.PicturesPath, true);
        Directory.CreateDirectory(ApkDownloadMgr.PicturesPath);
        File.WriteAllBytes(Path.Combine(ApkDownloadMgr.PicturesPath, "lake_360.jpg"), new byte[1]);
        // Its value on the box, where the class loads after the start; an editor test may have loaded it before.
        PanoramicImageDetail.PANORAMIC_IMAGE_PATH = Androidispacher.IMAGE_CACHE_PATH;
        DownloadButton button = new GameObject("Download").AddComponent<DownloadButton>();
        Part<Image>(button.transform, "ProgressImage");
        Part<Text>(button.transform, "ProgressText");
        button.gameObject.AddComponent<Animation>();
        PanoramicImageDetail detail = new GameObject("PanoramicImageDetail").AddComponent<PanoramicImageDetail>();
        Transform ui = detail.transform;
        (detail.posterQuard, detail.downloadBtnObj, detail.playBtnObj) = (Quad<ImageView>("Poster"), button.gameObject, Part<Image>(ui, "Play").gameObject);
        (detail.titleText, detail.sizeText, detail.tagText, detail.directorText, detail.introText) =
            (Part<Text>(ui, "Title"), Part<Text>(ui, "Size"), Part<Text>(ui, "Tag"), Part<Text>(ui, "From"), Part<Text>(ui, "Intro"));
        (detail.topTrans, detail.bottomTrans, detail.playSprite) = (new GameObject("Top").transform, new GameObject("Bottom").transform, new Sprite[2]);
        // The action bar singleton gets its Back, Left, Right and background images as children.
        ActionBarDispatcher bar = ActionBarDispatcher.GetInstance();
        (bar.BackKey, bar.LeftKey, bar.RightKey, bar.bgImage) = (Part<Image>(bar.transform, "Back"), Part<Image>(bar.transform, "Left"),
            Part<Image>(bar.transform, "Right"), Part<Image>(bar.transform, "Bg"));
        // The box lists its local pictures with id 0: lake_360.jpg is the first picture, already downloaded.
        detail.setPanoramicInfo(new List<PictureInfo> {
            new PictureInfo { id = 0, title = "Lake", fileSize = 5 * 1024, tags = new string[0] },
            new PictureInfo { id = 5, title = "Hill", fileSize = 1536 * 1024, tags = new[] { "sky" } } }, 0);
        // The first picture's fileSize of 5 * 1024 shows as 5K. Because its file exists, the
        // button is in Finish after a tick.
        EditorLoop.Tick(1f / 60f);
        Assert.Equal(("5K", DownloadButton.DownloadState.Finish), (detail.sizeText.text, button.DState));

        // onCurrIndexChanged is private, so it is invoked by reflection to move to the second
        // picture. Its size of 1536 * 1024 bytes shows as 1.5M, and with no file on disk its
        // button is at Start.
        typeof(PanoramicImageDetail).GetMethod("onCurrIndexChanged", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(detail, new object[] { 1 });
        Assert.Equal(("1.5M", DownloadButton.DownloadState.Start), (detail.sizeText.text, button.DState));
        // A finished-download notice sent to the Androidispacher object must not change the button
        // of the picture now shown.
        GameObject.Find("Androidispacher").SendMessage("notifyDownloadFinished", "[\"0\",\"4\"]");
        Assert.Equal(DownloadButton.DownloadState.Start, button.DState);
    }

    [Fact]
    public void PanoramaViewerTakesAHotWordCatalogWithoutPictures()
    {
        FirstScene.Create(true);
        using Socket closed = DataTests.ClosedPort();
        string link = DataTests.At(closed, "/api/v1/hotwords/4004?sort=common");
        DataSourceProxy.ShareInstance();
        // The cache file path is built from the link plus the paging parameters and the CMS
        // parameters, matching the request the viewer makes.
        string cacheFile = RestHttpCache.ShareInstance().getFileCachePath(link + "&start=0&rows=100&" + CmsCommonInfoHelper.getCMSUrlParameterString(false));
        // The hot word's reply, read from the cache as the server cannot be reached, has no picture list.
        File.WriteAllText(cacheFile, "{\"rtn\":0,\"data\":{\"total\":0}}");
        PanoramicSphere viewer = Quad<ImageView>("PanoramicSphere").AddComponent<PanoramicSphere>();
        (viewer.UI, viewer.title) = (new GameObject("UI"), Quad<TextMesh>("Title"));
        // Each control is a sprite with the default sprite material.
        Func<string, GameObject> button = name =>
        {
            GameObject sprite = new GameObject(name);
            sprite.AddComponent<SpriteRenderer>().material = new Material(Shader.Find("Sprites/Default"));
            return sprite;
        };
        (viewer.exit, viewer.left, viewer.right) = (button("Exit"), button("Left"), button("Right"));

        viewer.setOnlineQuery(link, 0);
        FieldInfo notSwitchList = typeof(PanoramicSphere).GetField("notSwitchList", BindingFlags.NonPublic | BindingFlags.Instance);
        // notSwitchList turning true within 20 seconds shows the viewer took the cached reply even
        // though it lists no pictures.
        Assert.True(Frames.Until(() => (bool)notSwitchList.GetValue(viewer), 20));
    }

    [Fact]
    public void PhotoDisplayerReportsALocalFileItCannotRead()
    {
        FirstScene.Create(true);
        // -1 marks "no answer yet". A file that does not exist must be reported as
        // IMAGE_DATA_FETCH_EMPTY.
        int result = -1;
        Quad<PhotoDisplayer>("Photo").GetComponent<PhotoDisplayer>().setLocalImage(
            Path.Combine(Path.GetTempPath(), "missing-" + Guid.NewGuid().ToString("N") + ".png"), 16, (sender, r) => result = r);
        Assert.True(Frames.Until(() => result != -1, 20));
        Assert.Equal(PhotoDisplayer.IMAGE_DATA_FETCH_EMPTY, result);
    }

    // ---- downloads ----

    [Fact]
    public void DownloadUserDataFromTheJavaSideDecodesAndEncodesBackPerType()
    {
        FirstScene.Create(true);
        // One app, one video and one photo task are created through NativeInterfaceHelper.
        // AndroidDwnMgr.init then loads them back as download records.
        NativeInterfaceHelper native = NativeInterfaceHelper.getInstance();
        native.createAppTask(new BoxApkInfo { appId = "12", appKey = 3, title = "Archery", packageName = "com.example.archery",
            versionCode = 5, type = 2, packageType = 1, remoteVersion = "2.0" });
        native.createVideoTask(new CmsProductPriceInfo(), "Lake", 42, 420, StereoMode.PANORAMA_2D, "poster-42.png", "zh");
        native.createPhotoTask(new PictureInfo { id = 9, title = "Hill", authorId = "77", authorName = "Ann", description = "calm",
            type = "3d", mode = StereoMode.SDS3D_ORDER_LEFT_RIGHT, url = "hill.jpg", tags = new[] { "sky" } });
        var downloads = new AndroidDwnMgr();
        downloads.init();

        List<DownloadInfo> records = downloads.getDownloadList();
        // Each record must come back as the class for its kind, in creation order.
        Assert.Equal(new[] { typeof(APKDownloadInfo), typeof(VideoDownloadInfo), typeof(GalleryDownloadInfo) },
            records.Select(r => r.GetType()));
        foreach (DownloadInfo info in records)
        {
            // The user data re-encoded by getUserData must hold the same JSON as the stored
            // mUserData. The encoded text is the failure message.
            Assert.True(JToken.DeepEquals(JToken.Parse(info.mUserData), JToken.Parse(info.getUserData())), info.getUserData());
            // A fresh instance of the same type that decodes this text must give the same user
            // data and bean key, so decoding and encoding round-trip.
            var copy = (DownloadInfo)Activator.CreateInstance(info.GetType());
            copy.decodeUserData(info.getUserData());
            Assert.Equal((info.getUserData(), info.getBeanKey()), (copy.getUserData(), copy.getBeanKey()));
        }
        var noKey = new APKDownloadInfo();
        // An empty string for mAppkey must decode to 0 without losing the package name.
        noKey.decodeUserData(records[0].getUserData().Replace("\"mAppkey\":3", "\"mAppkey\":\"\""));
        Assert.Equal((0, "com.example.archery"), (noKey.mAppkey, noKey.pkgName));
    }

    // ---- fades, paging label and status bar ----

    [Fact]
    public void AlphaFadeFallsStepByStepAfterFadeInOrWhenSetToFadeOut()
    {
        AlphaFade fade = GameObject.CreatePrimitive(PrimitiveType.Quad).AddComponent<AlphaFade>();
        Material material = fade.GetComponent<Renderer>().material;
        // With these arguments, fading in gives 0.5, then 1, holds 1 for one tick and then falls
        // by 0.25 per tick to 0.75 and 0.5.
        fade.setFadeArgs(0.5f, 0f, 0.25f);
        fade.setFadeState(AlphaFade.FadeState.FadeIn);
        var alphas = new List<float>();
        for (int i = 0; i < 5; i++)
        {
            EditorLoop.Tick();
            alphas.Add(fade.GetComponent<Renderer>().material.color.a);
        }
        Assert.Equal(new[] { 0.5f, 1f, 1f, 0.75f, 0.5f }, alphas);

        // Switching to FadeOut gives 0.75 on the next tick rather than continuing down from 0.5.
        fade.setFadeState(AlphaFade.FadeState.FadeOut);
        EditorLoop.Tick();
        Assert.Equal(0.75f, fade.GetComponent<Renderer>().material.color.a);
    }

    [Fact]
    public void PagingLabelOfTheSceneShowsThePage()
    {
        Text label = new GameObject("Paging").AddComponent<Text>();
        label.gameObject.AddComponent<PagingTest>();
        // A tick runs before GetInstance is used, so the component has started.
        EditorLoop.Tick();
        PagingTest.GetInstance().SetPaging(2, 5);
        // The current page is wrapped in an orange rich-text color tag, followed by a slash and
        // the page count.
        Assert.Equal("<color=#ffa500ff>2</color>/5", label.text);
    }

    [Fact]
    public void StatusBarShowsTheBatteryOnceTheSystemInfoComes()
    {
        // On Android the battery stays hidden until onGetSystemInfo delivers its JSON. After that,
        // battery and wifi are active and the time text is set.
        Application.SetPlatform(RuntimePlatform.Android);
        SystemBar bar = new GameObject("SystemBar").AddComponent<SystemBar>();
        bar.wifi = new GameObject("Wifi");
        bar.bluetooth = new GameObject("Bluetooth");
        bar.charge = new GameObject("Charge");
        bar.time = new GameObject("Time").AddComponent<Text>();
        bar.battery = new GameObject("Battery");
        bar.battery.AddComponent<Image>();
        EditorLoop.Tick();
        Assert.False(bar.battery.activeSelf);

        bar.gameObject.SendMessage("onGetSystemInfo", "{\"wifi\":true,\"battery\":50,\"time\":\"12:00\",\"charge\":false}");
        Assert.True(bar.battery.activeSelf && bar.wifi.activeSelf);
        Assert.Equal("12:00", bar.time.text);
    }
}
