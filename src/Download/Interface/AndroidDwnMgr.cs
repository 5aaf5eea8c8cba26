/*
 * Implements IDownload by calling a native download service through Unity's Android bridge. Each
 * method forwards to a named Java method on either the interface object or the manager class that
 * init() takes from Androidispacher, so init must run before any other call. Download records
 * arrive as JSON strings, which LitJson parses and copyData copies into video (type 3), gallery
 * (type 4) or APK (any other type) DownloadInfo objects. getInstallApps parses the installed-app
 * JSON with Newtonsoft, filters it by type and orders it by the preset package ranks that init
 * fills in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Download.Data;
using Newtonsoft.Json;

namespace Download.Interface
{
	public class AndroidDwnMgr : IDownload
	{
		/// <summary>
		/// Static, so every instance shares the Java handles set by the last init call.
		/// </summary>
		private static AndroidJavaClass DownloadManagerClass;
		private static AndroidJavaObject mDownloadInterfaceObject;
		private static AndroidDwnMgr thizz;
		
		public override void init()
		{
			
			DownloadManagerClass = Androidispacher.Instance.DownloadManagerClass;
			mDownloadInterfaceObject = Androidispacher.Instance.mDownloadInterfaceObject;

			// Clearing first lets init run more than once without Add throwing on duplicate keys.
			// Lower ranks sort first, and getInstallApps gives unlisted packages 10000.
			presetAppsSortMap.Clear();
			presetAppsSortMap.Add("com.pelbefen.tdweather", 0);
			presetAppsSortMap.Add("com.pelbefen.pet",1);
			presetAppsSortMap.Add("com.pelbefen.music", 2 );
			presetAppsSortMap.Add("com.pelbefen.planet", 3);
			
			presetAppsSortMap.Add("cn.tenone.archery", 100);
			presetAppsSortMap.Add("com.android.gamewushi2", 101);
			presetAppsSortMap.Add("net.mountainsheep.minigore2", 102);
			presetAppsSortMap.Add("com.vectorunit.redcmgeplaycn", 103);
		}

		private static Dictionary<string, int> presetAppsSortMap = new Dictionary<string, int>();
		
		/// <summary>
		/// isRealTime is passed straight to the Java side. A null or empty reply gives null, and a
		/// reply that is not a JSON array gives an empty list. Errors parsing downloadType are not
		/// caught here, unlike in copyData.
		/// </summary>
		public override List<DownloadInfo> getDownloadList(bool isRealTime = false)
		{
			string retStr = string.Empty;
			retStr = mDownloadInterfaceObject.Call<string>("getDownloadList", isRealTime);
			
			if (retStr == null || retStr.Length == 0) {
				return null;
			}
			
			LitJson.JsonData retObj = LitJson.JsonMapper.ToObject(retStr);
			List<DownloadInfo> list = new List<DownloadInfo>();
			
			if (retObj.IsArray) {
				DownloadInfo infoTemp;
				for (int i = 0; i < retObj.Count; i++) {
					if(int.Parse(retObj[i]["downloadType"].ToString()) == DownloadInfo.DOWNLOAD_TYPE_VIDEO)
					{
						infoTemp = new VideoDownloadInfo();
					}
					else if(int.Parse(retObj[i]["downloadType"].ToString()) == DownloadInfo.DOWNLOAD_TYPE_GALLERY)
					{
						infoTemp = new GalleryDownloadInfo();
					}
					else
					{
						infoTemp = new APKDownloadInfo();
					}
					
					copyData(infoTemp, retObj[i]);
					list.Add(infoTemp);
				}	 
			}
			
			return list;
		}
		
		/// <summary>
		/// Fields are filled in the order shown. The empty catch means a missing or malformed key
		/// leaves that field and every later one at their defaults, and skips decodeUserData.
		/// </summary>
		private void copyData(DownloadInfo info, LitJson.JsonData raw)
		{
			string debugTemp = string.Empty;
			try {
				info.downloadId = int.Parse(raw["downloadId"].ToString());
				debugTemp+= info.downloadId+"\n";
				info.mUserData = raw["mUserData"].ToString();
				debugTemp+= info.mUserData+"\n";
				info.mTitle = raw["mTitle"].ToString();
				debugTemp+= info.mTitle+"\n";
				info.starttime = raw["starttime"].ToString();
				debugTemp+= info.starttime+"\n";
				info.finishtime = raw["finishtime"].ToString();
				debugTemp+= info.finishtime+"\n";
				info.mPath = raw["mPath"].ToString();
				debugTemp+= info.mPath+"\n";
				info.mFileSize = long.Parse(raw["mFileSize"].ToString());
				debugTemp+= info.mFileSize+"\n";
				info.downloadUrl = raw["downloadUrl"].ToString();
				debugTemp+= info.downloadUrl+"\n";
				info.downloadType = int.Parse(raw["downloadType"].ToString());
				debugTemp+= info.downloadType+"\n";
				info.downloadSpeed = long.Parse(raw["downloadSpeed"].ToString());
				debugTemp+= info.downloadSpeed+"\n";
				info.state = int.Parse(raw["state"].ToString());
				debugTemp+= info.state+"\n";
				info.errorCode = int.Parse(raw["errorCode"].ToString());
				debugTemp+= info.errorCode+"\n";
				info.progress = int.Parse(raw["progress"].ToString());
				debugTemp+= info.progress+"\n";

				info.decodeUserData(info.mUserData);
			} catch (Exception) {
			}
		}
		
		/// <summary>
		/// Looks up one record by beankey and applies the same type 3 / type 4 / other mapping as
		/// getDownloadList; an empty reply gives null.
		/// </summary>
		public override DownloadInfo getDownloadInfo(string beankey)
		{
			string infoStr = mDownloadInterfaceObject.Call<string>("getDownloadInfo", beankey);
			BoxLog.debug("infostr=" + infoStr);
			if (infoStr == null || infoStr.Length == 0) {
				return null;
			}

			LitJson.JsonData retObj = LitJson.JsonMapper.ToObject(infoStr);
			BoxLog.debug("retObj="+retObj);
			BoxLog.debug("downloadType="+retObj["downloadType"]);
			DownloadInfo infoTemp;

			int type = int.Parse(retObj["downloadType"].ToString());
			if(type == DownloadInfo.DOWNLOAD_TYPE_VIDEO)
			{
				infoTemp = new VideoDownloadInfo();
			}
			else if(type == DownloadInfo.DOWNLOAD_TYPE_GALLERY)
			{
				infoTemp = new GalleryDownloadInfo();
			}
			else
			{
				infoTemp = new APKDownloadInfo();
			}
			
			
			
			copyData(infoTemp, retObj);
			
			return infoTemp;
		}
		
		/// <summary>
		/// Returns the task id the native side assigns; the pause, resume, delete and start calls
		/// take that id.
		/// </summary>
		public override int createAppTask(string jsonArgs)
		{
			int taskid = mDownloadInterfaceObject.Call<int>("createAppTask", jsonArgs);
			
			return taskid;
		}
		
		public override void startDownloadTaskFirst(int taskId)
		{
			mDownloadInterfaceObject.Call("startDownloadTaskFirst", taskId);
		}
		
		public override int resumeDownloadTask(int taskId)
		{
			return mDownloadInterfaceObject.Call<int>("resumeDownloadTask", taskId);
			
		}
		
		public override void pauseDownloadTask(int taskId)
		{
			mDownloadInterfaceObject.Call("pauseDownloadTask", taskId);
		}
		
		public override void deleteDownloadTask(int taskId)
		{
			mDownloadInterfaceObject.Call("deleteDownloadTask", taskId);
		}
		
		/// <summary>
		/// Called on the Java class statically, not on the interface instance.
		/// </summary>
		public override int getInstallState(string packageName, int versionCode)
		{
			return DownloadManagerClass.CallStatic<int>("getInstallState", packageName, versionCode);
		}
		
		private static Comparison<AppInfoObject> de;
		
		/// <summary>
		/// showType 0 returns the parsed list as is, unfiltered and unsorted. Any other value keeps
		/// only apps whose type equals showType, drops the gallery package and sorts the rest by
		/// preset rank. A null or empty reply gives an empty list.
		/// </summary>
		public override List<AppInfoObject> getInstallApps(int showType)
		{
			BoxLog.debug("getInstallApps DownloadManagerClass=" + DownloadManagerClass);
			string retstr = DownloadManagerClass.CallStatic<string>("getInstallApps");
			BoxLog.debug("getInstallApps ret=" + retstr);
			
			if (retstr == null || retstr.Length == 0) {
				return new List<AppInfoObject>();
			}

			List<AppInfoObject> list = JsonConvert.DeserializeObject<List<AppInfoObject>> (retstr);

			if (showType == 0) //显示全部的
			{
				return list;
			} else {
				List<AppInfoObject> tempList = new List<AppInfoObject>();

				foreach (AppInfoObject tempInfo in list) {
					if (tempInfo.type == showType && !"com.pelbefen.gallery".Equals(tempInfo.packagename)) {
						BoxLog.debug("tempInfo="+tempInfo.title);
						tempList.Add(tempInfo);
					}
				}

				// Lower rank comes first: weather (0) before pet (1), and archery (100) before an
				// unlisted app (10000). Two apps with the same rank get no rank-based order.
				tempList.Sort((AppInfoObject app1, AppInfoObject app2) => {
					
					int score1 = presetAppsSortMap.ContainsKey(app1.packagename)
						? presetAppsSortMap[app1.packagename] :10000;

					int score2 = presetAppsSortMap.ContainsKey(app2.packagename)
						? presetAppsSortMap[app2.packagename] :10000;

					if (score1 != score2)
					{
						return score1 - score2;
					}

					return 0;
				});

				foreach (AppInfoObject tempInfo in tempList) {
					BoxLog.debug("tempInfo sort="+tempInfo.title);
				}

				// The foreach casts every entry to APKDownloadInfo, so the list for showType must
				// hold only APK records.
				List<DownloadInfo> downloadInfo = DELocalManager.getInstance().getTypeDownloadLists(showType, false);
				int unfinish = 0;
				foreach (APKDownloadInfo tempInfo in downloadInfo) {

					if(!tempInfo.isFinish())
					{
						unfinish++;
						continue;
					}
				}

				return tempList;
			}
		}
	}
}
