/*
 * Runs a two-tab panoramic page, with videos in the first gallery and images in the second. It
 * slides the container sideways so the chosen tab sits at the origin. init links each tab's
 * Gallery into mCoverFlowList and fills both with three empty placeholders. When the CMS module
 * request returns, it swaps in the "movie" and "photo" contents. Focus moves, clicks and highlight
 * changes all go to the gallery at mCurPosition, so that index must stay within mCoverFlowList.
 */
using UnityEngine;


public class PanoramicContentManager : BaseContentController
{

    private System.Collections.Generic.List<VideoInfoObject> mLocalVideoList;
    private CmsModuleInfo mBoxGalleryInfo;
    private bool hasLoadModuleInfo = false;
    /// <summary>
    /// Local x offset of each tab by position: tab 0 at 0, tab 1 at 80. The container moves to the
    /// negative of the chosen entry, so selecting tab 1 puts it at x=-80 and brings that tab to the
    /// centre. Only two entries exist, so at most two tabs can be placed.
    /// </summary>
    private float[] pos = new float[] { 0, 80 };
    protected override void init()
    {
        // Removed again in OnDestroy.
        Androidispacher.Instance.RegistOnLoginStateChangedCall(onLoginStateChanged);

        // Tabs are added in order, so mCoverFlowList[i] is the gallery of mContentTabs[i]. Every
        // tab needs a Gallery component and an entry in pos.
        for (int i = 0; i < mContentTabs.Count; i++)
        {
            Gallery gallery = mContentTabs[i].GetComponent<Gallery>();
            gallery.SetHasParentFocus(false);
            mCoverFlowList.Add(gallery);
            mContentTabs[i].transform.localPosition = new Vector3(pos[i], mContentTabs[i].transform.localPosition.y, mContentTabs[i].transform.localPosition.z);
        }
        // Three empty items give each gallery something to lay out before the CMS reply arrives.
        // The adapter's fillData skips items with no content, so these slots keep the prefab's
        // defaults and do nothing when clicked.
        System.Collections.Generic.List<CmsContextItem> videoItems = new System.Collections.Generic.List<CmsContextItem>();
        for (int i = 0; i < 3; i++)
        {
            videoItems.Add(new CmsContextItem());
        }
        PanoramicImageAdapter videoAdapter = new PanoramicImageAdapter(videoItems, PanoramicImageAdapter.VIDEO_TYPE);

        mCoverFlowList[0].setAdapter(videoAdapter);

        System.Collections.Generic.List<CmsContextItem> imageItems = new System.Collections.Generic.List<CmsContextItem>();
        for (int i = 0; i < 3; i++)
        {
            imageItems.Add(new CmsContextItem());
        }
        PanoramicImageAdapter imageAdapter = new PanoramicImageAdapter(imageItems, PanoramicImageAdapter.IMAGE_TYPE);
        mCoverFlowList[1].setAdapter(imageAdapter);

        DataSourceProxy.ShareInstance().requestCmsModuleInfoInfo(DataSourceProxy.MODULE_PANORAMIC, delegate(int rtn, string errMessage, CmsModuleInfo boxGalleryInfo)
        {
            // The reply can arrive after the page is destroyed, and the galleries must not be
            // touched then.
            if (isDestroy)
            {
                return;
            }
            hasLoadModuleInfo = true;
            
            BoxLog.debug("The errMessage is : " + errMessage + ",rtn=" + rtn + ", boxGalleryInfo is : " + boxGalleryInfo + "  name=" + boxGalleryInfo);
            mBoxGalleryInfo = boxGalleryInfo;
            // A null reply leaves the placeholder adapters in place. Entries named other than
            // "movie" or "photo" are ignored, and a later matching entry replaces an earlier one's
            // adapter.
            if (boxGalleryInfo != null)
            {
                System.Collections.Generic.IList<CmsModuleInfoItem> items = boxGalleryInfo.data;
                foreach (CmsModuleInfoItem item in items)
                {
                    if (item.name == "movie")
                    {
                        PanoramicImageAdapter movieAdapter = new PanoramicImageAdapter(item.contents, PanoramicImageAdapter.VIDEO_TYPE);
                        mCoverFlowList[0].setAdapter(movieAdapter);
                    }
                    else if (item.name == "photo")
                    {
                        PanoramicImageAdapter photoAdapter = new PanoramicImageAdapter(item.contents, PanoramicImageAdapter.IMAGE_TYPE);
                        mCoverFlowList[1].setAdapter(photoAdapter);    
                    }

                }
            }
        });
        // Places the container at the current tab's offset. The image tab starts inactive and is
        // only activated by SwitchTab.
        gameObject.transform.position = new Vector3(-pos[mCurPosition], 0, 0);
        mContentTabs[1].SetActive(false);
    }
    private void onLoginStateChanged(string state){
        int state1 = Androidispacher.Instance.getLoginState();
    }

