/*
 * Fetches a JSON document over HTTP, converts it to T and keeps the raw text in a cache file
 * chosen per URL by RestHttpCache. Call downloads the text with WebClientWrapper and parses it
 * with JsonParseHelper, using the common parser or the plain one per the constructor flag. On
 * status 200 or 304 it writes the text to the cache through FileWriteProxy. Cache reads and writes
 * both run through CommitLockedWriteRequest keyed by the same path. ReqeustGetTaskFinishedHandler
 * then reports to the completion callback: code 0 with the object, or -1 with a message when there
 * is no result.
 */
using UnityEngine;
using System.Net;
using System.IO;
using System;
using Executors;

public class RequestGetFileTask<T> : BaseTask<T>
{
	private string mUrl;
    private bool mUseConverter = true; // 是否使用json转换成对象
    private bool mUseCache = true; // 是否使用本地文件缓存
    /// <summary>
    /// When true, parsing goes through doParseCommonJson instead of doParseJson, both for the cache
    /// and for the network.
    /// </summary>
    private bool mUseCommonParser = false;

	/// <summary>
	/// Called by the finished handler; if it is null, the handler only logs.
	/// </summary>
	public DataSourceProxy.RequestCmsDataInfoCompletion<T> mCompletion;

    /// <summary>
    /// Cache path for mUrl; PreCall and Call both recompute it.
    /// </summary>
    private string mDstFile;

    public RequestGetFileTask(string url, DataSourceProxy.RequestCmsDataInfoCompletion<T> completion, bool useConverter, bool useCache = true, bool useCommonParser = false)
	{
		mUrl = url;
		mCompletion = completion;
		mUseConverter = useConverter;
        mUseCache = useCache;
        mUseCommonParser = useCommonParser;
	}

	/// <summary>
	/// With caching off this returns default(T) before touching the disk. Otherwise a cache file is
	/// read and parsed only if it exists with non-zero length. Exceptions from reading or parsing
	/// are logged, and the method falls back to default(T).
	/// </summary>
	public override T PreCall()
	{
        if(!mUseCache) {
            return default(T);
        }

        mDstFile = DataSource.HttpCache.RestHttpCache.ShareInstance().getFileCachePath(mUrl);

        // A malformed URL throws here, outside the try block, so the exception leaves PreCall.
        Uri uri = new Uri(mUrl);
        FileInfo fi = new FileInfo(mDstFile);

        // A zero-length cache file counts as missing, so an empty write never stands in for real
        // content.
        if (fi.Exists && fi.Length > 0)
        {
            try
            {
                String fileContent = RequestGetFileTask<T>.loadLocalFile(mDstFile);
                T retObject = default(T);
                if(!mUseCommonParser) {
                    retObject = JsonParseHelper.doParseJson<T>(fileContent, mUseConverter);
                }
                else {
                    retObject = JsonParseHelper.doParseCommonJson<T>(fileContent, mUseConverter);
                }
                return retObject;

            }
            catch( System.Exception e)
            {
                BoxLog.debug("ImageView ThreadProc Exception=" + e.StackTrace + ",mUrl=" + mUrl);
            }
        }

        return default(T);
	}

	/// <summary>
	/// Downloads the text, parses it only when preResult is null, and then refreshes the cache. Any
	/// exception, such as a timeout from WebClientWrapper's 5 second limit, an HTTP error or a
	/// parse failure, is logged and yields default(T).
	/// </summary>
	public override T Call(T preResult) 
	{
		mDstFile = DataSource.HttpCache.RestHttpCache.ShareInstance().getFileCachePath(mUrl);
		
		Uri uri = new Uri(mUrl);

        BoxLog.debug("The preResult : " + preResult + " default T : " + default(T) + " mUrl: " + mUrl);

		try
		{
            T retObject =  default(T);
            using (WebClientWrapper wc = new WebClientWrapper())
            {
                WebHeaderCollection header = wc.Headers;
                // Sets the encoding WebClient uses to turn the downloaded bytes into the string
                // parsed below.
                wc.Encoding = System.Text.Encoding.UTF8;


                string webContext = wc.DownloadString(mUrl);

                // For a reference type T, a null preResult means no cached object was produced, so
                // the fresh text is parsed.
                if (preResult == null)
                {
                    if (!mUseCommonParser)
                    {
                        retObject = JsonParseHelper.doParseJson<T>(webContext, mUseConverter);
                    }
                    else
                    {
                        retObject = JsonParseHelper.doParseCommonJson<T>(webContext, mUseConverter);
                    }
                }


                if (mUseCache)
                {
                    // StatusCode() reads the status of the request just made. The text is cached
                    // even if parsing gave default(T), as long as the status is 200 or 304 and the
                    // body is non-empty.
                    if (((int)wc.StatusCode() == 200) || ((int)wc.StatusCode() == 304))
                    {
                        if (webContext != null && webContext.Length > 0)
                        {
                            // The write goes through the same path-keyed lock call as
                            // loadLocalFile's read.
                            FileWriteProxy.Instance().CommitLockedWriteRequest(mDstFile, () =>
                            {
                                File.WriteAllText(mDstFile, webContext);
                            });
                        }
                    }
                }

                return retObject;
            }
		}
		catch( System.Exception e )
		{
            BoxLog.debug("ImageView ThreadProc Exception=" + e.StackTrace + ",mUrl=" + mUrl);
		}

		return default(T);
	}

	/// <summary>
	/// The read runs inside the lambda handed to CommitLockedWriteRequest, and the captured
	/// variable carries the text out. Any exception is logged and gives null.
	/// </summary>
	private static  string loadLocalFile(string filepath)
	{
		try {
            string fileContent = null;
            FileWriteProxy.Instance().CommitLockedWriteRequest(filepath, () =>
            {
                fileContent = File.ReadAllText(filepath);
            });
			return fileContent;
		} catch (System.Exception e) {
            BoxLog.debug(e.Message);
		}
		return null;
	}

	/// <summary>
	/// The cast requires the task to be a RequestGetFileTask&lt;T&gt;; any other task throws
	/// InvalidCastException. A null future or a null result is reported as -1 with "Download File
	/// Error".
	/// </summary>
	public static void ReqeustGetTaskFinishedHandler(ICallable<T> task, Future<T> result)
	{
		RequestGetFileTask<T> getTask = (RequestGetFileTask<T>)task;

        if (getTask.mCompletion != null)
        {

            if (result != null && result.GetResult() != null)
            {
                getTask.mCompletion(0, string.Empty, result.GetResult());
            }
            else
            {
                getTask.mCompletion(-1, "Download File Error", default(T));
            }
        }
        else
        {
            BoxLog.debug("The completion callback is null");
        }
	}
	
	//The subclass which is WebDownload of WebClient 
	private class WebDownload:WebClient 
	{ 
		public WebDownload() : base() 
		{
		}
		/// <summary>
		/// Sets a 5000 ms timeout on each request the base class creates; a null request passes
		/// through unchanged.
		/// </summary>
		protected override WebRequest GetWebRequest(Uri address) 
		{ 
			WebRequest req = base.GetWebRequest(address); 
			if (req != null) 
			req.Timeout = 5000; 
			return req;
		} 
	}
}
