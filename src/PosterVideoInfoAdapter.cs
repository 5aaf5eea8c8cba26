/*
 * Supplies gallery cards from a list of MovieInfo. Every position shares one cached prefab, and
 * positions wrap around the list. fillData writes a 600 by 400 poster URL and a shortened title
 * into a card's Quad and Title children. onSelectIndexChange and setAsDetailPoster later restyle
 * an already filled card with DOTween tweens, using the same child names plus ImageHalo and
 * titleHalo.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using DG.Tweening;

public class PosterVideoInfoAdapter : BaseAdapter
{

    /// <summary>
    /// Read directly by getCount and getItemData, so a null list makes every call throw.
    /// </summary>
    List<MovieInfo> mlist;
    /// <summary>
    /// Loaded on the first getTypeView call and returned for every later position.
    /// </summary>
    private UnityEngine.Object typeObject = null;
    private static int DEFINE_WIDTH = 600;
    private static int DEFINE_HEIGHT = 400;

    public PosterVideoInfoAdapter(List<MovieInfo> list)
    {
        mlist = list;
    }

    public override int getCount()
    {
        return mlist.Count;
    }

    public override UnityEngine.Object getTypeView(int position)
    {
        for (; position < 0; position += getCount()) { }

        if (typeObject == null)
        {
            typeObject = Resources.Load("Prefab/Video/VideoItem0");
        }

        return typeObject;
    }

    public override void fillData(Transform convertTransform, int position, bool isCurrent)
    {
        // With an empty list nothing is written, so the card keeps its old content. A null item
        // still reaches the setters below, with an empty title and URL.
        if (getCount() > 0)
        {
            MovieInfo info = (MovieInfo)getItemData(position);

            String strTitle = String.Empty;
            String strImageUrl = String.Empty;

            if (info != null)
            {
                strTitle = info.getTitle();
                strImageUrl = TDImageWrap.getVideoPoster(info, DEFINE_WIDTH, DEFINE_HEIGHT);
                // Shortened only after the poster URL is built, so just the displayed text goes
                // through ellipsize, with a limit of 16 and a "..." suffix.
                strTitle = ellipsize(strTitle, 16, "...");
            }

            convertTransform.FindChild("Quad").GetComponent<ImageView>().setDisplay(strImageUrl, OnLoadFinished);
            convertTransform.FindChild("Title").GetComponent<TextMesh>().text = strTitle;
            // The current card gets a Blue_2 title. Other cards have their Quad tinted Gray_2 by a
            // zero-length tween, which applies the color at once.
            if (isCurrent)
            {
                convertTransform.transform.FindChild("Title").GetComponent<TextMesh>().color = UIColor.Blue_2;
            }
            else
            {
                convertTransform.transform.FindChild("Quad").GetComponent<MeshRenderer>().material.DOColor(UIColor.Gray_2, 0f);
            }
        }
    }


    /// <summary>
    /// Completion callback handed to ImageView.setDisplay; it takes no action.
    /// </summary>
    void OnLoadFinished(GameObject sender)
    {

    }

    public override object getItemData(int position)
    {
        // Guards the loop below, which would never end with a count of zero.
        if (getCount() == 0)
        {
            return null;
        }

        // Wraps any index into range: with 5 items, -7 becomes -2 then 3, and 12 becomes 12 % 5 =
        // 2.
        for (; position < 0; position += getCount()) { }

        return mlist[position % getCount()];
    }
    public override void onSelectIndexChange(GameObject mCurrentItem, bool hasSelect, bool hasParentFocus)
    {
        if (getCount() == 0 || mCurrentItem == null)
        {
            return;
        }
        Transform halo = mCurrentItem.transform.FindChild("ImageHalo");
        Transform titleHalo = mCurrentItem.transform.FindChild("titleHalo");


        // A selected card turns white. Without parent focus its title is Blue_2 and both halos
        // fade out; with parent focus its title is Blue_1 and the halos fade in. An unselected
        // card goes grey and loses its halos, and every tween lasts 0.6 s.
        if (hasSelect)
        {
            mCurrentItem.transform.FindChild("Quad").GetComponent<MeshRenderer>().material.DOColor(Color.white, 0.6f);

            if (!hasParentFocus)
            {
                mCurrentItem.transform.FindChild("Title").GetComponent<TextMesh>().color = UIColor.Blue_2;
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
                mCurrentItem.transform.FindChild("Title").GetComponent<TextMesh>().color = UIColor.Blue_1;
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
            mCurrentItem.transform.FindChild("Title").GetComponent<TextMesh>().color = UIColor.Blue_2;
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

    public override void setAsDetailPoster(GameObject mCurrentItem, bool isToDetail)
    {
        // Fades Title and titleHalo out when opening detail and back in when leaving it. Unlike
        // onSelectIndexChange, titleHalo is not checked here, so the card must have it.
        mCurrentItem.transform.FindChild("Title").GetComponent<MeshRenderer>().material.DOFade(isToDetail ? 0f : 1f, 0.6f);
        mCurrentItem.transform.FindChild("titleHalo").GetComponent<MeshRenderer>().material.DOFade(isToDetail ? 0f : 1f, 0.6f);
    }
}
