/*
 * Feeds a gallery from a list of CMS items and treats positions as circular, so any integer maps
 * to an item. Every slot uses the same prefab. fillData puts the poster and title into its "Quad"
 * and "Title" children, and onSelectIndexChange animates the selected item's highlight.
 */
using UnityEngine;
using DG.Tweening;
public class PanoramicImageAdapter : BaseAdapter
{
    public const int VIDEO_TYPE = 100;
    public const int IMAGE_TYPE = 101;
    private System.Collections.Generic.List<CmsContextItem> mContextItemList;
    /// <summary>
    /// Set by the constructor. The content manager passes VIDEO_TYPE for its first gallery and
    /// IMAGE_TYPE for its second.
    /// </summary>
    public int type = VIDEO_TYPE;

    public PanoramicImageAdapter(System.Collections.Generic.List<CmsContextItem> mList, int _type)
    {
        mContextItemList = mList;
        type = _type;
    }
    private static int DEFINE_WIDTH = 600;
    private static int DEFINE_HEIGHT = 400;

    public override int getCount()
    {
        return mContextItemList.Count;
    }

    public override object getItemData(int position)
    {
        // An empty list yields null. Negative positions are raised by whole list lengths and then
        // reduced modulo the count. With three items, -1 gives index 2 and 4 gives index 1.
        if (getCount() == 0)
        {
            return null;
        }
        while (position < 0)
        {
            position += getCount();
        }
        return mContextItemList[position % getCount()];
    }

    public override Object getTypeView(int position)
    {
        return Resources.Load("Prefab/Video/VideoItem3");
    }
    public override void fillData(Transform convertTransform, int position,bool isCurrent)
    {
        if (getCount() > 0)
        {
            object item = getItemData(position);
            if (item.GetType() == typeof(CmsContextItem))
            {
                CmsContextItem dataInfo = (CmsContextItem)item;
                IResourceInfo info = dataInfo.content;
                // Items without content, such as placeholders, keep whatever the prefab shows.
                if (info == null)
                {
                    return;
                }
                string title = info.getTitle();
                // The poster is requested at 600 by 400.
                convertTransform.FindChild("Quad").GetComponent<ImageView>().
                setDisplay(TDImageWrap.getVideoPoster(dataInfo, DEFINE_WIDTH, DEFINE_HEIGHT),
                    StereoMode.SDS2D, true, null);
               
                convertTransform.FindChild("Title").GetComponent<TextMesh>().text = title;
            }
        }
    }

    public override void onSelectIndexChange(GameObject mCurrentItem, bool hasSelect, bool hasParentFocus)
    {
        // Returns quietly when the list is empty or the item lacks its Quad or Title child. The
        // halo children are optional.
        if (getCount() == 0 || mCurrentItem == null)
        {
            return;
        }
        Transform quard = mCurrentItem.transform.FindChild("Quad");
        Transform textmesh = mCurrentItem.transform.FindChild("Title");
        if (quard == null || textmesh == null)
        {
            return;
        }

        Transform halo = mCurrentItem.transform.FindChild("ImageHalo");
        Transform titleHalo = mCurrentItem.transform.FindChild("titleHalo");
        // When selected, the poster tints to white. The title turns Blue_1 with halos faded in
        // when hasParentFocus is true, otherwise Blue_2 with halos faded out. When unselected, the
        // poster tints to Gray_2, the title turns Blue_2 and the halos fade out. Tweens take 0.6
        // s; title colours change at once.
        if (hasSelect)
        {
            mCurrentItem.transform.FindChild("Quad").GetComponent<MeshRenderer>().material.DOColor(Color.white, 0.6f);
            if (!hasParentFocus)
            {
                (mCurrentItem.transform.FindChild("Title").GetComponent<TextMesh>()).color = UIColor.Blue_2;
                if (titleHalo)
                {
                    titleHalo.GetComponent<MeshRenderer>().material.DOFade(0, 0.6f);
                }
                if (halo != null)
                {
                    halo.GetComponent<MeshRenderer>().material.DOFade(0, 0.6f);
                }
            }
            else
            {
                (mCurrentItem.transform.FindChild("Title").GetComponent<TextMesh>()).color = UIColor.Blue_1;
                if (titleHalo)
                {
                    titleHalo.GetComponent<MeshRenderer>().material.DOFade(1, 0.6f);
                }
                if (halo != null)
                {
                    halo.GetComponent<MeshRenderer>().material.DOFade(1, 0.6f);
                }
            }
        }
        else
        {
            mCurrentItem.transform.FindChild("Quad").GetComponent<MeshRenderer>().material.DOColor(UIColor.Gray_2, 0.6f);
            (mCurrentItem.transform.FindChild("Title").GetComponent<TextMesh>()).color = UIColor.Blue_2;
            if (titleHalo)
            {
                titleHalo.GetComponent<MeshRenderer>().material.DOFade(0, 0.6f);
            }
            if (halo != null)
            {
                halo.GetComponent<MeshRenderer>().material.DOFade(0, 0.6f);
            }
        }
    }
}
