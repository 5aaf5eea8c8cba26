/*
 * Downloads an image for a URL, decodes it with ImageDecoder and keeps the raw bytes in a per-URL
 * image cache file. PreCall decodes the cached file when one exists. Call downloads only when
 * preResult is null, then stores the bytes under the path lock and decodes them. Both paths reject
 * data that fails WebClientWrapper.isValidImage. The finished handler reports code 0 with the
 * decoded image, or -1 with a message.
 */
using UnityEngine;
using System.IO;
using System.Net;
using System;
using Executors;

public class RequestGetImageTask : BaseTask<ImageInfo>
{
	private string mUrl;
	public DataSourceProxy.DownloadImageCompletion mCompletion;

	public RequestGetImageTask(string url, DataSourceProxy.DownloadImageCompletion completion)
	{
		mUrl = url;
		mCompletion = completion;
	}

	public override ImageInfo PreCall()
	{
		string localTemp = DataSource.HttpCache.RestHttpCache.ShareInstance().getImageCachePath(mUrl);
		
		Uri uri = new Uri(mUrl);
		
		FileInfo fi = new FileInfo(localTemp);
		
		// Empty cache files are skipped here, which leaves the work to the download in Call.
		if (fi.Exists && fi.Length > 0)
		{ 
			return ImageDecoder.DecodeImage(loadLocalByte(localTemp));
		}
		
		return null;
	}

	public override ImageInfo Call(ImageInfo preResult) 
	{
		// When preResult is non-null, no request is made and Call returns null.
		if(preResult != null)
		{
			return null;
		}
		
		string filepath = DataSource.HttpCache.RestHttpCache.ShareInstance().getImageCachePath(mUrl);
        BoxLog.debug("start download return : " + mUrl + " url : " + filepath);
		Uri uri = new Uri(mUrl);
	
		try
		{
			using (WebClientWrapper wc = new WebClientWrapper())
			{
				WebHeaderCollection header = wc.Headers;
				byte[] imageData = wc.DownloadData(mUrl);
				
				if(((int)wc.StatusCode() == 200)  || ((int)wc.StatusCode() == 304))
				{
					// Bytes are cached and decoded only when they are non-empty and pass
					// isValidImage. Otherwise the status is logged and null is returned.
					if(imageData != null && imageData.Length > 0 && WebClientWrapper.isValidImage(imageData))
					{
						FileWriteProxy.Instance().CommitLockedWriteRequest(filepath, () =>  
						{
							File.WriteAllBytes(filepath, imageData);
						});                    

						return ImageDecoder.DecodeImage(imageData);
					}
				}

				BoxLog.debug("The status code is : " + wc.StatusCode());
				return null;
			}
		}
		catch( System.Exception e )
		{
            BoxLog.debug("RequestGetImageTask ThreadProc Exception=" + e.StackTrace + ",mUrl=" + mUrl);
		}

		return null;
	}

	/// <summary>
	/// Reads the file under the path lock. If the bytes fail isValidImage, the file is deleted so
	/// the next request downloads it again. Read errors, including a null result reaching
	/// isValidImage, are logged and give null.
	/// </summary>
	private static byte[] loadLocalByte(string filepath)
	{
		try {
            byte[] imageData = null;
            FileWriteProxy.Instance().CommitLockedWriteRequest(filepath, () =>
            {
                imageData = File.ReadAllBytes(filepath);
            });
			if (WebClientWrapper.isValidImage(imageData))
            {
				return imageData;
			}

			FileWriteProxy.Instance().CommitLockedWriteRequest(filepath, () =>
            {
                File.Delete(filepath);
            });

		} catch (System.Exception e) {
            BoxLog.debug(e.Message);
		}
		return null;
	}

	/// <summary>
	/// mCompletion is called without a null check, so a task built with a null completion throws
	/// here.
	/// </summary>
	public static void RequestGetImageTaskFinishedHandler(ICallable<ImageInfo> task, Future<ImageInfo> result)
	{
		RequestGetImageTask getTask = (RequestGetImageTask)task;
		if (result != null && result.GetResult() != null) {
			
			getTask.mCompletion(0, string.Empty, result.GetResult());
		}else
		{
			getTask.mCompletion(-1, "Download Image Error", null);
		}
	}
}
