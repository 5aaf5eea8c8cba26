/*
 * Wraps a native image-decoding plugin that is only called on Android. Each ImageDecoder instance
 * owns a native handle, which the constructor creates and the finalizer frees. DecodeImage creates
 * a decoder, loads the encoded bytes, reads the image size and copies the pixels into a
 * width*height*4 RGBA buffer. On other platforms it returns the input bytes unchanged, with width
 * and height set to 0.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Image decoder.
/// </summary>
public class ImageDecoder {
	private const string pluginName = "ImageDecoder";
	/// <summary>
	/// Opaque native handle, set only on Android; elsewhere it stays IntPtr.Zero.
	/// </summary>
	private IntPtr mPriv;

	#region DLL func
	/// <summary>
	/// Each extern binds by EntryPoint to a function in the native library named by pluginName.
	/// </summary>
	[DllImport (pluginName, EntryPoint = "native_Initialise")]
	private static extern void native_Initialise ();

	[DllImport (pluginName, EntryPoint = "native_DeInitialise")]
	private static extern void native_DeInitialise ();

	[DllImport (pluginName, EntryPoint = "native_newImageDecoder")]
	private static extern IntPtr native_newImageDecoder();
	
	[DllImport (pluginName, EntryPoint = "native_deleteImageDecoder")]
	private static extern void native_deleteImageDecoder (IntPtr priv);

	[DllImport (pluginName, EntryPoint = "native_loadImageFromMemory")]
	private static extern bool native_loadImageFromMemory (IntPtr priv, byte[] srcData, int srcDataLength);
	
	[DllImport (pluginName, EntryPoint = "native_imageWidth")]
	private static extern int native_imageWidth (IntPtr priv);
	
	[DllImport (pluginName, EntryPoint = "native_imageHeight")]
	private static extern int native_imageHeight (IntPtr priv);
	
	[DllImport (pluginName, EntryPoint = "native_getImageRGBAData")]
	private static extern void native_getImageRGBAData (IntPtr priv, byte[] dstData, int dstDataLength);
	#endregion

	public ImageDecoder ()
	{
		if (Application.platform == RuntimePlatform.Android) {
			mPriv = native_newImageDecoder();
		}
	}

	/// <summary>
	/// The finalizer runs on the garbage collector's thread, so the native handle is released at
	/// some unspecified time after the last reference is dropped.
	/// </summary>
	~ImageDecoder ()
	{
		if (Application.platform == RuntimePlatform.Android) {
			native_deleteImageDecoder(mPriv);
		}
	}
	
	/// <summary>
	/// Static setup and teardown for the plugin; both do nothing outside Android.
	/// </summary>
	public static void Initialise ()
	{
		if (Application.platform == RuntimePlatform.Android) {
			native_Initialise ();
		}
	}

	public static void DeInitialise ()
	{
		if (Application.platform == RuntimePlatform.Android) {
			native_DeInitialise ();
		}
	}

	public static ImageInfo DecodeImage (byte[] imageData)
	{
		// The decoder is created before the null check, so even a null input allocates a native
		// handle, which the finalizer frees later.
		ImageDecoder decoder = new ImageDecoder ();
		if (imageData == null) {			
			return null;
		}

		ImageInfo imageInfo = new ImageInfo ();
		if (Application.platform == RuntimePlatform.Android) {
			// If the native load reports failure, the whole decode returns null.
			if (!decoder.loadImageFromMemory (imageData)) {
				return null;
			}
			
			int width = decoder.imageWidth ();
			int height = decoder.imageHeight ();
			
			// Four bytes per pixel (R, G, B, A): a 100x50 image needs 100*50*4 = 20000 bytes. The
			// buffer's length is passed along to the native copy.
			byte[] decodedImageData = new byte[width * height * 4];
			decoder.getImageRGBAData (decodedImageData);
			
			imageInfo.imageWidth = width;
			imageInfo.imageHeight = height;
			imageInfo.imageData = decodedImageData;
		} else {
			// Outside Android, the original encoded bytes are returned unchanged with zero
			// dimensions.
			imageInfo.imageWidth = 0;
			imageInfo.imageHeight = 0;
			imageInfo.imageData = imageData;
		}
		
		return imageInfo;
	}
	
	public bool loadImageFromMemory (byte[] srcData)
	{
		// srcData.Length is read before the native call, so a null array throws
		// NullReferenceException here.
		return native_loadImageFromMemory(mPriv, srcData, srcData.Length);
	}
	
	public int imageWidth ()
	{
		return native_imageWidth (mPriv);
	}
	
	public int imageHeight ()
	{
		return native_imageHeight (mPriv);
	}
	
	public void getImageRGBAData (byte[] dstData)
	{
		native_getImageRGBAData (mPriv, dstData, dstData.Length);
	}
}
