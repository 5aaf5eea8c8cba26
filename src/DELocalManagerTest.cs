/*
 * Draws a debug panel of IMGUI buttons in two columns of fixed-size rectangles. Each button logs a
 * label, and some also call DELocalManager or NativeInterfaceHelper using the first app from the
 * fake data.
 */
using UnityEngine;
using System.Collections.Generic;
using Download.Data;

public class DELocalManagerTest : MonoBehaviour {
	
	
	private const float left = 10.0f;
	
	private const float top = 10.0f;
	
	private const float width = 150.0f;
	
	private const float height = 100.0f;
	
	
	void OnGUI() {
		List<BoxApkInfo> apps = FAKE_CMSAPPDATA.getInstance ().getInfoDataList ();
		// The fake list must hold at least one app, or this index throws on every OnGUI call.
		BoxApkInfo appInfo = apps [0];
		string testPackageName =appInfo.packageName;
		
		float inteval = 10;
		// Row i sits at y = top + i*(inteval+height); for example, row 2 is at 10 + 2*110 = 230.
		if (GUI.Button (new Rect (left, top + 0 * (inteval+height), width, height), "Start Download")) {
			
			BoxLog.debug("Start Download");
			startDownloadApp ();
		}
		
		if (GUI.Button (new Rect (left, top + 1 * (inteval+height), width, height), "syncDownloadInfo")) {
			BoxLog.debug("syncDownloadInfo");
			// Passing false prints the cache as it stands, without a fresh sync.
			List<DownloadInfo> infos= DELocalManager.getInstance().getDownloadLists(false);

			for(int i=0;i<infos.Count;i++){
				BoxLog.debug("hi:"+i+"   "+infos[i].ToString());
			}
			
			BoxLog.debug("list:"+infos.Count);
		}
	
		
		if (GUI.Button (new Rect (left, top + 2 * (inteval+height), width, height), "pauseDownloadTask")) {
			
			BoxLog.debug("Pause");
			
		}
		if (GUI.Button (new Rect (left, top + 3 * (inteval+height), width, height), "resumeDownloadTask")) {
			
			BoxLog.debug("Resume");
			
		}
		
		
		if (GUI.Button (new Rect (210, top + 0 * (inteval+height), width, height), "launchApp")) {
			BoxLog.debug("launchApp");
			
		}
		if (GUI.Button (new Rect (210, top + 1 * (inteval+height), width, height), "replaceDownloadUrl")) {
			BoxLog.debug("Resume");
			NativeInterfaceHelper.getInstance().replaceDownloadUrl(testPackageName, "");
			
		}
		 
	}

	public void startDownloadApp() {
		List<BoxApkInfo> apps= FAKE_CMSAPPDATA.getInstance().getInfoDataList() ;
		BoxApkInfo appInfo = apps [0];
	}

}
