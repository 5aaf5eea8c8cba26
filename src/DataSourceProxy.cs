/*
 * Routes all CMS and VRS data requests through one lazily created singleton. For each request it
 * builds the URL, wraps it in a task and submits the task to ExecutionManager, returning a task id
 * that cancelTask accepts. Creating the instance starts ExecutionManager with five threads and
 * points RestHttpCache at its disk directories and at CacheKeyFilterHelper.CacheKeyFilter, so this
 * setup precedes every request. Most GET URLs end with CmsCommonInfoHelper's query suffix, and
 * results reach the caller through the completion delegate passed with each request.
 */
using System.IO;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Collections.Generic;
using UnityEngine;
using DataSource.HttpCache;

public class DataSourceProxy
{
    /// <summary>
    /// rtn and errMsg report the outcome of a data request, and serverdata carries its deserialized
    /// result of type T.
    /// </summary>
    public delegate void RequestCmsDataInfoCompletion<T>(int rtn, string errMsg, T serverdata);
    public delegate void DownloadImageCompletion(int rtn, string errMessage, ImageInfo imageInfo);

    public static string MODULE_VIDEO = "video_recoment";
    public static string MODULE_APP = "store";
    public static string MODULE_SHORTVIDEO = "shortvideo_1.1";
    public static string MODULE_GALLERY = "gallery";
    public static string MODULE_PANORAMIC = "quanjing";

    /// <summary>
    /// Read once from the environment, with a fallback. The prefixes below are concatenated at type
    /// initialization, so assigning CMS_V1_BASEURL later does not change them.
    /// </summary>
    public static string CMS_V1_BASEURL = System.Environment.GetEnvironmentVariable("CMS_V1_BASEURL") ?? "https://cms.example/api/v1/";
	private static string CMS_MODULE_PREFIX = CMS_V1_BASEURL + "modules/";
	private static string VRS_MODULE_PREFIX = CMS_V1_BASEURL + "vrs/api/";
    private static string CMS_PRODUCT_PRICE_PREFIX = CMS_V1_BASEURL + "pay/goods/get?";
	private static string CMS_PayOrderHostUrl = CMS_V1_BASEURL + "pay/goodsSpend/addOrder?";
    private static string CMS_ACCOUNT_BASEURL = CMS_V1_BASEURL + "pay/"; 

    /// <summary>
    /// Copied from ExecutionManager when this type initializes.
    /// </summary>
    public static int INVALID_TASK_ID = ExecutionManager.INVALID_TASK_ID;
    private static readonly object lockHelper = new object();
    
    /// <summary>
    /// volatile makes the fully built instance visible to threads that skip the lock in
    /// ShareInstance.
    /// </summary>
    private static volatile DataSourceProxy _instance = null;

    /// <summary>
    /// Uses double-checked locking. The outer check skips the lock once the instance exists, and
    /// the inner check stops two threads that both saw null from building two instances and
    /// repeating the constructor's setup.
    /// </summary>
    public static DataSourceProxy ShareInstance()
    {
        if (_instance == null)
        {
			lock (lockHelper)
			{
                if (_instance == null)
                {
                    _instance = new DataSourceProxy();
                }
			}
        }

        return _instance;
    }

    /// <summary>
    /// On Android, reads streamingAssets/prefabData/&lt;moduleName&gt;.json, and File.ReadAllText
    /// throws if that file is absent. Other platforms get an empty string.
    /// </summary>
    private string getAssetModuleData( string moduleName )
    {
        string content = string.Empty;
        if( Application.platform == RuntimePlatform.Android )
        {
            string filePath = Path.Combine( Application.streamingAssetsPath, "prefabData/" + moduleName + ".json" );
            BoxLog.debug( "The file path is : " + filePath );
            content = File.ReadAllText(filePath);
        }
        return content;
    }

    private DataSourceProxy()
    {
        ExecutionManager.Init();
        // The thread count is set right after Init and before any request is submitted through
        // this instance.
        ExecutionManager.Instance.threadCount = 5;

        RestHttpCache.ShareInstance().setDiskCacheDirectory(Androidispacher.DATA_CACHE_PATH);
        RestHttpCache.ShareInstance().setDiskImageCacheDirectory(Androidispacher.IMAGE_CACHE_PATH);
        // The filter passed here trims a URL at its last "&gt", so URLs that differ only after
        // that point trim to the same string.
        RestHttpCache.ShareInstance().setCacheKeyFilter(CacheKeyFilterHelper.CacheKeyFilter);
    }

    public void cancelTask(int taskId)
    {
        ExecutionManager.Instance.Cancel(taskId);
    }

