/*
 * Command holds a request path for CommandService to send, a type string that picks how the reply
 * is handled, and optional callbacks for the parsed result.
 */
namespace BriviVia{
	public class Command  {
		public string commandUrl;
		public string commandType;
		public OnGetVodTaskErrorCode errorDelegate;
		public OnGetVodTask getVodTask;
		/// <summary>
		/// Only PLAY_URL_CMD and GET_VOD_TASK_INFO change how CommandService handles a reply; other
		/// types go through the generic ret check.
		/// </summary>
		public static string PLAY_URL_CMD="playVodUrl";
		public static string PLAY_LOCAL_URL="playLocalUrl";
		public static string GET_PLAY_INFO_CMD="getVodPlayInfo";
		public static string START_DOWNLOAD_CMD="startDownload";
		public static string STOP_DOWNLOAD_CMD="stopDownload";
		public static string GET_VOD_ERROR_INFO="getVodErrorInfo";
		public static string STOP_ALL_VOD_TASK_CMD="stopAllVodSession";
		public static string POST_STAT_INFO="postSdkStaticInfo";
		public static string GET_VOD_TASK_INFO="getVodTaskInfo";

	}

}
