/// <summary>
/// Holds an image's path, author, description, tags, timing and display-adjustment values as public
/// fields, with constants 1, 2 and 3 for local, online and cloud sources.
/// </summary>
public class PhotoInfoObject {

	public string filepath;
	public string title;
	public long createTime;
	public int mode;
	public int comeFrom;
	public int mId;
	public int mAuthorId;
	public string mAuthorName;
	public string mDescription;
	
	public string poster;
	public string tags;
	public int adjustMode ;
	public double adjustParallax; 
	public long lastModify;
	public const int IMAGE_SOURCE_TYPE_LOCAL=1;
	public const int IMAGE_SOURCE_TYPE_ONLINE=2;
	public const int IMAGE_SOURCE_TYPE_CLOUD=3;
	
	public PhotoInfoObject(){
		
	}
	
}