    /// <summary>
    /// Builds CMS_MODULE_PREFIX + moduleName + "?" + suffix; "video_recoment", for example, gives
    /// ".../modules/video_recoment?&lt;suffix&gt;".
    /// </summary>
    public int requestCmsModuleInfoInfo(string moduleName, RequestCmsDataInfoCompletion<CmsModuleInfo> completion)
    {
        string url = CMS_MODULE_PREFIX;
        url += moduleName;
        url += "?";
        url += CmsCommonInfoHelper.getCMSUrlParameterString(false);
        BoxLog.debug("Module Url is : " + url);
        Executors.ICallable<CmsModuleInfo> callable = new RequestGetFileTask<CmsModuleInfo>(url, completion, true, true, false);
        return ExecutionManager.Instance.SubmitAndManage<CmsModuleInfo>(callable, RequestGetFileTask<CmsModuleInfo>.ReqeustGetTaskFinishedHandler);
    }

    /// <summary>
    /// For albumId 42 the URL is ".../vrs/api/albums/42?&lt;suffix&gt;".
    /// </summary>
    public int requestBoxMovieDetailInfo(int albumId, RequestCmsDataInfoCompletion<BoxMoviewDetailInfo> completion)
    {
        string url = VRS_MODULE_PREFIX;
        url += "albums";
        url = url + "/" + albumId;
        url += "?";
        url += CmsCommonInfoHelper.getCMSUrlParameterString(false);
        BoxLog.debug("movieDetailUrl=" + url);
        Executors.ICallable<BoxMoviewDetailInfo> callable = new RequestGetFileTask<BoxMoviewDetailInfo>(url, completion, true, true, false);
        return ExecutionManager.Instance.SubmitAndManage<BoxMoviewDetailInfo>(callable, RequestGetFileTask<BoxMoviewDetailInfo>.ReqeustGetTaskFinishedHandler);
    }

    public int requestApkInfo(string appId, RequestCmsDataInfoCompletion<BoxApkInfo> completion)
    {
        string url = VRS_MODULE_PREFIX;
        url += "apps";
        url = url + "/" + appId;
        url += "?";
        url += CmsCommonInfoHelper.getCMSUrlParameterString(false);
        BoxLog.debug("appDetailUrl=" + url);
        Executors.ICallable<BoxApkInfo> callable = new RequestGetFileTask<BoxApkInfo>(url, completion, true, true, false);
        return ExecutionManager.Instance.SubmitAndManage<BoxApkInfo>(callable, RequestGetFileTask<BoxApkInfo>.ReqeustGetTaskFinishedHandler);
    }

    /// <summary>
    /// link must already contain a query, because paging is appended with "&amp;"; "h/s?k=a"
    /// becomes "h/s?k=a&amp;start=0&amp;rows=100&amp;&lt;suffix&gt;". The three hot-word methods
    /// below build their URLs the same way.
    /// </summary>
    public int requestHotWordsDetailList(string link, RequestCmsDataInfoCompletion<CmsVideoCatalogList> completion)
    {
        string url = link;
        url += "&start=0&rows=100&";
        url += CmsCommonInfoHelper.getCMSUrlParameterString(false);
        BoxLog.debug("movieDetailUrl=" + url);
        Executors.ICallable<CmsVideoCatalogList> callable = new RequestGetFileTask<CmsVideoCatalogList>(url, completion, true, true, false);
        return ExecutionManager.Instance.SubmitAndManage<CmsVideoCatalogList>(callable, RequestGetFileTask<CmsVideoCatalogList>.ReqeustGetTaskFinishedHandler);
    }

    public int requestImageHotWordsDetailList(string link, RequestCmsDataInfoCompletion<CmsGalleryCatalogList> completion)
    {
        string url = link;
        url += "&start=0&rows=100&";
        url += CmsCommonInfoHelper.getCMSUrlParameterString(false);
        BoxLog.debug("imageDetailUrl=" + url);
        Executors.ICallable<CmsGalleryCatalogList> callable = new RequestGetFileTask<CmsGalleryCatalogList>(url, completion, true, true, false);
        return ExecutionManager.Instance.SubmitAndManage<CmsGalleryCatalogList>(callable, RequestGetFileTask<CmsGalleryCatalogList>.ReqeustGetTaskFinishedHandler);
    }

    public int requestAppHotWordsList(string link, RequestCmsDataInfoCompletion<CmsAppCatalogList> completion)
    {
        string url = link;
        url += "&start=0&rows=100&";
        url += CmsCommonInfoHelper.getCMSUrlParameterString(false);
        BoxLog.debug("requestAppHotWordsList=" + url);
        Executors.ICallable<CmsAppCatalogList> callable = new RequestGetFileTask<CmsAppCatalogList>(url, completion, true, true, false);
        return ExecutionManager.Instance.SubmitAndManage<CmsAppCatalogList>(callable, RequestGetFileTask<CmsAppCatalogList>.ReqeustGetTaskFinishedHandler);
    }

