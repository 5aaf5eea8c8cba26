/*
 * Shows unfinished video downloads in a Gallery and lets the user act on them. Start registers
 * download-data and download-finished callbacks, then builds a VideoDownloadListAdapter from the
 * video download list without finished entries. Each data callback replaces the adapter with a
 * freshly filtered one. Clicks or gazes on the current item pause or resume its download, while
 * gazes on neighbours scroll the gallery. The delete flow opens a confirmation panel, removes the
 * task on confirm, and OnDestroy unregisters both callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using Download.Data;
using DG.Tweening;

/************************************************
 *                      FocusGroup
 *                          |
 *         -----------------------------------------            
 *         |                 |                              |
 *       Title             Gallery(Col)
 *                          |__________________________
 *                           |         |            |   
 *                          ICON      Title        Size
 *
***********************************************/
public class VideoDownloadListManager : FocusGroup
{
    /// <summary>
    /// Download type code for videos, used both to fetch the download list and to filter
    /// download-finished callbacks.
    /// </summary>
    private const int FILE_TYPE_VIDEO = DownloadInfo.DOWNLOAD_TYPE_VIDEO;

    public Text Local;
    public Text Downloading;
    /**
     * Gallery button,List Item
     */
    public GameObject contentView;



    private Gallery mContentCoverFlow;
    private BaseAdapter mContentBaseAdapter;

    void Start()
    {
        transform.localScale = Vector3.one * 1.5f;
        Local.text = LanguageTool.Instance.GetValue("Local");
        Downloading.text = LanguageTool.Instance.GetValue("Local_Downloading");

        DELocalManager.getInstance().setOnVideoDwnDataListener(OnVideoDwnDataListener);
        Androidispacher.Instance.RegistDownloadFinishedListener(OnDownloadFinishedListener);

        mContentCoverFlow = contentView.GetComponent<Gallery>();
        mContentCoverFlow.SetHasParentFocus(true);
        var list = new List<VideoDownloadInfo>();

        // Finished downloads (state downloadType_download_end) are left out. A null result leaves
        // the list empty, so the gallery starts with no items.
        var clistContext = DELocalManager.getInstance().getTypeDownloadLists(FILE_TYPE_VIDEO, false);
        if (clistContext != null)
        {
            foreach (var i in clistContext)
            {
                VideoDownloadInfo info = (VideoDownloadInfo)i;
                if (info.state != Download.Data.DownloadInfo.downloadType_download_end)
                    list.Add(info);
            }
        }
        mContentBaseAdapter = new VideoDownloadListAdapter(list);
        mContentCoverFlow.setAdapter(mContentBaseAdapter);
    }

    private void OnDownloadFinishedListener(string beankey, int type)
    {
        // Only video downloads raise a toast, made of the title with its trailing file extension
        // removed followed by the localized success text.
        if (type == FILE_TYPE_VIDEO)
        {
            var info = DELocalManager.getInstance().getDownloadInfo(beankey, false);

            //标题处理
            string mTextmeshText = info.mTitle;
            mTextmeshText = Regex.Replace(mTextmeshText, @"(\.mp4|\.mkv|\.mov|\.avi|\.3gp|\.mpg|\.rmvb|\.flv|\.wmv|\.dts|\.m4v|\.rmf|\.ts)$", string.Empty);

            string text = LanguageTool.Instance.GetValue("VideoDownloadListManager_DownLoadSuccess");
            Toast.showToast(mTextmeshText + text, 1, false);
        }
    }

    private void OnVideoDwnDataListener(List<VideoDownloadInfo> info)
    {
        // Rebuilds the whole list on every update rather than patching it, again dropping finished
        // downloads. mContentBaseAdapter is replaced as well, so later delete lookups read the new
        // list.
        var list = new List<VideoDownloadInfo>();
        foreach (var item in info)
        {
            if (item.state != DownloadInfo.downloadType_download_end)
                list.Add(item);
        }
        mContentBaseAdapter = new VideoDownloadListAdapter(list);
        mContentCoverFlow.OnDataChanged(mContentBaseAdapter);
    }
    
