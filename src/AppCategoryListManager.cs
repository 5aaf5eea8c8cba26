///declare##:module_name: AppCategoryListManager
///declare~~

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Drives one app category screen: a title pair above a Gallery that is filled from a request keyed
/// by the JSON string passed to setShowData. It also routes key and gaze input to that gallery.
/// setShowData has to run before Unity calls Start, because Start reads the data and both titles
/// once.
/// </summary>
public class AppCategoryListManager : FocusGroup
{
    public GameObject contentView;
    private Gallery mContentCoverFlow;
    public Text FirstLetter;
    public Text SecondLetter;

    /// <summary>
    /// Start casts this to string, so it must hold a JSON string or null; any other type throws
    /// InvalidCastException there.
    /// </summary>
    private object data = null;
    private string firsttitle;
    private string secondtitle;
    private BaseAdapter mContentBaseAdapter;
    public Color mTitleSelectColor;

    public void setShowData(object data,string firsttitle,string secondtitle)
    {
        this.data = data;
        this.firsttitle = firsttitle;
        this.secondtitle = secondtitle;
    }

    void Start()
    {
        mContentCoverFlow = contentView.GetComponent<Gallery>();

        FirstLetter.text = firsttitle;
        SecondLetter.text = secondtitle;

        // Only the second title gets the selection color and a fixed font size of 28; the first
        // keeps its prefab styling.
        SecondLetter.color = mTitleSelectColor;
		SecondLetter.fontSize = 28;

        string dataJson = (string)data;
		DataSourceProxy.ShareInstance().requestAppHotWordsList(dataJson, (int rtn, string errMessage, CmsAppCatalogList cmsAppCatalogList) =>
		{
			BoxLog.debug("The errMessage is : " + errMessage+",rtn="+rtn);
			// The response arrives later and can come after this group is torn down, so it returns
			// before touching the transform or gallery.
			if(isDestroy)
				return;
			// Loading is hidden on every path that gets past the destroyed check, whether the
			// request succeeded, came back empty or failed.
			transform.FindChild("Loading").gameObject.SetActive(false);
			if(rtn==0)
			{
				// An rtn of 0 with a null or empty list shows the localized empty text; a nonzero
				// rtn goes to the else branch and shows the tip with no text and the flag set to
				// true.
				if (cmsAppCatalogList != null && cmsAppCatalogList.list.Count >0)
				{
					mContentBaseAdapter = new ApkListAdapter<BoxApkInfo>(cmsAppCatalogList.list);
					mContentCoverFlow.setAdapter(mContentBaseAdapter);
				} else {
					string value = LanguageTool.Instance.GetValue ("EmptyTips_Empty");
					EmptyTips.ShowEmpty (mContentCoverFlow.transform, value, false);
				}
			}
			else
			{
				EmptyTips.ShowEmpty (mContentCoverFlow.transform, string.Empty, true);
			}
		});
    }

    public override GameObject FindFocus(ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup)
    {
        // In gaze mode left and right flip a whole page instead of one item. Every direction, up
        // and down included, keeps focus here and returns null, so gaze mode never hands focus to
        // another group.
        if (GvrViewer.Instance.GazeInputEnabled)
        {
            if (direction == ViewFocus.NextFoucsDirection.nextLeft)
            {
                mContentCoverFlow.FlipPageLeft();
            }
            else if (direction == ViewFocus.NextFoucsDirection.nextRight)
            {
                mContentCoverFlow.FlipPageRight();
            }
            mNextFocusGroup = this;
            return null;
        }

        // With key input, left and right step one item and return the gallery's new current item;
        // up and down are left to the base FocusGroup.
        if (direction == ViewFocus.NextFoucsDirection.nextLeft || direction == ViewFocus.NextFoucsDirection.nextRight)
        {
            GameObject mCurrentObj = null;
            switch (direction)
            {

                case ViewFocus.NextFoucsDirection.nextLeft:
                    mContentCoverFlow.MoveLeft();
                    mCurrentObj = mContentCoverFlow.getCurrent();
                    break;
                case ViewFocus.NextFoucsDirection.nextRight:
                    mContentCoverFlow.MoveRight();
                    mCurrentObj = mContentCoverFlow.getCurrent();
                    break;
            }
            mNextFocusGroup = this;
            return mCurrentObj;
        }
        return base.FindFocus(direction, out mNextFocusGroup);
    }

