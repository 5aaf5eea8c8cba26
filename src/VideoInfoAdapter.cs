/*
 * Feeds a Gallery with CMS video items. Each row gets a poster from TDImageWrap and a title
 * shortened by ellipsize with a limit of 16. When a poster finishes loading, its item flips back
 * from a half turn, staggered against other flips still running. Selection changes tint the poster
 * and fade the halos over 0.6 s, keyed to whether the parent group has focus, and negative or
 * too-large positions wrap onto the list.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
/*
 * 视频信息适配器
 */

public class VideoInfoAdapter : BaseAdapter
{
    //数据列表
    private List<CmsContextItem> mlist;

    /// <summary>
    /// Cached prefab, loaded on the first getTypeView call and returned for every position after
    /// that.
    /// </summary>
    private Object typeObject;

    /// <summary>
    /// Number of flip animations started but not yet finished; it sets each new flip's start delay.
    /// </summary>
    int aniCount = 0;


    public VideoInfoAdapter(List<CmsContextItem> list)
    {
        mlist = list;
    }

    private static int DEFINE_WIDTH = 600;
    private static int DEFINE_HEIGHT = 400;

    /**
     * 获取数量
     */
    public override int getCount()
    {
        return mlist.Count;
    }
    /**
     * 获取显示列表的项目
     */
    public override Object getTypeView(int position)
    {
        while (position < 0)
        {
            position += getCount();
        }
        if (typeObject == null)
        {

            typeObject = Resources.Load("Prefab/Video/VideoItem0");
        }

        return typeObject;
    }
    /**
     * 填充数据，
     */
    public override void fillData(Transform convertTransform, int position, bool isCurrent)
    {
        if (getCount() > 0)
        {

            CmsContextItem cmsItem = (CmsContextItem)getItemData(position);

            IResourceInfo info = cmsItem.content;

            string strData_title = string.Empty;

            string foucsUrl = string.Empty;

            // Items without content get an empty poster URL and an empty title, and setDisplay is
            // still called with that empty URL and the load callback.
            if (info != null)
            {
                foucsUrl = TDImageWrap.getVideoPoster(cmsItem, DEFINE_WIDTH, DEFINE_HEIGHT);
                strData_title = info.getTitle();
                strData_title = BaseAdapter.ellipsize(strData_title, 16, "...");
            }
            convertTransform.FindChild("Quad").GetComponent<ImageView>().setDisplay(foucsUrl, OnLoadFinished);
            convertTransform.FindChild("Title").GetComponent<TextMesh>().text = strData_title;
            // The current row only gets its title colored Blue_2; other rows get the Gray_2 poster
            // tint at once through a zero-duration tween.
            if (isCurrent)
            {
                convertTransform.transform.FindChild("Title").GetComponent<TextMesh>().color = UIColor.Blue_2;
            }
            else
            {
                convertTransform.transform.FindChild("Quad").GetComponent<MeshRenderer>().material.DOColor(UIColor.Gray_2, 0);
            }
        }
    }

    void OnLoadFinished(GameObject sender)
    {
        // Turns the poster's parent item 181 degrees about Y and tweens it back to its saved
        // angles over 1 s. The delay uses aniCount before the increment, so three posters loading
        // before any flip ends start at 0, 0.1 and 0.2 s; each finished flip lowers the count
        // again.
        Transform trans = sender.transform.parent;
        Vector3 v = trans.localEulerAngles;
        trans.localEulerAngles += new Vector3(0, 181, 0);
        trans.DORotate(v, 1, RotateMode.Fast).SetDelay(aniCount * 0.1f).OnComplete(() =>
        {
            aniCount--;
        });
        aniCount++;
    }
    /**
     * 获取条目的内容
     */
    public override object getItemData(int position)
    {
        // An empty list returns null. Otherwise positions wrap, so with 3 items position -1 maps
        // to 2 and position 7 maps to 1.
        if (getCount() == 0)
            return null;
        while (position < 0)
        {
            position += getCount();
        }
        return mlist[position % getCount()];
    }

    /**
     * 焦点选中设置效果
     */
    public override void onSelectIndexChange(GameObject mCurrentItem, bool hasSelect, bool hasParentFocus)
    {
        if (getCount() == 0 || mCurrentItem == null)
            return;
        var imageHalo = mCurrentItem.transform.FindChild("ImageHalo");
        Transform titleHalo = mCurrentItem.transform.FindChild("titleHalo");
        // With parent focus the title turns Blue_1 and the halos fade in; without it the title
        // turns Blue_2 and the halos fade out. The title is only recolored here, never faded.
        if (hasSelect)
        {
            mCurrentItem.transform.FindChild("Quad").GetComponent<MeshRenderer>().material.DOColor(Color.white, .6f);
            if (!hasParentFocus)
            {

                mCurrentItem.transform.FindChild("Title").GetComponent<TextMesh>().color = UIColor.Blue_2;
                if (titleHalo)
                {
                    titleHalo.GetComponent<MeshRenderer>().material.DOFade(0, .6f);
                }
                if (imageHalo != null)
                {
                    imageHalo.GetComponent<MeshRenderer>().material.DOFade(0, .6f);
                }
            }
            else
            {
                mCurrentItem.transform.FindChild("Title").GetComponent<TextMesh>().color = UIColor.Blue_1;
                if (titleHalo)
                {
                    titleHalo.GetComponent<MeshRenderer>().material.DOFade(1, .6f);
                }
                if (imageHalo != null)
                {
                    imageHalo.GetComponent<MeshRenderer>().material.DOFade(1, .6f);
                }
            }
        }
        else
        {
            // Deselected rows keep a Blue_2 title, dim the poster to Gray_2 and fade out whichever
            // halos exist.
            mCurrentItem.transform.FindChild("Title").GetComponent<TextMesh>().color = UIColor.Blue_2;
            mCurrentItem.transform.FindChild("Quad").GetComponent<MeshRenderer>().material.DOColor(UIColor.Gray_2, .6f);
            if (titleHalo)
            {
                titleHalo.GetComponent<MeshRenderer>().material.DOFade(0, .6f);
            }
            if (imageHalo != null)
            {
                imageHalo.GetComponent<MeshRenderer>().material.DOFade(0, .6f);
            }
        }
    }
    /// <summary>
    /// 动画隐藏的时候，方便过渡
    /// </summary>
    /// <param name="mCurrentItem"></param>
    /// <param name="isToDetail"></param>
    public override void setAsDetailPoster(GameObject mCurrentItem, bool isToDetail)
    {
        // Going to the detail page fades the title, title halo and image halo out; returning fades
        // all three back in.
        mCurrentItem.transform.FindChild("Title").GetComponent<MeshRenderer>().material.DOFade(isToDetail ? 0 : 1, .6f);
        mCurrentItem.transform.FindChild("titleHalo").GetComponent<MeshRenderer>().material.DOFade(isToDetail ? 0 : 1, .6f);
        mCurrentItem.transform.FindChild("ImageHalo").GetComponent<MeshRenderer>().material.DOFade(isToDetail ? 0 : 1, .6f);
    }


}
