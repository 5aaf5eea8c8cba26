/*
 * Drives a page made of a row of title tabs above a content pager of type T, with focus moved by
 * arrow keys or by gaze. Subclasses register tabs in afterStart through addTab, and optionally
 * configSearch and setInitialTab, and must then call the base afterStart, or Start throws. Arrow
 * keys from FocusManager move mTopFocusIndex along the tabs, and moving down passes focus into the
 * content controller. Gaze events pick a tab directly. When a search tab is configured it sits at
 * index 0, so tab index i shows content tab i-1.
 */
using UnityEngine;

using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
/// <summary>
/// page页的基类
/// </summary>
public class BasePageController<T>:FocusGroup where T:BaseContentController
{
    /// <summary>
    /// Halo marker placed under the current tab by MoveImageHolo; it is hidden while focus leaves
    /// the tab row.
    /// </summary>
    public GameObject imageHalo;
    public GameObject topTitleTab;
    protected T mBaseContentController;
    protected string mName;
    protected string mTitle;
    /// <summary>
    /// Index into mChildList of the current tab; with a search tab, 0 is the search tab and content
    /// tab numbers are one less.
    /// </summary>
    protected int mTopFocusIndex=0;
    private GameObject mViewPager;
    /// <summary>
    /// Filled only by addTab, in call order; nextLeft and nextRight step through this order.
    /// </summary>
    protected List<GameObject> mChildList;//只有tab的GameObject
    private Transform mTitleGroup;
    protected RectTransform mTopTitleTabRectTransform;
    protected RectTransform mImageHaloRectTransform;
    /// <summary>
    /// Cleared only in afterGetFocus, which the base afterStart calls; Start throws if it is still
    /// true afterwards.
    /// </summary>
    private bool parentMethMustBeCalled=true;
    private bool hasSearchTab = false;
    private bool isInited = false;
    /// <summary>
    /// With a search tab, clicking the first tab sends a right arrow and starts the search; any
    /// other click sends a down arrow, moving focus into the content.
    /// </summary>
    public override void OnFocusItemClick(GameObject focusItem)
    {
        if (mChildList!=null&& mChildList.Count>0&& focusItem == mChildList[0]&&hasSearchTab)
        {
            FocusManager.Singleton.OnKeyCodeUp(KeyCode.RightArrow);
            searchStart();
            return;
        }

        FocusManager.Singleton.OnKeyCodeUp(KeyCode.DownArrow);
    }

    public override GameObject GetCurrentFocus()
    {
        // Returns null when the index is past the end, e.g. index 0 with no tabs added.
        if (mTopFocusIndex >= mChildList.Count)
        {
            return null;
        }
        return mChildList[mTopFocusIndex];
    }

    public int numChildren()
    {
        return mChildList.Count;
    }

    /// <summary>
    /// Runs before Start, so the list and any parameters set in pageParameterInit (such as mTitle)
    /// exist before the lookups in Start.
    /// </summary>
    void Awake()
    {
        mChildList = new List<GameObject>();
        pageParameterInit();

    }

    void Start()
    {
        // The pager is found by the child name "ViewPager"; the content and page are then linked
        // both ways, so up from the content returns here and down goes into it.
        mViewPager = this.transform.FindChild("ViewPager").gameObject;
        mBaseContentController = mViewPager.GetComponent<T>();
        mBaseContentController.mNextFocusUp = this;
        this.mNextFocusDown = mBaseContentController;
        mImageHaloRectTransform = imageHalo.GetComponent<RectTransform>();
        mTopTitleTabRectTransform = topTitleTab.GetComponent<RectTransform>();
        // mTitle must already hold the name of the title group's child, so it has to be set in
        // pageParameterInit or earlier.
        mTitleGroup = this.transform.FindChild(mTitle);
        afterStart();
        if (parentMethMustBeCalled)
        {
            throw new System.Exception("parent method <afterStart> must be called.");
        }
        // Besides resetting tab raycasts, this overwrites mTopFocusIndex from the content
        // controller's current position.
        enableItemsButGazeItem( mChildList[mTopFocusIndex]);
        isInited = true;
    }
    /// <summary>
    /// mBaseContentController = mViewPager.GetComponent<T>();之前初始化参数
    /// </summary>
    protected virtual void pageParameterInit()
    {
       
    }

    /// <summary>
    /// Called by name through Invoke; sends a down arrow only when the network is available.
    /// </summary>
    void MoveFocusDown()
    {
        if (NativeInterfaceHelper.getInstance().isNetworkAviliable()) {
            FocusManager.Singleton.OnKeyCodeUp(KeyCode.DownArrow);
        }
    }

