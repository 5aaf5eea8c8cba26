/// <summary>
/// Public, unchecked fields link a video to its album by id; the subtitles list stays null until
/// assigned.
/// </summary>
public class VideoItem
{
    public int videoId;

    public int albumId;

    public string title;

    public int duration;

    public string audioLanguage;

    public bool isOriginal;

    public int mode;

    public System.Collections.Generic.List<MovieSubtitlesItem> subtitles;
}
