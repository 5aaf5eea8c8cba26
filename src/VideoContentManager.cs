/*
 * Runs the video section's tab galleries. init pairs each tab with its Gallery, places the tabs 80
 * units apart and gives the first tab nine blank placeholders until the video module reply
 * arrives. The short-video reply fills tabs 1 to 4 by category name. SwitchTab slides the
 * container so the chosen tab sits at x 0 and hides the other tabs once the slide ends. Focus
 * moves and clicks go to the gallery at mCurPosition; a click on the first tab opens detail and
 * slides VideoPanel away, and OnFocusAgain slides it back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class VideoContentManager : BaseContentController
{
    List<VideoInfoObject> mLocalVideoList;
    CmsModuleInfo mBoxGalleryInfo;
    /// <summary>
    /// Local x of each tab inside this container, so at most five tabs fit. SwitchTab moves the
    /// container to the negative of the same entry: tab 2 sits at 160, so the container moves to
    /// -160.
    /// </summary>
    float[] pos = { 0, 80, 160, 240, 320};
    /// <summary>
    /// Index of the clicked item in its gallery, kept so OnFocusAgain reverses the detail animation
    /// on the same poster.
    /// </summary>
    private int mGazePosition = 0;
    private bool mIsRapidInit = false;

    public bool hasLoadModuleInfo = false;
    /// <summary>
    /// Set before the short-video request is sent, so SwitchTab does not send a second request
    /// while the first is pending.
    /// </summary>
    private bool hasLoadShortVideo = false;
    private bool hasLoadLocalList = false;
    private bool hasLoadHistoryList = false;
    private bool hasClick = false;

    public VideoContentManager()
    {
    }


    protected override void init()
    {
        // Galleries are appended in tab order, so mCoverFlowList[i] belongs to mContentTabs[i],
        // which every method below relies on.
        int topMenuCount = mContentTabs.Count;

        for (int i = 0; i < topMenuCount; i++)
        {
            Gallery gallery = mContentTabs[i].GetComponent<Gallery>();
            gallery.SetHasParentFocus(true);
            mCoverFlowList.Add(gallery);
            mContentTabs[i].transform.localPosition = new Vector3(pos[i], mContentTabs[i].transform.localPosition.y, mContentTabs[i].transform.localPosition.z);
            // Only the current tab stays active; SwitchTab turns the others on when needed.
            mContentTabs[i].SetActive(i == mCurPosition);
        }

        List<CmsContextItem> videoLoad = new List<CmsContextItem>();

        // Nine blank items give the first tab placeholder cards while the real list loads, and the
        // gaze collider is disabled for them.
        const int  MAX_SIZE = 9;

        for (int i = 0; i < MAX_SIZE; i++)
        {
            videoLoad.Add( new CmsContextItem());
        }

        VideoInfoAdapter oemAdapter = new VideoInfoAdapter(videoLoad);

        mCoverFlowList[0].setAdapter(oemAdapter);
        mCoverFlowList[0].enableGazeCollider(false);

        DataSourceProxy.ShareInstance().requestCmsModuleInfoInfo(DataSourceProxy.MODULE_VIDEO, (rtn, errMessage, boxGalleryInfo) =>
        {
            // The reply can arrive after this object is destroyed, and touching the tabs then
            // would fail.
            if (isDestroy)
            {
                return;
            }
            hasLoadModuleInfo = true;
            mBoxGalleryInfo = boxGalleryInfo;

            // Every module item's contents are flattened in order into one list, so the first tab
            // shows all entries as a single row.
            if (boxGalleryInfo != null && boxGalleryInfo.data != null && boxGalleryInfo.data.Count > 0)
            {
                IList<CmsModuleInfoItem> itemList = boxGalleryInfo.data;

                List<CmsContextItem> showList = new List<CmsContextItem>();

                foreach (CmsModuleInfoItem child in itemList)
                {
                    foreach (CmsContextItem subItem in child.contents)
                    {
                        showList.Add(subItem);
                    }
                }

                VideoInfoAdapter oemAdapter2 = new VideoInfoAdapter(showList);
                mCoverFlowList[0].setAdapter(oemAdapter2);

            }
            else
            {
                // On a non-zero rtn the gallery is cleared and an empty tip is shown. A zero rtn
                // with no data gets an empty adapter instead, which replaces the placeholders.
                if (rtn != 0)
                {
                    mCoverFlowList[0].Clear();
                    EmptyTips.ShowEmpty(mContentTabs[0].transform, string.Empty, true);
                }
                else
                {
                    VideoInfoAdapter oemAdapter2 = new VideoInfoAdapter(new List<CmsContextItem>());
                    mCoverFlowList[0].setAdapter(oemAdapter2);
                }

            }
        });
        // Started at once rather than on SwitchTab, so tabs 1 to 4 usually have data before they
        // are shown.
        LoadShortVideo();

    }
    public void setInitialNow(bool isRapidInit)
    {
        mIsRapidInit = isRapidInit;
    }
    /**
     * 加载推荐栏目以外的类型
     */
    void LoadShortVideo()
    {
        if (isDestroy)
        {
            return;
        }
        hasLoadShortVideo = true;
        DataSourceProxy.ShareInstance().requestCmsModuleInfoInfo(DataSourceProxy.MODULE_SHORTVIDEO, (rtn, errMessage, boxGalleryInfo) =>
        {
            if (isDestroy)
            {
                return;
            }
            // Each of tabs 1 to 4 must have a Loading child, and it is removed whether or not the
            // request succeeded.
            Destroy(mContentTabs[1].transform.FindChild("Loading").gameObject);
            Destroy(mContentTabs[2].transform.FindChild("Loading").gameObject);
            Destroy(mContentTabs[3].transform.FindChild("Loading").gameObject);
            Destroy(mContentTabs[4].transform.FindChild("Loading").gameObject);

            if (rtn != 0)
            {
                EmptyTips.ShowEmpty(mContentTabs[1].transform, string.Empty, true);
                EmptyTips.ShowEmpty(mContentTabs[2].transform, string.Empty, true);
                EmptyTips.ShowEmpty(mContentTabs[3].transform, string.Empty, true);
                EmptyTips.ShowEmpty(mContentTabs[4].transform, string.Empty, true);
            }
            else
            {

                if (boxGalleryInfo != null && boxGalleryInfo.data != null
                            && boxGalleryInfo.data.Count > 0)
                {
                    IList<CmsModuleInfoItem> itemList = boxGalleryInfo.data;
                    foreach (CmsModuleInfoItem child in itemList)
                    {

                        // Names map to fixed tabs: movie to 1, game to 2, life to 3, upload to 4.
                        // Unknown names are ignored, a tab with no matching name gets no adapter
                        // here, and a repeated name leaves the last list.
                        if (child.name == "movie")
                        {
                            List<CmsContextItem> adapterList = child.contents;
                            HomeMovieAdapter<CmsContextItem> oemAdapter = new HomeMovieAdapter<CmsContextItem>(adapterList);
                            mCoverFlowList[1].setAdapter(oemAdapter);
                        }
                        else if (child.name == "game")
                        {
                            List<CmsContextItem> adapterList = child.contents;
                            HomeMovieAdapter<CmsContextItem> oemAdapter = new HomeMovieAdapter<CmsContextItem>(adapterList);
                            mCoverFlowList[2].setAdapter(oemAdapter);
                        }
                        else if (child.name == "life")
                        {
                            List<CmsContextItem> adapterList = child.contents;
                            HomeMovieAdapter<CmsContextItem> oemAdapter = new HomeMovieAdapter<CmsContextItem>(adapterList);
                            mCoverFlowList[3].setAdapter(oemAdapter);
                        }
                        else if (child.name == "upload")
                        {
                            List<CmsContextItem> adapterList = child.contents;
                            HomeMovieAdapter<CmsContextItem> oemAdapter = new HomeMovieAdapter<CmsContextItem>(adapterList);
                            mCoverFlowList[4].setAdapter(oemAdapter);
                        }
                    }
                }
                else
                {
                    // A successful reply with no data gives each category tab an empty adapter.
                    mCoverFlowList[1].setAdapter(new HomeMovieAdapter<CmsContextItem>(new List<CmsContextItem>()));
                    mCoverFlowList[2].setAdapter(new HomeMovieAdapter<CmsContextItem>(new List<CmsContextItem>()));
                    mCoverFlowList[3].setAdapter(new HomeMovieAdapter<CmsContextItem>(new List<CmsContextItem>()));
                    mCoverFlowList[4].setAdapter(new HomeMovieAdapter<CmsContextItem>(new List<CmsContextItem>()));
                }
            }
        });
    }

    /**
    *  切换菜单
    */
    public override void SwitchTab(int position)
    {
        BoxLog.debug("SwitchTab position = " + position + " mCurPosition = " + mCurPosition);
        // The target tab is activated first so it is visible while it slides in.
        mContentTabs[position].SetActive(true);
        // Cancels a pending tabMoveFinish from an earlier switch so it cannot hide tabs mid-slide.
        // The new call reads mCurPosition when it fires, and by then it holds this position.
        if (IsInvoking("tabMoveFinish"))
        {
            CancelInvoke("tabMoveFinish");
        }
        Invoke("tabMoveFinish", AnimDuration);

        iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(-pos[position], 0, 0), "time", AnimDuration, "islocal", true, "easetype", iTween.EaseType.easeInOutSine));
        // Only tab 1 triggers a late load, and only if init's request was never sent.
        if (position == 1 && !hasLoadShortVideo)
        {
            LoadShortVideo();
        }

        mCurPosition = position;

    }
    /// <summary>
    /// Deactivates every tab except the current one once the slide has ended.
    /// </summary>
    private void tabMoveFinish()
    {
        for (int i = 0; i < mContentTabs.Count; i++)
        {
            mContentTabs[i].SetActive(i == mCurPosition);
        }
    }

    /**
    * 寻找下一个可以获得焦点的对象
    * @param direction 方向
    * @return GameObject 对象 
    */
    public override GameObject FindFocus(ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup)
    {
        BoxLog.debug("GazeInputEnabled=" + GvrViewer.Instance.GazeInputEnabled + ",direction=" + direction);
        // With gaze input, left and right flip a whole page and return no item. Every direction,
        // up and down included, stays in this group and never reaches base.FindFocus.
        if (GvrViewer.Instance.GazeInputEnabled)
        {
            GameObject result = null;
            if (direction == ViewFocus.NextFoucsDirection.nextLeft)
            {
                mCoverFlowList[mCurPosition].FlipPageLeft();
            }
            else if (direction == ViewFocus.NextFoucsDirection.nextRight)
            {
                mCoverFlowList[mCurPosition].FlipPageRight();
            }
            mNextFocusGroup = this;
            return result;
        }
        else
        {
            // Without gaze, left and right move one item and return the gallery's new current
            // item; other directions go to the base class.
            if (direction == ViewFocus.NextFoucsDirection.nextLeft || direction == ViewFocus.NextFoucsDirection.nextRight)
            {

                GameObject result = null;

                switch (direction)
                {
                    case ViewFocus.NextFoucsDirection.nextLeft:
                        mCoverFlowList[mCurPosition].MoveLeft();
                        result = mCoverFlowList[mCurPosition].getCurrent();
                        break;
                    case ViewFocus.NextFoucsDirection.nextRight:
                        mCoverFlowList[mCurPosition].MoveRight();
                        result = mCoverFlowList[mCurPosition].getCurrent();
                        break;
                    default:
                        break;
                }

                mNextFocusGroup = this;
                return result;
            }
        }

        return base.FindFocus(direction, out mNextFocusGroup);
    }
    public override void OnFocusChange(bool hasFocus, GameObject focusItem)
    {
        base.OnFocusChange(hasFocus, focusItem);
        // Needs both focusItem and its data; an item without data keeps its current highlight.
        object item = mCoverFlowList[mCurPosition].GetGameObjectData(focusItem);
        if (focusItem == null)
        {
            return;
        }
        if (item == null)
        {
            return;
        }
        // hasFocus selects the card, and this.focused tells the adapter whether the whole group
        // has focus, which picks the title color and halo fade.
        mCoverFlowList[mCurPosition].onSelectIndexChange(focusItem, hasFocus, this.focused);
    }

    public override void OnFocusItemClick(GameObject focusItem)
    {
        // Clicks are dropped while any DOTween tween is playing, including card highlights and
        // panel slides.
        if (DG.Tweening.DOTween.TotalPlayingTweens() != 0)
        {
            return;
        }
        mGazePosition = mCoverFlowList[mCurPosition].getGazeItemIndex(focusItem);
        object item = mCoverFlowList[mCurPosition].GetGameObjectData(focusItem);
        if (item == null)
        {
            return;
        }

        // Positions 5 and above open nothing but still count as a click.
        if (mCurPosition >= 5)
        {
            hasClick = true;
            return;
        }
        string parentName = string.Empty;
        string specialName = string.Empty; //子栏目名
        string sceneName = string.Empty;

        // parentName is the localized tab label passed to the detail loader. specialName is filled
        // only for module items, and sceneName stays empty.
        switch (mCurPosition)
        {
            case 0:
                parentName = LanguageTool.Instance.GetValue("StoreContentManager_Recommend");
                break;
            case 1:
                parentName = LanguageTool.Instance.GetValue("VideoContentManager_Movie");
                break;
            case 2:
                parentName = LanguageTool.Instance.GetValue("HomeCtrl_Games");
                break;
            case 3:
                parentName = LanguageTool.Instance.GetValue("Video_Life");
                break;
            case 4:
                parentName = LanguageTool.Instance.GetValue("Video_Upload");
                break;

        }

        BoxLog.debug("item.GetType()  " + item.GetType() + ",mCurPosition=" + mCurPosition + ", mGazePosition = " + mGazePosition);

        if (item.GetType() == typeof(CmsContextItem))
        {
            CmsContextItem cmsContextItem = (CmsContextItem)item;
            if (cmsContextItem != null && cmsContextItem.content != null)
            {
                SceneLoader.Instance.loadDetail(item, parentName, specialName, sceneName, false);

                // Only the first tab animates: the clicked poster shows its detail, and
                // VideoPanel, a sibling under the same parent, moves to world y 50 over one second
                // and is then deactivated.
                if (mCurPosition == 0)
                {
                    mCoverFlowList[mCurPosition].showCurrentDetail(mGazePosition);

                    // 为了动画效果

                    Transform tran = transform.parent.FindChild("VideoPanel");
                    DG.Tweening.ShortcutExtensions.DOMoveY(tran, 50, 1f).OnComplete(() =>
                    {
                        tran.gameObject.SetActive(false);
                    });

                    BoxLog.debug(" transform.parent.FindChild ");
                }
            }
        }
        else if (item.GetType() == typeof(CmsModuleInfoItem))
        {
            CmsModuleInfoItem moduleInfoItem = (CmsModuleInfoItem)item;
            if (moduleInfoItem != null && moduleInfoItem.contents != null)
            {
                specialName = moduleInfoItem.title;
                SceneLoader.Instance.loadDetail(item, parentName, specialName, sceneName, false);
            }

        }
        // Also reached when the item matched neither type or had no content, so hasClick does not
        // mean a detail page opened.
        hasClick = true;
    }

    public bool isEmpty
    {
        get
        {
            return mCoverFlowList[mCurPosition].isEmpty;
        }
    }

    public override GameObject GetCurrentFocus()
    {
        if (mCoverFlowList == null)
        {
            return null;
        }
        return mCoverFlowList[mCurPosition].getCurrent();
    }

    public override void setChildActive()
    {
        for (int i = 0; i < mCoverFlowList.Count; i++)
        {
            // Each gallery shares its GameObject with its tab, so this leaves the same tab active
            // that tabMoveFinish would.
            mCoverFlowList[i].gameObject.SetActive(i == mCurPosition);
        }
    }

    public override void OnFocusLost()
    {
        base.OnFocusLost();
    }
    public override void OnFocusAgain()
    {
        BoxLog.debug("mCurPosition=" + mCurPosition);
        // Unless returning from search, reverses the first-tab click: it hides the detail at the
        // stored mGazePosition and reactivates VideoPanel when its tween starts after a 0.2 s
        // delay. The panel then moves back to world y 0 over one second.
        if (mCurPosition == 0 && !isGoToSearchScene)
        {
            mCoverFlowList[mCurPosition].hideCurrentDetail(mGazePosition);
            // 为了动画效果
            Transform tran = transform.parent.FindChild("VideoPanel");
            DG.Tweening.ShortcutExtensions.DOMoveY(tran, 0, 1f).SetDelay(0.2f).OnStart(() =>
            {
                tran.gameObject.SetActive(true);
            });
        }
        base.OnFocusAgain();
    }

    /// <summary>
    /// 打开详情页时调用, 隐藏当前海报
    /// </summary>
    public void hideDetailPoster()
    {
        mCoverFlowList[mCurPosition].hideCurrentPoster();
    }

    /// <summary>
    /// 关闭详情页时调用， 显示当海报
    /// </summary>
    public void showDetailPoster()
    {
        // Uses index 0 rather than the stored mGazePosition that OnFocusItemClick and OnFocusAgain
        // use.
        mCoverFlowList[mCurPosition].showCurrentDetail(0);
    }

    public void setDetailPosterVisible(bool visible)
    {
        // Forwards to the current gallery only, so posters on other tabs are left as they are.
        mCoverFlowList[mCurPosition].setCurrentPosterVisible(visible);
    }
}
