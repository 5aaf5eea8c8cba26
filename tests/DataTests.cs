/*
 * Tests DataSourceProxy requests against the local CMS server that Cms starts, with the
 * constructor building the scene in Android mode. Get sends a request, runs frames until its
 * completion fires, and returns the three callback values. Data does the same but also requires
 * rtn 0. Gslb and PlayUrls build the play-address request and turn its items into play URLs.
 * ClosedPort and At give a URL whose connections are refused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using com.pelbefen.vrlauncher;
using com.pelbefen.vrlauncher.manager;
using DataSource.HttpCache;
using UnityEngine;
using Xunit;

// DataSourceProxy's requests against the CMS stand-in,
// answered on the main thread by ExecutionManager, on the box (Android mode).
public class DataTests : SceneTest
{
    public DataTests()
    {
        FirstScene.Create(true);
    }

    static DataSourceProxy Proxy { get { return DataSourceProxy.ShareInstance(); } }

    /// <summary>
    /// The reply starts at int.MinValue so a callback that never came is distinguishable. The
    /// assert fails unless the completion fires within Frames.Until's limit of 20. The request's
    /// returned task id is dropped.
    /// </summary>
    internal static (int rtn, string errMsg, T data) Get<T>(Func<DataSourceProxy.RequestCmsDataInfoCompletion<T>, int> request)
    {
        var reply = (rtn: int.MinValue, errMsg: (string)null, data: default(T));
        bool done = false;
        request((rtn, errMsg, data) => { reply = (rtn, errMsg, data); done = true; });
        Assert.True(Frames.Until(() => done, 20));
        return reply;
    }

    // A loopback port that is bound but not listening: connections to it are refused while the socket lives.
    internal static Socket ClosedPort()
    {
        // Port 0 lets the system choose the port. The caller keeps the socket until its requests
        // are done.
        var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        socket.Bind(new IPEndPoint(IPAddress.Loopback, 0));
        return socket;
    }

    internal static string At(Socket closedPort, string path)
    {
        return "http://127.0.0.1:" + ((IPEndPoint)closedPort.LocalEndPoint).Port + path;
    }

    static T Data<T>(Func<DataSourceProxy.RequestCmsDataInfoCompletion<T>, int> request)
    {
        var reply = Get(request);
        Assert.Equal(0, reply.rtn);
        return reply.data;
    }

    // The play address request as MediaPlayerInterface.PlayOnlineVideo builds it.
    static GLSBAlbumJson Gslb(int albumId, int videoId)
    {
        // Data checks only the callback's rtn. The GLSBAlbumJson has its own rtn, which is nonzero
        // for an unknown video.
        string url = string.Format(Cms.BaseUrl + "gslb/album/{0}/{1}?bt={2}&{3}", albumId, videoId, 0, CmsCommonInfoHelper.getCMSUrlParameterString(true));
        return Data<GLSBAlbumJson>(c => Proxy.requestCommonCmsData(url, c));
    }

    static RealPlayUrlInfo PlayUrls(int albumId, int videoId)
    {
        // Only a playable reply is converted. The first callback of transformPlayableUrl is
        // ignored, and the second marks info complete.
        GLSBAlbumJson reply = Gslb(albumId, videoId);
        Assert.Equal(0, reply.rtn);
        RealPlayUrlInfo info = new RealPlayUrlInfo();
        bool complete = false;
        new UrlsManager().transformPlayableUrl(reply.getItemList(), info, () => { }, () => complete = true);
        Assert.True(Frames.Until(() => complete, 20));
        return info;
    }

    static string Media(string name) { return Cms.BaseUrl + "files/media/" + name; }

    [Fact]
    public void ModuleContentsComeBackTypedByTheirKind()
    {
        // Maps each content type name to the class its content must deserialize into. The last
        // assert below also requires all eight kinds to occur across the three modules.
        var kinds = new Dictionary<string, Type> {
            ["ALBUM"] = typeof(MovieInfo), ["ALBUM_JCPH"] = typeof(MovieInfo), ["ALBUM_YXYL"] = typeof(MovieInfo),
            ["ALBUM_DCSH"] = typeof(MovieInfo), ["HOTWORD"] = typeof(BoxHostwordInfo), ["GAME"] = typeof(BoxApkInfo),
            ["APP"] = typeof(BoxApkInfo), ["models"] = typeof(PictureInfo)
        };
        string[] names = { DataSourceProxy.MODULE_VIDEO, DataSourceProxy.MODULE_SHORTVIDEO, DataSourceProxy.MODULE_APP };
        List<CmsModuleInfo> modules = names.Select(name => Data<CmsModuleInfo>(c => Proxy.requestCmsModuleInfoInfo(name, c))).ToList();
        Assert.Equal(names, modules.Select(m => m.name));
        List<CmsContextItem> items = modules.SelectMany(m => m.data).SelectMany(d => d.contents).ToList();
        foreach (CmsContextItem item in items)
            Assert.IsType(kinds[item.type.value], item.content);
        Assert.Equal(kinds.Keys.OrderBy(k => k), items.Select(i => i.type.value).Distinct().OrderBy(k => k));

        // In the first module's first data block, item 0 is an album, and item 2 is a hot word
        // whose link points at this server's base URL.
        List<CmsContextItem> recommend = modules[0].data[0].contents;
        Assert.Equal("Ocean Voyage", ((MovieInfo)recommend[0].content).title);
        Assert.Equal(Cms.BaseUrl + "hotwords/4001?sort=common", ((BoxHostwordInfo)recommend[2].content).links[0].link);
    }

    [Fact]
    public void AlbumDetailHasItsRenditions()
    {
        BoxMoviewDetailInfo album = Data<BoxMoviewDetailInfo>(c => Proxy.requestBoxMovieDetailInfo(1002, c));
        Assert.Equal("Starship Rescue 3D", album.title);
        Assert.False(album.isFree);
        Assert.Equal(new[] { "720P", "1080P" }, album.renditions.Select(r => r.name));
        Assert.Equal(new DateTime(2016, 2, 12), album.releaseDate);
    }

    [Fact]
    public void AppDetailByPackageName()
    {
        BoxApkInfo app = Data<BoxApkInfo>(c => Proxy.requestApkInfo("com.example.spacerace", c));
        Assert.Equal(2001, app.id);
        Assert.Equal(130, app.versionCode);
        Assert.Equal("Racing", app.genres[0].title);
    }

    [Fact]
    public void HotWordLinksListVideosPicturesAndApps()
    {
        Func<int, string> link = id => Cms.BaseUrl + "hotwords/" + id + "?sort=common";
        // Each hot word id lists one kind: 4001 lists videos, 4004 pictures and 4007 apps.
        CmsVideoCatalogList videos = Data<CmsVideoCatalogList>(c => Proxy.requestHotWordsDetailList(link(4001), c));
        CmsGalleryCatalogList pictures = Data<CmsGalleryCatalogList>(c => Proxy.requestImageHotWordsDetailList(link(4004), c));
        CmsAppCatalogList apps = Data<CmsAppCatalogList>(c => Proxy.requestAppHotWordsList(link(4007), c));
        Assert.Equal(new[] { 1001, 1002, 1006, 1007 }, videos.list.Select(m => m.albumId));
        Assert.Equal(4, videos.total);
        Assert.Equal(new[] { 3001, 3002, 3003 }, pictures.list.Select(p => p.id));
        Assert.Equal(new[] { 2001, 2002, 2005 }, apps.list.Select(a => a.id));
    }

    [Fact]
    public void StoreAppListHoldsTheAppsOnly()
    {
        // Only apps are expected; game ids such as 2002 do not appear.
        VrsAppListInfo list = Data<VrsAppListInfo>(c => Proxy.requestBoxAppList(0, 20, c));
        Assert.Equal(new[] { "com.example.cinemaplayer", "com.example.skyweather" }, list.list.Select(a => a.packageName));
        Assert.Equal(2, list.total);
    }

    [Fact]
    public void SearchFillsEachKindItFinds()
    {
        // "kart" matches one album and one game. Kinds without matches come back as empty lists,
        // not null, and "Kart & Rally" finds no album.
        VrsSearchResultInfo found = Data<VrsSearchResultInfo>(c => Proxy.requestVrsSearchResultInfo("kart", c));
        Assert.Equal(new[] { 1006 }, found.ALBUM.list.Select(m => m.albumId));
        Assert.Equal(new[] { 2002 }, found.GAME.list.Select(a => a.id));
        Assert.Empty(found.APP.list);
        Assert.Empty(found.MODEL.list);
        Assert.Empty(Data<VrsSearchResultInfo>(c => Proxy.requestVrsSearchResultInfo("Kart & Rally", c)).ALBUM.list);
    }

    [Fact]
    public void AlbumPriceHasItsVirtualCurrency()
    {
        // Of the four prices of album 1002, the virtual-currency one is 50.
        CmsProductPriceInfo price = Data<CmsProductPriceInfo>(c => Proxy.requestCmsProductPriceInfo("1002", "3", c));
        Assert.Equal(1002, price.productId);
        Assert.Equal(4, price.prices.Count);
        Assert.Equal(50, price.getVirtualPriceInfo().price);
    }

    [Fact]
    public void RecordsPurchaseCheckAndAppVersions()
    {
        // Presents asked for with 1 and 2 are 6001 and 6002, with hasNext set. The version check
        // for two packages returns only the known one, with updateDate in Unix milliseconds UTC.
        CmsPresentRecordInfo presents = Data<CmsPresentRecordInfo>(c => Proxy.requestCmsPresentRecordInfo(1, 2, c));
        Assert.Equal(new[] { 6001, 6002 }, presents.data.Select(p => p.id));
        Assert.True(presents.hasNext);
        CmsPurchaseRecordInfo purchases = Data<CmsPurchaseRecordInfo>(c => Proxy.requestCmsPurchaseRecordInfo(1, 10, c));
        Assert.NotNull(purchases.data);
        List<VrsAppUpdateInfo> versions = Data<List<VrsAppUpdateInfo>>(c =>
            Proxy.requestBoxUpdateAppList(new List<string> { "com.example.kartrally", "com.example.unknown" }, c));
        Assert.Equal(201, versions.Single().versionCode);
        Assert.Equal(new DateTimeOffset(2016, 3, 2, 10, 0, 0, TimeSpan.Zero).ToUnixTimeMilliseconds(), versions[0].updateDate);
    }

    [Fact]
    public void PlayAddressAsksForLoginThenPayAndListsThePlayUrlsOfFreeAlbums()
    {
        // Album 1002 is paid: before login the play address reports login unavailable, and after
        // login it reports not paid.
        Assert.True(Gslb(1002, 10021).isLoginStateUnavailable());
        Androidispacher.Instance.RequestLogin();
        Assert.True(Gslb(1002, 10021).isNotPay());

        // Free album 1001 has two parts per rendition. The lists are sorted before comparing, so
        // their order is not asserted.
        RealPlayUrlInfo free = PlayUrls(1001, 10011);
        Assert.Equal(new[] { Media("1001/10011_720P_1.mp4"), Media("1001/10011_720P_2.mp4") }, free.getP720List().OrderBy(u => u));
        Assert.Equal(new[] { Media("1001/10011_1080P_1.mp4"), Media("1001/10011_1080P_2.mp4") }, free.getP1080List().OrderBy(u => u));

        RealPlayUrlInfo huaShu = PlayUrls(1007, 10071);
        Assert.Equal(new[] { Media("1007/10071_720P_hs.mp4") }, huaShu.getP720List());
        Assert.False(huaShu.has1080Redition());

        // Items of both albums in one call add up: 1 plus 2 gives three 720P URLs.
        RealPlayUrlInfo both = new RealPlayUrlInfo();
        bool complete = false;
        new UrlsManager().transformPlayableUrl(Gslb(1007, 10071).getItemList().Concat(Gslb(1001, 10011).getItemList()).ToList(), both, () => { }, () => complete = true);
        Assert.True(Frames.Until(() => complete, 20));
        Assert.Equal(3, both.getP720List().Count);
    }

    [Fact]
    public void PayOrderForAnUnpaidAlbumIsAnsweredAndTheAlbumStaysUnpaid()
    {
        Androidispacher.Instance.RequestLogin();
        CmsProductPriceInfo price = Data<CmsProductPriceInfo>(c => Proxy.requestCmsProductPriceInfo("1002", "3", c));
        CmsProductPriceInfoPricesItem coin = price.getVirtualPriceInfo();
        // The order as MediaPlayerManager fills it when the play address says "not paid".
        Type orderType = typeof(DataSourceProxy).Assembly.GetType("CmsOrderPostInfo");
        object order = Activator.CreateInstance(orderType);
        var fields = new Dictionary<string, object> {
            ["uid"] = Androidispacher.Instance.getUserInfo().userid, ["productName"] = price.productName,
            ["productId"] = (long)price.productId, ["productType"] = price.productType, ["currencyId"] = coin.currencyId,
            ["amount"] = coin.price, ["appName"] = Androidispacher.Instance.onUnityReqAppName(),
            ["appVersion"] = Androidispacher.Instance.onUnityReqAppVersionCode()
        };
        foreach (var field in fields)
            orderType.GetField(field.Key).SetValue(order, field.Value);

        // Only the reply's rtn is read. The order is answered, yet the play address still reports
        // not paid.
        OrderReply reply = Data<OrderReply>(c => Proxy.requestMoviePayOrder(order, c));
        Assert.Equal(0, reply.rtn);
        Assert.True(Gslb(1002, 10021).isNotPay());
    }

    public class OrderReply
    {
        public int rtn;
    }

    [Fact]
    public void CancelledRequestNeverCallsBack()
    {
        bool cancelledCalled = false;
        // cancelTask takes the id the request returned. An identical request then runs to
        // completion and more frames pass, giving the cancelled one every chance to answer.
        int id = Proxy.requestBoxMovieDetailInfo(1001, (rtn, errMsg, data) => cancelledCalled = true);
        Proxy.cancelTask(id);
        Data<BoxMoviewDetailInfo>(c => Proxy.requestBoxMovieDetailInfo(1001, c));
        EditorLoop.RunFor(0.5f);
        Assert.False(cancelledCalled);
    }

    [Fact]
    public void UrlSuffixCarriesTheLoginAndTheCacheKeyLeavesItOut()
    {
        // Without login the suffix holds the language and no uid. After login only the true form
        // carries uid 10001 and the token.
        string suffix = CmsCommonInfoHelper.getCMSUrlParameterString(true);
        Assert.StartsWith("lg=zh&", suffix);
        Assert.DoesNotContain("uid=", suffix);
        Androidispacher.Instance.RequestLogin();
        Assert.Contains("&uid=10001&gt=token10001", CmsCommonInfoHelper.getCMSUrlParameterString(true));
        Assert.DoesNotContain("uid=", CmsCommonInfoHelper.getCMSUrlParameterString(false));

        // The cache file of a request is named by its URL without the token and time stamp.
        Data<CmsModuleInfo>(c => Proxy.requestCmsModuleInfoInfo(DataSourceProxy.MODULE_GALLERY, c));
        // Cutting this URL at "&gt=" drops the token and all after it. The cache file is named by
        // the key of that prefix and holds the module's JSON.
        string url = Cms.BaseUrl + "modules/" + DataSourceProxy.MODULE_GALLERY + "?" + CmsCommonInfoHelper.getCMSUrlParameterString(false);
        string cacheFile = RestHttpCache.ShareInstance().getFileCachePath(url);
        Assert.Equal(RestHttpCache.ShareInstance().cachedFileNameForKey(url.Substring(0, url.IndexOf("&gt="))), Path.GetFileName(cacheFile));
        Assert.Contains("\"onlinegallery\"", File.ReadAllText(cacheFile));
    }

    [Fact]
    public void UnknownIdsAndServerErrorsComeBackAsFailures()
    {
        // An unknown album gives rtn -1, the download error message and no data. An unknown video
        // gives a nonzero rtn in the play address. The unknown dispatch URL is a 404 that
        // WebClientWrapper throws on and records.
        var album = Get<BoxMoviewDetailInfo>(c => Proxy.requestBoxMovieDetailInfo(9999, c));
        Assert.Equal((-1, "Download File Error"), (album.rtn, album.errMsg));
        Assert.Null(album.data);
        Assert.NotEqual(0, Gslb(1001, 99999).rtn);
        using (WebClientWrapper wc = new WebClientWrapper())
        {
            Assert.Throws<WebException>(() => wc.DownloadString(Cms.BaseUrl + "cdn/dispatch/9999/1/720P/1"));
            Assert.Equal(HttpStatusCode.NotFound, wc.StatusCode());
        }
    }

    [Fact]
    public void NoServerAtAllFailsTheRequest()
    {
        using Socket closed = ClosedPort();
        // Connections here are refused, so the request fails as an unknown id does.
        string link = At(closed, "/api/v1/hotwords/4001?sort=common");
        var reply = Get<CmsVideoCatalogList>(c => Proxy.requestHotWordsDetailList(link, c));
        Assert.Equal((-1, "Download File Error"), (reply.rtn, reply.errMsg));
        Assert.Null(reply.data);
    }

    [Fact]
    public void CachedRequestIsAnsweredFromItsCacheFileWhenTheServerCannotBeReached()
    {
        // Rebuilds the URL the proxy fetches for a hot word link, with paging and no login, so its
        // cache file can be located.
        Func<string, string> requestUrl = link => link + "&start=0&rows=100&" + CmsCommonInfoHelper.getCMSUrlParameterString(false);
        string link = Cms.BaseUrl + "hotwords/4001?sort=common";
        Data<CmsVideoCatalogList>(c => Proxy.requestHotWordsDetailList(link, c));
        using Socket closed = ClosedPort();
        string unreachable = At(closed, "/api/v1/hotwords/4001?sort=common");
        RestHttpCache cache = RestHttpCache.ShareInstance();
        // Copying the reachable request's cache file to the unreachable one's cache path gives
        // that request a cached answer, used when the connection is refused.
        File.Copy(cache.getFileCachePath(requestUrl(link)), cache.getFileCachePath(requestUrl(unreachable)));

        CmsVideoCatalogList cached = Data<CmsVideoCatalogList>(c => Proxy.requestHotWordsDetailList(unreachable, c));
        Assert.Equal(new[] { 1001, 1002, 1006, 1007 }, cached.list.Select(m => m.albumId));
    }
}
