/*
 * Fills a Gallery cover flow with installed apps of one type from DELocalManager and rebuilds the
 * list whenever download data changes. On Start it plays an entry tween. Left and right navigation
 * is handled inside the group by moving the gallery. Clicking the centre item launches the app, or
 * opens the download view when it is the last entry. Gazing at an off-centre card scrolls the
 * gallery through simulated arrow keys. The download listener is registered in Start and removed
 * in OnDestroy.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Runtime;
using System;
using Download;
using Download.Data;

public class GameListManager : FocusGroup
{
    private FakeGameData data;//临时数据源，仅用于测试自动调整列表接口，后续可以改为真实数据
    private BaseAdapter baseAdapter;
    private Gallery coverFlow;
    private List<AppInfoObject> mInstallAppList = new List<AppInfoObject>();
    /// <summary>
    /// Item count from the last load, which reloadData compares against to choose between resetting
    /// the adapter and updating it in place.
    /// </summary>
    private int installCount;
    private int DEFINE_COUNT = 3; //coverFlow 缓存数量定义，该数量值确保coverflow 滚动的稳定性
    /// <summary>
    /// Read by every load and by the download view, so a call to SetShowType affects only loads
    /// made after it, including the first load if it comes before Start.
    /// </summary>
    private int showType = 2; //默认读取游戏

    public GameListManager()
    {

    }

    public void SetShowType(int type)
    {
        this.showType = type;
        BoxLog.debug("SetShowType showType="+showType);
    }

    /// <summary>
    /// The incoming download list is ignored; the whole install list is fetched again instead.
    /// </summary>
    private void mOnDownloadChangeListener(List<Download.Data.APKDownloadInfo> lists)
    {
        reloadData();//刷新下加载项的状态
    }

    private void Start()
    {
        data = FakeGameData.GetInstance();
        // Must be fetched before initData, which hands the adapter to this gallery.
        coverFlow = gameObject.GetComponent<Gallery>();

        initData();
        DELocalManager.getInstance().setOnApkDwnDataListener(mOnDownloadChangeListener);

        //入场动效
        gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, 1f, gameObject.transform.localPosition.z);
        // The world position is captured after local y is forced to 1; the object is then pushed
        // 20 units along z and shrunk to zero, so the tweens bring it back to that spot at scale
        // 5.4 over 0.4 seconds.
        Vector3 startPos = gameObject.transform.position;
        gameObject.transform.position = new Vector3(startPos.x, startPos.y, startPos.z + 20f);
        gameObject.transform.localScale = Vector3.zero;

        gameObject.transform.DOMove(startPos, 0.4f);
        gameObject.transform.DOScale(5.4f, 0.4f);

        FocusManager.Singleton.OnKeyCodeUp(KeyCode.DownArrow);
    }

    private void reloadData()
    {
        mInstallAppList = DELocalManager.getInstance().getInstallApps(this.showType);
        baseAdapter = new GameAdapter(mInstallAppList);
        // A new adapter is built either way; going from 5 items to 6 calls setAdapter, while 5 to
        // 5 only calls OnDataChanged.
        if (installCount != mInstallAppList.Count)
        {//数量变更，重新设置下adapter
            coverFlow.setAdapter(baseAdapter);
        }
        else
        {
            coverFlow.OnDataChanged(baseAdapter);
        }
        installCount = mInstallAppList.Count;
    }


    private void initData()
    {
        mInstallAppList = DELocalManager.getInstance().getInstallApps(this.showType);
        BoxLog.debug("initData mInstallAppList="+mInstallAppList.Count);
        baseAdapter = new GameAdapter(mInstallAppList);
        coverFlow.setAdapter(baseAdapter);
        installCount = mInstallAppList.Count;
    }


    private void Update()
    {

    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        DELocalManager.getInstance().removeApkDwnDataListener(mOnDownloadChangeListener);
    }

    //FocusGroup外部调用函数 可以进行高亮、闪烁等其他动效的处理
    public override void OnFocusChange(bool hasFocus, GameObject focusItem)
    {
    }

    //FocusGroup外部调用函数，点击焦点准心落在的item时，会外部调用该函数。
    public override void OnFocusItemClick(GameObject focusItem)
    {
        //this.getCurrentDataIndex() 获取的是当前数据源的index 而非被选中的card的index
        //通过mInstallAppList 获取被选中的条目。
        AppInfoObject itemInfo = mInstallAppList[coverFlow.getCurrentDataIndex()];
        BoxLog.debug("gamelistManager mTopFocusIndex: " + coverFlow.getCurrentDataIndex());
        // With four items, data index 3 opens the download view instead of launching an app.
        if (coverFlow.getCurrentDataIndex() == mInstallAppList.Count - 1)
        {
            //点击了最后一个广场图标
            SceneLoader.Instance.startAppDownloadingView(showType);

        }
        else
        {
            NativeInterfaceHelper.getInstance().launchApp(itemInfo.packagename, string.Empty, false);
        }
    }

    public override GameObject GetCurrentFocus()
    {
        // Null until Start has assigned the gallery.
        if (coverFlow == null)
        {
            return null;
        }

        return coverFlow.getCurrent();
    }

    //FocusGroup外部调用函数，接受消息后判断需要往哪个条目进行定位，返回条目GameObject和FocusGroup
    public override GameObject FindFocus(ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup)
    {
        // The gallery moves and focus stays in this group on the new centre card; up and down go
        // to the base search.
        if (direction == ViewFocus.NextFoucsDirection.nextLeft || direction == ViewFocus.NextFoucsDirection.nextRight)
        {
            if (direction == ViewFocus.NextFoucsDirection.nextLeft)
            {
                coverFlow.MoveLeft();
            }
            else if (direction == ViewFocus.NextFoucsDirection.nextRight)
            {
                coverFlow.MoveRight();
            }

            mNextFocusGroup = this;
            return coverFlow.getCurrent();
        }

        return base.FindFocus(direction, out mNextFocusGroup);
    }

    //FocusGroup外部调用函数，准心不在焦点位置时点击条目，会外部调用该函数。
    public override void OnGazeItemClick(GameObject gazeItem)
    {
        BoxLog.debug("focusItem=" + gazeItem + "      GetCurrentFocus()  " + GetCurrentFocus());
        // A click on the centre card acts as a normal focus click; any other card only scrolls the
        // gallery.
        if (gazeItem == GetCurrentFocus())
        {
            OnFocusItemClick(gazeItem);
        }
        else
        {
            checkGazeInGallery(gazeItem);
        }
    }

    /// <summary>
    /// For ±1 one arrow key-up is sent; for ±2 one is sent, then after 0.4 seconds a nested run
    /// sends the second. For example, 2 sends Right, waits, then sends Right again. Any other
    /// offset does nothing.
    /// </summary>
    IEnumerator moveGallery(int offset)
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

    //关于Gallery的自定义准心事件处理
    private void checkGazeInGallery(GameObject gazeItem)
    {
        if (coverFlow == null)
        {
            return;
        }
        // Zero means the gazed card is already the current one, so no scrolling starts.
        int offset = coverFlow.getGazeItemIndex(gazeItem);
        if (offset != 0)
        {
            StartCoroutine(moveGallery(offset));
        }

        BoxLog.debug(offset + "   " + gazeItem);
    }
}
