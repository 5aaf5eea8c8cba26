/*
 * Shows download records using a single download-item prefab, with icon, state-dependent title, a
 * progress ring and status badges. fillData casts each record to APKDownloadInfo, so the list must
 * hold only that type. Selection tweens colour, fade and scale, and non-current items rest at 0.8
 * scale, matching the unselected state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Download.Data;
using DG.Tweening;

public class DownloadingAdapter : BaseAdapter
{
    private List<DownloadInfo> downloadingList;
    /// <summary>
    /// Divisor for the ring texture's vertical offset. A progress value of 50 gives an offset of
    /// 0.25.
    /// </summary>
    private const float PROGRESS_FACTOR = 200;

    /// <summary>
    /// Caches the prefab after the first load; every position returns the same object.
    /// </summary>
    private UnityEngine.Object typeObject = null;

    public DownloadingAdapter(List<DownloadInfo> list)
    {
        downloadingList = list;
    }

    public override int getCount()
    {
        return downloadingList.Count;
    }

    public override UnityEngine.Object getTypeView(int position)
    {
        if (typeObject == null)
        {
            typeObject = Resources.Load("Prefab/AppDownloadItem");
        }
        return typeObject;
    }

    public override void fillData(Transform convertTransform, int position, bool isCurrent)
    {
        if (getCount() > 0)
        {
            APKDownloadInfo info = (APKDownloadInfo)getItemData(position);
            convertTransform.FindChild("Quad").GetComponent<ImageView>().setDisplay(TDImageWrap.getSteroAppIcon(info.mAppId),StereoMode.SDS3D_ORDER_LEFT_RIGHT, false,null);
            string title = getViewingTitle(info);
            convertTransform.FindChild("Title").GetComponent<TextMesh>().text = title;

            Transform child = convertTransform.FindChild("DownRing").FindChild("obj01");
            child.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0, info.progress / PROGRESS_FACTOR));
            // Error code 112 selects the lack-space badge. Because && binds tighter than ||, the
            // failed badge shows for (FAILED and any other code) or for an install failure.
            convertTransform.FindChild("DownRing").FindChild("GameDownloadLackSpace").gameObject.SetActive(info.state == DownloadInfo.FAILED && info.errorCode == 112);
            convertTransform.FindChild("DownRing").FindChild("GameDownloadFailed").gameObject.SetActive(info.state == DownloadInfo.FAILED && info.errorCode != 112 || info.state == DownloadInfo.STATE_INSTALLFAILED);
            convertTransform.FindChild("DownRing").FindChild("GameDownloadWait").gameObject.SetActive(info.state == DownloadInfo.WAITING);
            convertTransform.FindChild("DownRing").FindChild("GameDownloadStop").gameObject.SetActive(info.state == DownloadInfo.PAUSE);

            // The current item snaps to full scale; others tween down to 0.8 over 0.6 seconds.
            if (isCurrent)
            {
                convertTransform.transform.localScale = Vector3.one;
            }
            else
            {
                convertTransform.transform.DOScale(0.8f, 0.6f);
            }
        }
    }

    /// <summary>
    /// An installing record shows only the localized installing text. An install failure appends
    /// the localized failure suffix to the app title. Every other state shows the plain title.
    /// </summary>
    private string getViewingTitle(APKDownloadInfo info)
    {
        string originTitle = info.mTitle;

        if (info.state == DownloadInfo.STATE_INSTALLING)
        {
            return LanguageTool.Instance.GetValue("DownloadingAdapter_Installing");
        }
        else if (info.state == DownloadInfo.STATE_INSTALLFAILED)
        {
            string appInstallFailed = LanguageTool.Instance.GetValue("DownloadingAdapter_InstallFailed");
            return originTitle + appInstallFailed;
        }
        return originTitle;
    }

    /// <summary>
    /// Wraps negative and too-large positions into range, the same way as the app list adapter, and
    /// returns null when the list is empty.
    /// </summary>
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
        return downloadingList[position % getCount()];
    }

    /// <summary>
    /// Logs before the empty check, so every call is logged. Unlike the app list adapter, an
    /// unselected item fades its title out completely and shrinks to 0.8. The selected path fades
    /// in only the title halo, not the image halo.
    /// </summary>
    public override void onSelectIndexChange(GameObject mCurrentItem, bool hasSelect, bool hasParentFocus)
    {
        BoxLog.debug("mCurrentItem=" + mCurrentItem + ",hasSelect=" + hasSelect + ",hasParentFocus=" + hasParentFocus);
        if (getCount() == 0 || mCurrentItem == null)
        {
            return;
        }

        if (hasSelect)
        {
            mCurrentItem.transform.FindChild("Quad").GetComponent<MeshRenderer>().material.DOColor(Color.white, 0.6f);
            mCurrentItem.transform.FindChild("Title").GetComponent<MeshRenderer>().material.DOFade(1, 0.6f);
            mCurrentItem.transform.FindChild("Title").GetComponent<TextMesh>().color = UIColor.Blue_1;
            Transform titleHalo = mCurrentItem.transform.FindChild("titleHalo");
            if (titleHalo)
            {
                titleHalo.GetComponent<MeshRenderer>().material.DOFade(1, 0.6f);
            }

            mCurrentItem.transform.DOScale(1,0.6f);
        }
        else
        {
            Transform imageHalo = mCurrentItem.transform.FindChild("ImageHalo");
            if (imageHalo != null)
            {
                imageHalo.GetComponent<MeshRenderer>().material.DOFade(0, 0.6f);
            }
            mCurrentItem.transform.FindChild("Title").GetComponent<MeshRenderer>().material.DOFade(0, 0.6f);

            mCurrentItem.transform.FindChild("Quad").GetComponent<MeshRenderer>().material.DOColor(UIColor.Gray_2,0.6f);

            Transform titleHalo = mCurrentItem.transform.FindChild("titleHalo");
            if (titleHalo)
            {
                titleHalo.GetComponent<MeshRenderer>().material.DOFade(0, 0.6f);
            }
            mCurrentItem.transform.DOScale(0.8f, 0.6f);
        }
    }

    /// <summary>
    /// Reads sharedMaterial, so no per-object material copy is created just to fetch the texture.
    /// </summary>
    public override Texture getCurrentTexture(GameObject mCurrentItem) {
        return mCurrentItem.transform.FindChild("Quad").GetComponent<Renderer>().sharedMaterial.mainTexture;
    }
}