    /// <summary>
    /// Overrides must add their tabs before calling this, because afterGetFocus reads
    /// GetCurrentFocus and dereferences it.
    /// </summary>
    protected virtual void afterStart()
    {
      
        afterGetFocus();
    }
    /// <summary>
    /// Highlights the starting tab, then after 0.01 s places the halo and moves focus down. Invoke
    /// looks these methods up by their string names, so renaming them silently stops these calls.
    /// </summary>
    protected virtual void afterGetFocus()
    {
        GetCurrentFocus().transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        BoxLog.debug(" mTitle:"+ mTitle + " current focus:" + GetCurrentFocus().transform);
        GetCurrentFocus().transform.GetComponent<Text>().color = UIColor.Blue_3;
        imageHalo.SetActive(false);
        Invoke("MoveImageHolo", 0.01f);
        Invoke("MoveFocusDown", 0.01f);
        parentMethMustBeCalled = false;
    }
    protected void configSearch(bool flag)
    {
        // Turning search on makes index 0 the search tab and starts on index 1, the first content
        // tab; calling setInitialTab afterwards overrides that start.
        hasSearchTab = flag; 
        if (hasSearchTab)
        {
            mTopFocusIndex = 1;
        }
    }
    /// <summary>
    /// 添加子视图
    /// </summary>
    /// <param name="tab"></param>
    protected void addTab(string tab)
    {
        // The tab is looked up by name under mTitleGroup, which Start assigns just before
        // afterStart, so this works only from afterStart onward.
        mChildList.Add(mTitleGroup.FindChild(tab).gameObject);

    }
    /// <summary>
    /// 设置初始位置，默认为0.在add中设置之后调用
    /// </summary>
    public void setInitialTab(int tab)
    {
        mTopFocusIndex = tab;
    }

    /// <summary>
    /// Left and right are clamped to 0..Count-1: at index 0 a left press keeps index 0 and returns
    /// the same tab. FocusManager therefore still sees a non-null item and fires both focus-change
    /// callbacks.
    /// </summary>
    public override GameObject FindFocus(ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup)
    {
        //切换tab
        if (direction == ViewFocus.NextFoucsDirection.nextLeft || direction == ViewFocus.NextFoucsDirection.nextRight)
        {
            if (direction == ViewFocus.NextFoucsDirection.nextLeft)
            {
                if (mTopFocusIndex != 0)
                {
                    mTopFocusIndex--;
                }
            }
            else if (direction == ViewFocus.NextFoucsDirection.nextRight)
            {
                if (mTopFocusIndex != mChildList.Count - 1)
                {
                    mTopFocusIndex++;
                }
            }

            mNextFocusGroup = this;

            if (mTopFocusIndex < 0 || mTopFocusIndex >= mChildList.Count)
            {
                return null;
            }
            return mChildList[mTopFocusIndex];
        }
            //向下切换为本视图的子视图
        else
        {
            // Because && binds tighter than ||, focus stays here when the search tab is selected,
            // or when the content has no item. Clearing mNextFocusDown makes the base return null,
            // so FocusManager fires no change.
            if (hasSearchTab && mTopFocusIndex == 0||mBaseContentController.GetCurrentFocus()==null)
            {
                mNextFocusGroup=this;
                mNextFocusDown = null;
            }
            else
            {
                 mNextFocusDown = mBaseContentController;
            }
            return base.FindFocus(direction, out mNextFocusGroup);
        }
    }
    /// <summary>
    /// On gaining focus, the content switches to the matching page (shifted by one with a search
    /// tab; the search tab itself switches nothing), and under gaze input focus moves down after
    /// 0.01 s. setTitleText runs last, so its scale and Text colour are what finally remain on
    /// every tab.
    /// </summary>
    public override void OnFocusChange(bool hasFocus, GameObject focusItem)
    {
        base.OnFocusChange(hasFocus, focusItem);
        BoxLog.debug("................hasFocus=" + hasFocus + ",focusItem="+ focusItem+ ",this.mSonFocus=" + mSonFocus+",mTopFocusIndex="+mTopFocusIndex);
        // False only for the search tab at index 0, whose Image is recoloured instead of its Text.
        bool isChangeCol=!hasSearchTab||!(mTopFocusIndex == 0);
        if (hasFocus)
        {
            //切换子视图
            if (!hasSearchTab)
            {
                mBaseContentController.SwitchTab(mTopFocusIndex);
                if (GvrViewer.Instance.GazeInputEnabled)
                {
                    Invoke("MoveFocusDown", 0.01f);
                }
                
            }
            else
            {
                if (mTopFocusIndex > 0)
                {
                    mBaseContentController.SwitchTab(mTopFocusIndex - 1);
                    if (GvrViewer.Instance.GazeInputEnabled)
                    {
                        Invoke("MoveFocusDown", 0.01f);
                    }
                }
            }
            MoveImageHolo();
            focusItem.transform.localScale=new Vector3(1.2f,1.2f,1.2f);

            if (isChangeCol)
            {
                focusItem.transform.GetComponentInChildren<Text>().color = UIColor.Blue_1;
            }
            else
            {
                focusItem.GetComponentInChildren<Image>().color = Color.white;
            }
        }
        else
        {
            BoxLog.debug("this.mSonFocus == this.mNextFocusDown="+(mSonFocus == mNextFocusDown));
            imageHalo.SetActive(false);
            BoxLog.debug("mSonFocus="+ mSonFocus+",mNextFocusDown="+ mNextFocusDown);
            // The base FindFocus sets mSonFocus to mNextFocusDown when moving down, so the tab
            // whose page is shown stays enlarged while the content has focus; otherwise it shrinks
            // back.
            if (mSonFocus == mNextFocusDown&&mSonFocus!=null)
            {
                focusItem.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                if (isChangeCol)
                {
                    focusItem.transform.GetComponentInChildren<Text>().color = UIColor.Blue_3;
                }
            }
            else
            {
                BoxLog.debug("isChangeCol  " + isChangeCol+"  "+ focusItem+"  "+ mChildList[0]);
                focusItem.transform.localScale = new Vector3(1f, 1f, 1f);
                if (isChangeCol) {
                    focusItem.GetComponentInChildren<Text>().color = UIColor.Blue_4;
                    Image image = focusItem.GetComponentInChildren<Image>();
                    if (focusItem== mChildList[0]&&image!=null)
                    {
                        BoxLog.debug("*****isChangeCol  " + isChangeCol + "  " + focusItem + "  " + mChildList[0]);
                        image.color = UIColor.Blue_4;
                    }
                }
               
                 
            }
        }
        //设置文本的放大缩小
        setTitleText();

    }
    /// <summary>
    /// The current tab gets scale 1.2 and Blue_3, every other tab scale 1 and Blue_4; each tab
    /// needs a Text on itself or a child.
    /// </summary>
    private void setTitleText()
    {
        for (int i = 0; i < mChildList.Count; i++)
        {
            if (mChildList[i] != GetCurrentFocus())
            {
                mChildList[i].transform.localScale = new Vector3(1f, 1f, 1f);
                mChildList[i].transform.GetComponentInChildren<Text>().color = UIColor.Blue_4;

            }
            else
            {
               
                mChildList[i].transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                mChildList[i].transform.GetComponentInChildren<Text>().color = UIColor.Blue_3;

            }
        }
    }

