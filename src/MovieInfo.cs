/*
 * Movie record parsed from JSON list replies and exposed through IResourceInfo. Id, title and
 * highlight come straight from fields. Video id, mode and duration come from the first entry in
 * films, or 0 when films is null or empty. getScore normalizes the score string to one decimal
 * place and writes it back, while getMessage, getSize and getInstallCount throw
 * NotImplementedException.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

/// <summary>
/// 用于电影列表获取电影信息的类，由于接口在这点设计上的不足，该类设计仍有问题
/// </summary>
public class MovieInfo : IResourceInfo
{
	public List<string> tags;
	
	public string updatedAt;
	
	public int albumId;
	
	public string title;
	
	//是否热门电影
	public int popular;
	
	public long playCount;
	
	public string highlight;
	
	public string score;
	
	public string region;

	public DateTime releaseDate;

	public bool light;

	//演员信息
	public List<string> actors;
	
	//导演信息
	public List<string> directors;
	
	//税电影资源信息
	public List<VideoItem> films;
	
	//电影预告片资源信息
	public List<VideoItem> trailers;

	//元数据语言
	public List<string> metaLanguages;
	
	//电影的类型
	public List<string> genres;
	
	public List<int> genres_id;
	
	//电影海报url
	public string image;

	//海报大图url以及类型
	public List<BoxMovieBaseInfoImageTypesItem> imageTypes;

	#region IResourceInfo implementation
	public int getId ()
	{
		return this.albumId;
	}

	public int getVideoId ()
	{
		if (this.films != null && this.films.Count > 0) {
			// Only the first film is consulted; later films and the trailers are ignored.
			return this.films[0].videoId;
		}
		
		return 0;
	}
	
	public int getMode(){
		if (this.films != null && this.films.Count > 0) {
			return this.films[0].mode;
		}
		
		return 0;
	}

	public string getTitle ()
	{
		return this.title;
	}

	public string getScore ()
	{
		// A missing or empty score, "0" or "0.0" becomes "6.5". A one-character score gets ".0"
		// appended, so "7" becomes "7.0".
		if (this.score == null || this.score.Length == 0 || this.score == "0.0" || this.score == "0") {
			this.score = "6.5";
		} else if (this.score.Length == 1) {
			this.score += ".0";
		} else if (this.score.Length == 2 || this.score.Length > 3) {
			this.score = float.Parse (this.score).ToString ("0.0");
		}
		
		return this.score;
	}

	public string getMessage ()
	{
		throw new NotImplementedException ();
	}

	public long getSize ()
	{
		throw new NotImplementedException ();
	}

	public int getInstallCount ()
	{
		throw new NotImplementedException ();
	}

	public string getHighlight ()
	{
		return this.highlight;
	}

	public int getDuration ()
	{
		if (this.films != null && this.films.Count > 0) {
			return this.films[0].duration;
		}
		
		return 0;
	}
	#endregion
}

public class MovieSubtitlesItem
{
	public string title;
	
	public string url;
	
	public string language;
}


public class BoxMovieBaseInfoImageTypesItem{
	public string name;
	
	public string url;
}
