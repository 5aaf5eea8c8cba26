using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.pelbefen.vrlauncher;
using com.pelbefen.vrlauncher.manager;
using Download.Data;
using Download.Interface;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 11: the rules inside the screens (jobs 23-34) that need no prefab.
public class RuleTests : SceneTest
{

    // ---- adapters (jobs 24, 26, 28, 29, 31) ----

    static void LookUpWraps<T>(Func<List<T>, BaseAdapter> make, bool emptyGivesNull = true) where T : class, new()
    {
        var items = new List<T> { new T(), new T(), new T() };
        BaseAdapter adapter = make(items);
        Assert.Same(items[1], adapter.getItemData(1));
        Assert.Same(items[2], adapter.getItemData(-1));
        Assert.Same(items[2], adapter.getItemData(-4));
        Assert.Same(items[0], adapter.getItemData(3));
        Assert.Same(items[1], adapter.getItemData(7));
        if (emptyGivesNull)
        {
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
        LookUpWraps<AppInfoObject>(l => new GameAdapter(l), false);
    }

    static void RemovalWraps(Func<List<MovieInfo>, BaseAdapter> make)
    {
        var items = Enumerable.Range(0, 4).Select(i => new MovieInfo { albumId = i }).ToList();
        BaseAdapter adapter = make(items);
        adapter.removeAt(-1);
        adapter.removeAt(4);
        Assert.Equal(new[] { 0, 2 }, items.Select(m => m.albumId));
        var empty = new List<MovieInfo>();
        make(empty).removeAt(-1);
        Assert.Empty(empty);
    }

    [Fact]
    public void AdapterRemovalWrapsOntoTheCallersListAndEmptyListIsLeftAlone()
    {
        RemovalWraps(l => new ApkListAdapter<MovieInfo>(l));
        RemovalWraps(l => new HomeMovieAdapter<MovieInfo>(l));
        var downloads = new List<VideoDownloadInfo> { new VideoDownloadInfo { albumnId = 1 }, new VideoDownloadInfo { albumnId = 2 } };
        new VideoDownloadListAdapter(downloads).removeAt(-2);
        Assert.Equal(2, Assert.Single(downloads).albumnId);
    }

    [Fact]
    public void GetStr2CountsChineseCharactersTwiceAndCutsWithTheEnding()
    {
        Assert.Equal("abc", BaseAdapter.getStr2("abc", 8, "..."));
        Assert.Equal("abcdefgh", BaseAdapter.getStr2("abcdefgh", 8, "..."));
        Assert.Equal("abcde...", BaseAdapter.getStr2("abcdefghij", 8, "..."));
        Assert.Equal("一二三四", BaseAdapter.getStr2("一二三四", 8, "..."));
        Assert.Equal("一二...", BaseAdapter.getStr2("一二三四五六", 8, "..."));
        Assert.Equal("a一b...", BaseAdapter.getStr2("a一b二c三", 8, "..."));
    }

    // ---- video detail (job 25) ----

    [Fact]
    public void ScoreDefaultsTo65GainsADecimalAndRejectsOtherLengths()
    {
        foreach (string none in new[] { null, "", "0", "0.0" })
        {
            Assert.Equal("6.5", new MovieInfo { score = none }.getScore());
        }
        Assert.Equal("7.0", new MovieInfo { score = "7" }.getScore());
        Assert.Equal("8.3", new MovieInfo { score = "8.3" }.getScore());
        Assert.ThrowsAny<Exception>(() => new MovieInfo { score = "10" }.getScore());
        Assert.ThrowsAny<Exception>(() => new MovieInfo { score = "7.15" }.getScore());
    }

    static CmsProductPriceInfo Prices(params int[] currencies)
    {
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
        Assert.Equal(CmsProductPriceInfo.VIRTUAL_CURRENCYID, all.getVirtualPriceInfo().currencyId);
        Assert.Null(Prices(CmsProductPriceInfo.CHINA_CURRENCYID).getVirtualPriceInfo());
        Assert.Null(new CmsProductPriceInfo().getVirtualPriceInfo());

        Application.SetSystemLanguage(SystemLanguage.Chinese);
        Assert.Equal(CmsProductPriceInfo.CHINA_CURRENCYID, all.getDefaultRealPriceInfo().currencyId);
        Application.SetSystemLanguage(SystemLanguage.English);
        Assert.Equal(CmsProductPriceInfo.US_CURRENCYID, all.getDefaultRealPriceInfo().currencyId);
        Assert.Equal(CmsProductPriceInfo.TAIWAN_CURRENCYID, Prices(CmsProductPriceInfo.VIRTUAL_CURRENCYID,
            CmsProductPriceInfo.TAIWAN_CURRENCYID, CmsProductPriceInfo.CHINA_CURRENCYID).getDefaultRealPriceInfo().currencyId);
        Assert.Null(Prices(CmsProductPriceInfo.VIRTUAL_CURRENCYID, CmsProductPriceInfo.GOLD_COIN_CURRENCYID).getDefaultRealPriceInfo());
        Assert.Null(new CmsProductPriceInfo().getDefaultRealPriceInfo());

        Application.SetPlatform(RuntimePlatform.Android);
        java.util.Locale.setDefault(new java.util.Locale("zh", "TW"));
        Assert.Equal(CmsProductPriceInfo.TAIWAN_CURRENCYID, all.getDefaultRealPriceInfo().currencyId);
    }

    // ---- player (job 30) ----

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
        GLSBAlbumJson album = JsonConvert.DeserializeObject<GLSBAlbumJson>(reply);
        Assert.Equal((login, paying, notPaid), (album.isLoginStateUnavailable(), album.isPaying(), album.isNotPay()));
    }

