/*
 * Shows an image from a URL on this object's UI RawImage: the URL is downloaded through
 * DataSourceProxy.requestDownloadImage (with its disk cache), and on the main thread the result
 * becomes the RawImage's texture. A failed load leaves the texture as it was; a new URL cancels
 * the request before it.
 */
using UnityEngine;
using UnityEngine.UI;

public class RawImageView : MonoBehaviour
{
	public string mUrl;

	private int mRequestTaskId = DataSourceProxy.INVALID_TASK_ID;
	private Texture2D mTexture;

	public void setDisplay (string url)
	{
		BoxLog.debug ("RawImageView setDisplay url=" + url);
		cancelTask ();
		mUrl = url;
		if (string.IsNullOrEmpty (url)) {
			return;
		}
		mRequestTaskId = DataSourceProxy.ShareInstance ().requestDownloadImage (url, (int rtn, string errMsg, ImageInfo imageInfo) => {
			if (url != mUrl) {
				return;
			}
			mRequestTaskId = DataSourceProxy.INVALID_TASK_ID;
			if (rtn != 0 || imageInfo == null || imageInfo.imageData == null || imageInfo.imageData.Length == 0) {
				BoxLog.debug ("RawImageView load failed rtn=" + rtn + ",errMsg=" + errMsg + ",url=" + url);
				return;
			}
			Texture2D texture = ImageView.createTexture (imageInfo);
			GetComponent<RawImage> ().texture = texture;
			if (mTexture != null) {
				Destroy (mTexture);
			}
			mTexture = texture;
		});
	}

	private void cancelTask ()
	{
		if (mRequestTaskId != DataSourceProxy.INVALID_TASK_ID) {
			DataSourceProxy.ShareInstance ().cancelTask (mRequestTaskId);
			mRequestTaskId = DataSourceProxy.INVALID_TASK_ID;
		}
	}

	void OnDestroy ()
	{
		cancelTask ();
		if (mTexture != null) {
			Destroy (mTexture);
		}
	}
}
