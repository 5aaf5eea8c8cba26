/*
 * Download record states of the download SDK. The values are those of DownloadInfo.state, so a
 * STATE cast to int can be compared with or stored into it; NOTEXISTS is the failed state (the
 * downloaded file is gone, PanoramicImageDetail shows it as failed).
 */
namespace MELSALIOVodSDK.DownLoad
{
	public class DBDownloadInfo
	{
		public enum STATE
		{
			WAITING = 0,
			DOWNLOADING = 1,
			PAUSE = 2,
			FINISHED = 3,
			NOTEXISTS = 4
		}
	}
}
