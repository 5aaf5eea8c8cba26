/*
 * Drives the gallery page's tabbed content, where each tab holds a Gallery cover-flow and only the
 * current one stays shown once a slide ends. init adds a loading model to each tab, hides tabs 1
 * and 2, and registers each tab's Gallery in mCoverFlowList. It then asks for the gallery module
 * info; the reply fills the albums and online gallery tabs and sends a down-arrow key-up to
 * FocusManager. SwitchTab slides the content and schedules tabMoveFinish, while focus, click and
 * gaze calls go to the Gallery at mCurPosition.
 */
using System.Collections.Generic;
using UnityEngine;

public class GalleryContentManage : BaseContentController
{


   


    protected override void init()
    {
        for (int i = 0; i < mContentTabs.Count; i++)
        {
            // Named LoadingModel so the reply can find it with FindChild; it is placed at local z
            // -0.9 under the tab.
            GameObject loading = Instantiate(Resources.Load("Prefab/Loading")) as GameObject;
            loading.name = "LoadingModel";
            loading.transform.parent = mContentTabs[i].gameObject.transform;
            loading.transform.localPosition = new Vector3(0, 0, -0.9f);

        }

        // Needs at least three tabs; only tab 0 starts visible.
        mContentTabs[1].SetActive(false);
        mContentTabs[2].SetActive(false);
        
        for (int i = 0; i < mContentTabs.Count; i++)
        {
            Gallery mCoverFlow = mContentTabs[i].GetComponent<Gallery>();
            mCoverFlow.SetHasParentFocus(true);
            mCoverFlowList.Add(mCoverFlow);
        }

        DataSourceProxy.ShareInstance().requestCmsModuleInfoInfo(DataSourceProxy.MODULE_GALLERY, delegate(int rtn, string errMessage, CmsModuleInfo boxGalleryInfo)
        {
            if (isDestroy)
            {
                return;
            }

            // A nonzero rtn or a null info leaves mList null, so neither tab is filled.
            List<CmsModuleInfoItem> mList = rtn == 0 && boxGalleryInfo != null ? boxGalleryInfo.data : null;
            // Only tabs 0 and 1 hide their loading model; the third tab's model stays active.
            mContentTabs[0].gameObject.transform.FindChild("LoadingModel").gameObject.SetActive(false);
            mContentTabs[1].gameObject.transform.FindChild("LoadingModel").gameObject.SetActive(false);
            if (mList != null && mList.Count > 0)
            {
                foreach (CmsModuleInfoItem mCollectionInfo in mList)
                {
                    BoxLog.debug("mCollectionInfo.name=" + mCollectionInfo.name);
                    // Items are matched by name: albums fills tab 0, onlinegallery fills tab 1,
                    // and other names are skipped.
                    if (mCollectionInfo.name == "albums")
                    {
                        GalleryImageAdapter mTopContentAdapter = new GalleryImageAdapter(mCollectionInfo.contents);
                        mCoverFlowList[0].setAdapter(mTopContentAdapter);
                    }
                    else if(mCollectionInfo.name == "onlinegallery")
                    {
                        GalleryImageAdapter mTopContentAdapter = new GalleryImageAdapter(mCollectionInfo.contents);
                        mCoverFlowList[1].setAdapter(mTopContentAdapter);
                    }
                }
            }

            // A simulated down-arrow press moves focus after every reply, filled or not.
            FocusManager.Singleton.OnKeyCodeUp(KeyCode.DownArrow);

        });
    }

    /// <summary>
    /// The target tab is turned on at once so it is visible during the slide; the whole content
    /// moves to x = -80 * position, so tab 2 ends at x = -160.
    /// </summary>
    public override void SwitchTab(int position)
    {
        mCurPosition = position;
        mContentTabs[position].SetActive(true);
        // Cancelling a pending tabMoveFinish means that after quick switches only the last one
        // hides the other tabs, AnimDuration after it started.
        if (IsInvoking("tabMoveFinish"))
        {
            CancelInvoke("tabMoveFinish");
        }
        Invoke("tabMoveFinish", AnimDuration);
        iTween.MoveTo(gameObject, iTween.Hash(
                        "position", new Vector3(-80 * position, 0, 1),
                        "time", AnimDuration,
                        "islocal", true,
                        "easetype", iTween.EaseType.easeInOutSine
                        )
         );
        BoxLog.debug("SwitchTab " + position);
    }