    protected int checkGazeItemInThis(GameObject gazeItem)
    {
        // Linear search over the tabs; -1 means the item is not one of them, which includes null
        // and an empty list.
        int ret = -1;
        if (mChildList.Count > 0)
        {
            for (int i = 0; i < mChildList.Count; i++)
            {
                if (mChildList[i] == gazeItem)
                {
                    ret = i;
                    break;
                }

            }
        }
        BoxLog.debug("check Gaze Item In This : " + ret);
        return ret;
    }

    /// <summary>
    /// Relies on mTopFocusIndex having been set by OnGazeItemStart for the same tab. It switches
    /// the content page, sends down when no child group is focused, and then resyncs the index from
    /// the content.
    /// </summary>
    public override void OnGazeItemClick(GameObject gazeItem)
    {
        if (checkGazeItemInThis(gazeItem)==-1)
        {
            return;
        }
        if (!hasSearchTab)
        {
            mBaseContentController.SwitchTab(mTopFocusIndex);
            if (mSonFocus == null)
            {
                FocusManager.Singleton.OnKeyCodeUp(KeyCode.DownArrow);
            }
        }
        else
        {
            if (mTopFocusIndex > 0)
            {
                mBaseContentController.SwitchTab(mTopFocusIndex - 1);
                if (mSonFocus == null)
                {
                    FocusManager.Singleton.OnKeyCodeUp(KeyCode.DownArrow);
                }
            }
        }

        enableItemsButGazeItem(gazeItem);
        imageHalo.SetActive(false);
        if (gazeItem == mChildList[0] && hasSearchTab)
        {
            mBaseContentController.onStartSearch();
            searchStart();
        }
        else {
            FocusManager.Singleton.OnKeyCodeUp(KeyCode.DownArrow);
            setTitleText();
        }
    }

