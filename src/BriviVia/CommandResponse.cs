/*
 * Shapes a JSON command reply takes when mapped by LitJson.
 */
namespace BriviVia{
	public class CommandResponseEnitity{
		public int vod_resp_code;
	}

	public class CommandResponse {
		public int ret;
		public CommandResponseEnitity resp;
	}

}
