using System.Collections.Generic;

using Newtonsoft.Json;

public class CmsModuleInfo
{
	/// <summary>
	/// 模块名称，视频就为video
	/// </summary>
	public string name;
	
	/// <summary>
	/// 模块标题
	/// </summary>
	public string title;
	
	/// <summary>
	/// 模块描述
	/// </summary>
	public string description;
	
	/// <summary>
	/// The data.
	/// </summary>
	public List<CmsModuleInfoItem> data;
}

public class CmsModuleInfoItem
{
	/// <summary>
	/// 子模块名称，电影就为cinema
	/// </summary>
	public string name;

	/// <summary>
	/// 子模块标题
	/// </summary>
	public string title;

	public string description;

	/// <summary>
	/// 分类，横版，长方形海报栏
	/// </summary>
	public string type;
	
	public string link;
	
	public string @object;
	
	public string display;
	
	public List<CmsContextItem> contents;
}

public class CmsContextItem
{
	public CmsItemType type;
	
	[JsonIgnore]
	public IResourceInfo content;
}

public class CmsItemType
{
	public string value;
	
	public string title;
	
	public List<string> path;
}
