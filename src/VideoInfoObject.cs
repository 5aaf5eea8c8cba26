/// <summary>
/// Plain public fields describing a video, with VTYPE constants 0 for local and 1 for online.
/// </summary>
public class VideoInfoObject {

	
	public string vName;
	public int vType;
	public string videoPath;
	public string postUrl;
	public string albumnId;
	public string sVid;
	public int mode;
	public string subId;

	public const int VTYPE_LOCAL=0;
	public const int VTYPE_ONLINE=1;


	public VideoInfoObject(){

	}
}