    public override void OnFocusChange(bool hasFocus, GameObject focusItem)
    {
        base.OnFocusChange(hasFocus, focusItem);
        // Highlight changes go only to objects the gallery maps to data; the inherited focused
        // flag tells the adapter whether this group itself holds focus.
        object item = mContentCoverFlow.GetGameObjectData(focusItem);
        if (focusItem == null)
        {
            return;
        }
        if (item == null)
        {
            return;
        }
        mContentCoverFlow.onSelectIndexChange(focusItem, hasFocus, focused);
    }

    ///declare##:override## :OnFocusItemClick
    public override void OnFocusItemClick(GameObject focusItem)
    {
        object item = mContentCoverFlow.GetGameObjectData(focusItem);
        BoxLog.debug("item=" + item);
        // The two titles go along with the item so the detail scene can show where it was opened
        // from.
        SceneLoader.Instance.loadDetail(item, firsttitle, secondtitle, string.Empty);
    }
    ///declare~~

    public override GameObject GetCurrentFocus()
    {
        // It is null until Start runs, so a focus query before then gets no object.
        if (mContentCoverFlow == null)
        {
            return null;
        }
        return mContentCoverFlow.getCurrent();
    }

    public override void OnGazeItemClick(GameObject gazeItem)
    {
        // Gazing at something outside the gallery, such as the titles, opens nothing.
        if (checkGazeInGallery(gazeItem))
        {
            OnFocusItemClick(gazeItem);
        }
    }

    public override void OnGazeItemStart(GameObject gazeItem)
    {
        // A null gaze target reaches OnFocusChange, which returns early after the base call, so
        // only the base focus handling runs.
        if (gazeItem == null)
        {
            OnFocusChange(true, null);
        }
        else
        {
            if (!checkGazeInGallery(gazeItem))
            {
                return;
            }
            OnFocusChange(true, gazeItem);
        }
    }

    public override void OnGazeItemExit(GameObject gazeItem)
    {
        if (gazeItem == null)
        {
            OnFocusChange(true, null);
        }
        else
        {
            if (!checkGazeInGallery(gazeItem))
            {
                return;
            }
            // Leaving a gallery entry deselects it, which fades its halo.
            OnFocusChange(false, gazeItem);
        }
    }

    /// <summary>
    /// Simulates arrow-key presses through FocusManager. For an offset of plus or minus 2 it sends
    /// one press, waits 0.4 seconds, then starts a new coroutine for plus or minus 1, giving two
    /// steps with a pause between them. Any offset other than -2, -1, 1 or 2 does nothing.
    /// </summary>
    private IEnumerator moveGallery(int offset)
    {
        if (offset == -2)
        {
            FocusManager.Singleton.OnKeyCodeUp(KeyCode.LeftArrow);
            yield return new WaitForSeconds(0.4f);
            StartCoroutine(moveGallery(-1));
        }
        else if (offset == -1)
        {
            FocusManager.Singleton.OnKeyCodeUp(KeyCode.LeftArrow);
        }
        else if (offset == 1)
        {
            FocusManager.Singleton.OnKeyCodeUp(KeyCode.RightArrow);
        }
        else if (offset == 2)
        {
            FocusManager.Singleton.OnKeyCodeUp(KeyCode.RightArrow);
            yield return new WaitForSeconds(0.4f);
            StartCoroutine(moveGallery(1));
        }
    }

    ///<summary>
    ///检查 gazeItem 是否属于 gallery 中的条目
    ///</summary>
    ///<para name="gazeItem">gazeItem gameobject</para>
    ///<return>true or false </return>
    private bool checkGazeInGallery(GameObject gazeItem)
    {
        if (mContentCoverFlow == null)
        {
            return false;
        }
        int index = mContentCoverFlow.getGazeItemIndex(gazeItem);
        return index >= 0;
    }
}
