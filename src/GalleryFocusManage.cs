/*
 * Sets up the gallery page: names it, points at its title tab object and turns on search, adds the
 * Search, Albums and Gallery tabs before base start-up, and opens gallery search when search is
 * chosen.
 */
using UnityEngine;

using DG.Tweening;

public class GalleryFocusManage : BasePageController<GalleryContentManage>
{
   

    

    protected override void pageParameterInit()
    {
        mName = "GalleryFocusManage";
        mTitle = "GalleryImagePanel/Canvas/TopTitleTab";
        configSearch(true);
    }

    protected override void afterStart()
    {
        addTab("Search");
        addTab("Albums");
        addTab("Gallery");
        base.afterStart();
    }

    protected override void searchStart()
    {
        SceneLoader.Instance.startSearchView(SearchContentManager.SEARCH_TYPE_GALLERY);
    }

    public override void OnFocusMenuClick(GameObject focusItem)
    {
        return;
    }

    

   


   
}
