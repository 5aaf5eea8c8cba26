/*
 * Serves as the default download backend, with no-op task operations: it lists the fake records
 * and reports no info (null), no install state (-1), no created task (-1) and no installed apps
 * (null). AndroidDwnMgr, which is assigned in its place on Android, derives from it.
 */
using UnityEngine;
using System.Collections.Generic;
using Download.Data;


namespace Download.Interface
{
	public class IDownload
	{

		public IDownload()
		{

		}
		
		public virtual void init() {
		}
		public virtual List<DownloadInfo> getDownloadList(bool isRealTime=false) {
			return FAKE_CMSAPPDATA.getInstance().getDownloadDataList();
		}
		public virtual DownloadInfo getDownloadInfo(string beankey) {
			return null;
		}
		public virtual void pauseDownloadTask(int taskId) {

		}
		public virtual void startDownloadTaskFirst(int taskId)
		{

		}
		public virtual int resumeDownloadTask(int taskId) {
			return 0;
		}
		public virtual void deleteDownloadTask(int taskId) {

		}
		
		public virtual int createAppTask(string jsonArgs) {
			return -1;
			
		}
		
		public virtual int getInstallState(string packageName,int versionCode) {
			return -1;
		}
		public virtual List<AppInfoObject> getInstallApps(int showType) {
			return null;
		}
	}

}
