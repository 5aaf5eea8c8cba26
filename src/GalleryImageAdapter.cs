/*
 * Feeds gallery items to a Gallery cover-flow: it reports the item count, loads one item prefab
 * for every position, fills a view's title and poster from a CmsContextItem, and restyles a view
 * when its selection or the parent's focus changes. Positions wrap around the list, so any integer
 * maps to an item when the list is not empty. StatisticalCount sizes a title halo from the mix of
 * three-byte and other characters in the title.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using DG.Tweening;


public class GalleryImageAdapter:BaseAdapter{

    /// <summary>
    /// May be null, which getCount reports as zero items.
    /// </summary>
    private System.Collections.IList mContextItemList;
   
    private Object mTypeObject;
    public GalleryImageAdapter(System.Collections.IList mList)
    {
        mContextItemList = mList;
    }
    public override int getCount()
    {
        return mContextItemList==null?0: mContextItemList.Count;
    }

    public override UnityEngine.Object getTypeView(int position)
    {
        BoxLog.debug("getTypeView1");
        return Resources.Load("Prefab/Video/VideoItem4");
    }

    public override void fillData(Transform convertTransform, int position, bool isCurrent)
    {
        BoxLog.debug("fillData position=" + position);
        System.Object item = getItemData(position);//获取数据

        if (item == null)
        {
            return;
        }
        
        // Only CmsContextItem entries get a title and poster, and their content is cast to
        // BoxHostwordInfo.
        if (item.GetType() == typeof(CmsContextItem))
        {
            CmsContextItem cmsContentItem = (CmsContextItem)item;
            BoxHostwordInfo baseBoxContent = (BoxHostwordInfo)cmsContentItem.content;
            
            string showTitle = baseBoxContent.title;
            // Titles over 30 characters are cut: a 45-character title shows its first 30 and then
            // three dots.
            if(showTitle.Length>30)
            {
                showTitle = baseBoxContent.title.Substring(0, 30)+"...";
            }
            
            convertTransform.FindChild("Title").GetComponent<TextMesh>().text = showTitle;
            // The clear color set here is replaced by Blue_2 below for every item.
            convertTransform.FindChild("Title").GetComponent<TextMesh>().color = Color.clear;
            convertTransform.FindChild("Quad").GetComponent<ImageView>().setDisplay(baseBoxContent.poster,StereoMode.SDS3D_ORDER_LEFT_RIGHT,true,null);
        }
        convertTransform.FindChild("Title").GetComponent<TextMesh>().color = UIColor.Blue_2;
        // A zero-length tween sets the quad tint to white at once, clearing any gray left by a
        // deselect in onSelectIndexChange.
        convertTransform.FindChild("Quad").GetComponent<MeshRenderer>().material.DOColor(Color.white,0);
    }

    public override void removeAt(int position)
    {
        BoxLog.debug("removeAt  " + position);
        mContextItemList.RemoveAt(position);
    }

    /// <summary>
    /// Wraps position into range: with 5 items, -7 becomes -2 then 3, and 12 becomes 2. An empty
    /// list gives null.
    /// </summary>
    public override System.Object getItemData(int position)
    {
        if(getCount() == 0)
        {
            return null;
        }
        while (position < 0)
        {
            position += getCount();
        }
        return mContextItemList[position % getCount()];
    }
    /// <summary>
    /// 选中标题高亮--还有小图标高亮
    /// 参数说明：
    /// mCurrentItem 当前模型
    /// hasSelect    是否高亮
    /// hasParentFocus 是否父组件拥有焦点，不拥有焦点 字体颜色到灰色，拥有焦点字体颜色蓝色
    /// </summary>
    /// <param name="mCurrentItem"></param>
    /// <param name="hasSelect"></param>
    public override void onSelectIndexChange(GameObject mCurrentItem,bool hasSelect,bool hasParentFocus)
    {
        BoxLog.debug("hasSelect="+hasSelect+",hasParentFocus="+hasParentFocus+",count="+getCount());
        if (getCount() == 0)
        {
            return;
        }
        // Items named WiFi or LSWK keep their look untouched.
        if(mCurrentItem.name == "WiFi" || mCurrentItem.name == "LSWK")
        {
            BoxLog.debug("onSelectIndexChange return mCurrentItem.name "+ mCurrentItem.name);
            return;
        }
        Transform imageHalo = mCurrentItem.transform.FindChild("ImageHalo");
        Transform titleHalo = mCurrentItem.transform.FindChild("titleHalo");
   
        // Selected with parent focus gives a Blue_1 title and halos faded in; selected without it
        // gives Blue_2 and halos faded out; not selected gives Blue_2 and a quad dimmed to Gray_2.
        // Both halos are optional children.
        if (hasSelect)
        {
            mCurrentItem.transform.FindChild("Quad").GetComponent<MeshRenderer>().material.DOColor(Color.white,0.6f);
            if (!hasParentFocus)
            {//父视图没有焦点
                mCurrentItem.transform.FindChild("Title").GetComponent<TextMesh>().color = UIColor.Blue_2;
                if (titleHalo)
                    titleHalo.GetComponent<MeshRenderer>().material.DOFade(0, 0.6f);
                if (imageHalo != null)
                    imageHalo.GetComponent<MeshRenderer>().material.DOFade(0, 0.6f);
            }
            else
            {
                mCurrentItem.transform.FindChild("Title").GetComponent<TextMesh>().color = UIColor.Blue_1;
                if (titleHalo)
                    titleHalo.GetComponent<MeshRenderer>().material.DOFade(1, 0.6f);
                if (imageHalo != null)
                    imageHalo.GetComponent<MeshRenderer>().material.DOFade(1, 0.6f);
            }
        }
        else
        {
            mCurrentItem.transform.FindChild("Title").GetComponent<TextMesh>().color = UIColor.Blue_2;
            mCurrentItem.transform.FindChild("Quad").GetComponent<MeshRenderer>().material.DOColor(UIColor.Gray_2,0.6f);
            if (titleHalo)
                titleHalo.GetComponent<MeshRenderer>().material.DOFade(0, 0.6f);
            if (imageHalo != null)
                imageHalo.GetComponent<MeshRenderer>().material.DOFade(0, 0.6f);
        }
    }

    
    
    /// <summary>
    /// 统计Tittle 有几个中文 几个英文
    /// </summary>
    /// <param name="mCurrentItem"></param>
    private void StatisticalCount(GameObject mCurrentItem)
    {
        string textString = mCurrentItem.transform.FindChild("Title").GetComponent<TextMesh>().text;
        Transform titleHalo = mCurrentItem.transform.FindChild("titleHalo");
        int englishLetter = 0;//英文
        int chineseWords = 0;//中文
        // Each character whose UTF-8 form is three bytes counts as Chinese; all others count as
        // English.
        for (int i = 0; i < textString.Length; i++)
        {
            if (IsChinese(textString.Substring(i, 1)))
            {
                chineseWords++;
            }
            else
            {
                englishLetter++;
            }
        }

        BoxLog.debug("StatisticalCount  Chinese " + chineseWords + " english " + englishLetter);
        // Width example: "ab中" gives 1 Chinese and 2 English characters, so 0.2 + 1/10 + 0.1 +
        // (2-2)/20 = 0.4; y and z are kept.
        titleHalo.transform.localScale =new Vector3(
             (chineseWords > 0 ? 0.2f : 0) + (chineseWords > 0 ? chineseWords : 2) / 10f + (englishLetter > 0 ? 0.1f :0) + (englishLetter - 2) / 20f, titleHalo.transform.localScale.y, titleHalo.transform.localScale.z);

    }

    static bool IsChinese(string ch)
    {
        // Three bytes in UTF-8 covers code points U+0800 to U+FFFF, which holds CJK but also other
        // scripts.
        byte[] array = System.Text.Encoding.GetEncoding("utf-8").GetBytes(ch);
        if (array.Length == 3)
        {
            return true;
        }
        return false;
    }
}
