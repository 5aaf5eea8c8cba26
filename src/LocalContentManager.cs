/*
 * Fills four cover-flow tabs of local media: panoramic videos, other videos, panoramic images and
 * 3D images, at indexes 0 to 3. Video lists load in init and image lists one second later. A
 * finished download reloads both. SwitchTab slides the container to the chosen tab and deactivates
 * the other tabs once the slide ends. Left and right either flip pages (gaze mode) or move the
 * selection. A click opens the local player, the download list, the panoramic sphere or the
 * gallery detail, depending on the tab and the item's mode.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using Newtonsoft.Json;
using Download;
using DG.Tweening;

public class LocalContentManager : BaseContentController {
	private CmsModuleInfo mBoxGalleryInfo;
	/// <summary>
	/// Holds the tab X offsets, 80 apart. SwitchTab moves the container to -pos[i], so tab 2, at
	/// 160, lands at 0. The array's length limits how many tabs init can place.
	/// </summary>
	private float[] pos = { 0, 80, 160, 240};
	private List<VideoInfoObject> mLocalVideoList = new List<VideoInfoObject>(); //本地全部视频
	private List<VideoInfoObject> mOrdinaryVideoList = new List<VideoInfoObject>();
	private List<VideoInfoObject> mPanoramicVideoList = new List<VideoInfoObject>();

	private List<PhotoInfoObject> mLocalPanoramicImageList = new List<PhotoInfoObject>();//全景图列表
	private List<PhotoInfoObject> mLocal3DImageList = new List<PhotoInfoObject>();//3D图列表

	/// <summary>
	/// Tabs and cover flows share indexes, because the i-th Gallery is added for the i-th tab.
	/// </summary>
	protected override void init()
	{
	    Androidispacher.Instance.RegistDownloadFinishedListener(RefreshList);
		for (int i = 0; i < mContentTabs.Count; i++)
		{
			mCoverFlowList.Add(mContentTabs[i].GetComponent<Gallery>());
			mContentTabs[i].transform.localPosition = new Vector3(pos[i], mContentTabs[i].transform.localPosition.y, mContentTabs[i].transform.localPosition.z);
		}
		LoadVideoList();
		Invoke("LoadImageList", 1);
        setChildActive();
    }

    public override void OnDestroy() {
        Androidispacher.Instance.UnRegistDownloadFinishedListener(RefreshList);
        base.OnDestroy();
    }

    /// <summary>
    /// 加载视频列表
    /// </summary>
    private void LoadVideoList()
	{
		// The lists are cleared before refilling so that repeated refreshes don't duplicate
		// entries.
		if (mPanoramicVideoList != null && mOrdinaryVideoList != null)
		{
		    mPanoramicVideoList.Clear();
			mOrdinaryVideoList.Clear();
		}
		int size = DELocalManager.getInstance().mLastVideoDownloadSize;
		mLocalVideoList = NativeInterfaceHelper.getInstance().getLocalVideos();
        for (int i = 0; i < mLocalVideoList.Count; i++)
		{
		    BoxLog.debug(mLocalVideoList[i].vName + "   " + mLocalVideoList[i].mode);
            // Panorama modes go to tab 0; every other mode goes to the ordinary list on tab 1.
            if (StereoMode.isPanorama(mLocalVideoList[i].mode))
			{
                //全景新片
                mPanoramicVideoList.Add(mLocalVideoList[i]);
			}
			else
			{
			    //只有2d视频  目的为分类 2D/3D/360
				mOrdinaryVideoList.Add(mLocalVideoList[i]);
			}
		}
		HomeMovieAdapter<VideoInfoObject> mAdapter = new HomeMovieAdapter<VideoInfoObject>(mPanoramicVideoList);
		mCoverFlowList[0].setAdapter(mAdapter);
		HomeMovieAdapter<VideoInfoObject> mAdapter_2 = new HomeMovieAdapter<VideoInfoObject>(mOrdinaryVideoList);
		mCoverFlowList[1].setAdapter(mAdapter_2);
    }

	/// <summary>
	/// 加载相片列表
	/// </summary>
	private void LoadImageList()
	{
		if (mLocal3DImageList != null && mLocalPanoramicImageList != null)
		{
			mLocalPanoramicImageList.Clear();
			mLocal3DImageList.Clear();
		}

		int size = DELocalManager.getInstance().mLastPanoramicImageDownloadSize;
		mLocalPanoramicImageList = NativeInterfaceHelper.getInstance().getLocalPanoImage();
		// Panoramic images feed tab 2 and 3D images feed tab 3.
		HomeMovieAdapter<PhotoInfoObject> mAdapter = new HomeMovieAdapter<PhotoInfoObject>(mLocalPanoramicImageList);
		mCoverFlowList[2].setAdapter(mAdapter);
		
		mLocal3DImageList = NativeInterfaceHelper.getInstance().getLocal3DImage();
		mAdapter = new HomeMovieAdapter<PhotoInfoObject>(mLocal3DImageList);
		mCoverFlowList[3].setAdapter(mAdapter);
	}
	
    //刷新
	private void RefreshList(string beankey, int type)
	{
	    BoxLog.debug("RefreshList LoadVideoList LoadImageList");
        LoadVideoList();
		LoadImageList();
    }

	public override void SwitchTab(int position) {
		BoxLog.debug("SwitchTab position = "+position+" mCurPosition = "+mCurPosition);
		// The target tab is activated before the slide so it is visible during the move. A pending
		// tabMoveFinish is cancelled so an earlier switch can't hide the new tab midway.
		mContentTabs[position].SetActive(true);
		if(IsInvoking("tabMoveFinish")){
			CancelInvoke("tabMoveFinish");
		}
		Invoke("tabMoveFinish",AnimDuration);
		iTween.MoveTo(this.gameObject, iTween.Hash("position", new Vector3(-pos[position], 0, 0), "time", AnimDuration, "islocal", true, "easetype", iTween.EaseType.easeInOutSine));
		mCurPosition = position;
    }

    /// <summary>
    /// Leaves only the tab at mCurPosition active once the slide has ended.
    /// </summary>
    private void tabMoveFinish() {
        for (int i = 0; i < mContentTabs.Count; i++) {
            mContentTabs[i].SetActive((i == mCurPosition));
        }
	}

	public override void setChildActive()
	{
		for (int i = 0; i < mCoverFlowList.Count; i++)
		{
			mCoverFlowList[i].gameObject.SetActive((i == mCurPosition));
		}
	}

	public override GameObject FindFocus(ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup)
	{
	    // In gaze mode, left and right flip whole pages and no focus object is returned.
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
	    if (direction == ViewFocus.NextFoucsDirection.nextLeft || direction == ViewFocus.NextFoucsDirection.nextRight)
		{
			GameObject current = null;
			switch (direction)
			{
			case ViewFocus.NextFoucsDirection.nextLeft:
			{
			    mCoverFlowList[mCurPosition].MoveLeft();
			    current = mCoverFlowList[mCurPosition].getCurrent();
			}
				break;
	
			case ViewFocus.NextFoucsDirection.nextRight:
			{
			    mCoverFlowList[mCurPosition].MoveRight();
			    current = mCoverFlowList[mCurPosition].getCurrent();
			}
				break;
			}
			
			mNextFocusGroup = this;
			return current;
		}
		
		// Up and down are handled by the base class.
		return base.FindFocus(direction, out mNextFocusGroup);
	}

	public override void OnFocusChange(bool hasFocus, GameObject focusItem)
	{
		base.OnFocusChange(hasFocus, focusItem);
		if (focusItem == null)
		{
			return;
		}
		mCoverFlowList[mCurPosition].onSelectIndexChange(focusItem, hasFocus, focused);
	}
	
	public override GameObject GetCurrentFocus()
	{
		if (mCoverFlowList == null)
		{
			return null;
		}
		BoxLog.debug("GetCurrentFocus= " + mCoverFlowList[mCurPosition].getCurrent());
		return mCoverFlowList[mCurPosition].getCurrent();
	}

	public override void OnFocusItemClick(GameObject focusItem)
	{
		// Clicks are ignored while any DOTween tween is playing.
		if(DOTween.TotalPlayingTweens () != 0){
			return;
		}

		

		object mGameObjectData = mCoverFlowList[mCurPosition].GetGameObjectData(focusItem);
		if (mGameObjectData == null)
		{
			return;
		}

		// Tabs 0 and 1 hold videos. An entry with a negative vType opens the download list instead
		// of playing.
		if (mCurPosition < 2)
		{
			VideoInfoObject videoInfo = (VideoInfoObject)mGameObjectData;
			if (videoInfo.vType >= 0)
			{

			    BoxLog.debug("play local file:  " + videoInfo.vName + " albumnId:" + videoInfo.albumnId + "  videoPath:" + videoInfo.videoPath);

                SceneLoader.Instance.loadLocalPlayer(
					false,
					videoInfo.vName,
					videoInfo.videoPath,
					videoInfo.subId,videoInfo.mode);
			}
			else
			{
				SceneLoader.Instance.loadVideoDownloadList();
			}
		}
		else if (mCurPosition == 2 || mCurPosition == 3)
		{
			PhotoInfoObject photoInfo = (PhotoInfoObject)mGameObjectData;
			BoxLog.debug("dbg mode:"+photoInfo.mode);
            // Photos open by mode, given the clicked item's index: panoramas in the sphere, 3D in
            // the gallery detail. Other modes do nothing.
            if (StereoMode.isPanorama(photoInfo.mode))
            {
                PanoramicSphere mPanoratmicSphere = SceneLoader.Instance.loadPanoramicSphere(false);
                mPanoratmicSphere.setLocalInfoList(mCoverFlowList[mCurPosition].getCurrentGazeIndex(focusItem));
            }
            else if (StereoMode.is3DMode(photoInfo.mode))
            {
                GalleryImageScanner mGalleryImageScanner = SceneLoader.Instance.loadGalleryDetail();
                mGalleryImageScanner.setLocalImageUrls(mCoverFlowList[mCurPosition].getCurrentGazeIndex(focusItem));
            }
		}

	}

	public override void OnFocusMenuClick(GameObject focusItem)
	{
	}
}
