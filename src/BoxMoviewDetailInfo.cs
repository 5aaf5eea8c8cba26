/*
 * Extends the movie list record with detail-page fields such as language, episode counts and a
 * list of renditions. Each rendition describes one stream with its own videoId, frame size and bit
 * rate, and the two check methods scan that list by name.
 */
using System.Collections.Generic;

public class BoxMoviewDetailInfo : MovieInfo
{
	public string producer;//生产设计

	public string language;//当前电影的播放语言

	public string summary;//简介

	public string classification;//分类

	public bool downloadable;

	public bool isFree;

	public List<string> models;//模块

	public List<string> editors;//编剧

	public int total;//共x集

	public int episode;//当前集

	public string uploadUser;//电影上传者

	public List<SolutionInfo> renditions;//电影支持的清晰度列表

	public class SolutionInfo
	{
		public int id;

		public int videoId;//该清晰度对应的视频素材id
		
		public string name;//清晰度名
		
		public string type;

		public int width;

		public int height;

		public int bitRate;//视频素材码率
	}
	
	/// <summary>
	/// Returns true as soon as one rendition's name equals "720P" exactly. The comparison is
	/// case-sensitive, so "720p" does not match, and a null or empty list gives false.
	/// </summary>
	public bool has720Redition() {
		if (renditions != null && renditions.Count > 0) {
			foreach (BoxMoviewDetailInfo.SolutionInfo info in renditions) {
				if (info.name == "720P") {
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Same scan as has720Redition, but for the name "1080P".
	/// </summary>
	public bool has1080Redition() {
		if (renditions != null && renditions.Count > 0) {
			foreach (BoxMoviewDetailInfo.SolutionInfo info in renditions) {
				if (info.name == "1080P") {
					return true;
				}
			}
		}
		return false;
	}
}