    /// <summary>
    /// Runs when the slide ends and leaves only the tab at mCurPosition active.
    /// </summary>
    private void tabMoveFinish()
    {
        for (int i = 0; i < mContentTabs.Count; i++)
        {
            mContentTabs[i].SetActive(i == mCurPosition);
        }
    }

    public override GameObject FindFocus(ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup)
    {
        // Same rules as the category list: gaze mode flips pages and returns null, otherwise left
        // and right step one item in the current tab's Gallery.
        if (GvrViewer.Instance.GazeInputEnabled)
        {
            GameObject mCurrentItem = null;
            if (direction == ViewFocus.NextFoucsDirection.nextLeft)
            {
                mCoverFlowList[mCurPosition].FlipPageLeft();
            }
            else if (direction == ViewFocus.NextFoucsDirection.nextRight)
            {
                mCoverFlowList[mCurPosition].FlipPageRight();
            }
            mNextFocusGroup = this;
            return mCurrentItem;
        }
        if (direction == ViewFocus.NextFoucsDirection.nextLeft || direction == ViewFocus.NextFoucsDirection.nextRight)
        {

            GameObject mCurrentItem = null;
            switch (direction)
            {
                case ViewFocus.NextFoucsDirection.nextLeft:

                    mCoverFlowList[mCurPosition].MoveLeft();
                    mCurrentItem = mCoverFlowList[mCurPosition].getCurrent();

                    break;
                case ViewFocus.NextFoucsDirection.nextRight:

                    mCoverFlowList[mCurPosition].MoveRight();
                    mCurrentItem = mCoverFlowList[mCurPosition].getCurrent();
                    break;

            }
            mNextFocusGroup = this;
            return mCurrentItem;
        }
        else
        {
            return base.FindFocus(direction, out mNextFocusGroup);
        }
    }

    public override void OnFocusChange(bool hasFocus, GameObject focusItem)
    {
        base.OnFocusChange(hasFocus, focusItem);
        BoxLog.debug("OnFocusChange" + focusItem + " " + hasFocus);
        mCoverFlowList[mCurPosition].onSelectIndexChange(focusItem, hasFocus, focused);
    }

    public override void OnFocusMenuClick(GameObject focusItem)
    {
        
    }

    public override void OnFocusItemClick(GameObject focusItem)
    {
        if(GetCurrentFocus() == null)
        {
            return ;
        }
        CmsContextItem item = (CmsContextItem)mCoverFlowList[mCurPosition].GetGameObjectData(focusItem);
        BoxLog.debug("item.GetType()  " + (item == null ? null : item.GetType()) + ",mCurPosition="+mCurPosition);
        string firstTitle = string.Empty;
        // The first title comes from the tab index; tabs other than 0 and 1 get an empty first
        // title.
        switch (mCurPosition)
        {
            case 0:
                firstTitle = "精选专辑";
                break;
            case 1:
                firstTitle = "精彩分类";
                break;
        }
        if(item != null && item.content != null)
        {
            SceneLoader.Instance.loadDetail(item, firstTitle, item.content.getTitle(), string.Empty, false);
        }
        
    }

    public override GameObject GetCurrentFocus()
    {
        // Also guards a tab whose Gallery entry is null; mCurPosition must still be a valid index.
        if (mCoverFlowList == null || mCoverFlowList[mCurPosition] == null)
        {
            return null;
        }
        return mCoverFlowList[mCurPosition].getCurrent();
    }

    /// <summary>
    /// Shows the current tab's Gallery object and hides the rest.
    /// </summary>
    public override void setChildActive()
    {
        for (int i = 0; i < mCoverFlowList.Count; i++)
        {
            mCoverFlowList[i].gameObject.SetActive(i == mCurPosition);
        }
    }


    /// <summary>
    /// Re-shows the scene background before the base focus handling when this page regains focus.
    /// </summary>
    public override void OnFocusAgain()
    {
        SceneLoader.Instance.setBgObjActive(true);
        base.OnFocusAgain();   
    }
}
