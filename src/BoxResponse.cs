/*
 * Result codes of a server request. OK and NETWORK_EXCEPTION are the 0 and -1 that the request
 * tasks hand to their completions (see RequestGetFileTask), so UrlsManager can compare them.
 */
namespace InitializeSingleton
{
	public class BoxResponse
	{
		public enum RTN
		{
			OK = 0,
			NETWORK_EXCEPTION = -1
		}
	}
}
