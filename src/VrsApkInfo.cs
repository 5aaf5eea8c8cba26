/*
 * Shapes for the JSON replies of the app, update and search services. CommonResponse carries only
 * a result code and error text. The list types share one paging shape and differ only in what the
 * list holds. VrsSearchResultInfo splits a single search reply into per-category sections: video
 * albums hold MovieInfo lists, games, apps and books hold BoxApkInfo lists, and models hold
 * PictureInfo lists.
 */
using System.Collections.Generic;
using UnityEngine;
using Download.Data;

internal class CommonResponse
{
    public int rtn = 0;
    public string errMsg;
    /// <summary>
    /// Puts both fields on one bracketed line for log output.
    /// </summary>
    public override string ToString()
    {
        return "[ rtn = " + rtn + " errMsg = " + errMsg + " ]";
    }
}

public class VrsAppListInfo
{
    public int total = 0;
    public int start = 0;
    public int rows = 0;
    public int length = 0;
    public List<BoxApkInfo> list;
}

public class VrsAppUpdateInfo
{
    public int id;
    public string appId;
    public int appKey;
    public string title;
    public int type;
    public string versionName;
    public int versionCode;
    public string packageName;
    public long releaseDate;
    public long updateDate;
    public long fileSize;
}

/// <summary>
/// Each upper-case field takes the search section of the same name; a category absent from the
/// reply leaves its field null.
/// </summary>
public class VrsSearchResultInfo
{
    public VrsSearchResultAlbumInfo ALBUM;
    public VrsSearchResultAlbumInfo LIGHTALBUM;
    public VrsSearchResultAppInfo GAME;
    public VrsSearchResultAppInfo APP;
    public VrsSearchResultAppInfo BOOK;
    public VrsSearchResultGalleryInfo MODEL;
}

public class VrsSearchResultAlbumInfo
{
    public int total = 0;
    public int start = 0;
    public int rows = 0;
    public int length = 0;
    public List<MovieInfo> list;
}

public class VrsSearchResultAppInfo
{
    public int total = 0;
    public int start = 0;
    public int rows = 0;
    public int length = 0;
    public List<BoxApkInfo> list;
}

public class VrsSearchResultGalleryInfo
{
    public int total = 0;
    public int start = 0;
    public int rows = 0;
    public int length = 0;
    public List<PictureInfo> list;
}

/// <summary>
/// Same paging fields as the other result pages, with the list entries kept as plain strings.
/// </summary>
public class VrsSearchResultEmptyInfo
{
    public int total = 0;
    public int start = 0;
    public int rows = 0;
    public int length = 0;
    public List<string> list;
}
