/*
 * Static entry points that open the media player screen. Each play method fills a
 * PlayerStartParams, records whether the request came from Android, and hands the params to
 * startPlayer. startPlayer creates a GameObject named "MediaPlayer", adds a MediaPlayerManager to
 * it and passes the params along. The static mMediaPlayerObj holds that object, so mCurrentFocus
 * can find its MediaPlayerController child and GoBack can destroy it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using BriviVia;
using Newtonsoft.Json;

public class MediaPlayerInterface
{
    /// <summary>
    /// Each play call overwrites this with its isFromAndroid argument, so it describes only the
    /// most recent request.
    /// </summary>
    private static bool isPlayFromAndroid = false;
    /// <summary>
    /// The CMS_V1_BASEURL environment variable is read once, when the type is initialized, and the
    /// literal is used when it is unset. Later changes to the environment have no effect.
    /// </summary>
    private static string CMS_V1_BASEURL = System.Environment.GetEnvironmentVariable("CMS_V1_BASEURL") ?? "http://cms.example/api/v1/";

    private static GameObject mMediaPlayerObj;
    public static GameObject mCurrentFocus {
        get {
            // Read this only while a player object exists. Before the first play call, or after
            // GoBack, mMediaPlayerObj is null.
            MediaPlayerController mpc = mMediaPlayerObj.GetComponentInChildren<MediaPlayerController>();
            return mpc.gameObject;
        }
    }

    /// <summary>
    /// Start play  local DB video movie
    /// Parameter isFromAndroid indicate whether start from android enviroment.
    /// </summary>
    /// <param name="vName"></param>
    /// <param name="filepath"></param>
    /// <param name="vVideoId"></param>
    /// <param name="mode"></param>
    /// <param name="startPlayerCallback"></param>
    /// <param name="isFromAndroid"></param>
    public static void PlayLocalVideo(String vName, String filepath, String vVideoId, int mode, PlayerStartParams.OnPlayVideoPlayerCallback startPlayerCallback = null, bool isFromAndroid = false)
    {

        PlayerStartParams startParams = new PlayerStartParams();
        startParams.isLocal = true;
        // For local playback, the file path travels in the albumId field of the params.
        startParams.albumId = filepath;
        startParams.vName = vName;
        startParams.videoId = vVideoId;
        startParams.mode = mode;
        startParams.onPlayerCallback = startPlayerCallback;


        MediaPlayerInterface.isPlayFromAndroid = isFromAndroid;
        BoxLog.debug("PlayLocalVideo  " + startParams);
        startPlayer(startParams);
    }

    /// <summary>
    /// Start play online movie resource by CMS web service.
    /// </summary>
    /// <param name="vName"></param>
    /// <param name="albumId"></param>
    /// <param name="videoId"></param>
    /// <param name="mode"></param>
    /// <param name="startPlayerCallback"></param>
    /// <param name="productInfo">Optional.Product informatiom</param>
    public static void PlayOnlineVideo(String vName, String albumId, String videoId, int mode, List<MovieSubtitlesItem> subtitleArrs, PlayerStartParams.OnPlayVideoPlayerCallback startPlayerCallback = null, CmsProductPriceInfo productInfo = null, bool isFromAndroid = false)
    {

        String vUrl = null;
        // The template takes {0} album id, {1} video id, a bt value that is always 0 here, and {3}
        // the common CMS query string. For example, album "12" and video "34" give the base URL
        // plus "gslb/album/12/34?bt=0&" followed by those parameters.
        String V1_response_url = MediaPlayerInterface.CMS_V1_BASEURL + "gslb/album/{0}/{1}?bt={2}&{3}";
        vUrl = String.Format(V1_response_url, new object[] { albumId, videoId, 0, CmsCommonInfoHelper.getCMSUrlParameterString(true) });

        PlayerStartParams startParams = new PlayerStartParams();
        startParams.isLocal = false;
        startParams.albumId = albumId;
        startParams.vName = vName;
        startParams.videoId = videoId;
        startParams.mode = mode;
        startParams.vUrl = vUrl;
        startParams.subtitleArrs = subtitleArrs;
        startParams.voPrice = productInfo;
        startParams.onPlayerCallback = startPlayerCallback;

        MediaPlayerInterface.isPlayFromAndroid = isFromAndroid;

        startPlayer(startParams);

    }

    /// <summary>
    /// Start play the media player screen according to the request parameters
    /// </summary>
    /// <param name="startParams"></param>
    private static void startPlayer(PlayerStartParams startParams)
    {
        // Every call creates a new object and replaces the stored reference. An earlier player
        // object is not destroyed here, so GoBack can reach only the most recent one.
        mMediaPlayerObj = new GameObject();
        mMediaPlayerObj.name = "MediaPlayer";
        MediaPlayerManager mpm = mMediaPlayerObj.AddComponent<MediaPlayerManager>();
        mpm.setPlayerStartParams(startParams, mMediaPlayerObj);
    }

    public static void GoBack()
    {
        BoxLog.debug("go back ");
        if (mMediaPlayerObj != null)
        {
            // DestroyImmediate removes the object within the current frame. Clearing the field
            // afterwards makes a repeated GoBack do nothing.
            UnityEngine.Object.DestroyImmediate(mMediaPlayerObj);
            mMediaPlayerObj = null;
        }

    }
}
