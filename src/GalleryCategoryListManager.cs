/*
 * Shows one gallery category as a cover-flow of pictures and routes focus, gaze and click input to
 * it. A caller passes the category id and two titles through setShowData before Start runs. Start
 * writes the titles and requests the category's pictures by id; the reply hides the Loading child
 * and then either binds a HomeMovieAdapter to the Gallery or shows an empty or error tip. Left and
 * right input moves or flips the Gallery, other directions go to the base FocusGroup, and a click
 * opens a detail view chosen by the picture's stereo mode.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GalleryCategoryListManager : FocusGroup
{
    public GameObject contentView;
    private Gallery mContentCoverFlow;

    public Text FirstLetter;

    public Text SecondLetter;

    private System.Object data;
    private string firsttitle;
    private string secondtitle;
    BaseAdapter mContentBaseAdapter;
    CmsGalleryCatalogList mCmsGallerCatalogList;

    /// <summary>
    /// 显示类型标题颜色
    /// </summary>
    public Color mTitleSelectColor;

    /// <summary>
    /// Must run before Start, which reads these fields; data is later cast to string and used as
    /// the category id.
    /// </summary>
    public void setShowData(System.Object data, string firsttitle, string secondtitle)
    {
        this.data = data;
        this.firsttitle = firsttitle;
        this.secondtitle = secondtitle;
    }

    // Use this for initialization
    void Start()
    {
        mContentCoverFlow = contentView.GetComponent<Gallery>();
        FirstLetter.text = firsttitle;
        SecondLetter.text = secondtitle;

        SecondLetter.color = mTitleSelectColor;
        SecondLetter.fontSize = 28;

        BoxLog.debug("secondtitle : " + secondtitle + "  SecondLetter.text:" + SecondLetter.text +"  data:"+ data);



        // A non-string data throws InvalidCastException here; a null stays null and is sent as the
        // id.
        string cid = (string)data;


        DataSourceProxy.ShareInstance().requestGalleryHotWordsList(cid, delegate(int rtn, string errMessage, CmsGalleryCatalogList cmsGallerCatalogList)
        {
            BoxLog.debug("The errMessage is : " + errMessage + ",rtn=" + rtn);
            // The reply can arrive after this object is destroyed, so it must not touch transforms
            // then.
            if (isDestroy)
            {
                return;
            }
            transform.FindChild("Loading").gameObject.SetActive(false);
            if (rtn == 0)
            {

                // mCmsGallerCatalogList is set only here, so clicks depend on a successful,
                // non-empty load.
                if (cmsGallerCatalogList != null && cmsGallerCatalogList.list.Count > 0)
                {
                    mCmsGallerCatalogList = cmsGallerCatalogList;
                    mContentBaseAdapter = new HomeMovieAdapter<PictureInfo>(mCmsGallerCatalogList.list);
                    mContentCoverFlow.setAdapter(mContentBaseAdapter);
                }
                else
                {
                    string emptyStrshow = LanguageTool.Instance.GetValue("EmptyTips_Empty");
                    EmptyTips.ShowEmpty(mContentCoverFlow.transform, emptyStrshow, false);
                }
            }
            else
            {
                // A nonzero rtn means the request failed: the tip gets no text and its last flag
                // is true, unlike the empty case above.
                EmptyTips.ShowEmpty(mContentCoverFlow.transform, string.Empty, true);
            }
        });
    }

    /// <summary>
    /// In gaze mode, left and right flip a whole page and return null so no item is focused;
    /// otherwise they step one item and return the new current item, keeping focus in this group.
    /// </summary>
    public override GameObject FindFocus(ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup)
    {
        if (GvrViewer.Instance.GazeInputEnabled)
        {
            GameObject mCurrentItem = null;
            if (direction == ViewFocus.NextFoucsDirection.nextLeft)
            {
                mContentCoverFlow.FlipPageLeft();
            }
            else if (direction == ViewFocus.NextFoucsDirection.nextRight)
            {
                mContentCoverFlow.FlipPageRight();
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

                    mContentCoverFlow.MoveLeft();
                    mCurrentItem = mContentCoverFlow.getCurrent();

                    break;
                case ViewFocus.NextFoucsDirection.nextRight:

                    mContentCoverFlow.MoveRight();
                    mCurrentItem = mContentCoverFlow.getCurrent();
                    break;

            }
            mNextFocusGroup = this;
            return mCurrentItem;
        }
        else
        {
            return base.FindFocus(direction,out mNextFocusGroup);
        }
    }

    public override void OnFocusChange(bool hasFocus, GameObject focusItem)
    {
        base.OnFocusChange(hasFocus, focusItem);
        // The lookup runs before the null checks, and base.OnFocusChange has already run even when
        // no item is found.
        System.Object item = mContentCoverFlow.GetGameObjectData(focusItem);
        if (focusItem == null)
            return;
        if (item == null)
            return;
        // focused, from the base group, tells the Gallery whether the parent group holds focus.
        mContentCoverFlow.onSelectIndexChange(focusItem, hasFocus, focused);
    }

    public override void OnFocusItemClick(GameObject focusItem)
    {
        System.Object item = mContentCoverFlow.GetGameObjectData(focusItem);
        if (item == null)
            return;
        int index =  mContentCoverFlow.getCurrentGazeIndex(focusItem);
        // Panorama pictures open the picture detail through SceneLoader with the whole list and
        // the gazed index; other pictures open the gallery scanner at that index.
        if (StereoMode.isPanorama(((PictureInfo)item).mode))
        {
            SceneLoader.Instance.loadPictureDetail(mCmsGallerCatalogList.list, index, firsttitle, secondtitle, string.Empty);
        
        }
        else
        {
            BoxLog.debug("index="+index);
            GalleryImageScanner scanner = SceneLoader.Instance.loadGalleryDetail();
            scanner.setListData(mCmsGallerCatalogList.list, index);
        
        }
    }

    public override GameObject GetCurrentFocus()
    {
        if(mContentCoverFlow == null)
        {
            return null;
        }
        return mContentCoverFlow.getCurrent();
    }



    public override void OnGazeItemClick(GameObject gazeItem)
    {
        if (checkGazeInGallery(gazeItem))
        {
            OnFocusItemClick(gazeItem);
        }
    }

    public override void OnGazeItemStart(GameObject gazeItem)
    {
        if (gazeItem == null)
        {
            // A null gaze item reaches only base.OnFocusChange, because OnFocusChange returns once
            // it sees the null item.
            OnFocusChange(true, null);
            return;
        }
        if (!checkGazeInGallery(gazeItem))
            return;
        
        OnFocusChange(true, gazeItem);
    }

    public override void OnGazeItemExit(GameObject gazeItem)
    {
        if(gazeItem == null)
        {
            OnFocusChange(true, null);
            return;
        }
        if (!checkGazeInGallery(gazeItem))
            return;
        OnFocusChange(false, gazeItem);
    }

    /// <summary>
    /// Returns false before Start has found the Gallery; a negative index from getGazeItemIndex
    /// means the object is not one of its items.
    /// </summary>
    private bool checkGazeInGallery(GameObject gazeItem)
    {
        if(mContentCoverFlow == null)
        {
            return false;
        }
        int  index = mContentCoverFlow.getGazeItemIndex(gazeItem);
        return index >= 0;
    }
}
