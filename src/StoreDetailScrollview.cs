/*
 * Shows an app's five screenshots as a strip that slides one slot per left or right input, and
 * opens a full-size viewer for the current one on click. SetUrlList loads the URLs into the fixed
 * child slots. MoveFocus, gaze and clicks share currIndex, which picks both the focused thumbnail
 * and the image the viewer opens. While the viewer is open, left and right go to AppImageViewer
 * instead, and back or another click closes it and restores the thumbnails and download panel.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;
public class StoreDetailScrollview : FocusGroup
{
    public GameObject mBrowseImage;
    List<string> imageUrlList;
    /// <summary>
    /// Fixed slot count: mChildList and the URL list each need at least 5 entries or indexing
    /// fails.
    /// </summary>
    const int DEFINE_COUNT = 5;
    const float MOVE_DISTANCE = 3.2f;
    private bool inMove = false;
    private int currIndex = 0;
    private AppImageViewer mAppImageViewer;
    private bool isInBigImageView = false;
    public List<Transform> mChildList;
    private int appId;
    public GameObject downloadPanel;
    /// <summary>
    /// 展示截图
    /// </summary>
    /// <param name="id"></param>
    public void SetUrlList(int id)
    {
        appId = id;
        // URLs are requested at 506 by 302 for this app id; appId is kept for the viewer.
        imageUrlList = TDImageWrap.getAppSnapshotUrls(appId, 506, 302);
        BoxLog.debug("imageUrlList=" + imageUrlList.Count);
        for (int i = 0; i < DEFINE_COUNT; i++)
        {
            mChildList[i].FindChild("trailer").GetComponent<RawImageView>().setDisplay(imageUrlList[i]);
        }
    }
    private void MoveFocus(float dir)
    {
        // Input during a running tween is dropped, and the index is clamped to 0..4.
        if (inMove) return;
        if (currIndex == 0 && dir < 0)
        {
            return;
        }
        else if (currIndex == DEFINE_COUNT - 1 && dir > 0)
        {
            return;
        }
        inMove = true;
        // The strip moves opposite to dir: from x = 0, dir 1 slides to x = -3.2 over 0.5 s, and
        // currIndex rises by one at once, before the tween ends.
        transform.DOMoveX(transform.position.x - dir * MOVE_DISTANCE, 0.5f).OnComplete(delegate()
        {
            inMove = false;
        });
        if (dir > 0)
        {
            currIndex++;
        }
        else
        {
            currIndex--;
        }
        BoxLog.debug("currIndex: " + currIndex);
    }

    public override void OnFocusChange(bool hasFocus, GameObject focusItem)
    {
        // focusItem must have a holo child with an Image, or this throws.
        focusItem.transform.FindChild("holo").GetComponent<Image>().DOFade(hasFocus ? 1 : 0, 0.4f);
    }

    public override void OnFocusItemClick(GameObject focusItem)
    {
        BoxLog.debug("this.onClicked() is invoked imageUrlList=" + imageUrlList.Count);
        // Clicks toggle the full-size viewer; opening hides all five thumbnails and the download
        // panel, and closing restores them.
        if (!isInBigImageView)
        {
            mBrowseImage.SetActive(true);
            if (mAppImageViewer == null)
            {
                mAppImageViewer = mBrowseImage.GetComponent<AppImageViewer>();
            }           
            mAppImageViewer.SetImageList(appId,currIndex);
            isInBigImageView = true;
            for (int i = 0; i < DEFINE_COUNT; i++)
            {
                mChildList[i].gameObject.SetActive(false);
            }
            downloadPanel.SetActive(false);
        }
        else
        {
            mBrowseImage.SetActive(false);
            isInBigImageView = false;
            for (int i = 0; i < DEFINE_COUNT; i++)
            {
                mChildList[i].gameObject.SetActive(true);
            }
            downloadPanel.SetActive(true);
        }
    }

    public override GameObject GetCurrentFocus()
    {
        return mChildList[currIndex].gameObject;
    }

    public override GameObject FindFocus(ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup)
    {
        if (isInBigImageView)
        {
            // In the viewer, left calls moveToRight and right calls moveToLeft; the returned
            // thumbnail is hidden but keeps focus in this group.
            if (direction == ViewFocus.NextFoucsDirection.nextLeft)
            {
                mNextFocusGroup = this;
                mAppImageViewer.moveToRight();
                return GetCurrentFocus();
            }
            else if (direction == ViewFocus.NextFoucsDirection.nextRight)
            {
                mNextFocusGroup = this;
                mAppImageViewer.moveToLeft();
                return GetCurrentFocus();
            }
        }
        else
        {
            if (direction == ViewFocus.NextFoucsDirection.nextLeft)
            {
                mNextFocusGroup = this;
                MoveFocus(-1);
                return GetCurrentFocus();
            }
            else if (direction == ViewFocus.NextFoucsDirection.nextRight)
            {
                mNextFocusGroup = this;
                MoveFocus(1);
                return GetCurrentFocus();
            }
        }
        // Other directions go to the base group.
        return base.FindFocus(direction, out mNextFocusGroup); 
    }

    public override bool OnBackPress()
    {
        // Returning true consumes the back press only while the viewer is open.
        if (isInBigImageView)
        {

            mBrowseImage.SetActive(false);
            isInBigImageView = false;
            for (int i = 0; i < DEFINE_COUNT; i++)
            {
                mChildList[i].gameObject.SetActive(true);
            }
            downloadPanel.SetActive(true);
            return true;
        }
        return false;
    }


    public bool isGazeItemInThis(GameObject gazeItem)
    {
        for (int i = 0; i < mChildList.Count; i++)
        {
            if (mChildList[i].gameObject == gazeItem)
            {
                // Matching also moves currIndex to the gazed slot without moving the strip, so a
                // later click or key acts from there.
                currIndex = i;
                return true;
            }
        }
        return false;
    }

    public override void OnGazeItemStart(GameObject gazeItem)
    {
        if (isGazeItemInThis(gazeItem))
        {
            gazeItem.transform.FindChild("holo").GetComponent<Image>().DOFade(1, 0.4f);          
        }
    }


    public override void OnGazeItemExit(GameObject gazeItem)
    {
        if (isGazeItemInThis(gazeItem))
        {
            gazeItem.transform.FindChild("holo").GetComponent<Image>().DOFade(0, 0.4f);
        }
    }

    public override void OnGazeItemClick(GameObject gazeItem)
    {
        if (isGazeItemInThis(gazeItem))
        {
            OnFocusItemClick(gazeItem);
        }
    }
}
