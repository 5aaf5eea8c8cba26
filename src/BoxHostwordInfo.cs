/*
 * Data classes for a hot-search entry parsed from JSON. BoxHostwordInfo holds the entry's text,
 * poster and resource type, plus lists of jump links and filters, and each filter carries its own
 * list of conditions. The entry implements IResourceInfo, but only getTitle returns a value; every
 * other interface member throws NotImplementedException, so code reaching it through IResourceInfo
 * can only ask for the title.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

public class BoxHostwordInfo : IResourceInfo
{
	/// <summary>
	/// These two resource type names are plain static fields rather than constants, so any code can
	/// reassign them at runtime.
	/// </summary>
	public static string TYPE_GAME = "games";
	
	public static string TYPE_GALLERY = "models";
	
	//"热搜标题"
	public string title;
		
	//"热搜描述"
	public string description;
		
	//"热搜海报url"
	public string poster;
		
	//	"3d海报类型 1-左右海报 2-上下海报 3-隔行海报 4-帧序海报 5-源文件海报"
	public int poster3d;
		
	//"热搜资源类型"
	public string type;
		
	//"最近更新时间"
	public string updatedAt;
		
	//"创建时间"
	public string createdAt;
		
	public List<BoxHostwordInfoitemContextLinkObject> links;
		
	public List<BoxHostwordItemContextFilter> filters;

	#region IResourceInfo member
	public int getId ()
	{
		throw new NotImplementedException();
	}

	public int getVideoId ()
	{
		throw new NotImplementedException();
	}

	public string getTitle ()
	{
		return this.title;
	}

	public string getScore ()
	{
		throw new NotImplementedException();
	}

	public string getMessage ()
	{
		throw new NotImplementedException();
	}

	public long getSize ()
	{
		throw new NotImplementedException();
	}

	public int getInstallCount ()
	{
		throw new NotImplementedException();
	}

	public string getHighlight ()
	{
		throw new NotImplementedException();
	}

	public int getDuration ()
	{
		throw new NotImplementedException();
	}
	#endregion
}

/// <summary>
/// One filter group: a name and label, with the selectable conditions listed under it.
/// </summary>
public class BoxHostwordItemContextFilter{
	//"过滤条件	"
	public string name;
		
	//"过滤类型名"
	public string label;
		
	public List<BoxHostwordItemContextFilterCondition> conditions;
}

public class BoxHostwordInfoitemContextLinkObject
{
	//"热搜跳转标签类型名"	
	public string label;
		
	//"热搜跳转url"
	public string link;
}

public class BoxHostwordItemContextFilterCondition{
	//"过滤类型名	"
	public string lablel;
		
	//"过滤条件"
	public string link;
}
