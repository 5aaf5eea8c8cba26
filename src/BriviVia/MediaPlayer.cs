/*
 * Wraps a native Android media player from the tdmedia_jni plugin behind a Java-style API that
 * works in milliseconds. Awake creates a hidden EventLooper object with dispatchEvent registered
 * on it, then creates the native player, passing it the looper's object and function names. Native
 * messages reach dispatchEvent as (what, arg1, arg2) and are routed to whichever listener was set.
 * A MEDIA_SET_VIDEO_SIZE message creates a Texture2D of the reported size and starts
 * DecodeCoroutine, which issues the plugin's render event for that texture after every frame. Off
 * Android every native call is skipped and the getters return fixed values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

namespace BriviVia
{
    public class MediaPlayer : MonoBehaviour
    {
        public delegate void OnPreparedListener(MediaPlayer paramMediaPlayer);

        public delegate void OnSeekCompleteListener(MediaPlayer paramMediaPlayer);

        public delegate void OnVideoSizeChangedListener(MediaPlayer paramMediaPlayer, int width, int height);

        public delegate void OnVideoTextureAvailableListener(MediaPlayer paramMediaPlayer, Texture videoTexture);

        /// <summary>
        /// paramInt is arg1 of the MEDIA_BUFFERING_UPDATE message, passed through unchanged.
        /// </summary>
        public delegate void OnBufferingUpdateListener(MediaPlayer paramMediaPlayer, int paramInt);

        public delegate void OnCompletionListener(MediaPlayer paramMediaPlayer);

        /// <summary>
        /// Returns whether the error was handled; false, or no listener at all, makes
        /// dispatchMediaError also fire the completion listener.
        /// </summary>
        public delegate bool OnErrorListener(MediaPlayer paramMediaPlayer, int what, int extra);

        /// <summary>
        /// dispatchEvent ignores the returned bool.
        /// </summary>
        public delegate bool OnInfoListener(MediaPlayer paramMediaPlayer, int what, int extra);

        public delegate void OnPlaybackBufferingUpdateListener(MediaPlayer paramMediaPlayer, int paramInt);

        private const int INVOKE_ID_GET_TRACK_INFO = 1;

        private static int INVOKE_ID_ADD_EXTERNAL_SOURCE = 2;

        private static int INVOKE_ID_ADD_EXTERNAL_SOURCE_FD = 3;

        private static int INVOKE_ID_SELECT_TRACK = 4;

        private static int INVOKE_ID_DESELECT_TRACK = 5;

        private static int INVOKE_ID_SET_VIDEO_SCALE_MODE = 6;

        /// <summary>
        /// Message kinds, the what value dispatchEvent switches on; for MEDIA_ERROR and MEDIA_INFO,
        /// arg1 carries the sub-code and arg2 the extra detail.
        /// </summary>
        private const int MEDIA_NOP = 0;
        private const int MEDIA_PREPARED = 1;
        private const int MEDIA_PLAYBACK_COMPLETE = 2;
        private const int MEDIA_BUFFERING_UPDATE = 3;
        private const int MEDIA_SEEK_COMPLETE = 4;
        private const int MEDIA_SET_VIDEO_SIZE = 5;
        private const int MEDIA_PLAYBACK_BUFFERING_UPDATE = 6;
        private const int MEDIA_SET_AUDIO_PARAMS = 7;
        private const int MEDIA_ERROR = 100;
        private const int MEDIA_INFO = 200;

        private const int MEDIA_TRACKING_INFOMATION = 500;

        /// <summary>
        /// Sub-codes that arrive in arg1 of MEDIA_ERROR or MEDIA_INFO and are handed unchanged to
        /// the error and info listeners.
        /// </summary>
        public const int MEDIA_ERROR_UNKNOWN = 1;
        public const int MEDIA_ERROR_SERVER_DIED = 100;
        public const int MEDIA_ERROR_NOT_VALID_FOR_PROGRESSIVE_PLAYBACK = 200;
        public const int MEDIA_ERROR_IO = -1004;
        public const int MEDIA_ERROR_MALFORMED = -1007;
        public const int MEDIA_ERROR_UNSUPPORTED = -1010;
        public const int MEDIA_ERROR_TIMED_OUT = -110;
        public const int MEDIA_INFO_UNKNOWN = 1;
        public const int MEDIA_INFO_STARTED_AS_NEXT = 2;
        public const int MEDIA_INFO_VIDEO_RENDERING_START = 3;
        public const int MEDIA_INFO_VIDEO_TRACK_LAGGING = 700;
        public const int MEDIA_INFO_BUFFERING_START = 701;
        public const int MEDIA_INFO_BUFFERING_END = 702;
        public const int MEDIA_INFO_TEXTURE_VAILABLE = 706;
        public const int MEDIA_INFO_BAD_INTERLEAVING = 800;
        public const int MEDIA_INFO_NOT_SEEKABLE = 801;
        public const int MEDIA_INFO_METADATA_UPDATE = 802;
        public const int MEDIA_INFO_TIMED_TEXT_ERROR = 900;
        public const int MEDIA_INFO_VIDEO_START = 1000;
        public const int MEDIA_INFO_VIDEO_END = 1001;
        public const int MEDIA_INFO_VIDEO_PLAYING_START = 1002;

        public static int VIDEO_SCALING_MODE_SCALE_TO_FIT = 1;
        public static int VIDEO_SCALING_MODE_SCALE_TO_FIT_WITH_CROPPING = 2;

        public static string MEDIA_MIMETYPE_TEXT_SUBRIP = "application/x-subrip";

        private const int MEDIA_PLAYER_TIME_SCALE = 1000;

        /// <summary>
        /// Each setter replaces any earlier listener, and null turns that event off, because
        /// dispatchEvent checks for null before every call.
        /// </summary>
        public void setOnPreparedListener(OnPreparedListener listener)
        {
            mOnPreparedListener = listener;
        }

        public void setOnCompletionListener(OnCompletionListener listener)
        {
            mOnCompletionListener = listener;
        }

        public void setOnBufferingUpdateListener(OnBufferingUpdateListener listener)
        {
            mOnBufferingUpdateListener = listener;
        }

        public void setOnPlaybackBufferingUpdateListener(OnPlaybackBufferingUpdateListener listener)
        {
            mOnPlaybackBufferingUpdateListener = listener;
        }

        public void setOnSeekCompleteListener(OnSeekCompleteListener listener)
        {
            mOnSeekCompleteListener = listener;
        }

        public void setOnVideoSizeChangedListener(OnVideoSizeChangedListener listener)
        {
            mOnVideoSizeChangedListener = listener;
        }

        public void setOnVideoTextureAvailableListener(OnVideoTextureAvailableListener listener)
        {
            mOnVideoTextureAvailableListener = listener;
        }

        public void setOnErrorListener(OnErrorListener listener)
        {
            mOnErrorListener = listener;
        }

        public void setOnInfoListener(OnInfoListener listener)
        {
            mOnInfoListener = listener;
        }

        private OnPreparedListener mOnPreparedListener;
        private OnCompletionListener mOnCompletionListener;
        private OnBufferingUpdateListener mOnBufferingUpdateListener;
        private OnPlaybackBufferingUpdateListener mOnPlaybackBufferingUpdateListener;
        private OnSeekCompleteListener mOnSeekCompleteListener;
        private OnVideoSizeChangedListener mOnVideoSizeChangedListener;
        private OnVideoTextureAvailableListener mOnVideoTextureAvailableListener;
        private OnErrorListener mOnErrorListener;
        private OnInfoListener mOnInfoListener;
        /// <summary>
        /// Hidden helper object that holds the EventLooper; Awake creates it and OnDestroy destroys
        /// it.
        /// </summary>
        private GameObject mEventGameObject;
        private EventLooper mEventLooper;

        private const string pluginName = "tdmedia_jni";

        /// <summary>
        /// Handle from newMediaPlayer; every extern call takes it first, and deleteMediaPlayer
        /// frees it in OnDestroy.
        /// </summary>
        private IntPtr mPriv;

        /// <summary>
        /// Texture the plugin draws into; it is null until the first MEDIA_SET_VIDEO_SIZE and again
        /// after reset.
        /// </summary>
        private Texture2D mVideoTexture;

        /// <summary>
        /// Set to false by prepare and prepareAsync, and to true when the texture-available info arrives.
        /// </summary>
        private bool mVideoTextureAvailable;

        /// <summary>
        /// Evaluated once when the component is created; while it is false every native call below
        /// is skipped.
        /// </summary>
        private bool isAndroid = Application.platform == RuntimePlatform.Android;

        [DllImport(pluginName)]
        private static extern IntPtr newMediaPlayer(string objName, string functionName);

        [DllImport(pluginName)]
        private static extern void deleteMediaPlayer(IntPtr mp);

        [DllImport(pluginName)]
        private static extern void setDataSource(IntPtr mp, IntPtr uri, IntPtr keysJsonString, IntPtr valuesJsonString);

        [DllImport(pluginName)]
        private static extern int tryDrawFrame(IntPtr mp, int texName);

        [DllImport(pluginName)]
        private static extern void prepare(IntPtr mp);

        [DllImport(pluginName)]
        private static extern void prepareAsync(IntPtr mp);

        [DllImport(pluginName)]
        private static extern long getDuration(IntPtr mp); // microsecond(us)

        /// <summary>
        /// Also in microseconds; the public wrapper divides by 1000.
        /// </summary>
        [DllImport(pluginName)]
        private static extern long getCurrentPosition(IntPtr mp);

        [DllImport(pluginName)]
        private static extern int getVideoWidth(IntPtr mp);

        [DllImport(pluginName)]
        private static extern int getVideoHeight(IntPtr mp);

        [DllImport(pluginName)]
        private static extern bool isPlaying(IntPtr mp);

        [DllImport(pluginName)]
        private static extern void start(IntPtr mp);

        [DllImport(pluginName)]
        private static extern void seekTo(IntPtr mp, long targetPos); // (microsecond)

        [DllImport(pluginName)]
        private static extern void pause(IntPtr mp);

        [DllImport(pluginName)]
        private static extern void stop(IntPtr mp);

        [DllImport(pluginName)]
        private static extern void setLooping(IntPtr mp, bool shouldLooping);

        [DllImport(pluginName)]
        private static extern bool getLooping(IntPtr mp);

        [DllImport(pluginName)]
        private static extern void reset(IntPtr mp);

        [DllImport(pluginName)]
        private static extern void release(IntPtr mp);

        /// <summary>
        /// Returns a native callback for GL.IssuePluginEvent, bound to this player and the given
        /// native texture id.
        /// </summary>
        [DllImport(pluginName)]
        private static extern IntPtr GetRenderEventFunc(IntPtr mp, int texName);

        /// <summary>
        /// Builds the event path first, then creates the native player with the object and function
        /// names that EventLooper reports.
        /// </summary>
        private void Awake()
        {
            mEventGameObject = new GameObject("EventLooper");
            mEventLooper = mEventGameObject.AddComponent<EventLooper>();
            // HideAndDontSave keeps the helper out of the hierarchy and saved scenes, and stops it
            // being destroyed on scene load, so OnDestroy must destroy it explicitly.
            mEventGameObject.hideFlags = HideFlags.HideAndDontSave;
            mEventLooper.hideFlags = HideFlags.HideAndDontSave;
            mEventLooper.registerEventHandle(dispatchEvent);
            if (isAndroid)
            {
                mPriv = newMediaPlayer(EventLooper.EventObjectName(), EventLooper.EventFunctionName());
            }
        }

        private void OnDestroy()
        {
            if (isAndroid)
            {
                deleteMediaPlayer(mPriv);
            }
            if (mEventGameObject != null)
            {
                DestroyImmediate(mEventGameObject);
            }
            mEventLooper.unregisterEventHandle(dispatchEvent);
        }

        private void Start()
        {
        }

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        /// <summary>
        /// WaitForEndOfFrame resumes after the frame has rendered; GL.IssuePluginEvent then queues
        /// the plugin callback with event id 1 on the render thread, where the GL texture id is
        /// usable. Frames are skipped while mVideoTexture is null, for example after reset.
        /// </summary>
        private IEnumerator DecodeCoroutine()
        {
            while (true)
            {
                yield return new WaitForEndOfFrame();

                if (isAndroid)
                {
                    if (mVideoTexture != null)
                    {
                        GL.IssuePluginEvent(GetRenderEventFunc(mPriv, mVideoTexture.GetNativeTextureID()), 1);
                    }
                }
            }
        }

        private void Update()
        {
        }

        public Texture2D getVideoTexture()
        {
            return mVideoTexture;
        }

        /// <summary>
        /// Keys and values go into two separate JSONObjects in the same enumeration order, so entry
        /// i of one matches entry i of the other. All three strings are copied to unmanaged memory
        /// with StringToHGlobalAuto before the native call.
        /// </summary>
        public void setDataSource(String uri, Dictionary<string, string> param)
        {
            JSONObject keyJsonObj = new JSONObject();
            JSONObject valueJsonObj = new JSONObject();
            foreach( KeyValuePair<string, string> item in param ){
                keyJsonObj.Add( item.Key );
                valueJsonObj.Add( item.Value );
            }

			if (isAndroid)
			{
				setDataSource(mPriv, Marshal.StringToHGlobalAuto(uri), Marshal.StringToHGlobalAuto(keyJsonObj.ToString()), Marshal.StringToHGlobalAuto(valueJsonObj.ToString()));
			}
        }

        public void prepare()
        {
            if (isAndroid)
            {
                prepare(mPriv);
            }
            mVideoTextureAvailable = false;
        }

        /// <summary>
        /// Returns at once; the prepared listener fires only when a MEDIA_PREPARED message reaches
        /// dispatchEvent.
        /// </summary>
        public void prepareAsync()
        {
            if (isAndroid)
            {
                prepareAsync(mPriv);
            }
            mVideoTextureAvailable = false;
        }

        public void start()
        {
            if (isAndroid)
            {
                start(mPriv);
            }
        }

        public int getVideoWidth()
        {
            if (isAndroid)
            {
                return getVideoWidth(mPriv);
            }
            return 0;
        }

        public int getVideoHeight()
        {
            if (isAndroid)
            {
                return getVideoHeight(mPriv);
            }
            return 0;
        }

        /// <summary>
        /// The native duration is in microseconds, and dividing by 1000 gives milliseconds, so
        /// 90,000,000 us returns 90000. Off Android it always returns 20000.
        /// </summary>
        public int getDuration()
        {
            if (isAndroid)
            {
                return (int)(getDuration(mPriv) / 1000);
            }

            return 20000;
        }

        /// <summary>
        /// Converted from microseconds the same way as getDuration; off Android it is always 100.
        /// </summary>
        public int getCurrentPosition()
        {
            if (isAndroid)
            {
                return (int)(getCurrentPosition(mPriv) / 1000);
            }
            return 100;
        }

        public bool isPlaying()
        {
            if (isAndroid)
            {
                return isPlaying(mPriv);
            }
            return false;
        }

        /// <summary>
        /// Takes milliseconds and passes microseconds: 1500 becomes 1,500,000.
        /// </summary>
        public void seekTo(long position)
        {
            if (isAndroid)
            {
                seekTo(mPriv, position*1000);
            }
            BoxLog.debug("seekTo = " + position*1000); 
        }

        public void pause()
        {
            if (isAndroid)
            {
                pause(mPriv);
            }
        }

        public void stop()
        {
            if (isAndroid)
            {
                stop(mPriv);
            }
        }

        public void setLooping(bool shouldLoop)
        {
            if (isAndroid)
            {
                setLooping(mPriv, shouldLoop);
            }
        }

        public bool getLooping()
        {
            if (isAndroid)
            {
                return getLooping(mPriv);
            }
            return false;
        }

        /// <summary>
        /// Clearing the texture reference makes DecodeCoroutine skip drawing until a new
        /// MEDIA_SET_VIDEO_SIZE creates a fresh texture.
        /// </summary>
        public void reset()
        {
            if (mVideoTexture != null)
            {
                mVideoTexture = null;
            }
            if (isAndroid)
            {
                reset(mPriv);
            }
        }

        /// <summary>
        /// StopCoroutine by name matches because dispatchEvent starts the coroutine with the same
        /// string.
        /// </summary>
        public void release()
        {
            if (isAndroid)
            {
                release(mPriv);
            }
            StopCoroutine("DecodeCoroutine");
        }

        /// <summary>
        /// Each known what code calls its listener if one is set. MEDIA_SET_AUDIO_PARAMS and
        /// MEDIA_NOP do nothing, and unknown codes are only logged.
        /// </summary>
        private void dispatchEvent(int what, int arg1, int arg2)
        {
            BoxLog.debug("Info (" + what + "," + arg1 + "," + arg2 + ")");
            switch (what)
            {
                case MEDIA_PREPARED:
                    if (mOnPreparedListener != null)
                    {
                        mOnPreparedListener(this);
                    }
                    return;
                case MEDIA_PLAYBACK_COMPLETE:
                    if (mOnCompletionListener != null)
                    {
                        mOnCompletionListener(this);
                    }
                    return;
                case MEDIA_BUFFERING_UPDATE:
                    if (mOnBufferingUpdateListener != null)
                    {
                        mOnBufferingUpdateListener(this, arg1);
                    }
                    return;
                case MEDIA_PLAYBACK_BUFFERING_UPDATE:
                    if (mOnPlaybackBufferingUpdateListener != null)
                    {
                        mOnPlaybackBufferingUpdateListener(this, arg1);
                    }
                    return;
                case MEDIA_SEEK_COMPLETE:
                    if (mOnSeekCompleteListener != null)
                    {
                        mOnSeekCompleteListener(this);
                    }
                    return;
                case MEDIA_SET_VIDEO_SIZE:
                    // The texture must exist before the coroutine runs, because the render event
                    // needs its native id; arg1 and arg2 are width and height, so 1920 and 1080
                    // give a 1920x1080 ARGB32 texture.
                    CreateTextureAndPassToPlugin(arg1, arg2);
                    StopCoroutine("DecodeCoroutine");
                    StartCoroutine("DecodeCoroutine");
                    if (mOnVideoSizeChangedListener != null)
                    {
                        mOnVideoSizeChangedListener(this, arg1, arg2);
                    }
                    return;
                case MEDIA_SET_AUDIO_PARAMS:
                    return;
                case MEDIA_ERROR:
                    dispatchMediaError(arg1, arg2);
                    return;
                case MEDIA_INFO:
                    if (arg1 != MEDIA_INFO_VIDEO_TRACK_LAGGING)
                    {
                        BoxLog.debug("Info (" + arg1 + "," + arg2 + ")");
                    }

                    if (arg1 == MEDIA_INFO_TEXTURE_VAILABLE)
                    {
                        mVideoTextureAvailable = true;
                        if (mOnVideoTextureAvailableListener != null)
                        {
                            mOnVideoTextureAvailableListener(this, mVideoTexture);
                        }
                    }

                    if (mOnInfoListener != null)
                    {
                        mOnInfoListener(this, arg1, arg2);
                    }
                    return;
                case MEDIA_NOP:
                    break;
                default:
                    BoxLog.debug("Unknown message type " + what);
                    return;
            }
        }

        /// <summary>
        /// When no error listener is set, or it returns false, the completion listener fires, so
        /// callers see the error as the end of playback; returning true suppresses that.
        /// </summary>
        private void dispatchMediaError(int what, int extra)
        {
            BoxLog.debug("Error (" + what + "," + extra + ")");
            var error_was_handled = false;
            if (mOnErrorListener != null)
            {
                error_was_handled = mOnErrorListener(this, what, extra);
            }

            if (mOnCompletionListener != null && !error_was_handled)
            {
                mOnCompletionListener(this);
            }
        }

        /// <summary>
        /// ARGB32, no mipmaps, bilinear filtering; Apply uploads the empty texture so that its GPU
        /// texture exists before GetNativeTextureID is read.
        /// </summary>
        private void CreateTextureAndPassToPlugin(int width, int height)
        {
            if (mVideoTexture != null)
            {
                Destroy(mVideoTexture);
            }
            mVideoTexture = new Texture2D(width, height, TextureFormat.ARGB32, false);
            mVideoTexture.filterMode = FilterMode.Bilinear;
            mVideoTexture.Apply();
        }
    }
}
