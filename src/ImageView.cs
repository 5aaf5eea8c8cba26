/*
 * Shows an image on this object's renderer: setDisplay downloads a URL through
 * DataSourceProxy.requestDownloadImage (with its disk cache), setDisplayLocal reads a file through
 * requestLoadLocalImage. The result comes back on the main thread (ExecutionManager), becomes a
 * Texture2D on the material's mainTexture, and then the OnDisplayed callback gets this
 * GameObject. A failed load leaves the texture as it was and does not call back. Each new request
 * cancels the one before, so a recycled list item shows only its last image.
 * mode is the StereoMode layout of the image: a left-right pair (0, the 3D app icons) or
 * right-left pair (1) is shown one half per eye through LRStereoProcessor; any other mode (16, 2D)
 * shows the whole image.
 */
using UnityEngine;
using Debugger;

public class ImageView : MonoBehaviour
{
	public delegate void OnDisplayed (GameObject sender);

	/// <summary>
	/// How the image fits its surface (PanoramicSphere asks for KeepAspectRatioAndFit). The
	/// texture covers the whole mesh.
	/// </summary>
	public enum ScaleMode
	{
		KeepAspectRatioAndFit
	}

	private const string APP_ICON_PATH = "Preset3DIcon/General";

	public int mode = StereoMode.DEFAULT;
	public string mUrl;

	private int mRequestTaskId = DataSourceProxy.INVALID_TASK_ID;
	/// <summary>
	/// The texture this view made, destroyed when another replaces it.
	/// </summary>
	private Texture2D mTexture;
	private LRStereoProcessor.MeshUVItem mMeshUVItem;
	private Vector2[] mOriginUVs;

	public void setDisplay (string url)
	{
		setDisplay (url, mode, false, null);
	}

	public void setDisplay (string url, int mode)
	{
		setDisplay (url, mode, false, null);
	}

	public void setDisplay (string url, int mode, bool isPoster)
	{
		setDisplay (url, mode, isPoster, null);
	}

	public void setDisplay (string url, OnDisplayed onDisplayed)
	{
		setDisplay (url, mode, false, onDisplayed);
	}

	public void setDisplay (string url, ScaleMode scaleMode, bool isPoster, OnDisplayed onDisplayed)
	{
		setDisplay (url, StereoMode.DEFAULT, isPoster, onDisplayed);
	}

	/// <summary>
	/// isPoster is true where a poster is shown and false for icons, snapshots and panoramas; the
	/// image loads the same way for both.
	/// </summary>
	public void setDisplay (string url, int mode, bool isPoster, OnDisplayed onDisplayed)
	{
		BoxLog.debug ("setDisplay url=" + url + ",mode=" + mode + ",isPoster=" + isPoster);
		load (url, false, mode, onDisplayed);
	}

	public void setDisplayLocal (string path, int mode)
	{
		BoxLog.debug ("setDisplayLocal path=" + path + ",mode=" + mode);
		load (path, true, mode, null);
	}

	public void setDisplayLocal (string path, ScaleMode scaleMode, bool isPoster, OnDisplayed onDisplayed)
	{
		BoxLog.debug ("setDisplayLocal path=" + path + ",scaleMode=" + scaleMode + ",isPoster=" + isPoster);
		load (path, true, StereoMode.DEFAULT, onDisplayed);
	}

	/// <summary>
	/// Shows the general preset 3D app icon until the app's own icon arrives, and shows the
	/// following images as left-right 3D icons, as the stereo icon callers ask with mode 0.
	/// </summary>
	public void setAppIcon ()
	{
		cancelTask ();
		mUrl = null;
		mode = StereoMode.SDS3D_ORDER_LEFT_RIGHT;
		showTexture (Resources.Load<Texture2D> (APP_ICON_PATH));
	}

