/*
 * Holds one picture resource's metadata in public fields; the Newtonsoft.Json imports point to
 * JSON-mapped data. It implements IResourceInfo explicitly: id, title and description answer the
 * interface, and every other member throws NotSupportedException.
 */
using Newtonsoft.Json;
using System;
using Newtonsoft.Json.Converters;

public class PictureInfo : IResourceInfo
{
    public int id;
    public string title;
    public string poster;
    public string authorId;
    public string authorName;
    public String[] tags;
    public string type;
    public int mode;
    public string likeCount;
    public string url;
    public string image;
    public long fileSize;
    public string description;
    public string createdAt;
    public string updatedAt;
    public Links[] links;
    /// <summary>
    /// Starts as the string "0" when no value is assigned.
    /// </summary>
    public string poster3d = "0";

    #region IResourceInfo implementation

    int IResourceInfo.getId ()
    {
        return id;
    }

    /// <summary>
    /// Throws NotSupportedException, as do the score, size, install count, highlight and duration
    /// getters.
    /// </summary>
    int IResourceInfo.getVideoId ()
    {
        throw new NotSupportedException ();
    }

    string IResourceInfo.getTitle ()
    {
        return title;
    }

    string IResourceInfo.getScore ()
    {
        throw new NotSupportedException ();
    }

    string IResourceInfo.getMessage ()
    {
        return description;
    }

    long IResourceInfo.getSize ()
    {
        throw new NotSupportedException ();
    }

    int IResourceInfo.getInstallCount ()
    {
        throw new NotSupportedException ();
    }

    string IResourceInfo.getHighlight ()
    {
        throw new NotSupportedException ();
    }

    int IResourceInfo.getDuration ()
    {
        throw new NotSupportedException ();
    }

    #endregion
}