    /// <summary>
    /// 下载视频的焦点处理
    /// direction是该列表的左右控制
    /// No.1:同级
    /// No.2:父子
    /// </summary>
    /// <param name="direction"></param>
    /// <param name="mNextFocusGroup"></param>
    /// <returns></returns>
    public override GameObject FindFocus(ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup)
    {
        // For nextLeft and nextRight the gallery moves one item that way and its new current item
        // is returned while focus stays in this group. Every other direction goes to the base
        // FocusGroup.
        if (direction == ViewFocus.NextFoucsDirection.nextLeft || direction == ViewFocus.NextFoucsDirection.nextRight)//控制下载列表方向
        {
            GameObject nextFocus = null;
            switch (direction)
            {
                case ViewFocus.NextFoucsDirection.nextLeft:
                    mContentCoverFlow.MoveLeft();
                    nextFocus = mContentCoverFlow.getCurrent();
                    break;
                case ViewFocus.NextFoucsDirection.nextRight:
                    mContentCoverFlow.MoveRight();
                    nextFocus = mContentCoverFlow.getCurrent();
                    break;
            }
            mNextFocusGroup = this;
            return nextFocus;
        }
        return base.FindFocus(direction, out mNextFocusGroup);
    }
    /// <summary>
    /// 当前对象的获得和失去焦点处理
    /// </summary>
    /// <param name="hasFocus"></param>
    /// <param name="focusItem"></param>
    public override void OnFocusChange(bool hasFocus, GameObject focusItem)
    {
    }
    /// <summary>
    /// 处理用户点击后的行为
    /// </summary>
    /// <param name="focusItem"></param>
    public override void OnFocusItemClick(GameObject focusItem)
    {
        // The record is looked up from the clicked GameObject; a null record ends the click
        // without any action.
        VideoDownloadInfo mDownlaodData = (VideoDownloadInfo)mContentCoverFlow.GetGameObjectData(focusItem);
        if (mDownlaodData == null)
            return;
        BoxLog.debug("item=" + mDownlaodData.state);
        // Acts as a toggle. Paused or failed tasks are resumed and a toast reports the result
        // code, running or waiting tasks are paused, and finished tasks are left alone.
        switch (mDownlaodData.state)
        {
            case Download.Data.DownloadInfo.downloadType_pause:
                int resultc = DELocalManager.getInstance().resumeDownloadTask(mDownlaodData.downloadId);
                showToastFromResume(resultc);
                break;
            case Download.Data.DownloadInfo.downloadType_download_end:
                break;
            case Download.Data.DownloadInfo.downloadType_error:
                int retCode = DELocalManager.getInstance().resumeDownloadTask(mDownlaodData.downloadId);
                showToastFromResume(retCode);
                break;
            case Download.Data.DownloadInfo.downloadType_process:
                DELocalManager.getInstance().pauseDownloadTask(mDownlaodData.downloadId);
                break;
            case Download.Data.DownloadInfo.downloadType_wait:
                DELocalManager.getInstance().pauseDownloadTask(mDownlaodData.downloadId);
                break;
        }
        // The current row is refreshed from the same record; ViewItemDownload redraws its state
        // visuals only if the record's state differs from the one it last drew.
        GetCurrentFocus().GetComponent<ViewItemDownload>().setItem(mDownlaodData);
    }