    public int requestGalleryHotWordsList(string link, RequestCmsDataInfoCompletion<CmsGalleryCatalogList> completion)
    {
        string url = link;
        url += "&start=0&rows=100&";
        url += CmsCommonInfoHelper.getCMSUrlParameterString(false);
        BoxLog.debug("requestGalleryHotWordsList=" + url);
        Executors.ICallable<CmsGalleryCatalogList> callable = new RequestGetFileTask<CmsGalleryCatalogList>(url, completion, true, true, false);
        return ExecutionManager.Instance.SubmitAndManage<CmsGalleryCatalogList>(callable, RequestGetFileTask<CmsGalleryCatalogList>.ReqeustGetTaskFinishedHandler);
    }

    /// <summary>
    /// For start 0 and rows 20 the URL is
    /// ".../vrs/api/apps?type=APP&amp;start=0&amp;rows=20&amp;&lt;suffix&gt;".
    /// </summary>
    public int requestBoxAppList(int start, int rows, RequestCmsDataInfoCompletion<VrsAppListInfo> completion)
    {
        string url = VRS_MODULE_PREFIX;
        url += "apps?";
        url += "type=APP";
        url = url + "&start=" + start;
        url = url + "&rows=" + rows;
        url += "&";
        url += CmsCommonInfoHelper.getCMSUrlParameterString(false);
        BoxLog.debug("appListUrl: " + url);
        Executors.ICallable<VrsAppListInfo> callable = new RequestGetFileTask<VrsAppListInfo>(url, completion, true, true, false);
        return ExecutionManager.Instance.SubmitAndManage<VrsAppListInfo>(callable, RequestGetFileTask<VrsAppListInfo>.ReqeustGetTaskFinishedHandler);
    }

    /// <summary>
    /// Hands appNameList to RequestPostDataTask as the data to post; the suffix is the only query
    /// string.
    /// </summary>
    public int requestBoxUpdateAppList(List<string> appNameList, RequestCmsDataInfoCompletion<List<VrsAppUpdateInfo>> completion)
    {
        string url = VRS_MODULE_PREFIX;
        url += "apps/versions?";
        url += CmsCommonInfoHelper.getCMSUrlParameterString(false);
        Executors.ICallable<List<VrsAppUpdateInfo>> callable = new RequestPostDataTask<List<VrsAppUpdateInfo>>(url, appNameList, completion, true);
        return ExecutionManager.Instance.SubmitAndManage<List<VrsAppUpdateInfo>>(callable, RequestPostDataTask<List<VrsAppUpdateInfo>>.RequestPostDataTaskFinishedHandler);
    }

    public int requestVrsSearchResultInfo(string searchKey, RequestCmsDataInfoCompletion<VrsSearchResultInfo> completion)
    {
        string url = VRS_MODULE_PREFIX;
        // EscapeDataString percent-encodes the key, so "a b&c" is sent as "a%20b%26c" and cannot
        // split into extra parameters.
        url = url + "search?searchKey=" + System.Uri.EscapeDataString(searchKey) + "&start=0&rows=100&";
        url += CmsCommonInfoHelper.getCMSUrlParameterString(false);
        BoxLog.debug("search url is:" + url);
        // Passes all-false task flags, unlike the module and detail requests above.
        Executors.ICallable<VrsSearchResultInfo> callable = new RequestGetFileTask<VrsSearchResultInfo>(url, completion, false, false, false);
        return ExecutionManager.Instance.SubmitAndManage<VrsSearchResultInfo>(callable, RequestGetFileTask<VrsSearchResultInfo>.ReqeustGetTaskFinishedHandler);
    }

    public int requestCmsProductPriceInfo(string productId, string productType, RequestCmsDataInfoCompletion<CmsProductPriceInfo> completion)
    {
        string url = CMS_PRODUCT_PRICE_PREFIX;
        url += "productId=" + productId + "&productType=" + productType + "&";
        url += CmsCommonInfoHelper.getCMSUrlParameterString(false);
        BoxLog.debug("requestCmsProductPriceInfo updateAppListUrl = " + url);
        Executors.ICallable<CmsProductPriceInfo> callable = new RequestGetFileTask<CmsProductPriceInfo>(url, completion, false, true, false);
        return ExecutionManager.Instance.SubmitAndManage<CmsProductPriceInfo>(callable, RequestGetFileTask<CmsProductPriceInfo>.ReqeustGetTaskFinishedHandler);
    }

