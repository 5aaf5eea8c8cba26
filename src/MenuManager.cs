/*
 * Lays out a list of MenuButton items under leftMenuParent, sizes the panel to fit them, and
 * slides a halo image onto whichever item has focus. One of the three Set*Buttons calls must run
 * first: each records the button type and whether a click closes the menu, then SetButtons builds
 * the items. Key presses arrive through FindFocus, which moves mCurPosition past disabled items
 * and wraps at the ends. Gaze arrives through OnGazeItemStart and OnGazeItemClick. Both paths end
 * in OnFocusItemClick, which acts on mCurPosition rather than on the object passed in.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : FocusGroup
{
    public GameObject ImageHalo;
    public Transform leftMenuParent;
    private RectTransform mImageHaloRectTransform;
    public RectTransform PanelRectTransform;
    public List<MenuButton> menuButtonList;

    /// <summary>
    /// Index of the item shown as chosen in Select mode. It stays -1 until SetSingleSelectButtons
    /// sets it, and in that mode OnFocusItemClick indexes the list with it.
    /// </summary>
    private int currentSelectedIndex = -1;//当前选中的菜单,在菜单类型为浏览时使用

    /// <summary>
    /// Index of the focused item, shared by key stepping, gaze and click handling. SetNormalButtons
    /// and SetNextButtons leave it at its previous value.
    /// </summary>
    private int mCurPosition = 0;
    private int paddingTop;
    private int menuItemHeight;
    private bool isNeedDestoryMenu;
    private MenuButton.ButtonType type;

    void Start()
    {
    }

    /// <summary>
    /// Panel height is top padding plus bottom padding plus each item's LayoutElement minHeight, so
    /// padding of 10 and 10 with three 40-high items gives 140. After the loop, menuItemHeight
    /// holds the last item's height.
    /// </summary>
    public void SetButtons()
    {
        mImageHaloRectTransform = ImageHalo.GetComponent<RectTransform>();

        int menuHeight = 0;
        VerticalLayoutGroup layoutGroup = leftMenuParent.GetComponent<VerticalLayoutGroup>();
        paddingTop = layoutGroup.padding.top;
        menuHeight += paddingTop;
        menuHeight += layoutGroup.padding.bottom;
        for (int i = 0; i < menuButtonList.Count; i++)
        {
            GameObject btnGameObj = menuButtonList[i].SetButton(leftMenuParent, i);
            LayoutElement layoutElement = btnGameObj.GetComponent<LayoutElement>();
            menuItemHeight = (int)layoutElement.minHeight;
            menuHeight += menuItemHeight;
        }

        PanelRectTransform.sizeDelta = new Vector2(PanelRectTransform.sizeDelta.x, menuHeight);

        // Starts the halo just below the top edge: a 60-high halo gets y = -(30 + 15) = -45.
        float halfY = 0;

        halfY -= mImageHaloRectTransform.sizeDelta.y / 2 + 15;


        mImageHaloRectTransform.anchoredPosition = new Vector2(0, halfY);
    }

    //设置为普通菜单    传参:按钮集合
    public void SetNormalButtons(List<MenuButton> buttonList, bool needDestory = true)
    {
        type = MenuButton.ButtonType.Normal;
        isNeedDestoryMenu = needDestory;
        menuButtonList = buttonList;
        SetButtons();
    }

    //设置为浏览项   传参:按钮集合,当前正在选中的按钮
    public void SetSingleSelectButtons(List<MenuButton> buttonList, int selectedIndex, bool needDestory = true)
    {
        type = MenuButton.ButtonType.Select;
        isNeedDestoryMenu = needDestory;
        menuButtonList = buttonList;
        currentSelectedIndex = selectedIndex;
        SetButtons();
        mCurPosition = currentSelectedIndex;
        // Invoke calls the method by name after 0.05 s, so renaming changeFocus breaks it
        // silently. The call moves the halo onto the preselected item.
        Invoke("changeFocus", 0.05f);
    }

    void changeFocus()
    {
        OnFocusChange(true, GetCurrentFocus());
    }

    //设置为次级菜单
    public void SetNextButtons(List<MenuButton> buttonList, bool needDestory = true)
    {
        type = MenuButton.ButtonType.Next;
        isNeedDestoryMenu = needDestory;
        menuButtonList = buttonList;
        SetButtons();

        // When the first item is disabled, a delayed Down-arrow key-up is sent so that focus steps
        // off it.
        if (!menuButtonList[0].isEnable)
        {
            Invoke("findFocus", 0.05f);
        }
    }

    void findFocus()
    {
        FocusManager.Singleton.OnKeyCodeUp(KeyCode.DownArrow);
    }

    public void setPosition(Vector3 pos)
    {
        transform.position = pos;
        // A z of exactly 22 would divide by zero, so the scale is then left unchanged. Otherwise z
        // = 10 gives -0.24 / -12 = 0.02.
        if (pos.z != 22)
        {
            float scale = -0.24f / (pos.z - 22);
            transform.localScale = new Vector3(scale, scale, 1);
        }
    }

    public override void OnFocusChange(bool hasFocus, GameObject focusItem)
    {
        if (hasFocus)
        {
            GameObject gameObj = focusItem;
            RectTransform rectTransform = gameObj.GetComponent<RectTransform>();
            // Halo y is the item's anchored y plus top padding, minus half the halo height and
            // minus 15. An item at -40 with padding 10 and a 60-high halo gives -40 + 10 - 45 =
            // -75.
            float halfY = rectTransform.anchoredPosition.y;
            halfY += paddingTop;

            halfY -= mImageHaloRectTransform.sizeDelta.y / 2 + 15;

            mImageHaloRectTransform.anchoredPosition = new Vector2(0, halfY);
        }
    }

    //菜单按钮点击事件
    public override void OnFocusItemClick(GameObject focusItem)
    {
        // Acts on mCurPosition, not on focusItem, so callers must set the index first.
        if (menuButtonList[mCurPosition] != null)
        {
            // The menu is finished before the item's callback runs.
            if (isNeedDestoryMenu)
            {
                FinishSelf();
            }

            BoxLog.debug("currentSelectedIndex  " + currentSelectedIndex + "  " + mCurPosition);
            if (type == MenuButton.ButtonType.Select)
            {
                //点的不是同一个button
                if (currentSelectedIndex != mCurPosition)
                {
                    // Clears the mark on the old choice before marking the new one. Both items
                    // must be MenuSelectButton, or the cast throws.
                    MenuSelectButton previousButton = (MenuSelectButton)menuButtonList[currentSelectedIndex];
                    previousButton.onSelectedChanged(false);

                    currentSelectedIndex = mCurPosition;

                    MenuSelectButton selectedButton = (MenuSelectButton)menuButtonList[mCurPosition];
                    selectedButton.onSelectedChanged(true);
                }
                //不管点的是同一个button 还是不同的button,都调用回调函数
                menuButtonList[mCurPosition].OnButtonClick();
            }
            else
            {
                menuButtonList[mCurPosition].OnButtonClick();
            }

            // A menu that is kept alive is only hidden here; OnFocusAgain shows it again.
            if (!isNeedDestoryMenu)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public override void OnFocusMenuClick(GameObject focusItem)
    {
        FinishSelf();
    }

    //再次激活的动画
    public override bool OnFocusAgainAnimation()
    {
        return true;
    }

    public override void OnFocusAgain()
    {
        base.OnFocusAgain();
        gameObject.SetActive(true);
    }

    //用于聚焦物体在视角中心
    public override GameObject GetCurrentFocus()
    {
        if (menuButtonList == null)
        {
            return null;
        }
        return menuButtonList[mCurPosition].gameObject;
    }

    #region 菜单上下切换
    void showNextAction()
    {
        // The cast assumes Next-type buttons, and FindFocus schedules this method only in that
        // mode. Items without a submenu ignore the right key.
        MenuNextButton menuNextBtn = (MenuNextButton)menuButtonList[mCurPosition];
        if (menuNextBtn.hasNext)
        {
            OnFocusItemClick(menuButtonList[mCurPosition].gameObject);
        }
    }

    //nextDown控制下翻还是上翻,index是当前索引
    GameObject findNextObj(bool nextdown, int index)
    {
        GameObject result = null;

        // Steps one place and wraps: with four items, moving down from 3 goes to 0, and moving up
        // from 0 goes to 3.
        index += nextdown ? 1 : -1;
        if (index < 0)
        {
            index = menuButtonList.Count - 1;
        }
        if (index > menuButtonList.Count - 1)
        {
            index = 0;
        }

        // Disabled items are skipped by recursing from the new index, so mCurPosition lands only
        // on an enabled item; back at mCurPosition with none enabled, no object is returned.
        if (menuButtonList[index].isEnable)
        {
            mCurPosition = index;
            result = menuButtonList[index].gameObject;
        }
        else if (index != mCurPosition)
        {
            return findNextObj(nextdown, index);
        }

        return result;
    }
    #endregion

    #region 视点和聚焦
    override public GameObject FindFocus(ViewFocus.NextFoucsDirection direction,out FocusGroup mNextFocusGroup)
    {
        GameObject result = null;
        switch (direction)
        {
            case ViewFocus.NextFoucsDirection.nextDown:
                result = findNextObj(true, mCurPosition);
                break;
            case ViewFocus.NextFoucsDirection.nextUp:
                result = findNextObj(false, mCurPosition);
                break;
            case ViewFocus.NextFoucsDirection.nextRight:
                // Right opens the submenu after a short delay and returns no object; left and any
                // other direction also return null.
                if(type == MenuButton.ButtonType.Next)
                {
                    Invoke("showNextAction", 0.05f);
                }
                break;
        }
        // This method always names this group as the next one, so focus never leaves it through
        // here.
        mNextFocusGroup = this;
        return result;
    }

    //返回-1代表那个GO不是在这个group里面,否则返回元素下标
    public int isGazeItemInThis(GameObject gazeItem)
    {
        for (int i = 0; i < menuButtonList.Count; i++)
        {
            if (menuButtonList[i].gameObject == gazeItem)
            {
                return i;
            }
        }
        return -1;
    }

    public override void OnGazeItemStart(GameObject gazeItem)
    {
        for (int i = 0; i < menuButtonList.Count; i++)
        {
            if (menuButtonList[i].gameObject == gazeItem)
            {
                // Objects outside this menu are ignored, and the halo moves before the index is
                // updated.
                OnFocusChange(true, gazeItem);
                mCurPosition = i;
                break;
            }
        }
    }

    public override void OnGazeItemClick(GameObject gazeItem)
    {
        int index = isGazeItemInThis(gazeItem);
        if (index != -1)
        {
            mCurPosition = index;
            OnFocusItemClick(gazeItem);
        }
    }

    #endregion 视点和聚焦
}
