/*
 * Task that reads an image file from a local path and decodes it through ImageDecoder. The work
 * happens in PreCall, which returns null for a missing or empty file, while Call only logs the
 * value it receives and returns null. RequestGetImageTaskFinishedHandler reads the Future's result
 * and passes it to the stored completion, with rtn 0 when there is a result and -1 otherwise.
 */
using System;
using System.IO;

using Executors;

/// <summary>
/// Load local image task.
/// </summary>
public class LoadLocalImageTask : BaseTask<ImageInfo>
{
	private string mUrl;
	
	private DataSourceProxy.DownloadImageCompletion mCompletion;
	
	public LoadLocalImageTask(string url, DataSourceProxy.DownloadImageCompletion completion)
	{
		mUrl = url;			
		mCompletion = completion;
	}
	
	public override ImageInfo PreCall()
	{
		FileInfo fileChecker  = new System.IO.FileInfo(mUrl);
		// A zero-length file is treated the same as a missing one, so no decode is attempted.
		if(fileChecker.Exists && fileChecker.Length > 0)
		{
			return loadLocalByte(mUrl);
		}

		return null;
	}
	
	/// <summary>
	/// Loads the local byte.
	/// </summary>
	/// <returns>The local byte.</returns>
	/// <param name="filepath">Filepath.</param>
	private static ImageInfo loadLocalByte(string filepath)
	{
		try
		{
			FileStream fileStream = new FileStream(filepath, FileMode.Open, FileAccess.Read);
			fileStream.Seek(0, SeekOrigin.Begin);
			byte[] byteData = new byte[fileStream.Length];
			
			fileStream.Read(byteData, 0, (int)fileStream.Length);
			fileStream.Close();
			fileStream.Dispose();
			fileStream = null;

			return ImageDecoder.DecodeImage(byteData);
		}
		catch (System.Exception ex)
		{
			// Any I/O or decode exception is logged and becomes a null result, which the finish
			// handler reports as an error.
			BoxLog.debug(ex.Message);
			return null;
		}	
	}
	
	public override ImageInfo Call(ImageInfo preResult)
	{
		BoxLog.debug("ImageInfo Call: preResult " + preResult);
		return null;
	}
	
	public static void RequestGetImageTaskFinishedHandler(ICallable<ImageInfo> task, Future<ImageInfo> result)
	{
		// The cast assumes the finished task is a LoadLocalImageTask, so this handler only fits
		// tasks of this class.
		LoadLocalImageTask requestTask = (LoadLocalImageTask)task;
		// A null future and a null result both give rtn -1 with the message "Download Image
		// Error".
		if (result != null && result.GetResult() != null) {
			requestTask.mCompletion(0, string.Empty, result.GetResult());
		} else {
			requestTask.mCompletion(-1, "Download Image Error", null);
		}
	}
}
