/*
 * Feeds a Gallery with unfinished video downloads. It loads the download item prefab and fills
 * each row with a poster, a trimmed title and the ViewItemDownload progress and state. It animates
 * poster tint and halos as selection and parent focus change. Positions are wrapped onto the list,
 * so negative or too-large indexes from the gallery map onto existing entries. The constructor
 * stores the caller's list reference itself, so removeAt changes that same list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DG.Tweening;
using Download.Data;

public class VideoDownloadListAdapter : BaseAdapter
{
    /// <summary>
    /// Backing list of download records; getCount, getItemData and removeAt all read or modify it
    /// directly.
    /// </summary>
    private List<VideoDownloadInfo> mContextItemList;

    public VideoDownloadListAdapter(List<VideoDownloadInfo> mList)
    {
        mContextItemList = mList;
    }

    /// <summary>
    /// Poster size values used when fillData requests a poster from TDImageWrap.
    /// </summary>
    private static int DEFINE_WIDTH = 600;
    private static int DEFINE_HEIGHT = 400;

    // make sure getTypeView's param dataPosition name is good
    public override Object getTypeView(int position)
    {
        // The same prefab is returned for every position, and Resources.Load runs on each request
        // because nothing is cached here.
        return Resources.Load("Prefab/Video/VideoItemDownload");

    }

    public override void fillData(Transform convertTransform, int position, bool isCurrent)
    {
        BoxLog.debug("fillData=" + position + ",isCurrent=" + isCurrent);
        if (getCount() > 0)
        {
            // just call getItemData
            object data = getItemData(position);

            VideoDownloadInfo downlaodData = (VideoDownloadInfo)data;

            // The poster is requested by the album id converted to a string, at DEFINE_WIDTH by
            // DEFINE_HEIGHT.
            convertTransform.FindChild("Quad").GetComponent<ImageView>().setDisplay(TDImageWrap.getShortVideoPoster(string.Empty + downlaodData.albumnId, DEFINE_WIDTH, DEFINE_HEIGHT),StereoMode.SDS2D, true);
            //標題處理
            string mTextmeshText = downlaodData.mTitle;

            // Strips one trailing video extension from the title. The match is case-sensitive and
            // anchored at the end, so "Trip.mp4" becomes "Trip" while "Trip.MP4" stays unchanged.
            mTextmeshText = Regex.Replace(mTextmeshText, @"(\.mp4|\.mkv|\.mov|\.avi|\.3gp|\.mpg|\.rmvb|\.flv|\.wmv|\.dts|\.m4v|\.rmf|\.ts)$", string.Empty);
            // Titles over 20 characters keep the first 20 plus "...", so a 25-character title is
            // shown as 23 characters.
            if (mTextmeshText.Length > 20)
            {
                mTextmeshText = mTextmeshText.Substring(0, 20) + "...";
            }
            convertTransform.FindChild("Title").GetComponent<TextMesh>().text = mTextmeshText;
            // Hands the record to the row's ViewItemDownload so its progress text, progress bar
            // and state icon match this download.
            convertTransform.GetComponent<ViewItemDownload>().setItem(downlaodData);
            // Zero-duration tweens set the look without animation. The current row gets a white
            // poster and a visible title; every other row gets a Gray_3 poster and a hidden title,
            // the same end states onSelectIndexChange tweens to over 0.6 s.
            if (isCurrent)
            {
                convertTransform.transform.FindChild("Quad").GetComponent<MeshRenderer>().material.DOColor(Color.white, 0);
                convertTransform.transform.FindChild("Title").GetComponent<MeshRenderer>().material.DOFade(1, 0);
            }
            else
            {
                convertTransform.transform.FindChild("Quad").GetComponent<MeshRenderer>().material.DOColor(UIColor.Gray_3, 0);
                convertTransform.transform.FindChild("Title").GetComponent<MeshRenderer>().material.DOFade(0, 0);
            }
        }
    }
    // Make sure getCount return how many item this adapter has
    public override int getCount()
    {
        return mContextItemList.Count;
    }
    // Make sure getItemData handler the exception that input related item
    public override object getItemData(int position)
    {
        // An empty list yields null instead of throwing. Negative positions are raised by whole
        // list lengths and then reduced with modulo, so with 5 items position -7 becomes 3 and
        // position 12 becomes 2.
        if (getCount() == 0)
            return null;
        while (position < 0)
        {
            position += getCount();
        }
        return mContextItemList[position % getCount()];
    }

    // recycle item
    public override void removeAt(int position)
    {
        // Uses the same wrapping as getItemData, so removeAt(-1) on a 4-item list removes the last
        // item; on an empty list it does nothing.
        if (getCount() == 0)
            return;
        while (position < 0)
        {
            position += getCount();
        }
        mContextItemList.RemoveAt(position % getCount());
    }
    // change view when focus changed or window focus changed.
    public override void onSelectIndexChange(GameObject mCurrentItem, bool hasSelect, bool hasParentFocus)
    {
        if (getCount() == 0 || mCurrentItem == null)
            return;
        var imageHalo = mCurrentItem.transform.FindChild("ImageHalo");
        Transform titleHalo = mCurrentItem.transform.FindChild("titleHalo");
        BoxLog.debug("onSelectIndexChange=" + mCurrentItem + ",hasSelect=" + hasSelect + ",hasParentFocus=" + hasParentFocus);
        // Selected rows brighten to white and fade their title in over 0.6 s. With parent focus
        // the halos fade in and the title turns Blue_1; without it the halos fade out and the
        // title turns Blue_2.
        if (hasSelect)
        {
            mCurrentItem.transform.FindChild("Quad").GetComponent<MeshRenderer>().material.DOColor(Color.white, .6f);
            mCurrentItem.transform.FindChild("Title").GetComponent<MeshRenderer>().material.DOFade(1, .6f);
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
            // Deselected rows hide their title, dim the poster to Gray_3 and fade out whichever
            // halos exist.
            mCurrentItem.transform.FindChild("Title").GetComponent<MeshRenderer>().material.DOFade(0, .6f);
            mCurrentItem.transform.FindChild("Quad").GetComponent<MeshRenderer>().material.DOColor(UIColor.Gray_3, .6f);
            if (imageHalo != null)
            {
                imageHalo.GetComponent<MeshRenderer>().material.DOFade(0, .6f);
            }
            if (titleHalo)
                titleHalo.GetComponent<MeshRenderer>().material.DOFade(0, .6f);

        }
    }


    // the method que can help item play animation between two pages (detail and poster).
    public override void setAsDetailPoster(GameObject mCurrentItem, bool isToDetail)
    {
        // Going to the detail page fades the title and title halo out; returning fades them back
        // in.
        mCurrentItem.transform.FindChild("Title").GetComponent<MeshRenderer>().material.DOFade(isToDetail ? 0 : 1, .6f);
        mCurrentItem.transform.FindChild("titleHalo").GetComponent<MeshRenderer>().material.DOFade(isToDetail ? 0 : 1, .6f);
    }
    // get the Current item's Texture;
    public override Texture getCurrentTexture(GameObject mCurrentItem)
    {
        var mFrame = mCurrentItem.transform.FindChild("Quad");
        // Reads the Quad's shared material texture, which is the poster currently shown on that
        // item.
        return mFrame.GetComponent<Renderer>().sharedMaterial.mainTexture;
    }
}
