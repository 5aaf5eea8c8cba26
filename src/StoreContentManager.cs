/*
 * Drives the store's tabbed content, where each of four cover-flow lists is filled from its own
 * source. Lists 0 and 1 come from the first two CMS app modules, list 2 from the box app list
 * request and list 3 from apps installed on the device. Both remote callbacks return early once
 * isDestroy is set, and the installed list is rebuilt whenever the app-install callback reports
 * error code "1". SwitchTab slides the whole content sideways with iTween, and after the animation
 * tabMoveFinish leaves only the current list active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class StoreContentManager : BaseContentController {

    /// <summary>
    /// Horizontal spacing in local units between tabs; SwitchTab moves to x = -80 * position, so
    /// tab 2 sits at x = -160.
    /// </summary>
    private const int VIEW_WIDTH = 80;

    private List<AppInfoObject> installedAppList;

    protected override void init() {
        Androidispacher.Instance.RegistAppInstallCall(OnAppInstallCallback);
        mCoverFlowList[2].SetHasParentFocus(false);
        mCoverFlowList[3].SetHasParentFocus(false);
        DataSourceProxy.ShareInstance().requestCmsModuleInfoInfo(DataSourceProxy.MODULE_APP,
                                                                delegate(int rtn, string errMessage, CmsModuleInfo boxStoreInfo) {
            BoxLog.debug("The errMessage is : " + errMessage + ",rtn=" + rtn + ",boxStoreInfo=" + boxStoreInfo + ",isDestroy=" + isDestroy);
            // The response can arrive after this object is torn down, so nothing is touched once
            // isDestroy is set.
            if (isDestroy) 
                return;
            // The Loading placeholders of both CMS tabs are removed before the result is checked,
            // so they go on failure too.
            Object.Destroy(mContentTabs[0].transform.FindChild("Loading").gameObject);
            Object.Destroy(mContentTabs[1].transform.FindChild("Loading").gameObject);
            if(rtn != 0){
                EmptyTips.ShowEmpty(mContentTabs[0].transform,string.Empty,true);
                EmptyTips.ShowEmpty(mContentTabs[1].transform,string.Empty,true);
                return;
            }
            if (boxStoreInfo != null && boxStoreInfo.data != null && boxStoreInfo.data.Count > 0) {
                List<CmsModuleInfoItem> data = boxStoreInfo.data;

                // The first module feeds list 0; list 1 gets the second module's contents, or an
                // empty list when only one module came back.
                ApkListAdapter<CmsContextItem> apkadapter1 = new ApkListAdapter<CmsContextItem>(data[0].contents);
                mCoverFlowList[0].setAdapter(apkadapter1);
                ApkListAdapter<CmsContextItem> apkadapter2 = new ApkListAdapter<CmsContextItem>(data.Count > 1 ? data[1].contents : new List<CmsContextItem>());
                mCoverFlowList[1].setAdapter(apkadapter2);
                FocusManager.Singleton.OnKeyCodeUp(KeyCode.DownArrow);
            }else{
                // Null or empty data leaves both lists with empty adapters and shows no empty tip.
                ApkListAdapter<CmsContextItem> apkadapter1 =
                        new ApkListAdapter<CmsContextItem>(new List<CmsContextItem>());
                mCoverFlowList[0].setAdapter(apkadapter1);
                ApkListAdapter<CmsContextItem> apkadapter2 =
                        new ApkListAdapter<CmsContextItem>(new List<CmsContextItem>());
                mCoverFlowList[1].setAdapter(apkadapter2);
            }
        });
        
        LoadAppAndUpdateList();
        LoadLocalAppInfo();
        // Runs tabMoveFinish shortly after init so only the current list stays active.
        Invoke("tabMoveFinish", 0.2f);
    }
    public void OnAppInstallCallback(string package,string errorCode,string title)
    {
        // Only error code "1" reloads the installed list; other codes are ignored.
        if ("1".Equals(errorCode)) {
            LoadLocalAppInfo();
        }
    }
    
    public override void OnDestroy(){
        base.OnDestroy();
        // Unregisters the install callback so it is not invoked on this destroyed controller.
        Androidispacher.Instance.UnRegistAppInstallCall(OnAppInstallCallback);
    }
    
    private void LoadAppAndUpdateList() {
        DataSourceProxy.ShareInstance().requestBoxAppList(0,100,delegate(int rtn, string errMessage, VrsAppListInfo boxAppInfo) {
            if (isDestroy) 
                return;
            Object.Destroy(mContentTabs[2].transform.FindChild("Loading").gameObject);
            // A non-zero rtn shows an empty tip with no text, while a null result with rtn 0 shows
            // the localized EmptyTips_Empty text.
            if(rtn != 0){
                EmptyTips.ShowEmpty(mContentTabs[2].transform,string.Empty,true);
                return;
            }
            if (boxAppInfo != null) {
                BoxLog.debug("mBoxAppInfo=" + boxAppInfo.list);
                ApkListAdapter<BoxApkInfo> apkadapter = new ApkListAdapter<BoxApkInfo>(boxAppInfo.list);
                mCoverFlowList[2].setAdapter(apkadapter);
            }else{
                string content = LanguageTool.Instance.GetValue("EmptyTips_Empty");
                EmptyTips.ShowEmpty(mContentTabs[2].transform,content,false);
            }
        });
    }

    private void LoadLocalAppInfo() {
        installedAppList = DELocalManager.getInstance().getInstallApps(0);
        // A null result becomes an empty list so list 3 always receives an adapter.
        if (installedAppList == null) {
            installedAppList = new List<AppInfoObject>();
        } 
        var adapter = new GameAdapter(installedAppList);
        mCoverFlowList[3].setAdapter(adapter);
    }

    public override void OnFocusChange(bool hasFocus, GameObject focusItem) {
        base.OnFocusChange(hasFocus, focusItem);
        BoxLog.debug("OnFocusChange=" + hasFocus + ",iscurrent=" + focused);
        mCoverFlowList[mCurPosition].onSelectIndexChange(focusItem,hasFocus,focused);
    }

    public override bool OnBackPress() {
        return true;
    }

    /// <summary>
    /// Activates only the list at mCurPosition and hides the others.
    /// </summary>
    public override void setChildActive() {
        for (var i = 0; i < mCoverFlowList.Count; i++) {
            mCoverFlowList[i].gameObject.SetActive((i == mCurPosition));
        }
    }

    public override void OnFocusItemClick(GameObject focusItem) {
        BoxLog.debug("GameContent focusItem=" + focusItem);
        var item = mCoverFlowList[mCurPosition].GetGameObjectData(focusItem);
        // The detail label is the recommend text for tab 0 and the sort text for any other tab.
        var firstLetter = mCurPosition == 0 ? LanguageTool.Instance.GetValue("Store_Recommend") : LanguageTool.Instance.GetValue("Store_Sort");
        string title =string.Empty;
        string content =string.Empty;
        BoxLog.debug("StoreContentManager firstLetter: " + firstLetter+",item.GetType()="+item.GetType());
        // Installed apps are launched by package name. Every other item opens the detail scene,
        // titled from the CmsContextItem content or the CmsModuleInfoItem title, and with an empty
        // title for other types.
        if (item.GetType() == typeof(AppInfoObject)) {
            AppInfoObject appInfo = (AppInfoObject) item;
            NativeInterfaceHelper.getInstance().launchApp(appInfo.packagename,string.Empty,false);
        }else{
            if(item.GetType() == typeof(CmsContextItem)){
                var contextItem = (CmsContextItem)item;
                title = contextItem.content.getTitle();
            }            
            else if(item.GetType() == typeof(CmsModuleInfoItem)){
                var moduleItem = (CmsModuleInfoItem)item;
                title = moduleItem.title;
            }
            SceneLoader.Instance.loadDetail(item,firstLetter,title,content,false);
        }
    }

    // 获取焦点位置当前item
    public override GameObject GetCurrentFocus() {
    	// Returns null when there are no lists or mCurPosition is past the end.
    	if(mCoverFlowList.Count == 0)
    		return null;
    	if(mCurPosition >= mCoverFlowList.Count)
    		return null;
        if (mCoverFlowList == null || mCoverFlowList[mCurPosition] == null)
            return null;
        return mCoverFlowList[mCurPosition].getCurrent();
    }

    public override GameObject FindFocus(ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup) {
        // With gaze input, left and right flip a whole page instead of moving one item; focus
        // stays in this group and no object is returned for any direction.
        if (GvrViewer.Instance.GazeInputEnabled) {
            if (direction == ViewFocus.NextFoucsDirection.nextLeft) {
                mCoverFlowList[mCurPosition].FlipPageLeft();
            } else if (direction == ViewFocus.NextFoucsDirection.nextRight) {
                mCoverFlowList[mCurPosition].FlipPageRight();
            } 

            mNextFocusGroup = this;
            return null;
        }

        // Without gaze, left and right move one item inside the current list and return its new
        // current object; up and down fall through to the base class.
        if (direction == ViewFocus.NextFoucsDirection.nextLeft || direction == ViewFocus.NextFoucsDirection.nextRight) {
            GameObject target = null;
            switch (direction) {
                case ViewFocus.NextFoucsDirection.nextLeft:
                    mCoverFlowList[mCurPosition].MoveLeft();
                    target = mCoverFlowList[mCurPosition].getCurrent();
                    break;
                case ViewFocus.NextFoucsDirection.nextRight:
                    mCoverFlowList[mCurPosition].MoveRight();
                    target = mCoverFlowList[mCurPosition].getCurrent();
                    break;
            }
            mNextFocusGroup = this;
            return target;
        }
        return base.FindFocus(direction, out mNextFocusGroup);
    }

    public override void SwitchTab(int position) {
        mCurPosition = position;
        mContentTabs[position].SetActive(true);

        // A pending finish from an earlier switch is cancelled so only the latest tab's finish
        // runs after AnimDuration.
        if (IsInvoking("tabMoveFinish"))
            CancelInvoke("tabMoveFinish");
        Invoke("tabMoveFinish", AnimDuration);

        Hashtable table = new Hashtable();
        table["position"] = new Vector3(-1*VIEW_WIDTH*position,0f, 0f);
        table["time"] = AnimDuration;
        table["islocal"] = true;
        table["easetype"] = iTween.EaseType.easeInOutSine;
        iTween.MoveTo(gameObject, table);
    }

    private void tabMoveFinish() {
        for (var i = 0; i < mCoverFlowList.Count; i++) {
            mCoverFlowList[i].gameObject.SetActive((i == mCurPosition));
        }
    }
}