    /// <summary>
    /// 根据继续下载的结果显示提示。
    /// </summary>
    /// <param name="ret"></param>
    void showToastFromResume(int ret)
    {

        // Result codes 0, 2, 3 and 4 each show their own localized message; any other code shows
        // no toast.
        switch (ret)
        {
            case 0:
                string stateText = LanguageTool.Instance.GetValue("AppDetailManager_ContinueDownLoading");
                Toast.showToast(stateText, 1f, false);
                break;
            case 2:
                string innerStorageLackText = LanguageTool.Instance.GetValue("AppDetailManager_InnerStorageLack");
                Toast.showToast(innerStorageLackText, 1f, false);
                break;
            case 3:
                string externalStorageLackText = LanguageTool.Instance.GetValue("AppDetailManager_ExternalStorageLack");
                Toast.showToast(externalStorageLackText, 1f, false);
                break;
            case 4:
                string fileNotExistsAndReDownLoadText = LanguageTool.Instance.GetValue("AppDetailManager_FileNotExistsAndReDownLoad");
                Toast.showToast(fileNotExistsAndReDownLoadText, 1f, false);
                break;
        }
    }
    /// <summary>
    /// 返回当前对象
    /// </summary>
    /// <returns></returns>
    public override GameObject GetCurrentFocus()
    {
        return mContentCoverFlow.getCurrent();
    }
    /// <summary>
    /// 处理菜单键
    /// </summary>
    /// <param name="focusItem"></param>
    public override void OnFocusMenuClick(GameObject focusItem)
    {
        List<MenuButton> menus = new List<MenuButton>();
        menus.Add(new MenuButton("删除", onMenuDeleteClick));
        SceneLoader.Instance.LoadMenu(menus, true);
    }
    /// <summary>
    /// 处理菜单键后的回调,删除
    /// </summary>
    /// <param name="sender"></param>
    void onMenuDeleteClick(GameObject sender)
    {
        // Captures the current item's title and poster texture for the confirmation panel, which
        // reports the user's choice to onDeletePanel. It then slides the title up to y 10 over 1 s
        // and asks the gallery to mark the current item while the panel is open.
        var data = mContentBaseAdapter.getItemData(mContentCoverFlow.getCurrentDataIndex());
        VideoDownloadInfo mDownlaodData = (VideoDownloadInfo)data;
        Texture2D imageTexture = mContentCoverFlow.getCurrentItemTexture();
        SceneLoader.Instance.LoadDeletTipPanel(mDownlaodData.mTitle, imageTexture, onDeletePanel, true);
        transform.FindChild("Title").DOMoveY(10, 1f);
        mContentCoverFlow.showSaveCurrentDelete();
    }

    void onDeletePanel(bool isSureDelete)
    {
        if (isSureDelete)
        {
            // The record is read before RemoveCurrentItem, while the current index still points at
            // the item being deleted; the download task is then deleted by its downloadId.
            object data = mContentBaseAdapter.getItemData(mContentCoverFlow.getCurrentDataIndex());
            VideoDownloadInfo mDownlaodData = (VideoDownloadInfo)data;
            BoxLog.debug("delete the video: " + mDownlaodData.mTitle);
            mContentCoverFlow.RemoveCurrentItem();

            DELocalManager.getInstance().deleteDownloadTask(mDownlaodData.downloadId);

            //显示内容。
            transform.FindChild("Title").DOMoveY(0, 1f).SetDelay(1.2f);
            
        }
        else
        {
            // Cancel restores the gallery item and slides the title back down after a 0.2 s delay.
            mContentCoverFlow.hideCureentSaveVideoDeleteCancel();
            transform.FindChild("Title").DOMoveY(0, 1f).SetDelay(.2f); 
        }
    }

    public override void OnDestroy()
    {
        // Both callbacks are unregistered before base cleanup, so later download updates no longer
        // reach this object.
        Androidispacher.Instance.UnRegistDownloadFinishedListener(OnDownloadFinishedListener);
        DELocalManager.getInstance().removeVideoDwnDataListener(OnVideoDwnDataListener);
        base.OnDestroy();
    }

    /// <summary>
    /// 处理当前焦点。，对于该类的处理完全等同于Item的处理
    /// </summary>
    /// <param name="gazeItem"></param>
    public override void OnGazeItemClick(GameObject gazeItem)
    {
        // A gaze on the focused item acts exactly like a click; a gaze elsewhere scrolls the
        // gallery toward that item.
        if (gazeItem == GetCurrentFocus())
        {
            OnFocusItemClick(gazeItem);
        }
        else
        {
            checkGazeInGallery(gazeItem);
        }
    }

    private void checkGazeInGallery(GameObject gazeItem)
    {
        if (mContentCoverFlow == null)
            return;

        // An offset of 0 moves nothing; any other offset is handed to the coroutine, which steps
        // the gallery with simulated arrow keys.
        int offset = mContentCoverFlow.getGazeItemIndex(gazeItem);
        if (offset != 0)
        {
            StartCoroutine(moveGallery(offset));
        }
    }

    IEnumerator moveGallery(int offset)
    {
        // Offsets of -1 or 1 send one arrow key through FocusManager. Offsets of -2 or 2 send one
        // key, wait 0.4 s, then start a new coroutine for the last step, so offset 2 gives Right,
        // a pause, then Right. Larger offsets do nothing.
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

}
