/*
 * Lays out one page of adapter-supplied items on a horizontal arc, tracks which item has focus,
 * and animates items for detail, poster and delete views. setAdapter sizes the pages and calls
 * RealInitGameList, which destroys the old children, instantiates the page's prefabs from the
 * adapter and lets the adapter fill and highlight them. Moving past either end of a page flips to
 * the neighbouring page, wrapping between the last and first pages. The show and hide animation
 * methods share currentTran, currentPos and currentEulerAngle, so each hide call relies on its
 * matching show call having run first.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class Gallery : MonoBehaviour
{
    /// <summary>
    /// Items per page; also the divisor in the page count and in every page-to-data index
    /// conversion, (currPage - 1) * PageChildCount + i.
    /// </summary>
    public int PageChildCount = 5;

    /// <summary>
    /// Degrees of yaw between neighbouring items on the arc.
    /// </summary>
    public float angleSpacing = 23f;

    /// <summary>
    /// Used with cameraPosition.z to place and scale items: with 20 and -22, items start at local z
    /// -2 with scale -(20 / -22), about 0.91.
    /// </summary>
    public float cameraDistance = 20f;

    /// <summary>
    /// Index of the focused item within mChildList, not a data index; each page build resets it to
    /// the middle slot.
    /// </summary>
    private int currentFocusGameObjectIndex;

    /// <summary>
    /// One-based page number; InitPagingTextMesh resets it to 1, so every non-empty setAdapter
    /// returns to the first page.
    /// </summary>
    private int currPage = 1;

    private int totalPage = 1;

    /// <summary>
    /// Rich-text color tag whose "*" SetPagingText replaces with the current page number.
    /// </summary>
    private static string PAGING_COLOR="<color=#E8BE17FF>*</color>";

    private TextMesh pagingTextMesh;

    public Vector3 cameraPosition = new Vector3(0,0,-22);

    /// <summary>
    /// Set in OnDestroy; setAdapter, RemoveCurrentItem and OnDataChanged return without doing
    /// anything once it is true.
    /// </summary>
    private bool isDestroy;

    public List<GameObject> mChildList=new List<GameObject>();

    private BaseAdapter mBaseAdapter;

    /// <summary>
    /// Focus flag passed through to the adapter on each selection change, and overwritten by each
    /// onSelectIndexChange call.
    /// </summary>
    private bool hasParentFocus = true;

    private GameObject mEmptyView;

    /// <summary>
    /// Item that last received a selected call, so the next selection can first send it a deselect.
    /// </summary>
    private GameObject mLastSelectItem;

    private GameObject PagingText;

    /// <summary>
    /// Item shown in the detail view; set by showCurrentDetail and cleared by hideCurrentDetail.
    /// The poster methods do nothing while it is null.
    /// </summary>
    private Transform currentTran;

    /// <summary>
    /// Rotation the detail item had before turning, restored by hideCurrentDetail.
    /// </summary>
    private Vector3 currentEulerAngle;

    /// <summary>
    /// 当前图片位置
    /// </summary>
    private Vector3 currentPos=Vector3.zero;


    public void setAdapter(BaseAdapter baseAdapter)
    {
        if (isDestroy)
        {
            return;
        }
        mBaseAdapter = baseAdapter;
        int mCount = mBaseAdapter.getCount();
        if (PageChildCount!=0){
            // Ceiling division: 12 items with 5 per page gives 11 / 5 + 1 = 3; 10 items gives 2.
            // For 0 items, -1 / 5 truncates to 0 in C#, so totalPage is 1.
            totalPage = (mCount - 1) / PageChildCount + 1;
        }
        BoxLog.debug("totalDataCount=" + mCount + ",totalPage=" + totalPage);
        if (mCount == 0){
            Clear();
            // Clear nulls mBaseAdapter, so the empty adapter is stored again; isEmpty,
            // OnDataChanged and RemoveCurrentItem then still read a count from it.
            mBaseAdapter = baseAdapter;
            setEmptyView(baseAdapter);
        }else{
            if (mEmptyView){
                Destroy(mEmptyView);
            }
            // Must run before RealInitGameList, because it resets currPage to 1 and the page build
            // reads currPage.
            InitPagingTextMesh();
            RealInitGameList();
            enableGazeCollider(true);
        }
        
    }

    public void MoveLeft()
    {
        if (currentFocusGameObjectIndex > 0)
        {
            currentFocusGameObjectIndex--;
            onSelectIndexChange(getCurrent(), true, hasParentFocus);
        }
        else
        {
            // After the flip, focus lands on the middle slot of the new page, not on its right
            // end.
            FlipPageLeft(); 
        }
    }

    public void MoveRight()
    {
        if (currentFocusGameObjectIndex < mChildList.Count-1)
        {
            currentFocusGameObjectIndex++;
            onSelectIndexChange(getCurrent(), true, hasParentFocus);
        }
        else
        {
            FlipPageRight(); 
        }
    }

    public void FlipPageLeft()
    {
        if (totalPage <= 1)
        {
            return;
        }
        currPage--;
        
        // Wraps backwards: with 3 pages, page 1 becomes 0 and then 0 + 3 = 3.
        if (currPage <= 0)
        {
            currPage = currPage + totalPage;
        }
        RealInitGameList();
    }

    public void FlipPageRight()
    {
        BoxLog.debug("currPage=" + currPage + ",totalPage=" + totalPage);
        if (totalPage <= 1)
        {
            return;
        }
        currPage++;
        
        // Wraps forwards: with 3 pages, page 3 becomes 4 and then 4 - 3 = 1.
        if (currPage > totalPage)
        {
            currPage = currPage - totalPage;
        }
        RealInitGameList();
    }

    /// <summary>
    /// Rebuilds the visible page from scratch: old children are destroyed, and the slice of data
    /// for currPage is instantiated, placed on the arc and filled by the adapter.
    /// </summary>
    private void RealInitGameList()
    {
        for (int i = 0; i < mChildList.Count; i++)
        {
            GameObject childGameObject = mChildList[i];
            Destroy(childGameObject);
        }
        mChildList.Clear();
        int count = mBaseAdapter.getCount();
        
        // The last page may be partial: 12 items on page 3 gives min(5, 12 - 10) = 2 children.
        int childCount = Mathf.Min(PageChildCount, count - (currPage-1) * PageChildCount);
        
        // Integer division picks the middle slot: 5 children gives slot 2, 2 gives 1, 1 gives 0.
        currentFocusGameObjectIndex = childCount / 2;
        for (int i = 0; i < childCount; i++)
        {
            int realIndex = (currPage-1) * PageChildCount + i;
            GameObject tempGameObject = Instantiate(mBaseAdapter.getTypeView(realIndex)) as GameObject;
            //j计算有关image原始大小
            float scale = -(cameraDistance / cameraPosition.z);
            tempGameObject.transform.parent = transform;
            tempGameObject.transform.localPosition = new Vector3(0, 0, cameraPosition.z + cameraDistance);
            tempGameObject.transform.localScale = new Vector3(scale, scale, scale);
            // Spreads items symmetrically around the focused slot: with 5 children and 23 degrees
            // the angles are -46, -23, 0, 23 and 46; with 2 children they are -23 and 0.
            float angle = angleSpacing * (i - childCount / 2);
            var distance = Vector3.Distance(transform.parent.position,GvrViewer.Instance.transform.position);
            
            // Each item is swung around the same world point, transform.position + cameraPosition,
            // so all items stay the same distance from it.
            tempGameObject.transform.RotateAround(cameraPosition + transform.position, Vector3.up, angle);
            // Filling happens after placement; the flag tells the adapter whether this child is
            // the focused slot.
            mBaseAdapter.fillData(tempGameObject.transform, realIndex,i == currentFocusGameObjectIndex);
            mChildList.Add(tempGameObject);

        }
        onSelectIndexChange(getCurrent(), true, hasParentFocus);
        SetPagingText();
    }

    public int getCurrentDataIndex()
    {
        // Page 2 with 5 per page and focus slot 2 gives data index 7.
        return (currPage - 1) * PageChildCount + currentFocusGameObjectIndex;
    } 

    public int getCurrentGazeIndex(GameObject gazeItem)
    {
		// IndexOf returns -1 for an object not on this page, which yields the page's start index
		// minus one.
		int itemIndex = mChildList.IndexOf(gazeItem);
		return (currPage-1) * PageChildCount + itemIndex;
    }
    
    public GameObject getCurrent()
    {
        if (mChildList.Count == 0)
        {
            return null;
        }
        BoxLog.debug("getCurrent Count=" + mChildList.Count);
        // Requires currentFocusGameObjectIndex to be within the list; every page build sets it to
        // a valid middle slot.
        return mChildList[currentFocusGameObjectIndex];
    }

    public int getGazeItemIndex(GameObject gazeItem)
    {
        return mChildList.IndexOf(gazeItem);
    }


    public object GetGameObjectData(GameObject gazeItem)
    {
		if (mBaseAdapter==null){
            return null;
        }	
        int itemIndex = mChildList.IndexOf(gazeItem);
		int realIndex = (currPage-1) * PageChildCount + itemIndex;
		// An unknown item gives a negative or off-page index here; GameAdapter.getItemData wraps
		// it, so on page 1, -1 maps to the last data item.
		return mBaseAdapter.getItemData(realIndex);
    }

    public bool isEmpty
    {
        get
        {
			if (mBaseAdapter==null){
				return true;
			}	
			return mBaseAdapter.getCount() == 0;
        }
    }

    void InitPagingTextMesh()
    {
        // Resetting the page here is what sends setAdapter, RemoveCurrentItem and full
        // OnDataChanged rebuilds back to page 1.
        currPage = 1;
		if (PagingText!=null){
			// Destroys any previous paging label before creating a new one, so repeated setAdapter
			// calls do not stack labels.
			Destroy(PagingText);
		}
		PagingText = new GameObject("PagingText");
		PagingText.transform.SetParent(transform);
		PagingText.transform.localPosition = new Vector3(-0.19f, -1.1f, 0);
		pagingTextMesh = PagingText.AddComponent<TextMesh>();
		pagingTextMesh.color = UIColor.Blue_3;
		pagingTextMesh.alignment = TextAlignment.Center;
		pagingTextMesh.fontSize = 60;
		PagingText.transform.localScale = new Vector3(0.038f, 0.038f, 0.038f);
        SetPagingText();
    }

    void SetPagingText()
    {
        // Text is written only when there is more than one page; on a single page it keeps its
        // previous text, which is empty right after InitPagingTextMesh.
        if (mBaseAdapter.getCount() != 0 && totalPage != 1)
        {
			// On page 2 of 3 this shows the colored "2" followed by " / 3".
			pagingTextMesh.text = PAGING_COLOR.Replace("*", currPage.ToString()) + " / " + totalPage;
        }
    }

    void OnEnable()
    {
        enableGazeCollider(true);
    }

    void OnDisable()
    {
        enableGazeCollider(false);
    }

    /// <summary>
    /// Leaves currPage, totalPage and mEmptyView untouched; setAdapter handles those.
    /// </summary>
    public void Clear()
    {
        
        mBaseAdapter = null;
        if (mChildList!=null && mChildList.Count>0){
            foreach (GameObject gameObject in mChildList){
                Destroy(gameObject);
            }
            mChildList.Clear();
        }
		if (PagingText!=null){
            Destroy(PagingText);
        }
    }

    private void setEmptyView(BaseAdapter baseAdapter)
    {
        // Creates the empty view only once; later empty adapters reuse it until a non-empty
        // setAdapter destroys it.
        if (mEmptyView == null)
        {
            string text = LanguageTool.Instance.GetValue("EmptyTips_Empty");
            mEmptyView = EmptyTips.ShowEmpty(transform, text, false);
        }
    }
    
    public void RemoveCurrentItem()
    {
        if (isDestroy)
        {
            return;
        }
        // Removes the focused item's data, then rebuilds completely, so the view returns to page
        // 1.
        mBaseAdapter.removeAt(getCurrentDataIndex());
        setAdapter(mBaseAdapter);
    }

    public void OnDataChanged(BaseAdapter baseAdapter)
    {
        if (isDestroy)
        {
            return;
        }
        // Expects setAdapter to have run before, since it compares against the old adapter's
        // count. A change to or from an empty list always takes the full rebuild path.
        if (baseAdapter.getCount() == 0 || mBaseAdapter.getCount() == 0)
        {
            setAdapter(baseAdapter);
            return;
		}	
        int pageEnd = (currPage - 1) * PageChildCount + mChildList.Count;
		// Rebuilds when the new count no longer fits the shown page or the page count. For
		// example, 12 items shown on page 2 (slots for items 5 to 9, pageEnd 10) and a new count
		// of 13 pass every test, so the page is refilled in place.
		if (baseAdapter.getCount()<pageEnd || (baseAdapter.getCount()!=pageEnd && mChildList.Count<PageChildCount)
            || baseAdapter.getCount()>totalPage*PageChildCount || baseAdapter.getCount()<=(totalPage-1)*PageChildCount){
			setAdapter(baseAdapter);
            return;
		}	
        // In-place refresh: keeps the page, the child objects and the focus slot, and only
        // re-fills their content.
        mBaseAdapter = baseAdapter;
        for (int i = 0; i < mChildList.Count; i++)
        {
            Transform tempTransform = mChildList[i].transform;
            int realIndex = (currPage - 1) * PageChildCount + i;
            mBaseAdapter.fillData(tempTransform, realIndex, i == currentFocusGameObjectIndex);
        }
        onSelectIndexChange(getCurrent(), true, hasParentFocus);
     
    }

    public void onSelectIndexChange(GameObject mCurrentItem, bool hasSelect, bool parentFocus)
    {
        BoxLog.debug("onSelectIndexChange=" + mCurrentItem + ",hasSelect=" + hasSelect+",parentFocus="+parentFocus);
        // Stored even when mCurrentItem is null, so later calls reuse this flag.
        hasParentFocus = parentFocus;
        if (mCurrentItem != null)
        {
            // Only a real selection deselects the previous item; a call with hasSelect false only
            // updates the given item and leaves mLastSelectItem as it was.
            if (mLastSelectItem != null && hasSelect)
            {
                mBaseAdapter.onSelectIndexChange(mLastSelectItem, false, parentFocus);
            }
            mBaseAdapter.onSelectIndexChange(mCurrentItem, hasSelect,parentFocus);
            if (hasSelect)
            {
                mLastSelectItem = mCurrentItem;
            }
        }
    }

    public Texture2D getCurrentItemTexture()
    {
        // Casts whatever texture the adapter returns to Texture2D.
        return (Texture2D)mBaseAdapter.getCurrentTexture(getCurrent());
    }

    public void OnDestroy()
    {
        isDestroy = true;
    }

    /// <summary>
    /// 开启射线检测
    /// </summary>
    /// <param name="isEnable"></param>
    public void enableGazeCollider(bool isEnable)
    {
        // Assumes every child carries a Collider; called on enable, on disable and after each
        // non-empty setAdapter.
        for (int i = 0; i < mChildList.Count; i++)
        {
            mChildList[i].GetComponent<Collider>().enabled = isEnable;
        }
    }


    public void SetHasParentFocus(bool hasFocus)
    {
        hasParentFocus = hasFocus;
    }

    /// <summary>
    /// Makes an animatable copy of the focused item under another parent, with its title, halo and
    /// ring hidden and its image shrunk if large.
    /// </summary>
    public GameObject showCurrentAppDelete(Transform parent)
    {
        GameObject current = getCurrent();
        GameObject currentNew = GameObject.Instantiate(current);

        currentNew.transform.eulerAngles = current.transform.eulerAngles;
        // Scale and rotation are copied as world values while the clone has no parent; the parent
        // assignment below keeps world rotation and scale.
        currentNew.transform.localScale = current.transform.lossyScale;
        currentNew.transform.parent = parent;

        currentNew.transform.localPosition = new Vector3(0, 1.75f, 3f);
        
        currentNew.transform.FindChild("Title").gameObject.SetActive(false);
		currentNew.transform.FindChild("titleHalo").gameObject.SetActive(false);
        currentNew.transform.FindChild("DownRing").gameObject.SetActive(false);

        Material currentNewMaterial = currentNew.transform.FindChild("Quad").GetComponent<Renderer>().material;
		// Gives the clone's Quad its own material instance, so material changes on the clone stay
		// off the gallery item.
		currentNew.transform.FindChild("Quad").GetComponent<Renderer>().material = Instantiate(currentNewMaterial);

        Transform imageTransform = currentNew.transform.FindChild("Quad");
        // Image quads wider than 2.6 are clamped to 2.4 and raised by 0.1, with local z set to 0.
        if (imageTransform.localScale.x>2.6f){
            imageTransform.localPosition = new Vector3(imageTransform.localPosition.x,imageTransform.localPosition.y+0.1f,0);
            imageTransform.localScale=new Vector3(2.4f, 2.4f, imageTransform.localScale.z);
        }
        return currentNew;
    }

    /// <summary>
    /// Ends the delete cancel: clears the detail-poster state on the focused item and, after 0.6 s,
    /// returns every child, focused one included, to world y 0.
    /// </summary>
    public void hideCureentDeleteCancel()
    {
        Transform itemTransform = getCurrent().transform;
        for (int i = 0; i < mChildList.Count; i++)
        {
            Transform childTransform = mChildList[i].transform;
            if (itemTransform == childTransform)
            {
                mBaseAdapter.setAsDetailPoster(getCurrent(), false);
            }
			childTransform.DOMoveY(0, 0.6f).SetDelay(0.6f);

        }
    }

    /// <summary>
    /// Raises and restores the detail item and turns its collider off; hideCurrentPoster reverses
    /// this.
    /// </summary>
    public void showCurrentPoster()
    {
        if (currentTran)
        {
            currentTran.DOMoveY(45,0.2f);
            currentTran.DOScale(1, 0.6f);
            currentTran.GetComponent<Collider>().enabled = false;
        }
    }

    public void hideCurrentPoster()
    {
        if (currentTran)
        {
            currentTran.DOMoveY(-45, 0.6f);
            currentTran.DOScale(0, 0.6f);
            currentTran.GetComponent<Collider>().enabled = true;

        }
    }

    public void setCurrentPosterVisible(bool isVisible)
    {
        if (currentTran)
        {
            currentTran.gameObject.SetActive(isVisible);
        }
    }

    /// <summary>
    /// index is a slot in mChildList, not a data index; hideCurrentDetail must receive the same
    /// value to restore the right item.
    /// </summary>
    public void showCurrentDetail(int index = 0)
    {

        for (int i = 0; i < mChildList.Count; i++)
        {
            Transform tran = mChildList[i].transform;
            BoxLog.debug("GalleryAnim showCurrentDetail index = " + index);
            if (i != index)
            {
                var col = tran.GetComponent<BoxCollider>();
                col.enabled = false;
                // Non-detail items drop to world y -45 and are deactivated when the drop finishes;
                // their colliders are turned off first so they cannot be gazed at on the way down.
                tran.DOMoveY(-45, 0.6f).OnComplete(()=> 
                {
                    tran.gameObject.SetActive(false);
                });
            }
            else
            {
                currentTran = tran;
                currentEulerAngle = tran.eulerAngles;
                var col = tran.GetComponent<BoxCollider>();
                col.enabled = false;

                // Saved before any tween runs, so hideCurrentDetail can return the item to its
                // slot on the arc.
                currentPos = tran.localPosition;
                tran.DOScale(2.2f, 0.6f);
                // Rotation and move start after the 0.6 s scale-up; the Animator is enabled only
                // when the move completes.
                tran.DOLocalRotate(new Vector3(0, 315, 0), 0.6f).SetDelay(0.6f);
                tran.DOLocalMove(new Vector3(-1.56f, 0.18f, 0), 0.6f).SetDelay(0.6f).OnComplete(()=>
                    {
                        Animator tranAnim = tran.gameObject.GetComponent<Animator>();
                        if (tranAnim != null)
                        {
                            tranAnim.enabled = true;
                        }
                    });

                mBaseAdapter.setAsDetailPoster(tran.gameObject, true);
            }
        }
        // The paging label is hidden during the detail view and shown again by hideCurrentDetail.
        pagingTextMesh.gameObject.SetActive(false);
    }

    public void hideCurrentDetail(int index = 0)
    {
        currentTran = null;
        for (int i = 0; i < mChildList.Count; i++)
        {
            Transform tran = mChildList[i].transform;

            if (i != index)
            {
                // OnStart reactivates each item and its collider when the delayed rise begins,
                // undoing the deactivation from showCurrentDetail.
                tran.DOLocalMoveY(0, 0.6f).SetDelay(0.6f).OnStart(() =>
                    {
                        tran.gameObject.SetActive(true);
                        var col = tran.GetComponent<BoxCollider>();
                        col.enabled = true;
                    });
            }
            else
            {
                tran.DOLocalMove(currentPos, 0.6f);
                tran.DOLocalRotate(currentEulerAngle, 0.6f);
                // The collider comes back only after the move, rotation and delayed scale-down
                // have finished.
                tran.DOScale(1, 0.6f).SetDelay(0.6f).OnComplete(()=>
                {
                    var col = tran.GetComponent<BoxCollider>();
                    col.enabled = true;
                });
                mBaseAdapter.setAsDetailPoster(tran.gameObject, false);
                Animator tranAnim = tran.gameObject.GetComponent<Animator>();
                if (tranAnim != null)
                {
                    tranAnim.enabled = false;
                }
            }
        }
        pagingTextMesh.gameObject.SetActive(true);
        // currentTran is cleared at the start of this method and the rotation here, so the poster
        // methods do nothing until the next showCurrentDetail.
        currentEulerAngle = Vector3.zero;
    }

    /// <summary>
    /// Moves the other items down and brings the focused one forward for a delete prompt; the two
    /// hide methods that follow pair with it.
    /// </summary>
    public void showCurrentVideoDelete()
    {
        Transform itemTransform = getCurrent().transform;
        for (int i = 0; i < mChildList.Count; i++)
        {
            Transform childTransform = mChildList[i].transform;
            if (childTransform != itemTransform)
            {
				childTransform.DOLocalMoveY(-45, 0.6f);
            }
            else
            {
                childTransform.DOScale(1.2f, 0.6f);
                childTransform.DOLocalMoveZ(-1.5f, 0.6f);
                childTransform.DOLocalMove(new Vector3(0, 0.42f, 0), 0.6f).SetDelay(0.6f);
                mBaseAdapter.setAsDetailPoster(getCurrent(), true);
                // Read in the same call that starts the tweens, so it holds the item's position
                // from before the move; the cancel path returns it there.
                currentPos = childTransform.localPosition;
            }
        }
    }

    /// <summary>
    /// Confirm path: brings only the other items back to world y 0 after 0.6 s and leaves the
    /// focused item where it is.
    /// </summary>
    public void hideCurrentVideoDeleteSure()
    {
        Transform itemTransform = getCurrent().transform;
        for (int i = 0; i < mChildList.Count; i++)
        {
            Transform childTransform = mChildList[i].transform;
            if (itemTransform != childTransform)
            {
				childTransform.DOMoveY(0, 0.6f).SetDelay(0.6f);
            }
        }
    }

    public void hideCureentVideoDeleteCancel()
    {
        BoxLog.debug("hideCureentVideoDeleteCancel  hideCureentVideoDeleteCancel");
        
        Transform itemTransform = getCurrent().transform;

        for (int i = 0; i < mChildList.Count; i++)
        {
            Transform childTransform = mChildList[i].transform;
            if (itemTransform == childTransform)
            {
                mBaseAdapter.setAsDetailPoster(getCurrent(), false);
                // Cancel path: returns the focused item to the position saved by
                // showCurrentVideoDelete and to scale 1, while the others rise after 0.6 s.
                childTransform.DOLocalMove(currentPos, 0.6f);
                childTransform.DOScale(1f, 0.6f);
            }
            else
            {
				childTransform.DOMoveY (0, 0.6f).SetDelay(0.6f);
            }
        }
    }

    /// <summary>
    /// Like showCurrentVideoDelete, but the others drop only to world y -16, and the focused item
    /// is deactivated when its move finishes and has its title, halo, progress and mask children
    /// hidden.
    /// </summary>
    public void showSaveCurrentDelete()
    {
        Transform itemTransform = getCurrent().transform;
        for (int i = 0; i < mChildList.Count; i++)
        {
            Transform childTransform = mChildList[i].transform;
            if (childTransform != itemTransform)
            {
                childTransform.DOMoveY(-16, 0.6f);
            }
            else
            {
                childTransform.DOScale(1.14f, 0.6f);
                childTransform.DOLocalMoveZ(-1.5f, 0.6f);
                childTransform.DOLocalMove(new Vector3(0, 0.42f, 0), 0.6f).SetDelay(0.6f).OnComplete(()=>
                    {
                        childTransform.gameObject.SetActive(false);
                    });
                currentPos = childTransform.localPosition;
                mBaseAdapter.setAsDetailPoster(getCurrent(), true);
                childTransform.FindChild("titleHalo").gameObject.SetActive(false);
                childTransform.FindChild("ImageHalo").gameObject.SetActive(false);
                childTransform.FindChild("Title").gameObject.SetActive(false);
                childTransform.FindChild("progressText").gameObject.SetActive(false);
                childTransform.FindChild("progressQuad").gameObject.SetActive(false);
                childTransform.FindChild("mask").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Undoes showSaveCurrentDelete: reactivates the focused item and the same named children,
    /// returns it to currentPos and scale 1, and raises the others after 0.6 s.
    /// </summary>
    public void hideCureentSaveVideoDeleteCancel()
    {
        Transform itemTransform = getCurrent().transform;
        for (int i = 0; i < mChildList.Count; i++)
        {
            Transform childTransform = mChildList[i].transform;
            if (itemTransform == childTransform)
            {
                childTransform.gameObject.SetActive(true);
                mBaseAdapter.setAsDetailPoster(getCurrent(), false);
                childTransform.DOLocalMove(currentPos, 0.6f);
                childTransform.DOScale(1f, 0.6f);

                childTransform.FindChild("titleHalo").gameObject.SetActive(true);
                childTransform.FindChild("ImageHalo").gameObject.SetActive(true);
                childTransform.FindChild("Title").gameObject.SetActive(true);
                childTransform.FindChild("progressText").gameObject.SetActive(true);
                childTransform.FindChild("progressQuad").gameObject.SetActive(true);
                childTransform.FindChild("mask").gameObject.SetActive(true);
            }
            else
            {
				childTransform.DOMoveY(0, 0.6f).SetDelay(0.6f);
            }
        }
    }
}
