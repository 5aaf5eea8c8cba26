using UnityEngine;
using System;
using System.Collections.Generic;

#if UNITY_5_3
using UnityEngine.UI;
#endif
using DG.Tweening;
using Newtonsoft.Json;

///declare##:类的描述
/// 一个热门搜索的视频列表的Adapter
///
///declare~~

public class SearchVideoResultsAdapter : BaseAdapter
{
    private List<MovieInfo> mContextItemList;
    private UnityEngine.Object typeObject;
    public int searchType = 3;//0视频1图片3.4.5

    public SearchVideoResultsAdapter(List<MovieInfo> mList)
    {

        this.mContextItemList = mList;
    }

    //搜索页面的图片显示尺寸定为600*400
    private static int DEFINE_WIDTH = 600;
    private static int DEFINE_HEIGHT = 400;

    public override int getCount()
    {
        return this.mContextItemList.Count;
    }
    public override UnityEngine.Object getTypeView(int position)
    {
        return Resources.Load("Prefab/Video/VideoItem2");
    }

    public override void fillData(UnityEngine.Transform convertTransform, int position, bool isCurrent)
    {
        if (getCount() > 0)
        {
            MovieInfo movieInfo = (MovieInfo)getItemData(position);

            convertTransform.FindChild("Quad").GetComponent<ImageView>().setDisplay(TDImageWrap.getShortVideoPoster(movieInfo.getId() + string.Empty, DEFINE_WIDTH, DEFINE_HEIGHT), StereoMode.SDS2D);
            convertTransform.FindChild("Title").GetComponent<TextMesh>().text = movieInfo.getTitle();
            convertTransform.FindChild("Title").GetComponent<TextMesh>().text = movieInfo.getTitle().Length <= 9 ? movieInfo.getTitle() : movieInfo.getTitle().Substring(0, 9) + "...";
        }
    }

    public override object getItemData(int position)
    {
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

    public override void onSelectIndexChange(GameObject mCurrentItem, bool hasSelect, bool hasParentFocus)
    {
        if (getCount() == 0 || null == mCurrentItem)
        {
            return;
        }
        Transform halo = mCurrentItem.transform.FindChild("ImageHalo");
        Transform titleHalo = mCurrentItem.transform.FindChild("titleHalo");
        if (hasSelect)
        {
            mCurrentItem.transform.FindChild("Quad").GetComponent<MeshRenderer>().material.DOColor(Color.white, 0.6f);
            if (!hasParentFocus)
            {
                mCurrentItem.transform.FindChild("Title").GetComponent<TextMesh>().color = UIColor.Blue_2;
                if (null != halo)
                    halo.GetComponent<MeshRenderer>().material.DOFade(0f, 0.6f);
                if (null != titleHalo)
                    titleHalo.GetComponent<MeshRenderer>().material.DOFade(0, 0.6f);
            }
            else
            {
                mCurrentItem.transform.FindChild("Title").GetComponent<TextMesh>().color = UIColor.Blue_1;
                if (null != halo)
                    halo.GetComponent<MeshRenderer>().material.DOFade(1, 0.6f);
                if (null != titleHalo)
                    titleHalo.GetComponent<MeshRenderer>().material.DOFade(1, 0.6f);
            }
        }
        else
        {
            mCurrentItem.transform.FindChild("Quad").GetComponent<MeshRenderer>().material.DOColor(UIColor.Gray_2, 0.6f);
            mCurrentItem.transform.FindChild("Title").GetComponent<TextMesh>().color = UIColor.Blue_2;
            if (null != halo)
                halo.GetComponent<MeshRenderer>().material.DOFade(0f, 0.6f);
            if (null != titleHalo)
                titleHalo.GetComponent<MeshRenderer>().material.DOFade(0, 0.6f);
        }
    }
}