	private void load (string url, bool isLocal, int mode, OnDisplayed onDisplayed)
	{
		cancelTask ();
		this.mode = mode;
		mUrl = url;
		if (string.IsNullOrEmpty (url)) {
			return;
		}
		DataSourceProxy.DownloadImageCompletion completion = (int rtn, string errMsg, ImageInfo imageInfo) => {
			onImageLoaded (url, rtn, errMsg, imageInfo, onDisplayed);
		};
		if (isLocal) {
			mRequestTaskId = DataSourceProxy.ShareInstance ().requestLoadLocalImage (url, completion);
		} else {
			mRequestTaskId = DataSourceProxy.ShareInstance ().requestDownloadImage (url, completion);
		}
	}

	private void onImageLoaded (string url, int rtn, string errMsg, ImageInfo imageInfo, OnDisplayed onDisplayed)
	{
		if (url != mUrl) {
			return;
		}
		mRequestTaskId = DataSourceProxy.INVALID_TASK_ID;
		if (rtn != 0 || imageInfo == null || imageInfo.imageData == null || imageInfo.imageData.Length == 0) {
			BoxLog.debug ("ImageView load failed rtn=" + rtn + ",errMsg=" + errMsg + ",url=" + url);
			return;
		}
		Texture2D texture = createTexture (imageInfo);
		showTexture (texture);
		mTexture = texture;
		if (onDisplayed != null) {
			onDisplayed (gameObject);
		}
	}

	/// <summary>
	/// The loaded image as a texture: raw RGBA from the box's decoder on Android, the file's own
	/// bytes in the editor.
	/// </summary>
	public static Texture2D createTexture (ImageInfo imageInfo)
	{
		Texture2D texture = new Texture2D (imageInfo.imageWidth, imageInfo.imageHeight, TextureFormat.RGBA32, false);
		if (Application.platform == RuntimePlatform.Android) {
			texture.LoadRawTextureData (imageInfo.imageData);
			texture.Apply ();
		} else {
			texture.LoadImage (imageInfo.imageData);
		}
		return texture;
	}

	private void showTexture (Texture2D texture)
	{
		GetComponent<Renderer> ().material.mainTexture = texture;
		if (mTexture != null) {
			Destroy (mTexture);
			mTexture = null;
		}
		applyStereoMode ();
	}

	/// <summary>
	/// Registers the mesh with LRStereoProcessor for a left-right or right-left image, and gives
	/// it back its own UVs otherwise. Only a four-vertex quad is split.
	/// </summary>
	private void applyStereoMode ()
	{
		if (mMeshUVItem != null) {
			LRStereoProcessor.removeMesh (mMeshUVItem);
			mMeshUVItem = null;
		}
		MeshFilter meshFilter = GetComponent<MeshFilter> ();
		if (meshFilter == null) {
			return;
		}
		Mesh mesh = meshFilter.mesh;
		if (mOriginUVs == null) {
			mOriginUVs = mesh.uv;
		}
		mesh.uv = mOriginUVs;
		bool leftRight = mode == StereoMode.SDS3D_ORDER_LEFT_RIGHT;
		if ((!leftRight && mode != StereoMode.SDS3D_ORDER_RIGHT_LEFT) || mOriginUVs.Length != LRStereoProcessor.LUVS.Length) {
			return;
		}
		mMeshUVItem = new LRStereoProcessor.MeshUVItem ();
		mMeshUVItem.gameObject = gameObject;
		mMeshUVItem.mesh = mesh;
		mMeshUVItem.mode = mode;
		mMeshUVItem.LUVS = leftRight ? LRStereoProcessor.LUVS : LRStereoProcessor.RUVS;
		mMeshUVItem.RUVS = leftRight ? LRStereoProcessor.RUVS : LRStereoProcessor.LUVS;
		LRStereoProcessor.addMeshItem (mMeshUVItem);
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
		if (mMeshUVItem != null) {
			LRStereoProcessor.removeMesh (mMeshUVItem);
		}
		if (mTexture != null) {
			Destroy (mTexture);
		}
	}
}