    [Fact]
    public void StereoModeSplits3DFromPanorama()
    {
        foreach (int m in new[] { 0, 3, 4, 7, 8, 16, 17 })
        {
            Assert.Equal(m <= 3, StereoMode.is3DMode(m));
            Assert.Equal((m >= 4 && m <= 7) || m == 17, StereoMode.isPanorama(m));
        }
    }

    [Fact]
    public void PlayRecordKeySplitsAtTheLastUnderscore()
    {
        var read = new PlayRecord();
        read.setKId("trailer_12_00000000");
        Assert.Equal(("trailer_12", "00000000"), (read.getVId(), read.getUId()));
    }

    [Fact]
    public void PlayRecordsOrderLatestFirst()
    {
        var records = new[] { 100L, 300L, 200L, 300L }.Select(t => new PlayRecord { createTime = t }).ToList();
        records.Sort((a, b) => a.compareTo(b));
        Assert.Equal(new[] { 300L, 300L, 200L, 100L }, records.Select(r => r.createTime));
        Assert.Equal(0, records[0].compareTo(records[1]));
    }

    // ---- downloads (jobs 28, 29, 31) ----

    [Fact]
    public void DownloadUserDataFromTheJavaSideDecodesAndEncodesBackPerType()
    {
        FirstScene.Create(true);
        NativeInterfaceHelper native = NativeInterfaceHelper.getInstance();
        native.createAppTask(new BoxApkInfo { appId = "12", appKey = 3, title = "Archery", packageName = "com.example.archery",
            versionCode = 5, type = 2, packageType = 1, remoteVersion = "2.0" });
        native.createVideoTask(new CmsProductPriceInfo(), "Lake", 42, 420, StereoMode.PANORAMA_2D, "poster-42.png", "zh");
        native.createPhotoTask(new PictureInfo { id = 9, title = "Hill", authorId = "77", authorName = "Ann", description = "calm",
            type = "3d", mode = StereoMode.SDS3D_ORDER_LEFT_RIGHT, url = "hill.jpg", tags = new[] { "sky" } });
        var downloads = new AndroidDwnMgr();
        downloads.init();

        List<DownloadInfo> records = downloads.getDownloadList();
        Assert.Equal(new[] { typeof(APKDownloadInfo), typeof(VideoDownloadInfo), typeof(GalleryDownloadInfo) },
            records.Select(r => r.GetType()));
        foreach (DownloadInfo info in records)
        {
            Assert.True(JToken.DeepEquals(JToken.Parse(info.mUserData), JToken.Parse(info.getUserData())), info.getUserData());
            var copy = (DownloadInfo)Activator.CreateInstance(info.GetType());
            copy.decodeUserData(info.getUserData());
            Assert.Equal((info.getUserData(), info.getBeanKey()), (copy.getUserData(), copy.getBeanKey()));
        }
        var noKey = new APKDownloadInfo();
        noKey.decodeUserData(records[0].getUserData().Replace("\"mAppkey\":3", "\"mAppkey\":\"\""));
        Assert.Equal((0, "com.example.archery"), (noKey.mAppkey, noKey.pkgName));
    }

    // ---- fades, paging label and status bar (jobs 29, 34) ----

    [Fact]
    public void AlphaFadeFallsStepByStepAfterFadeInOrWhenSetToFadeOut()
    {
        AlphaFade fade = GameObject.CreatePrimitive(PrimitiveType.Quad).AddComponent<AlphaFade>();
        Material material = fade.GetComponent<Renderer>().material;
        fade.setFadeArgs(0.5f, 0f, 0.25f);
        fade.setFadeState(AlphaFade.FadeState.FadeIn);
        var alphas = new List<float>();
        for (int i = 0; i < 5; i++)
        {
            EditorLoop.Tick();
            alphas.Add(fade.GetComponent<Renderer>().material.color.a);
        }
        Assert.Equal(new[] { 0.5f, 1f, 1f, 0.75f, 0.5f }, alphas);

        fade.setFadeState(AlphaFade.FadeState.FadeOut);
        EditorLoop.Tick();
        Assert.Equal(0.75f, fade.GetComponent<Renderer>().material.color.a);
    }

    [Fact]
    public void PagingLabelOfTheSceneShowsThePage()
    {
        Text label = new GameObject("Paging").AddComponent<Text>();
        label.gameObject.AddComponent<PagingTest>();
        EditorLoop.Tick();
        PagingTest.GetInstance().SetPaging(2, 5);
        Assert.Equal("<color=#ffa500ff>2</color>/5", label.text);
    }

    [Fact]
    public void StatusBarShowsTheBatteryOnceTheSystemInfoComes()
    {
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
