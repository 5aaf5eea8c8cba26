/*
 * Shows a panoramic photo on this object's material and lets the user step through a list of
 * photos with arrow keys or gaze buttons. One of three setters fills the list: given pictures, an
 * online hot-word query, or the native local panorama list. Each setter sets currIndex and calls
 * showCurrentImage, which fades the material to black, sets the title, chooses between a local
 * copy and an online load, and passes the path to ImageView. OnLoadImageFinished then fades the
 * material back to white. isLoadingImage is set by ShowLoading and cleared when the fade-in ends,
 * and it blocks switching in between. A gaze menu of exit/left/right buttons and the title fades
 * in when the head tilts down and fades out after a delay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class PanoramicSphere : FocusGroup {
    public GameObject UI;
    public GameObject exit;
    public GameObject left;
    public GameObject right;
    public GameObject title;

    /// <summary>
    /// SetLoadFromAndroid sets this. When it is true, OnBackPress returns to the Android activity
    /// instead of the default back handling.
    /// </summary>
    private bool mLoadFromAndroid = false;

    private Material material;

    [Header("Icon texture")]
    public Texture[] exitTexture;
    public Texture[] leftTexture;
    public Texture[] rightTexture;

    /// <summary>
    /// Holds the materials faded by ShowMenu and HideMenu. The exit button's material is always
    /// added; left and right are added only when the list can switch.
    /// </summary>
    private List<Material> buttonsMaterialList = new List<Material>();
    private Transform head;

    private int mCurFocus = 1;
    private List<PhotoInfoObject> mPhotoInfoList;
    private List<PhotoInfoObject> mPhotoLocalList;
    /// <summary>
    /// Indexes mPhotoInfoList. SwitchImage wraps it at both ends.
    /// </summary>
    private int currIndex = 0;
    public delegate void OnItemIndexChange(int index);
    /// <summary>
    /// A multicast delegate. OnBackPress calls it with currIndex so callers learn which photo was
    /// last shown.
    /// </summary>
    OnItemIndexChange onItemIndexChangeHandler;
    public void AddOnItemIndexChangeHandler(OnItemIndexChange h)
    {
        this.onItemIndexChangeHandler += h;
    }
    public void DelOnItemIndexChangeHandler(OnItemIndexChange h)
    {
        this.onItemIndexChangeHandler -= h;
    }
    public OnItemIndexChange GetOnItemIndexChangeHandler()
    {
        return onItemIndexChangeHandler;
    }
    /// <summary>
    /// Set when a list has zero or one items. Start reads it only once, so it hides the arrows only
    /// if a setter ran before Start. The online query sets it in a callback, which may arrive
    /// later.
    /// </summary>
    private bool notSwitchList = false;

    /// <summary>
    /// Holds the fade-to-black tween while it runs and is nulled when that fade completes.
    /// </summary>
    Tweener currentTw;

    private ImageView imageView;

    private void Awake() {

        // Needs a scene object named "Head". Its rotation drives the menu in Update and ShowMenu.
        head = GameObject.Find("Head").transform;
        material = GetComponent<MeshRenderer>().material;
        imageView = GetComponent <ImageView>();

        SceneLoader.Instance.setBgObjActive(false);
    }

    private void Start() {
        buttonsMaterialList.Add(exit.GetComponent<SpriteRenderer>().material);
        if(notSwitchList) {
            left.SetActive(false);
            right.SetActive(false);
            // With the arrows hidden, the exit button moves to this fixed local position.
            exit.transform.localPosition = new Vector3(0, -4.93f, -5.2f);
        } else {
            buttonsMaterialList.Add(left.GetComponent<SpriteRenderer>().material);
            buttonsMaterialList.Add(right.GetComponent<SpriteRenderer>().material);
        }
        // With gaze input the menu stays visible for 3 seconds and then hides; without gaze input
        // the whole UI is hidden.
        if(GvrViewer.Instance.GazeInputEnabled) {
            Invoke("HideMenu", 3);
        } else {
            UI.SetActive(false);
        }
        // This global flag is set here and reset in OnDestroy, so it holds only while this view
        // exists.
        GazeInputModule.OnlyVisisbleWhenGaze = true;
    }

    public override void OnDestroy() {
        GazeInputModule.OnlyVisisbleWhenGaze = false;
        base.OnDestroy();
    }

    /**
     * 本地打开图片
     */
    public void SetLoadFromAndroid(){
        this.mLoadFromAndroid = true;
    }
    
    /***
     * 设置列表和默认加载的图片
     */
    public void setListData(List<PictureInfo> pictureList, int index)
    {
        ShowLoading();

        mPhotoInfoList = new List<PhotoInfoObject>();
            for (int i = 0; i < pictureList.Count; i++)
            {
                PhotoInfoObject photoInfoObject = new PhotoInfoObject();
                BoxLog.debug("PanoramicSphere setListData list filepath(url) = " + pictureList[i].url);
                photoInfoObject.filepath = pictureList[i].url;
                photoInfoObject.title = pictureList[i].title;
                photoInfoObject.mode = pictureList[i].mode;
                photoInfoObject.mId = pictureList[i].id;
                photoInfoObject.mAuthorName = pictureList[i].authorName;
                photoInfoObject.mDescription = pictureList[i].description;
                photoInfoObject.tags = String.Join(" ", pictureList[i].tags);
                mPhotoInfoList.Add(photoInfoObject);
            }
        // A list with zero or one pictures has nothing to switch to, so the arrows will be hidden.
        if (pictureList.Count <= 1)
        {
            notSwitchList = true;
        }
        currIndex = index;
        showCurrentImage();
    }

    /***
     * 在线热词查询
     */
    public void setOnlineQuery(String link, int index)
    {
        ShowLoading();
        mPhotoInfoList = new List<PhotoInfoObject>();
        // currIndex is set before the asynchronous request returns. The callback shows an image
        // only if this index falls within the returned list.
        currIndex = index;
        DataSourceProxy.ShareInstance().requestGalleryHotWordsList(link, (int rtn, string errMessage, CmsGalleryCatalogList cmsGalleryCatalogList) =>
        {
            // The rtn and errMessage values are ignored. A null result leaves the list empty and
            // shows nothing.
            if (cmsGalleryCatalogList != null)
            {
                BoxLog.debug("cmsGalleryCatalogList=" + cmsGalleryCatalogList.ToString());
                List<PictureInfo> list = cmsGalleryCatalogList.list;

                if (list != null)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        PhotoInfoObject photoInfoObject = new PhotoInfoObject();
                        photoInfoObject.filepath = list[i].url;
                        photoInfoObject.title = list[i].title;
                        photoInfoObject.mode = list[i].mode;
                        photoInfoObject.mId = list[i].id;
                        photoInfoObject.mAuthorName = list[i].authorName;
                        photoInfoObject.mDescription = list[i].description;
                        photoInfoObject.tags = String.Join(" ", list[i].tags);
                        mPhotoInfoList.Add(photoInfoObject);
                    }
                }
                // A missing list, or one with a single item, disables switching just as in
                // setListData.
                if (list == null || list.Count <= 1)
                {
                    notSwitchList = true;
                }
                BoxLog.debug("picturUrlList mPhotoInfoList.Size:" + mPhotoInfoList.Count);
                if (currIndex < mPhotoInfoList.Count)
                {
                    showCurrentImage();
                }
            }
        });
    }

    /***
     * 本地图片设置列表和默认加载的图片
     */
    public void setLocalInfoList(int index)
    {
        ShowLoading();
        currIndex = index;
        // The list comes directly from the native helper, with no conversion.
        mPhotoInfoList = NativeInterfaceHelper.getInstance().getLocalPanoImage();
        showCurrentImage();
    }

    private void showCurrentImage()
    {
        // Everything after the 0.5 s fade to black runs in OnComplete, so the title and image
        // change while the material is dark.
        currentTw = GetComponent<Renderer>().material.DOColor(Color.black, 0.5f).OnComplete(() =>
        {
            currentTw = null;
            string titleStr = mPhotoInfoList[currIndex].title;
            // Only the last extension is stripped. For example, "lake.view.jpg" becomes
            // "lake.view".
            if (titleStr.Contains("."))
            {
                titleStr = titleStr.Substring(0, titleStr.LastIndexOf("."));
            }
            title.GetComponent<TextMesh>().text = titleStr;
            string path = mPhotoInfoList[currIndex].filepath;
            
            // The local list is fetched again on every switch, so it reflects the current contents
            // of the device.
            mPhotoLocalList = NativeInterfaceHelper.getInstance().getLocalPanoImage();
            bool isLocal = false;
            // Local lookup happens only on Android; on every other platform the filepath is loaded
            // online.
            if (Application.platform == RuntimePlatform.Android)
            {
                BoxLog.debug("mPhotoLocalList count : " + mPhotoLocalList.Count);
                if (mPhotoLocalList.Count != 0)
                {
                    // An entry with mId 0 counts as a local file and uses its own filepath.
                    if(mPhotoInfoList[currIndex].mId == 0) 
                    {
                            isLocal = true;
                            path = mPhotoInfoList[currIndex].filepath;
                            BoxLog.debug("mPhotoInfoList[currIndex].mId == 0");
                    } 
                    else 
                    {
                        // Otherwise the first local image with the same mId supplies the path. If
                        // none matches, the entry loads online.
                        for (int i = 0; i < mPhotoLocalList.Count; i++)
                        {
                            if (mPhotoLocalList[i].mId == mPhotoInfoList[currIndex].mId)
                            {
                                BoxLog.debug("mPhotoLocalList[i].mId : " + mPhotoLocalList[i].mId + ", mPhotoInfoList[currIndex].mId :" + mPhotoInfoList[currIndex].mId);
                                isLocal = true;
                                path = mPhotoLocalList[i].filepath;
                                break;
                            }
                        }
                    }
                }
            }
            if (!isLocal)
            {
                // Only the online path shows the loading dialog again before it loads.
                ShowLoading();
                imageView.setDisplay(path, ImageView.ScaleMode.KeepAspectRatioAndFit, false, OnLoadImageFinished);
                BoxLog.debug("Load image online: " + path);
            }
            else
            {
                imageView.setDisplayLocal(path, ImageView.ScaleMode.KeepAspectRatioAndFit, false, OnLoadImageFinished);
                BoxLog.debug("Load image local: " + path);
            }
        });
    }

    bool isLoadingImage = false;

    void OnLoadImageFinished(GameObject sender)
    {
        // currentTw is cleared when a fade-out completes. The extra 0.5 s delay therefore applies
        // only if another fade-out has started since. isLoadingImage clears only after the
        // fade-in, so switching stays blocked until the image is fully visible.
        GetComponent<Renderer>().material.DOColor(Color.white, 0.5f).SetDelay(currentTw != null ? 0.5f : 0).OnComplete(() =>
        {
            isLoadingImage = false;

        });
        SceneLoader.Instance.showLoadingProgressDialog(string.Empty, false);
    }
    private void Update()
    {
        // localEulerAngles.x ranges from 0 to 360. A value between 22 and 90 means the head is
        // pitched down, so 30 opens the menu and 350, a slight upward look, does not.
        if(head.localEulerAngles.x > 22) {
            if(head.localEulerAngles.x < 90 && !isMenuShow) {
                ShowMenu();
            }
        }
    }
    private void ShowMenu() {
        if(!GvrViewer.Instance.GazeInputEnabled) {
            return;
        }
        // Rolls the UI against the head's yaw so it faces the viewer. For example, a yaw of 30
        // gives a z rotation of 330.
        UI.transform.localRotation = Quaternion.Euler(0, 0, 360 - head.localEulerAngles.y);
        for(int i = 0; i < buttonsMaterialList.Count; i++) {
            buttonsMaterialList[i].DOFade(1, 1);
        }
        title.GetComponent<Renderer>().material.DOFade(1, 1).OnComplete(() => {
            // isMenuShow becomes true only when the title's 1 s fade-in completes.
            isMenuShow = true;
        });
        // The menu hides itself 5 seconds after being shown.
        Invoke("HideMenu", 5);
    }

    private void HideMenu() {

        for(int i = 0; i < buttonsMaterialList.Count; i++) {
            buttonsMaterialList[i].DOFade(0, 1);
        }
        title.GetComponent<Renderer>().material.DOFade(0, 1).OnComplete(() =>
        {
            isMenuShow = false;
        });
    }

    /// <summary>
    /// Starts true because the UI is visible until the first HideMenu.
    /// </summary>
    bool isMenuShow = true; 

    public override void OnGazeItemClick(GameObject gazeItem)
    {
        BoxLog.debug("OnGazeItemClick  " + gazeItem);
        // Gaze clicks are turned into key releases through FocusManager, so gaze and remote keys
        // share the same handling.
        if (gazeItem == exit)
        {
            FocusManager.Singleton.OnKeyCodeUp(KeyCode.Escape);
        }
        else if (gazeItem == left)
        {
            FocusManager.Singleton.OnKeyCodeUp(KeyCode.LeftArrow);
        }
        else if (gazeItem == right)
        {
            FocusManager.Singleton.OnKeyCodeUp(KeyCode.RightArrow);
        }
    }

    public override bool OnBackPress() {
        // Hides the loading dialog and clears the flag before leaving, so no dialog is left
        // behind.
        SceneLoader.Instance.showLoadingProgressDialog(string.Empty, false);
        isLoadingImage = false;
        BoxLog.debug("OnBackPress mLoadFromAndroid=" + mLoadFromAndroid);
        // When opened from Android, a countdown runs, then the view finishes itself and the
        // Android activity is resumed; true marks the back press as handled.
        if (mLoadFromAndroid) {
            SceneLoader.Instance.ShowCountDown(() =>
            {

                FinishSelf();
                Androidispacher.Instance.backActivity();  

            }, false);
            return true;
        }
        // Otherwise the background hidden in Awake is restored and listeners get the current index
        // before the base back handling runs.
        SceneLoader.Instance.setBgObjActive(true);
        if(this.GetOnItemIndexChangeHandler() != null)
        {
            this.onItemIndexChangeHandler(currIndex);
        }
        return base.OnBackPress();
    }



    public override void OnFocusItemClick(GameObject focusItem) {
    }

    public override void OnFocusChange(bool hasFocus, GameObject focusItem) {
        base.OnFocusChange(hasFocus, focusItem);
    }

    /// <summary>
    /// Returning null means this group exposes no focusable item.
    /// </summary>
    public override GameObject GetCurrentFocus() {
        return null;
    }

    /// <summary>
    /// Right and left steps switch the image; every direction is then passed to the base
    /// implementation.
    /// </summary>
    public override GameObject FindFocus(ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup) {
        mNextFocusGroup = null;
        if (direction == ViewFocus.NextFoucsDirection.nextRight)
        {
            SwitchImage(false);
        }
        else if (direction == ViewFocus.NextFoucsDirection.nextLeft)
        {
            SwitchImage(true);
        }
        return base.FindFocus(direction, out mNextFocusGroup);
    }

    private void SwitchImage(bool isleft)
    {
        // Switching is ignored while an image loads or fades in.
        if (isLoadingImage)
        {
            return;
        }
        int imageSize = mPhotoInfoList.Count;
        // With three images, going left from index 0 gives 2 and going right from 2 gives 0.
        if (imageSize > 1)
        {
            if (isleft)
            {
                currIndex--;
                if (currIndex < 0)
                {
                    currIndex = imageSize - 1;
                }
            }
            else
            {
                currIndex++;
                if (currIndex >= imageSize)
                {
                    currIndex = 0;
                }
            }
            ShowLoading();
            showCurrentImage();
        }
    }

    private void ShowLoading()
    {
        string loadString = LanguageTool.Instance.GetValue("Panoramic_Image_Loading");
        ProgressDialog progress = SceneLoader.Instance.showLoadingProgressDialog(loadString, true);
        isLoadingImage = true;
        if (GvrViewer.Instance.GazeInputEnabled)
        {
            // With gaze input, the dialog is parented to the left button and placed, rotated and
            // scaled in that button's local space.
            progress.transform.SetParent(left.transform);
            progress.transform.localPosition = new Vector3(0, -3.2f, -1.24f);
            progress.transform.localEulerAngles = new Vector3(332, 180, 180);
            progress.transform.localScale = new Vector3(0.006f, 0.006f, 0.006f);
        }
    }

    /// <summary>
    /// Index 0 is the normal texture and 1 the hovered one. While the menu is shown, hovering
    /// restarts the 5 second auto-hide timer.
    /// </summary>
    void SetButtonTexture(GameObject obj, Texture[] texture, int index) {
        obj.GetComponent<SpriteRenderer>().material.mainTexture = texture[index];
        if(isMenuShow) {
            CancelInvoke("HideMenu");
            Invoke("HideMenu", 5);
        }
    }

    public void ExitButtonEnter() {
        SetButtonTexture(exit, exitTexture, 1);
    }

    public void LeftButtonEnter() {
        SetButtonTexture(left, leftTexture, 1);
    }

    public void RightButtonEnter() {
        SetButtonTexture(right, rightTexture, 1);
    }

    public void ExitButtonExit() {
         SetButtonTexture(exit, exitTexture, 0);
    }

    public void LeftButtonExit() {
        SetButtonTexture(left, leftTexture, 0);
    }

    public void RightButtonExit() {
        SetButtonTexture(right, rightTexture, 0);
    }
    /// <summary>
    /// Destroys this GameObject and returns true to report that the finish was handled here.
    /// </summary>
    public override bool OnFinishSelfAnimation()
    {
        Debug.Log("PanoramicSphere OnFinishSelfAnimation");
        Destroy(gameObject);
        return true;
    }
}