    public int requestCmsPresentRecordInfo(int page, int count, RequestCmsDataInfoCompletion<CmsPresentRecordInfo> completion)
    {
        string url = CMS_ACCOUNT_BASEURL + "present/get?";
        url += "page=" + page + "&count=" + count + "&";
        // Account requests pass true as the suffix flag, which on Android is forwarded to the
        // native suffix builder; page and count are inserted as given.
        url += CmsCommonInfoHelper.getCMSUrlParameterString(true);
        Executors.ICallable<CmsPresentRecordInfo> callable = new RequestGetFileTask<CmsPresentRecordInfo>(url, completion, false, true, false);
        return ExecutionManager.Instance.SubmitAndManage<CmsPresentRecordInfo>(callable, RequestGetFileTask<CmsPresentRecordInfo>.ReqeustGetTaskFinishedHandler);
    }

    public int requestCmsPurchaseRecordInfo(int page, int count, RequestCmsDataInfoCompletion<CmsPurchaseRecordInfo> completion)
    {
        string url = CMS_ACCOUNT_BASEURL + "goodsSpend/get?";
        url += "page=" + page + "&count=" + count + "&";
        url += CmsCommonInfoHelper.getCMSUrlParameterString(true);
        Executors.ICallable<CmsPurchaseRecordInfo> callable = new RequestGetFileTask<CmsPurchaseRecordInfo>(url, completion, false, true, false);
        return ExecutionManager.Instance.SubmitAndManage<CmsPurchaseRecordInfo>(callable, RequestGetFileTask<CmsPurchaseRecordInfo>.ReqeustGetTaskFinishedHandler);
    }

    public int requestCmsIsPurchasedInfo(int productId, RequestCmsDataInfoCompletion<CmsIsPurchasedInfo> completion)
    {
        // productType is fixed here; callers choose only productId.
        int productType = 3;
        string url = CMS_ACCOUNT_BASEURL + "checkPermission?productId=" + productId + "&productType=" + productType + "&" + CmsCommonInfoHelper.getCMSUrlParameterString(true);
        // The logged URL leaves out the query suffix that the request itself carries.
        BoxLog.debug("getUserPurchases url = " + CMS_ACCOUNT_BASEURL + "checkPermission?productId=" + productId + "&productType=" + productType);
        Executors.ICallable<CmsIsPurchasedInfo> callable = new RequestGetFileTask<CmsIsPurchasedInfo>(url, completion, false, false, false);
        return ExecutionManager.Instance.SubmitAndManage<CmsIsPurchasedInfo>(callable, RequestGetFileTask<CmsIsPurchasedInfo>.ReqeustGetTaskFinishedHandler);
    }

     /// <summary>
     /// url is used as given, with no prefix or suffix added, and only this request passes true as
     /// the last task flag.
     /// </summary>
     public int requestCommonCmsData<T>(string url,RequestCmsDataInfoCompletion<T> completion)
    {
        Executors.ICallable<T> callable = new RequestGetFileTask<T>(url, completion, false, false, true);
        return ExecutionManager.Instance.SubmitAndManage<T>(callable, RequestGetFileTask<T>.ReqeustGetTaskFinishedHandler);
    }

    public int requestMoviePayOrder<T>(object orderPostInfo, RequestCmsDataInfoCompletion<T> completion)
    {
        // CMS_PayOrderHostUrl already ends with "?", so the suffix follows it directly;
        // orderPostInfo is handed to RequestPostDataTask as the data to post.
        string url = CMS_PayOrderHostUrl + CmsCommonInfoHelper.getCMSUrlParameterString(true);
        Executors.ICallable<T> callable = new RequestPostDataTask<T>(url, orderPostInfo, completion, false);
        return ExecutionManager.Instance.SubmitAndManage<T>(callable, RequestPostDataTask<T>.RequestPostDataTaskFinishedHandler);
    }

    public int requestDownloadImage(string url, DownloadImageCompletion completion)
    {
        // Both image methods return a task id and report an ImageInfo through
        // DownloadImageCompletion; this one uses RequestGetImageTask, and requestLoadLocalImage
        // uses LoadLocalImageTask.
        Executors.ICallable<ImageInfo> callable = new RequestGetImageTask(url, completion);
        return ExecutionManager.Instance.SubmitAndManage<ImageInfo>(callable, RequestGetImageTask.RequestGetImageTaskFinishedHandler);
    }

    public int requestLoadLocalImage(string url, DownloadImageCompletion completion)
    {
        Executors.ICallable<ImageInfo> callable = new LoadLocalImageTask(url, completion);
        return ExecutionManager.Instance.SubmitAndManage<ImageInfo>(callable, LoadLocalImageTask.RequestGetImageTaskFinishedHandler);
    }
}
