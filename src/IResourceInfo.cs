/// <summary>
/// 提供视频详情需要实现的接口，主要用做热门搜索栏目中视频的统一数据.
/// </summary>
public interface IResourceInfo
{
    int getId();

    int getVideoId();


    string getTitle();

    string getScore();

    string getMessage();

    /// <summary>
    /// This returns a long, unlike the int getters, so values beyond the int range still fit.
    /// </summary>
    long getSize();

    int getInstallCount();

    string getHighlight();

    int getDuration();

}
