using System;
using System.Collections.Generic;

/// <summary>
/// APK信息
/// </summary>
public class BoxApkInfo : IResourceInfo
{
	public int id;        //应用id
	
	public string appId;   //应用包名
		
	public int appKey;//游戏中的id
		
	public int developerId;//外键，sdk_developer表的id
		
	public string developerTitle;//外键，sdk_developer表的显示名
		
	public string title;        //应用标题
		
	public int type; //应用所属类型 1：gallery; 2:game
		
	public string rate;        //应用评级

	public string description;//应用说明

	public int installationTimes;//应用下载数量

	public float score;        //应用得分

	public string versionName;//app版本

	public int versionCode;//app版本码

	public string upgradeMessage;//升级提示

	public List<BoxApkGenresItem> genres;//应用分类

	public List<string> tags;//应用标签

	public string releaseDate;//上架日期

	public string updateDate;//更新时间

	public int popular;//游戏是否热门游戏
	
	public string highlight;//应用摘要

	public string packageName;//包名

	public long fileSize;//应用文件大小

	public int price;
	
	//trie in app purchases
	public bool inAppPurchases;

	public string remark;//备注

	public string sdkVersion;//对应sdk版本  线上现有字段，弃用

	public string remoteVersion;//对应盒子版本   线上现有字段，弃用

	public string boxROMVersion;//对应系统版本  string remoteVersion

	public bool bluetoothHandle;//是否兼容蓝牙手柄

	public int packageType;//包体类型,1:general,2:d3dgss

	public string controllerConfig;//控制器适配类型

	public string appSource;//下载地址

	public string image;//应用图标

	public string displayMode;
	
	#region IResourceInfo interface implementation
	int IResourceInfo.getId ()
	{
		return this.id;
	}

	int IResourceInfo.getVideoId ()
	{
		throw new NotImplementedException ();
	}

	string IResourceInfo.getTitle ()
	{
		return this.title;
	}

	string IResourceInfo.getScore ()
	{
		return this.rate;
	}

	string IResourceInfo.getMessage ()
	{
		return this.description;
	}

	long IResourceInfo.getSize ()
	{
		return this.fileSize;
	}

	int IResourceInfo.getInstallCount ()
	{
		return this.installationTimes;
	}

	string IResourceInfo.getHighlight ()
	{
		throw new NotImplementedException ();
	}

	int IResourceInfo.getDuration ()
	{
		throw new NotImplementedException ();
	}
	#endregion
}
