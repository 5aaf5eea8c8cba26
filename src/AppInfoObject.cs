/*
 * Holds an app's catalog and package fields. It builds an icon URL from the app's numeric id and
 * formats a short summary string.
 */
using UnityEngine;
using System;
using LitJson;

public class AppInfoObject {

    private const string ICON_URL_FORMAT = "http://models.appstore.example/public/model/apps/{0}/model.mdl";

	public string appId;
	
	public int appKey;

    public string title = string.Empty;

    public string packagename = string.Empty;

    public int versionCode;

    public string versionname = string.Empty;

    public int type;

    public long fileSize;

    public string downloadUrl;

	public int packageType;

	public string remoteVersion;

	public string controlUrl;
	
	public string displayMode;
	
	public AppInfoObject() {

	}

    public string getAppIcon()
    {
        // Int32.Parse throws FormatException when appId is not numeric, and an id of 0 or below
        // returns null. For example, appId "17" parses to 17, which is above 0, so 17 fills the
        // template.
        if (appId != null && Int32.Parse(appId) > 0)
        {
            return string.Format(ICON_URL_FORMAT, appId);
        }
        return null;
    }

    public string toString() {
        return "AppInfoObject [title="+title+", versionCode="+ versionCode + ", packagename=" + packagename + ", versionname=" + versionname +
            ", type=" + type+ "]";
    }
}
