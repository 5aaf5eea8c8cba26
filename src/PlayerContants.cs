/*
 * Shared numeric codes and string keys used by the media player. VideoPlayerStatus holds message
 * codes: three chained from PLAYER_UPDATE_PROGRESS and a block starting at 40. Apart from
 * MOVIE_FLIP_STEP_DURATION, these are mutable static fields rather than constants, so their values
 * can be changed at run time.
 */
using System;

public class PlayerContants
{
    public const int MOVIE_FLIP_STEP_DURATION = 10000;

    public static int PLAYER_VOICE_PROGRESS = 1;              // 刷新默认音量数据

    public class VideoPlayerStatus
    {
        /// <summary>
        /// Reads the outer PLAYER_UPDATE_PROGRESS, which is 0, so this gives 1, PLAYER_SEEKTO gives
        /// 2 and PLAYER_SHOW_SCREEN_MODE gives 3.
        /// </summary>
        public static int PLAYER_NOTIFY_DURATION = PLAYER_UPDATE_PROGRESS + 1;
        public static int PLAYER_SEEKTO = PLAYER_NOTIFY_DURATION + 1;
        public static int PLAYER_SHOW_SCREEN_MODE = PLAYER_SEEKTO + 1;

        /// <summary>
        /// Each following code adds one: hide control 41, waiting bar 42/43, mode bar 44/45, screen
        /// bar 46/47, and movie title 48.
        /// </summary>
        public static int PLAYER_SHOW_CONTROL_BAR = 40;           // 显示控制栏
        public static int PLAYER_HIDE_CONTROL_BAR = PLAYER_SHOW_CONTROL_BAR + 1;          // 隐藏控制栏

        public static int PLAYER_SHOW_WAITING_BAR = PLAYER_HIDE_CONTROL_BAR + 1;          // 显示等待栏
        public static int PLAYER_HIDE_WAITING_BAR = PLAYER_SHOW_WAITING_BAR + 1;          // 隐藏等待栏

        public static int PLAYER_SHOW_MODE_BAR = PLAYER_HIDE_WAITING_BAR + 1;          // 显示3d模式栏
        public static int PLAYER_HIDE_MODE_BAR = PLAYER_SHOW_MODE_BAR + 1;          // 隐藏3d模式栏

        public static int PLAYER_SHOW_SCREEN_BAR = PLAYER_HIDE_MODE_BAR + 1;          // 显示屏幕模式栏
        public static int PLAYER_HIDE_SCREEN_BAR = PLAYER_SHOW_SCREEN_BAR + 1;          // 隐藏屏幕模式栏

        public static int PLAYER_SET_MOVIE_TITLE = PLAYER_HIDE_SCREEN_BAR + 1;          // 设置视频标题
    }

    public static int PLAYER_UPDATE_PROGRESS = 0;             // 刷新媒体状态栏数据
    public static int CURRENT_PLAY_TYPE = 0;

    public static String PLAYER_URL = "urls";
    public static String MOVIE_NAME = "movie_name";
    public static String LOW_DEFINITION = "720P";
    public static String HIGH_DEFINITION = "1080P";
    public static String PLAY_MODE = "PLAY_MODE";
    public static String ONLINE_PLAY = "ONLINE_PLAY";
    public static String LOCAL_PLAY_URL = "local_url";
    public static String PLAY_URL_LISTINFO = "play_url_listinfo";
    /// <summary>
    /// Numeric quality codes: 1 for 720P and 2 for 1080P.
    /// </summary>
    public static int NORMAL_VOD_720_URL = 1;
    public static int HIGH_VOD_1080_URL = 2;
    public static String SUBTITLE = "subtitleinfo";
    public static int VTYPE = -1;
    public static String VSOURCETYPE = "VSOURCETYPE";
    public static String ALBUMID = "ALBUMID";
    public static String VIDEOID = "SUBID";
    public static String VNAME = "VNAME";
    public static String VMODE = "VMODE";
    public static String CAPTIONURL = "CAPTIONURL";
    public static String ISLOCAL = "isLocal";
    public static string rmvb = "rmvb";
    public static string flv = "flv";
    public static string wmv = "wmv";
    public static string ac3 = "ac3";
    public static string dts = "dts";
    /// <summary>
    /// int.MinValue serves as the unknown-error code.
    /// </summary>
    public static int UNKNOWN_ERROR = int.MinValue;
}