    /// <summary>
    /// Every tab except gazeItem gets raycastTarget true, so the clicked tab stops taking gaze
    /// hits; null, as passed from OnEnable, re-enables all. Each tab needs its own Text component
    /// here, not one on a child.
    /// </summary>
    protected void enableItemsButGazeItem(GameObject gazeItem)
    {
        BoxLog.debug(gazeItem + " enableItemsButGazeItem mTopFocusIndex =" + mTopFocusIndex);
        for (int i = 0; i < mChildList.Count; i++)
        {
            mChildList[i].GetComponent<Text>().raycastTarget = mChildList[i] != gazeItem;
            bool isChangeCol =!hasSearchTab||!( i == 0);
            if (isChangeCol) 
            {
                mChildList[i].transform.GetComponent<Text>().color = UIColor.Blue_4;
            }
        }
        // The index is rebuilt from the content: content position 2 with a search tab gives index
        // 3; without one, 2.
        int newTab = mBaseContentController.getCurPosition();
        if (hasSearchTab)
        {
            newTab++;
        }
        mTopFocusIndex = newTab;

        mChildList[mTopFocusIndex].transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        Text textC = mChildList[mTopFocusIndex].GetComponent<Text>();
        if (textC != null) {
            textC.color = UIColor.Blue_3;
        }

    }

    /// <summary>
    /// Gazing at a tab only makes it current, moves the halo and enlarges it; the content page
    /// changes on click.
    /// </summary>
    public override void OnGazeItemStart(GameObject gazeItem)
    {
        BoxLog.debug("OnGazeItemStart  "+gazeItem+"  imageHalo");
        int gazeIsInThis = checkGazeItemInThis(gazeItem);
        if (gazeIsInThis == -1)
        {
            return;
        }
        mTopFocusIndex = gazeIsInThis;
        imageHalo.SetActive(true);
        MoveImageHolo();
        gazeItem.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        bool isChangeCol=!hasSearchTab||!(mTopFocusIndex == 0);
        if (isChangeCol)
        {
        }
    }
    public override void OnGazeItemExit(GameObject gazeItem)
    {
        BoxLog.debug("OnGazeItemExit  " + gazeItem);
        if (checkGazeItemInThis(gazeItem) == -1)
        {
            return;
        }
        if (gazeItem != null)
        {
            imageHalo.SetActive(false);
            // Points the index back at the page actually shown, e.g. content position 0 with a
            // search tab gives 1.
            mTopFocusIndex = mBaseContentController.getCurPosition() + (hasSearchTab ? 1 : 0);
            setTitleText();
        }
    }
    /// <summary>
    /// Hook for subclasses, run when the search tab is clicked; empty here.
    /// </summary>
    protected virtual void searchStart()
    {
    }

    /// <summary>
    /// Overridden as empty, so, unlike the base, focused is not cleared and the gaze callback stays
    /// registered when another scene loads over this page.
    /// </summary>
    public override void OnFocusLost()
    {

    }

    public override void OnEnable()
    {
        // Unity calls OnEnable before Start on first activation, when the content controller is
        // still null, so the reset runs only on later re-enables.
        if (mBaseContentController != null)
        {
            enableItemsButGazeItem(null);
        }
        base.OnEnable();
    }


    /// <summary>
    /// 返回上一层
    /// </summary>
    /// <returns></returns>
    public override bool OnBackPress()
    {
        // Returning false makes FocusManager close this page through FinishSelf. That happens
        // under gaze input or while the tab row has focus, after the content's setChildActive.
        // Otherwise an up arrow is sent and true keeps the page open.
        BoxLog.debug(" OnBackPress focused="+focused);
        if (GvrViewer.Instance.GazeInputEnabled)
        {
            mBaseContentController.setChildActive();
            return false;
        }

        if (focused)
        {
            mBaseContentController.setChildActive();
            return false;
        }
        else
        {
            FocusManager.Singleton.OnKeyCodeUp(KeyCode.UpArrow);
            return true;
        }
    }
    protected void MoveImageHolo()
    {
        if (!imageHalo.activeSelf)
        {
            imageHalo.SetActive(true);
        }
        GameObject currentChild = GetCurrentFocus();
        // x = -width/2 + tab x: a title row 1200 wide with the tab at x 700 puts the halo at 100;
        // its y is kept.
        float left = -mTopTitleTabRectTransform.sizeDelta.x * 0.5f + currentChild.GetComponent<RectTransform>().anchoredPosition.x;
        float height = mImageHaloRectTransform.anchoredPosition.y;
        BoxLog.debug("MoveImageHolo mTopFocusIndex="+mTopFocusIndex+",left="+left+" size:"+(1920f- mTopTitleTabRectTransform.sizeDelta.x)* 0.5f);
        mImageHaloRectTransform.anchoredPosition = new Vector2(left,  height);
    }

}
