/*
 * Bundles what is needed to start playback: album and video ids, name and URL, a local flag, a
 * mode, subtitle and stream lists, price info and a callback that takes an int state. ToString
 * joins these fields into one line for logging.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Reflection.Emit;

public class PlayerStartParams
{
	public delegate void OnPlayVideoPlayerCallback(int state);
	public string albumId;
	public string vName;
	public string videoId;
	public string vUrl;


	/// <summary>
	/// These are static fields, not constants like the layout codes below, so other code can
	/// reassign them.
	/// </summary>
	public static int LOCAL_PLAY_MODE=0;
	public static int ONLINE_PLAY_MODE = 1;
	/// <summary>
	/// Layout codes: 0 to 3 are flat stereo splits, 4 to 7 the matching panorama splits, 0x10 (16)
	/// plain 2D and 17 2D panorama.
	/// </summary>
	public const int TEXTURE_MODE_LEFT_RIGHT = 0;
	public const int TEXTURE_MODE_RIGHT_LEFT = 1;
	public const int TEXTURE_MODE_TOP_BOTTOM = 2;
	public const int TEXTURE_MODE_BOTTOM_TOP = 3;
	public const int TEXTURE_MODE_ORIGIN_2D = 0x10;
	public const int TEXTURE_MODE_PANORAMA_LEFT_RIGHT = 4;//3D全景，左右格式
	public const int TEXTURE_MODE_PANORAMA_RIGHT_LEFT = 5;//3D全景，右左格式
	public const int TEXTURE_MODE_PANORAMA_TOP_BOTTOM = 6;//3D全景，上下格式
	public const int TEXTURE_MODE_PANORAMA_BOTTOM_TOP = 7;//3D全景，下上格式
	public const int TEXTURE_MODE_PANORAMA_2D = 17;//2D全景格式
	public bool isLocal;
	public int mode;

	public List<MovieSubtitlesItem> subtitleArrs;
	public List<GLSBAlbumDataItem> glsbAlbumData;
	
	public CmsProductPriceInfo voPrice = null;
	
	/// <summary>
	/// Null unless a caller assigns it, so it must be checked before it is invoked.
	/// </summary>
	public OnPlayVideoPlayerCallback onPlayerCallback = null;

	public bool isPlayFromAndroid;
	
	public override string ToString()
	{
		string ret = string.Empty;
		
		ret += "albumId " + albumId;
		ret += "   vName " + vName;
		ret += "   videoId " + videoId;
		ret += "   vUrl " + vUrl;
		ret += "   isLocal " + isLocal;
		ret += "   mode " + mode;
		// List fields print their type name, not their contents.
		ret += "   subtitleArrs " + subtitleArrs;
		ret += "   glsbAlbumData " + glsbAlbumData;
		ret += "   voPrice = " + voPrice;
		return ret;
	}
}
