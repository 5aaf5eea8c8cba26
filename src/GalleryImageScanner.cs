/*
 * Shows a list of photos one at a time in a VR gallery. It switches between them with a
 * squash-and-restore scale tween and fades each image in once PhotoCacheManager delivers its
 * texture. Data comes in through one of three setters (a ready list, an online query, or the
 * device's local 3D images); each fills mPhotoList, sets msCurPageIndex and ends in showCurrent.
 * Left/right focus moves, a looping slideshow and menu or gaze clicks change the index and call
 * showCurrent again. While mSwitchSequence is non-null, navigation, info, menu and download
 * requests are ignored, and Update shows or hides the on-screen menus as gaze input turns on or
 * off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Download.Data;

/// <summary>
/// The scanner of gallery viewer.
/// 画廊图片查看器
/// </summary>
public class GalleryImageScanner : FocusGroup
{
    /// <summary>
    /// updatePageCount replaces the asterisk with the 1-based page number, so index 2 of 7 shows a
    /// coloured "3" followed by "/7".
    /// </summary>
    private static string PAGING_COLOR = "<color=#FFCC00FF>*</color>";

    public PhotoDisplayer imageView;
    public TextMesh pagingText;
    /// <summary>
    /// Filled only from online sources; cachePhoto reads it with msCurPageIndex, so it must stay in
    /// the same order as mPhotoList.
    /// </summary>
    private List<PictureInfo> pictureList;
    private List<PhotoInfoObject> mPhotoList;
    /// <summary>
    /// Set to true by setListData and setOnlineQuery and left unchanged by setLocalImageUrls; it
    /// decides whether a click toggles info and whether the control menu offers download or
    /// 3D/slideshow entries.
    /// </summary>
    private bool isDisplayOnline = false;
    /// <summary>
    /// Index into mPhotoList; showCurrent displays nothing when it is outside 0..Count-1.
    /// </summary>
    public int msCurPageIndex = 0;
    /// <summary>
    /// Non-null while a page-switch tween runs; its last callback clears it, or showCurrent clears
    /// it when cutting it short.
    /// </summary>
    private Sequence mSwitchSequence;

    private GameObject mInfoPanel;
    private GalleryImageOperation operation;

    private GameObject Menu_Below;
    private GameObject Menu_Mid;

    private bool isInfoVisible = false;
    private GalleryDetailPanel mDetailPanel;

    /// <summary>
    /// The first showCurrent swaps the image without a tween, and onAnimationSwitch reads this flag
    /// to start the picture opaque rather than transparent.
    /// </summary>
    private bool animateFirstTime = true;
    /// <summary>
    /// Seconds per tween step; a full switch has four scale steps, 1.2 s in total.
    /// </summary>
    private float time = 0.3f;

    /// <summary>
    /// Set by SetLoadFromAndroid; makes the back key show a countdown and then return to the
    /// Android activity.
    /// </summary>
    private bool mLoadFromAndroid = false;

    private bool isGazeEnable = false;
    /// <summary>
    /// Once set, every further back press is swallowed while the countdown runs.
    /// </summary>
    private bool isPrepareQuit = false;

    private void Awake()
    {
        Transform gScene = transform.Find("Gallery_scenes");

        Transform uiCotrol = transform.Find("UI_G_Control");
        operation = uiCotrol.GetComponent<GalleryImageOperation>();

        Menu_Below = uiCotrol.Find("Menu_Below").gameObject;
        Menu_Mid = uiCotrol.Find("Menu_Mid").gameObject;

        mInfoPanel = uiCotrol.Find("Message").gameObject;
        mDetailPanel = mInfoPanel.GetComponent<GalleryDetailPanel>();

        // After two seconds the gaze pointer becomes visible only while gazing.
        Invoke("setGazeViewOff", 2f);
    }

    private void setGazeViewOff()
    {
        GazeInputModule.OnlyVisisbleWhenGaze = true;
    }

    /// <summary>
    /// Raises the focus item click event.
    /// </summary>
    /// <param name="focusItem">Focus item.</param>
    public override void OnFocusItemClick(GameObject focusItem)
    {
        // A click toggles the info panel only for online photos, and never in the middle of a
        // switch.
        if (!isDisplayOnline || mSwitchSequence != null)
        {
            return;
        }
        isInfoVisible = !isInfoVisible;
        showInfo(isInfoVisible);
    }

    public override GameObject FindFocus(ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup)
    {
        if (direction == ViewFocus.NextFoucsDirection.nextRight)
        {
            moveToRight();
        }
        else if (direction == ViewFocus.NextFoucsDirection.nextLeft)
        {
            moveToLeft();
        }
        // The page change happens first; the base class still picks the next focus target.
        return base.FindFocus(direction, out mNextFocusGroup);
    }

    /// <summary>
    /// Raises the focus change event.
    /// </summary>
    /// <param name="hasFocus">If set to <c>true</c> has focus.</param>
    /// <param name="focusItem">Focus item.</param>
    public override void OnFocusChange(bool hasFocus, GameObject focusItem)
    {
        base.OnFocusChange(hasFocus, focusItem);
    }

    public override GameObject GetCurrentFocus()
    {
        // The image view always holds focus, so clicks and directional input reach this group.
        return imageView.gameObject;
    }

    public override bool OnBackPress()
    {
        BoxLog.debug("OnBackPress isPrepareQuit=" + isPrepareQuit + ",mLoadFromAndroid=" + mLoadFromAndroid + ",loopSequence=" + loopSequence);
        // Checks run in order: a pending quit swallows the key, then a running slideshow is
        // stopped, then an Android launch starts the countdown; returning false leaves the back
        // key to the default handling.
        if (isPrepareQuit)
        {
            return true;
        }
        if (loopSequence != null)
        {
            stopLoop();
            return true;
        }
        if (mLoadFromAndroid)
        {
            isPrepareQuit = true;
            // When the countdown is dismissed, this view finishes itself and asks Android to go
            // back.
            SceneLoader.Instance.ShowCountDown(new AlertDialog.OnDismissListener(() =>
            {
                BoxLog.debug("GalleryImageScanner FinishSelf");
                FinishSelf();
                Androidispacher.Instance.backActivity();
            }), false);
            return true;
        }
        return false;
    }

    public override bool OnFinishSelfAnimation()
    {
        BoxLog.debug("GalleryImageScanner OnFinishSelfAnimation");
        // Destroying the object runs OnDestroy, which clears the photo cache.
        Destroy(gameObject);
        return true;
    }

    public override void OnDestroy()
    {
        BoxLog.debug("GalleryImageScanner OnFinishSelfAnimation");
        // Drops every cached image and reactivates the scene background object.
        PhotoCacheManager.getInstance().clearAll();
        SceneLoader.Instance.setBgObjActive(true);
        base.OnDestroy();
    }

    public void SetLoadFromAndroid()
    {
        mLoadFromAndroid = true;
    }

    /// <summary>
    /// Sets the list data.
    /// </summary>
    /// <param name="pList">P list.</param>
    /// <param name="index">Index.</param>
    public void setListData(List<PictureInfo> pList, int index)
    {
        // Each PictureInfo is copied into a PhotoInfoObject, with tags joined by "/" (tags
        // {"sea","sky"} become "sea/sky"); the cache is given the list size and told the data is
        // online (true) before the first showCurrent.
        isDisplayOnline = true;
        operation.setUI(false);
        pictureList = pList;
        mPhotoList = new List<PhotoInfoObject>();
        for (var i = 0; i < pictureList.Count; i++)
        {
            PhotoInfoObject pInfo = new PhotoInfoObject();
            pInfo.filepath = pictureList[i].url;
            pInfo.title = pictureList[i].title;
            pInfo.mode = pictureList[i].mode;
            pInfo.mId = pictureList[i].id;
            pInfo.mAuthorName = pictureList[i].authorName;
            pInfo.mDescription = pictureList[i].description;
            pInfo.tags = string.Join("/", pictureList[i].tags);
            mPhotoList.Add(pInfo);
        }
        // The index is not checked here; if it is out of range, showCurrent logs and shows
        // nothing.
        msCurPageIndex = index;
        

        // With exactly one photo the search UI is shown.
        if (mPhotoList.Count == 1)
        {
            operation.showSearchUI();
        }
        PhotoCacheManager.getInstance().setListMaxNum(mPhotoList.Count);
        PhotoCacheManager.getInstance().setFetDataType(true);
        showCurrent();
    }

    /// <summary>
    /// Sets the online query.
    /// </summary>
    /// <param name="link">Link.</param>
    /// <param name="index">Index.</param>
    public void setOnlineQuery(string link, int index = 0)
    {
        // The list is emptied at once, so until the response arrives moveToLeft/moveToRight return
        // early and showCurrent finds every index out of bounds.
        mPhotoList = new List<PhotoInfoObject>();
        msCurPageIndex = index;
        isDisplayOnline = true;
        operation.setUI(false);

        DataSourceProxy.ShareInstance().requestGalleryHotWordsList(link, delegate(int rtn, string errMessage, CmsGalleryCatalogList cmsGalleryCatalogList)
       {
           // A null catalog leaves the list empty and nothing is shown; rtn and errMessage are not
           // examined.
           if (cmsGalleryCatalogList != null)
           {
               BoxLog.debug("cmsGalleryCatalogList=" + cmsGalleryCatalogList.ToString());
               pictureList = cmsGalleryCatalogList.list;
               if (pictureList != null)
               {
                   for (var i = 0; i < pictureList.Count; i++)
                   {
                       PhotoInfoObject pInfo = new PhotoInfoObject();
                       pInfo.filepath = pictureList[i].url;
                       pInfo.title = pictureList[i].title;
                       pInfo.mode = pictureList[i].mode;
                       pInfo.mId = pictureList[i].id;
                       pInfo.mAuthorName = pictureList[i].authorName;
                       pInfo.mDescription = pictureList[i].description;
                       pInfo.tags = string.Join("/", pictureList[i].tags);
                       mPhotoList.Add(pInfo);
                   }
               }
               BoxLog.debug("picturUrlList mPhotoList.Size:" + mPhotoList.Count);
               PhotoCacheManager.getInstance().setListMaxNum(mPhotoList.Count);
               PhotoCacheManager.getInstance().setFetDataType(true);
               // Uses the index stored before the request; if the catalog has fewer entries than
               // that, nothing is shown.
               showCurrent();
           }
       });
    }

    /// <summary>
    /// Sets the local image urls.
    /// </summary>
    /// <param name="index">Index.</param>
    public void setLocalImageUrls(int index = 0)
    {
        msCurPageIndex = index;
        operation.setUI(true);
        // The slideshow key is shown only when there is more than one local photo, and the cache
        // is told the data is local (false).
        mPhotoList = NativeInterfaceHelper.getInstance().getLocal3DImage();
        operation.LoopKey.SetActive(mPhotoList.Count > 1);
        PhotoCacheManager.getInstance().setListMaxNum(mPhotoList.Count);
        PhotoCacheManager.getInstance().setFetDataType(false);
        // The first display is deferred by 0.01 s; the final true makes the delay ignore
        // Time.timeScale.
        DOVirtual.DelayedCall(0.01f, () =>
        {
            showCurrent();
        }, true);
    }

    /// <summary>
    /// Shows the current photo.
    /// </summary>
    public void showCurrent()
    {
        if (msCurPageIndex < 0 || msCurPageIndex >= mPhotoList.Count)
        {
            BoxLog.debug("showCurrent index out of bounds.");
            return;
        }
        // The info panel is hidden on every page change, so details of the previous photo never
        // stay on screen.
        isInfoVisible = false;
        mInfoPanel.SetActive(false);

        // An unfinished switch jumps to its end state and is dropped before the new one starts.
        if (mSwitchSequence != null)
        {
            mSwitchSequence.Complete();
            mSwitchSequence = null;
        }

        Transform picTransform = imageView.gameObject.transform;
        Material picMat = imageView.gameObject.GetComponent<Renderer>().sharedMaterial;
        Material picBgMat = imageView.gameObject.transform.Find("bg").GetComponent<Renderer>().sharedMaterial;

        float old_x = picTransform.localScale.x;
        float old_y = picTransform.localScale.y;

        PhotoInfoObject photoInfo = mPhotoList[msCurPageIndex];
        // An adjustMode of 0 means the user has not overridden the layout, so the photo's own mode
        // is used.
        int mode = photoInfo.adjustMode;
        if (mode == 0)
        {
            mode = photoInfo.mode;
        }

        BoxLog.debug("animateFirstTime:" + animateFirstTime);
        // First display: fetch, swap the image and update the counter at once, with no tween.
        if (animateFirstTime)
        {
            PhotoCacheManager.getInstance().preFetchImageData(photoInfo.filepath, msCurPageIndex);
            onAnimationSwitch();
            updatePageCount();
            animateFirstTime = false;
        }
        else
        {
            // Later displays fade the picture out and squash it: Y goes to 1% of the old X scale,
            // then X to 2.5% of the old Y scale, the image swaps, then X and Y are restored; a (4,
            // 2) scale goes Y 0.04, X 0.05, swap, X 4, Y 2.
            mSwitchSequence = DOTween.Sequence();

            mSwitchSequence.AppendCallback(delegate
            {
                PhotoCacheManager.getInstance().preFetchImageData(photoInfo.filepath, msCurPageIndex);
                // The fade is started from a callback rather than appended, so it runs alongside
                // the squash instead of before it.
                picMat.DOFade(0f, time);
            });

            mSwitchSequence.Append(picTransform.DOScaleY(old_x * 0.01f, time));
            mSwitchSequence.Append(picTransform.DOScaleX(old_y * 0.025f, time));

            mSwitchSequence.AppendCallback(delegate
            {
                onAnimationSwitch();
                updatePageCount();
            });

            mSwitchSequence.Append(picTransform.DOScaleX(old_x, time));
            mSwitchSequence.Append(picTransform.DOScaleY(old_y, time));

            // Clearing the field here re-enables navigation, menus and downloads.
            mSwitchSequence.AppendCallback(delegate
            {
                mSwitchSequence = null;
            });
        }
    }

    /// <summary>
    /// Updates the page count.
    /// </summary>
    private void updatePageCount()
    {
        // The counter is hidden for a single photo and during a slideshow; index 0 of 5 shows
        // "1/5".
        if (mPhotoList.Count != 1)
        {
            pagingText.gameObject.SetActive(true);
            pagingText.text = (PAGING_COLOR.Replace("*", (msCurPageIndex + 1).ToString())) + "/" + mPhotoList.Count;
        }
        else
        {
            pagingText.gameObject.SetActive(false);
        }
        if (loopSequence != null)
        {
            pagingText.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Raises the animation switch event.
    /// </summary>
    private void onAnimationSwitch()
    {
        // Resolves the display mode the same way as showCurrent, sets the picture's start alpha
        // and asks the cache for the texture.
        PhotoInfoObject photoInfo = mPhotoList[msCurPageIndex];
        int mode = photoInfo.adjustMode;
        if (mode == 0)
        {
            mode = photoInfo.mode;
        }

        Material picMat = imageView.gameObject.GetComponent<Renderer>().sharedMaterial;
        if (!animateFirstTime)
        {
            // After the first switch the picture starts fully transparent so setImageTexture can
            // fade it in, while the background fades in underneath.
            picMat.color = new Color(1, 1, 1, 0);
            StartCoroutine(animateBg());
        }
        else
        {
            picMat.color = new Color(1, 1, 1, 1);
        }

        // The callback may run later; it applies the texture only if the URL matches this photo's
        // path and the fetch succeeded.
        PhotoCacheManager.getInstance().setTexture(photoInfo.filepath, delegate(string url, int result, Texture2D texture, bool isFromCache)
        {
            BoxLog.debug("mode:" + mode + " PhotoCacheManager setTexture url:" + url + " result:" + result + " current path:" + photoInfo.filepath);
            if (photoInfo.filepath == url && result == PhotoCacheManager.IMAGE_DATA_FETCH_SUCC)
            {
                StartCoroutine(setImageTexture(mode, texture, isFromCache));
            }
        });
    }

    /// <summary>
    /// Animates the bg.
    /// </summary>
    /// <returns>The bg.</returns>
    private IEnumerator animateBg()
    {
        // Waits one frame before touching the background material.
        yield return null;
        Material picBgMat = imageView.gameObject.transform.Find("bg").GetComponent<Renderer>().sharedMaterial;
        picBgMat.color = new Color(1, 1, 1, 0);

        // Any earlier background fade is killed so that only one fade drives the material.
        if (bgSequence != null)
        {
            bgSequence.Kill(false);
            bgSequence = null;
        }

        bgSequence = DOTween.Sequence();
        // SetDelay applies to the whole sequence: the background waits 0.3 s, then fades in over
        // 0.6 s.
        bgSequence.Append(picBgMat.DOFade(1F, time * 2f)).SetDelay(time);
    }

    /// <summary>
    /// Sets the image texture.
    /// </summary>
    /// <returns>The image texture.</returns>
    /// <param name="mode">Mode.</param>
    /// <param name="texture">Texture.</param>
    /// <param name="isFromCache">If set to <c>true</c> is from cache.</param>
    private IEnumerator setImageTexture(int mode = 0, Texture2D texture = null, bool isFromCache = false)
    {
        // Waits a frame, applies the texture in the resolved stereo mode, then fades the picture
        // in and the background out, killing the background fade-in so the two fades don't run
        // against each other.
        yield return null;
        imageView.setDisplay(mode, texture);
        Material picMat = imageView.gameObject.GetComponent<Renderer>().sharedMaterial;
        Transform bg = imageView.gameObject.transform.Find("bg");
        Material picBgMat = bg.GetComponent<Renderer>().sharedMaterial;
        // Cached images start both fades after a 0.3 s delay; freshly fetched ones start them at
        // once.
        if (isFromCache)
        {
            picMat.DOFade(1F, time).SetDelay(time);
            if (bgSequence != null)
            {
                bgSequence.Kill(false);
            }
            picBgMat.DOFade(0F, time).SetDelay(time);
        }
        else
        {
            picMat.DOFade(1F, time);
            if (bgSequence != null)
            {
                bgSequence.Kill(false);
            }
            picBgMat.DOFade(0F, time);
        }
    }

    private void OnLoadImageFinished(GameObject sender, int result)
    {
        switch (result)
        {
            case 0: break;
            case 1: break;
            case 2: break;
            case 3: break;
            default: break;
        }
    }

    /// <summary>
    /// Moves to left.
    /// </summary>
    public void moveToLeft()
    {
        // Ignored mid-switch or with one photo or none; going left from index 0 of 5 wraps to 4.
        if (mSwitchSequence != null)
        {
            return;
        }
        if (mPhotoList.Count <= 1)
        {
            return;
        }

        msCurPageIndex = msCurPageIndex - 1;
        if (msCurPageIndex < 0)
        {
            msCurPageIndex = mPhotoList.Count - 1;
        }
        showCurrent();
    }

    /// <summary>
    /// Moves to right.
    /// </summary>
    public void moveToRight()
    {
        if (mSwitchSequence != null)
        {
            return;
        }
        if (mPhotoList.Count <= 1)
        {
            return;
        }
        // Going right from index 4 of 5 wraps to 0.
        msCurPageIndex = msCurPageIndex + 1;
        if (msCurPageIndex >= mPhotoList.Count)
        {
            msCurPageIndex = 0;
        }
        showCurrent();
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        // Acts only when gaze input turns on or off: the menus show only while gaze input is on.
        if (GvrViewer.Instance.GazeInputEnabled)
        {
            if (!isGazeEnable)
            {
                isGazeEnable = true;
                Menu_Below.SetActive(isGazeEnable);
                Menu_Mid.SetActive(isGazeEnable);
                // If a control menu is open when gaze turns on, a simulated Escape key-up closes
                // it and the reference is dropped.
                if (controlMenu != null)
                {
                    FocusManager.Singleton.OnKeyCodeUp(KeyCode.Escape);
                    controlMenu = null;
                }
            }
        }
        else
        {
            if (isGazeEnable)
            {
                isGazeEnable = false;
                Menu_Below.SetActive(isGazeEnable);
                Menu_Mid.SetActive(isGazeEnable);
            }
        }
    }

    /// <summary>
    /// Raises the focus menu click event.
    /// </summary>
    /// <param name="sender">Sender.</param>
    public override void OnFocusMenuClick(GameObject sender)
    {
        // The control menu opens only without gaze input and without a running slideshow.
        if (!isGazeEnable && loopSequence == null)
        {
            loadMenuAtControlClick();
        }
    }

    /// <summary>
    /// Hides the settings UI, redraws the view in the new layout, stores the choice as adjustMode
    /// with lastModify = 1 so the mode menu preselects it later, and saves the photo through the
    /// native helper.
    /// </summary>
    private void switchCurrentMode(int mode)
    {
        operation.setSettingUI(false);
        imageView.changeLRMode(mode);
        PhotoInfoObject photoInfo = mPhotoList[msCurPageIndex];
        photoInfo.adjustMode = mode;
        photoInfo.lastModify = 1;

        NativeInterfaceHelper.getInstance().updateLocalPhoto(photoInfo);
    }

    /// <summary>
    /// Loads the 3D mode change menu.
    /// </summary>
    private void load3DModeChangeMenu()
    {
        if (mSwitchSequence != null)
        {
            return;
        }
        PhotoInfoObject photoInfo = mPhotoList[msCurPageIndex];
        // The user-adjusted mode is used here only when lastModify > 0, whereas showCurrent uses
        // it whenever adjustMode is non-zero.
        int mode = photoInfo.mode;
        if (photoInfo.lastModify > 0)
        {
            mode = photoInfo.adjustMode;
        }

        // Maps the stereo constant to a menu row; a mode matching no case leaves row 0 selected.
        int mIndex = 0;
        switch (mode)
        {
            case StereoMode.SDS3D_ORDER_LEFT_RIGHT: mIndex = 0; break;
            case StereoMode.SDS3D_ORDER_RIGHT_LEFT: mIndex = 1; break;
            case StereoMode.SDS3D_ORDER_TOP_BOTTOM: mIndex = 2; break;
            case StereoMode.SDS3D_ORDER_BOTTOM_TOP: mIndex = 3; break;
            case StereoMode.SDS2D: mIndex = 4; break;
        }

        // Five select buttons, each marked selected when its row matches mIndex and each passing
        // its own constant to switchCurrentMode.
        List<MenuButton> menus = new List<MenuButton>();

        MenuButton.onMenuItemClick clicklr = delegate(GameObject sender)
        {
            BoxLog.debug("hi1");
            switchCurrentMode(StereoMode.SDS3D_ORDER_LEFT_RIGHT);
        };
        MenuSelectButton mitem_zero = new MenuSelectButton("左右模式", clicklr, (mIndex == 0), true);
        menus.Add(mitem_zero);

        MenuButton.onMenuItemClick clickrl = delegate(GameObject sender)
        {
            BoxLog.debug("hi2");
            switchCurrentMode(StereoMode.SDS3D_ORDER_RIGHT_LEFT);
        };
        MenuSelectButton mitem_one = new MenuSelectButton("右左模式", clickrl, (mIndex == 1), true);
        menus.Add(mitem_one);

        MenuButton.onMenuItemClick clicktb = delegate(GameObject sender)
        {
            BoxLog.debug("ffff:" + 2);
            switchCurrentMode(StereoMode.SDS3D_ORDER_TOP_BOTTOM);
        };
        MenuSelectButton mitem_two = new MenuSelectButton("上下模式", clicktb, (mIndex == 2), true);
        menus.Add(mitem_two);

        MenuButton.onMenuItemClick clickbt = delegate(GameObject sender)
        {
            BoxLog.debug("hi4");
            switchCurrentMode(StereoMode.SDS3D_ORDER_BOTTOM_TOP);
        };
        MenuSelectButton mitem_three = new MenuSelectButton("下上模式", clickbt, (mIndex == 3), true);
        menus.Add(mitem_three);

        MenuButton.onMenuItemClick clickmo = delegate(GameObject sender)
        {
            BoxLog.debug("hi5");
            switchCurrentMode(StereoMode.SDS2D);
        };
        MenuSelectButton mitem_four = new MenuSelectButton("2D模式", clickmo, (mIndex == 4), true);
        menus.Add(mitem_four);

        // The menu is placed at a fixed world position in front of the view and scaled to 1/100.
        GameObject menu = SceneLoader.Instance.LoadSelectMenu(menus, mIndex, true);
        menu.transform.position = new Vector3(0.0f, 0.0f, -10f);
        menu.transform.localScale = new Vector3(0.01f, 0.01f, 1);
    }

    /// <summary>
    /// Loads the menu at control click.
    /// </summary>
    private void loadMenuAtControlClick()
    {
        // Online photos get a single download entry, local photos get the 3D-mode and slideshow
        // entries; controlMenu keeps the menu so Update can close it, and each entry clears it
        // before acting.
        if (mSwitchSequence != null)
        {
            return;
        }

        BoxLog.debug("loadMenuAtControlClick");
        if (isDisplayOnline)
        {
            List<MenuButton> menus = new List<MenuButton>();
            MenuButton.onMenuItemClick clickdownload = delegate(GameObject sender)
            {
                controlMenu = null;
                cachePhoto();
            };

            MenuButton mitem_zero = new MenuButton("下载", clickdownload);
            menus.Add(mitem_zero);

            controlMenu = SceneLoader.Instance.LoadMenu(menus, true);
        }
        else
        {
            List<MenuButton> menus = new List<MenuButton>();

            MenuButton.onMenuItemClick click3dMode = delegate(GameObject sender)
            {
                controlMenu = null;
                load3DModeChangeMenu();
            };
            MenuNextButton mitem_zero = new MenuNextButton("3D模式", click3dMode, true, true);
            menus.Add(mitem_zero);

            MenuButton.onMenuItemClick clickLoop = delegate(GameObject sender)
            {
                controlMenu = null;
                loop();
            };
            MenuNextButton mitem_one = new MenuNextButton("幻灯片", clickLoop, false, true);
            menus.Add(mitem_one);

            controlMenu = SceneLoader.Instance.LoadNextMenu(menus, true);
        }
        controlMenu.transform.position = new Vector3(0.0f, 0.0f, -10f);
        controlMenu.transform.localScale = new Vector3(0.01f, 0.01f, 1);
    }

    /// <summary>
    /// Raises the gaze item click event.
    /// </summary>
    /// <param name="gazeItem">Gaze item.</param>
    public override void OnGazeItemClick(GameObject gazeItem)
    {
		BoxLog.debug("OnGazeItemClick gameObject: " + gazeItem);
		// Dispatches by comparing the clicked object with each gaze key held by the operation
		// component.
		if(operation.DownloadKey == gazeItem)
		{
			cachePhoto();
		}
		else if(operation.InfoKey == gazeItem)
		{
            // Info toggles for online photos, or for local ones when no slideshow runs, and never
            // mid-switch.
            if ((isDisplayOnline || loopSequence == null) && mSwitchSequence == null)
            {
                isInfoVisible = !isInfoVisible;
                showInfo(isInfoVisible);
            }
		}
		else if(operation.TDKey == gazeItem)
		{
            // The settings UI is shown before the mode menu opens; switchCurrentMode hides it
            // again.
            operation.setSettingUI(true);
			load3DModeChangeMenu();
		}
		else if(operation.LoopKey == gazeItem)
		{
			loop();
		}
    }

    /// <summary>
    /// Shows the info.
    /// </summary>
    /// <param name="flag">If set to <c>true</c> flag.</param>
    public void showInfo(bool flag)
    {
        // Ignored mid-switch; details are filled in only when the panel is shown.
        if (mSwitchSequence != null)
        {
            return;
        }
        mDetailPanel.display(flag);
        if (flag)
        {
            mDetailPanel.setInfo(mPhotoList[msCurPageIndex]);
        }
    }

    /// <summary>
    /// Cachs the photo.
    /// </summary>
    private void cachePhoto()
    {
        // Works only for online photos, with checks in order: a local photo with the same id gives
        // the first toast, an existing download task keyed by the id gives the second, and
        // otherwise a task is created.
        if (mSwitchSequence != null)
        {
            return;
        }
        if (isDisplayOnline)
        {
            BoxLog.debug("cachePhoto ===============================================================");
            PhotoInfoObject cPhot = mPhotoList[msCurPageIndex];
            List<PhotoInfoObject> localPhotos = NativeInterfaceHelper.getInstance().getLocalImage();
            foreach (PhotoInfoObject ptoInfo in localPhotos)
            {
                if (ptoInfo.mId == cPhot.mId)
                {
                    GameObject downloadedToast = Toast.showToast("该图片已下载", 1f, false);
                    downloadedToast.transform.position = new Vector3(0.0f, 0.0f, -10f);
                    return;
                }
            }
            // The id is turned into a string by concatenating it with the empty string.
            DownloadInfo dInfo = DELocalManager.getInstance().getDownloadInfo(string.Empty + cPhot.mId, false);
            if (dInfo != null)
            {
                GameObject existToast = Toast.showToast("下载任务已存在", 1f, false);
                existToast.transform.position = new Vector3(0.0f, 0.0f, -10f);
                return;
            }
            // Passes the PictureInfo at the same index, relying on mPhotoList having been built in
            // pictureList order; a toast appears only when the native call returns 0.
            int rtn = NativeInterfaceHelper.getInstance().createPhotoTask(pictureList[msCurPageIndex]);
            if (rtn == 0)
            {
                GameObject addedToast = Toast.showToast("已加入下载任务", 1f, false);
                addedToast.transform.position = new Vector3(0.0f, 0.0f, -10f);
                BoxLog.debug("toast.position" + addedToast.transform.position);
            }
        }
    }

    /// <summary>
    /// The current background fade, shared by animateBg and setImageTexture so either can kill it.
    /// </summary>
    private Sequence bgSequence;
    /// <summary>
    /// The open control menu, or null when none is open.
    /// </summary>
    private GameObject controlMenu;

    /// <summary>
    /// Non-null while the slideshow runs; during that time the page counter is hidden, the control
    /// menu is blocked, and the back key stops the slideshow.
    /// </summary>
    private Sequence loopSequence;

    /// <summary>
    /// Loops this instance.
    /// </summary>
    private void loop()
    {
        // Toggles the slideshow and is ignored mid-switch; starting needs more than one photo.
        if (mSwitchSequence != null)
        {
            return;
        }

        if (loopSequence != null)
        {
            stopLoop();
        }
        else
        {
            if (mPhotoList.Count > 1)
            {
                // A 4 s delayed call advances the index with wrap-around and calls showCurrent;
                // SetLoops(-1) repeats it until killed, and each tick starts a 1.2 s switch.
                loopSequence = DOTween.Sequence();
                loopSequence.Append(DOVirtual.DelayedCall(
                    4f,
                    delegate
                    {
                        msCurPageIndex = msCurPageIndex + 1;
                        if (msCurPageIndex >= mPhotoList.Count)
                        {
                            msCurPageIndex = 0;
                        }
                        showCurrent();
                    },
                    true
                )).SetLoops(-1);
                operation.setLoopUI(true);
                pagingText.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Stops the loop.
    /// </summary>
    private void stopLoop()
    {
        // Kills the slideshow, restores the loop UI and recomputes the counter, which reappears
        // when there is more than one photo.
        loopSequence.Kill();
        loopSequence = null;
        operation.setLoopUI(false);
        updatePageCount();
    }
}
