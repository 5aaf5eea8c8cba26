/*
 * Sets up the panoramic page: its name, title bar path, search entry and localized Video and Image
 * labels. It adds the Search, Video and Image tabs in that order before the base start runs.
 * Search opens the panoramic search view.
 */
using UnityEngine;
using UnityEngine.UI;
public class PanoramicFocusManager : BasePageController<PanoramicContentManager>
{
    public Text video;
    public Text image;
    protected override void pageParameterInit()
    {
        mName = "PanoramicFocusManager";
        mTitle = "PanoramicPanel/Canvas/TopTitleTab";
        configSearch(true);
        video.text = LanguageTool.Instance.GetValue("Panoramic_Video");
        image.text = LanguageTool.Instance.GetValue("Panoramic_Image");
    }
    protected override void afterStart()
    {
        addTab("Search");
        addTab("Video");
        addTab("Image");
        base.afterStart();
    }

    protected override void searchStart()
    {
        SceneLoader.Instance.startSearchView(SearchContentManager.SEARCH_TYPE_PANORAMIC);
    }

}
