/*
 * Builds the image URLs of posters, app icons and app snapshots at the size a view asks for. An
 * item that carries its own image URL (MovieInfo.image, BoxHostwordInfo.poster, PictureInfo.poster,
 * BoxApkInfo.image) is asked for at that URL with the size added as w and h; otherwise the URL is
 * built on the CMS base (DataSourceProxy.CMS_V1_BASEURL, read on each call):
 *   videos     {base}images/videos/{id}?w={w}&h={h}
 *   photos     {base}images/photos/{id}?w={w}&h={h}
 *   app icon   {base}images/apps/{appId}/icon?w={w}&h={h}
 *   3D icon    {base}images/apps/{appId}/stereoicon        (a left-right image, shown in mode 0)
 *   snapshots  {base}images/apps/{appId}/snapshots/{i}?w={w}&h={h}, i = 0..4
 */
using System.Collections.Generic;

public static class TDImageWrap
{
	/// <summary>
	/// The store shows five snapshots of an app (StoreDetailScrollview and AppImageViewer read the
	/// first five).
	/// </summary>
	public const int APP_SNAPSHOT_COUNT = 5;

	public static string getVideoPoster (CmsContextItem item, int width, int height)
	{
		IResourceInfo content = item.content;
		if (content is MovieInfo) {
			return getVideoPoster ((MovieInfo)content, width, height);
		}
		if (content is BoxHostwordInfo) {
			return withSize (((BoxHostwordInfo)content).poster, width, height);
		}
		if (content is PictureInfo) {
			PictureInfo picture = (PictureInfo)content;
			if (string.IsNullOrEmpty (picture.poster)) {
				return getPhotoPoster (picture.id, width, height);
			}
			return withSize (picture.poster, width, height);
		}
		if (content is BoxApkInfo) {
			BoxApkInfo apk = (BoxApkInfo)content;
			if (string.IsNullOrEmpty (apk.image)) {
				return getAppIcon (apk.appId, width, height);
			}
			return withSize (apk.image, width, height);
		}
		BoxLog.debug ("getVideoPoster no poster for " + content);
		return string.Empty;
	}

	public static string getVideoPoster (MovieInfo info, int width, int height)
	{
		if (string.IsNullOrEmpty (info.image)) {
			return getShortVideoPoster (info.albumId + string.Empty, width, height);
		}
		return withSize (info.image, width, height);
	}

	public static string getVideoDetailPoster (BoxMoviewDetailInfo info, int width, int height)
	{
		return getVideoPoster (info, width, height);
	}

	public static string getShortVideoPoster (string id, int width, int height)
	{
		return withSize (DataSourceProxy.CMS_V1_BASEURL + "images/videos/" + id, width, height);
	}

	public static string getPhotoPoster (int id, int width, int height)
	{
		return withSize (DataSourceProxy.CMS_V1_BASEURL + "images/photos/" + id, width, height);
	}

	public static string getSteroAppIcon (string appId)
	{
		return DataSourceProxy.CMS_V1_BASEURL + "images/apps/" + appId + "/stereoicon";
	}

	public static string getAppIcon (string appId, int width, int height)
	{
		return withSize (DataSourceProxy.CMS_V1_BASEURL + "images/apps/" + appId + "/icon", width, height);
	}

	public static List<string> getAppSnapshotUrls (int appId, int width, int height)
	{
		List<string> urls = new List<string> ();
		for (int i = 0; i < APP_SNAPSHOT_COUNT; i++) {
			urls.Add (withSize (DataSourceProxy.CMS_V1_BASEURL + "images/apps/" + appId + "/snapshots/" + i, width, height));
		}
		return urls;
	}

	/// <summary>
	/// Adds the size as query parameters w and h; an empty URL stays empty.
	/// </summary>
	private static string withSize (string url, int width, int height)
	{
		if (string.IsNullOrEmpty (url)) {
			return string.Empty;
		}
		return url + (url.Contains ("?") ? "&" : "?") + "w=" + width + "&h=" + height;
	}
}
