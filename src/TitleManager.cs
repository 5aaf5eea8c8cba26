/*
 * Builds and navigates a title bar of tabs in one of two modes, a main bar or a second bar, with
 * only one of them visible at a time. setMainTitle and setSecondTitle destroy the old tab objects,
 * instantiate prefabs from Resources for each TitleTabItem and record them in an object list.
 * FindFocus, GetCurrentFocus and OnFocusItemClick then work on whichever list isMainTitleShown
 * selects. Start must run before either setter, because it creates the object lists and finds the
 * parent transforms.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TitleManager : FocusGroup {

    public GameObject mainTitle;
    public GameObject secondTitle;
    
    /// <summary>
    /// Found in Start as the TopTitleTab child of mainTitle and the SplashTitle child of
    /// secondTitle; new tabs are parented here.
    /// </summary>
    Transform maintTitleParent;
    Transform secondTitleParent;

    List<TitleTabItem> mMainTabList;
    List<TitleTabItem> mSecondTabList;

    /// <summary>
    /// Hold only the tabs that got an object, in display order, so their indices can differ from
    /// those of the TitleTabItem lists.
    /// </summary>
    List<GameObject> mainTabObjList;
    List<GameObject> secondTabObjList;

    bool isMainTitleShown = true;

    /// <summary>
    /// Indices into the object lists, reset to 0 on each rebuild and kept inside the list by
    /// FindFocus.
    /// </summary>
    int mTopFocusIndex;
    int mSecondFocusIndex;

	// Use this for initialization
	void Start () {
        FocusManager.Singleton.LoadScene(gameObject, null);
        mainTabObjList = new List<GameObject>();
        secondTabObjList = new List<GameObject>();
        maintTitleParent = mainTitle.transform.FindChild("TopTitleTab");
        secondTitleParent = secondTitle.transform.FindChild("SplashTitle");
	}

    public override void OnFocusChange(bool hasFocus, GameObject focusItem) {
        base.OnFocusChange(hasFocus, focusItem);
        // The focused tab is drawn at double scale and returns to normal size when focus leaves.
        focusItem.transform.localScale = Vector3.one * (hasFocus ? 2 : 1);
    }

    public override GameObject FindFocus(ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup) {
        if(isMainTitleShown) {
            if(direction == ViewFocus.NextFoucsDirection.nextLeft) {
                mTopFocusIndex--;
                // Clamping stops at the ends: with three tabs at index 2, right gives 3, which is
                // clamped back to 2. Up and down keep the index and return the same tab.
                mTopFocusIndex = Mathf.Clamp(mTopFocusIndex, 0, mainTabObjList.Count - 1);
            } else if(direction == ViewFocus.NextFoucsDirection.nextRight) {
                mTopFocusIndex++;
                mTopFocusIndex = Mathf.Clamp(mTopFocusIndex, 0, mainTabObjList.Count - 1);
            }
            mNextFocusGroup = this;

            return mainTabObjList[mTopFocusIndex];
        } else {
            if(direction == ViewFocus.NextFoucsDirection.nextLeft) {
                mSecondFocusIndex--;
                mSecondFocusIndex = Mathf.Clamp(mSecondFocusIndex, 0, secondTabObjList.Count - 1);
            } else if(direction == ViewFocus.NextFoucsDirection.nextRight) {
                mSecondFocusIndex++;
                mSecondFocusIndex = Mathf.Clamp(mSecondFocusIndex, 0, secondTabObjList.Count - 1);
            }
            mNextFocusGroup = this;

            return secondTabObjList[mSecondFocusIndex];
        }
    }

    public override void OnFocusItemClick(GameObject focusItem) {
        BoxLog.debug("OnFocusItemClick  " + focusItem);
        if(isMainTitleShown) {
            foreach(var item in mMainTabList) {
                // Matches by the tabObj stored at build time and calls only the first matching
                // tab's callback.
                if(item.tabObj == focusItem) {
                    item.tabClickCallback(focusItem);
                    break;
                }
            }
        } else {
            foreach(var item in mSecondTabList) {
                if(item.tabObj == focusItem) {
                    item.tabClickCallback(focusItem);
                    break;
                }
            }
        }
    }

    public override GameObject GetCurrentFocus() {
        if(isMainTitleShown) {
            return mainTabObjList[mTopFocusIndex];
        } else {
            return secondTabObjList[mSecondFocusIndex];
        }
    }

    /// <summary>
    /// Switches the visible bar without rebuilding its tabs or changing either focus index.
    /// </summary>
    public void setMainTitleShown() {
        isMainTitleShown = true;
        mainTitle.SetActive(true);
        secondTitle.SetActive(false);
    }

    public void setSecondTitleShown() {
        isMainTitleShown = false;
        mainTitle.SetActive(false);
        secondTitle.SetActive(true);
    }

    public void setMainTitle(List<TitleTabItem> tabList) {
        isMainTitleShown = true;
        mainTitle.SetActive(true);
        secondTitle.SetActive(false);
        // Destroy is deferred to the end of the frame, so childCount does not shrink during this
        // loop and every old child is reached.
        for(var i = 0; i < maintTitleParent.childCount; i++) {
            Destroy(maintTitleParent.GetChild(i).gameObject);
        }

        mTopFocusIndex = 0;
        mainTabObjList.Clear();
        mMainTabList = tabList;

        for(var i = 0; i < mMainTabList.Count; i++) {
            var item = mMainTabList[i];
            // NONE and Image tabs get no object and are left out of mainTabObjList; Search uses
            // the Search prefab, and Text uses the TabTitle prefab with its text.
            if(item.tabType == TitleTabType.NONE) {
                continue;
            }
            if(item.tabType == TitleTabType.Search) {
                var search = Instantiate(Resources.Load("Prefab/Title/Search")) as GameObject;
                search.transform.SetParent(maintTitleParent);
                search.transform.localPosition = Vector3.zero;
                search.transform.localScale = Vector3.one;
                item.tabObj = search;
                mainTabObjList.Add(search);
            } else if(item.tabType == TitleTabType.Text) {
                var titleItem = Instantiate(Resources.Load("Prefab/Title/TabTitle")) as GameObject;
                titleItem.transform.SetParent(maintTitleParent);
                titleItem.transform.localPosition = Vector3.zero;
                titleItem.transform.localScale = Vector3.one;
                item.tabObj = titleItem;
                titleItem.GetComponent<Text>().text = item.titleText;
                mainTabObjList.Add(titleItem);
            }
        }
    }

    public void setSecondTitle(List<TitleTabItem> tabList) {
        isMainTitleShown = false;
        mainTitle.SetActive(false);
        secondTitle.SetActive(true);
        for(var i = 0; i < secondTitleParent.childCount; i++) {
            Destroy(secondTitleParent.GetChild(i).gameObject);
        }

        mSecondFocusIndex = 0;
        secondTabObjList.Clear();
        mSecondTabList = tabList;

        for(var i = 0; i < mSecondTabList.Count; i++) {
            var item = mSecondTabList[i];
            if(item.tabType == TitleTabType.NONE) {
                continue;
            }

            // The second bar builds only Text tabs.
            if(item.tabType == TitleTabType.Text) {
                var titleItem = Instantiate(Resources.Load("Prefab/Title/TabTitle")) as GameObject;
                titleItem.transform.SetParent(secondTitleParent);
                titleItem.transform.localPosition = Vector3.zero;
                titleItem.transform.localScale = Vector3.one;
                item.tabObj = titleItem;
                titleItem.GetComponent<Text>().text = item.titleText;
                secondTabObjList.Add(titleItem);
            }
            // A Splash object follows every entry but the last, counted over tabList including
            // skipped entries, so three text tabs build tab, Splash, tab, Splash, tab.
            if(i != mSecondTabList.Count - 1) {
                var splash = Instantiate(Resources.Load("Prefab/Title/Splash")) as GameObject;
                splash.transform.SetParent(secondTitleParent);
                splash.transform.localPosition = Vector3.zero;
                splash.transform.localScale = Vector3.one;
            }
        }
    }
}