    public override void SwitchTab(int position)
    {
        BoxLog.debug("SwitchTab position = " + position + " mCurPosition = " + mCurPosition);
        // The target tab is activated before the slide so both tabs show while moving. A pending
        // tabMoveFinish is cancelled and rescheduled, so after rapid switches only the last one
        // hides the other tab, once AnimDuration has passed.
        mContentTabs[position].SetActive(true);
        if (IsInvoking("tabMoveFinish")) CancelInvoke("tabMoveFinish");
        Invoke("tabMoveFinish", AnimDuration);
        iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(-pos[position], 0, 0), "time", AnimDuration, "islocal", true, "easetype", iTween.EaseType.easeInOutSine));
        mCurPosition = position;

    }

    void tabMoveFinish()
    {
        for (int i = 0; i < 2; i++)
        {
            mContentTabs[i].SetActive(i == mCurPosition);
        }

    }
    public override GameObject FindFocus(ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup)
    {
        // In gaze mode, left and right flip a whole page and return no item while keeping this
        // group focused. Otherwise they step the gallery one item and return its new current item.
        // Up and down go to the base controller.
        if (GvrViewer.Instance.GazeInputEnabled)
        {
            GameObject focusItem = null;
            switch (direction)
            {
                case ViewFocus.NextFoucsDirection.nextLeft:
                    mCoverFlowList[mCurPosition].FlipPageLeft();
                    break;
                case ViewFocus.NextFoucsDirection.nextRight:
                    mCoverFlowList[mCurPosition].FlipPageRight();
                    break;
            }
            mNextFocusGroup = this;
            return focusItem;

        }
        if (direction == ViewFocus.NextFoucsDirection.nextLeft || direction == ViewFocus.NextFoucsDirection.nextRight)
        {
            GameObject focusItem = null;
            switch (direction)
            {
                case ViewFocus.NextFoucsDirection.nextLeft:
                    mCoverFlowList[mCurPosition].MoveLeft();
                    focusItem = mCoverFlowList[mCurPosition].getCurrent();
                    break;
                case ViewFocus.NextFoucsDirection.nextRight:
                    mCoverFlowList[mCurPosition].MoveRight();
                    focusItem = mCoverFlowList[mCurPosition].getCurrent();
                    break;
            }
            mNextFocusGroup = this;
            return focusItem;
        }
        else
        {
            return base.FindFocus(direction, out mNextFocusGroup);
        }

    }
    public override void OnFocusChange(bool hasFocus, GameObject focusItem)
    {
        // A null item or missing gallery is ignored before the base handling runs. The gallery
        // then gets the item, whether it gained focus and the focused flag to update its
        // highlight.
        if (focusItem == null)
        {
            return;
        }
        if (mCoverFlowList[mCurPosition] == null)
        {
            return;
        }
        base.OnFocusChange(hasFocus, focusItem);
        mCoverFlowList[mCurPosition].onSelectIndexChange(focusItem, hasFocus, focused);
    }
    public override void OnFocusItemClick(GameObject focusItem)
    {
        // Clicks are ignored while any DOTween tween plays, such as an item highlight fade.
        if (DG.Tweening.DOTween.TotalPlayingTweens() != 0)
        {
            return;
        }
        object item = mCoverFlowList[mCurPosition].GetGameObjectData(focusItem);
        string parentTitile = string.Empty;
        string channelId = string.Empty;
        string area = string.Empty;
        // The detail page's parent title is the localized name of the current tab. area stays
        // empty, and channelId is filled with the content's title only for gallery-type content.
        if (mCurPosition == 0)
        {
            parentTitile = LanguageTool.Instance.GetValue("Panoramic_Video");
        }
        else if (mCurPosition == 1)
        {
            parentTitile = LanguageTool.Instance.GetValue("Panoramic_Image");
        }
        BoxLog.debug("item.GetType()  " + item.GetType() + ",mCurPosition=" + mCurPosition);
        if (item.GetType() == typeof(CmsContextItem))
        {
            CmsContextItem cmsItem = (CmsContextItem)item;
            if (cmsItem.content != null && ((BoxHostwordInfo)cmsItem.content).type == BoxHostwordInfo.TYPE_GALLERY)
            {
                channelId = cmsItem.content.getTitle();
            }
            if (cmsItem != null && cmsItem.content != null)
            {
                SceneLoader.Instance.loadDetail(item, parentTitile, channelId, area, false);//到详情页面
            }
        }
    }
    public override void OnFocusMenuClick(GameObject focusItem)
    {

    }

    public override GameObject GetCurrentFocus()
    {
        // Before init adds a gallery there is nothing to return.
        if (mCoverFlowList.Count == 0)
        {
            return null;
        }
        BoxLog.debug("GetCurrentFocus = " + mCoverFlowList[mCurPosition].getCurrent());
        return mCoverFlowList[mCurPosition].getCurrent();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        Androidispacher.Instance.UnRegistOnLoginStateChangedCall(onLoginStateChanged);
    }

    public override void OnFocusAgain()
    {
    }
    public void hideDetailPoster()
    {
        mCoverFlowList[mCurPosition].hideCurrentPoster();
    }
    public void showDetailPoster()
    {
        mCoverFlowList[mCurPosition].showCurrentDetail(0);
    }
    public override void setChildActive()
    {
        // Only the current tab's gallery stays active.
        for (int i = 0; i < mCoverFlowList.Count; i++)
        {
            mCoverFlowList[i].gameObject.SetActive(i == mCurPosition);
        }
    }
}
