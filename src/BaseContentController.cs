/*
 * Base controller for content screens that take part in focus handling through FocusGroup. On
 * Start, unless the concrete type is LocalContentManager, StoreContentManager or
 * VideoContentManager, it waits for the network before calling the overridable init. While it
 * waits, it shows an empty tip and polls once a second. Gaze events become focus changes or clicks
 * only for objects found in the gallery at mCurPosition of mCoverFlowList. Objects that still have
 * an active tween are ignored.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;




public class BaseContentController : FocusGroup
{

    /// <summary>
    /// Index of the current tab into mCoverFlowList; set through setInitialTab, and a value at or
    /// past the list count makes every gaze check fail.
    /// </summary>
    protected int mCurPosition = 0;
    public List<Gallery> mCoverFlowList;
    public List<GameObject> mContentTabs;
    public bool isEmpty = false;
    protected GameObject wifiObj;
  
    protected bool isGoToSearchScene = false;

    DG.Tweening.Tweener mTweener = null;

    void Start ()
    {
        // Only screens outside the three listed manager types wait for the network; the tip is
        // parented to this object's parent and init is deferred.
        if (!NativeInterfaceHelper.getInstance ().isNetworkAviliable () && GetType () != typeof(LocalContentManager)
            && GetType () != typeof(StoreContentManager) && GetType () != typeof(VideoContentManager))
             {
            wifiObj = EmptyTips.ShowEmpty (transform.parent, string.Empty, true);
            // Invoke by method name after one second; checkNet reschedules itself the same way
            // until the network reports available.
            Invoke ("checkNet", 1f);
            return;
        }
        init ();
    }

    void checkNet ()
    {
        if (!NativeInterfaceHelper.getInstance ().isNetworkAviliable () && GetType () != typeof(LocalContentManager)) {
            Invoke ("checkNet", 1);
            return;
        }
        // Removes the tip created in Start before running init, so it is shown only while waiting.
        Destroy (wifiObj);
        init ();
    }

    protected virtual void init ()
    {

    }


	public override void OnFocusItemClick (GameObject focusItem)
	{

	}
    
	public override GameObject GetCurrentFocus ()
	{ 
        return null;
	}

	public void setInitialTab(int tab)
	{
		mCurPosition= tab;
	}

	public int getCurPosition()
	{
		return mCurPosition;
	}

	public virtual void onStartSearch()
	{
        // Set when a search begins and cleared again in OnFocusAgain.
        isGoToSearchScene = true;
    }

    public override void OnFocusAgain ()
    {
        base.OnFocusAgain ();
        isGoToSearchScene = false;
    }



    public virtual void SwitchTab (int position)
    {
        
    }
    
    public virtual void setChildActive ()
    {
        
    }

    /// <summary>
    /// True only when the gallery at mCurPosition reports a nonnegative index for the object; a
    /// null list or out-of-range position gives false.
    /// </summary>
    private bool checkGazeInGallery (GameObject gazeItem)
    {
        BoxLog.debug ("checkGazeInGallery  " + gazeItem);

        if (mCoverFlowList == null || mCurPosition >= mCoverFlowList.Count)
            return false;
        BoxLog.debug ("mCoverFlowList:" + mCoverFlowList + " size:" + mCoverFlowList.Count + "   obj:" + mCoverFlowList [mCurPosition]);
        int index = mCoverFlowList [mCurPosition].getGazeItemIndex (gazeItem);
        BoxLog.debug ("index :" + index);
        return index >= 0;
    }

	public override void OnGazeItemClick(GameObject gazeItem)
	{
		BoxLog.debug ("OnGazeItemClick  " + gazeItem);
		if (!checkGazeInGallery (gazeItem))
			return;
		OnFocusItemClick (gazeItem);
        // After the click handler runs, the current gallery is told its selection changed to this
        // item, with false and the inherited focused value.
        mCoverFlowList [mCurPosition].onSelectIndexChange (gazeItem,false ,focused);
	}

	public override void OnGazeItemStart(GameObject gazeItem)
    {
        // An item in the middle of a tween is skipped, so focus is not changed while it animates.
        if (DOTween.IsTweening (gazeItem))
            return;
        // A null gaze item reports focus with no target and bypasses the gallery check.
        if (gazeItem == null) {
            OnFocusChange (true, null);
            return;
        }
        else if (!checkGazeInGallery (gazeItem))
            return;
		OnFocusChange(true , gazeItem);
    }

	public override void OnGazeItemExit(GameObject gazeItem)
    {
        if (DOTween.IsTweening (gazeItem))
            return;
        if (gazeItem == null) {
            OnFocusChange (false, null);
            return;
        }
        else if (!checkGazeInGallery (gazeItem))
            return;
		OnFocusChange(false , gazeItem);
    }
}
