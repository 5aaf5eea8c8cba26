/*
 * Sets up the video page controller. It names the controller, points it at the top title tab,
 * enables search and adds six tabs, Search through Upload, before the base start-up runs. The
 * search action opens the search view with the video page type.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 该对象管理多个对象
/// </summary>
public class VideoFocusManager : BasePageController<VideoContentManager>
{ 
    private const int SEARCH_PAGE_TYPE_VIDEO = 0;

    protected override void pageParameterInit()
    {
        mName = "VideoFocusManager";
        mTitle = "VideoPanel/Canvas/TopTitleTab";
        configSearch(true);
    }

    protected override void afterStart()
    {
        addTab("Search");
        addTab("Recommend");
        addTab("Movie");
        addTab("Game");
        addTab("Life");
        addTab("Upload");
        base.afterStart();
    }
    /// <summary>
    /// 开始搜索
    /// </summary>
    protected override void searchStart()
    {
        // SEARCH_PAGE_TYPE_VIDEO is passed so the search view is opened for the video page type.
        SceneLoader.Instance.startSearchView(SEARCH_PAGE_TYPE_VIDEO);
    }
}
