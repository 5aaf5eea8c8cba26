/*
 * Base for focusable groups that FocusManager moves between. Neighbours are linked through the
 * four mNextFocus fields, and mSonFocus records which group focus moved into. Each group registers
 * for gaze callbacks on enable and on focus-again, and unregisters on focus lost and destroy. For
 * the lost, finish and focus-again animations, a hook returning true means the group animates
 * itself; false makes FocusManager run its default animation or callback.
 */
using UnityEngine;

using DG.Tweening;
public abstract class FocusGroup : MonoBehaviour,IGazeCallback
{
    public const float AnimDuration=0.6f;
    //下一个切换的视图
    [HideInInspector]
    public FocusGroup mNextFocusDown;
    [HideInInspector]
    public FocusGroup mNextFocusUp;
    [HideInInspector]
    public FocusGroup mNextFocusLeft;
    [HideInInspector]
    public FocusGroup mNextFocusRight;
    //子焦点视图,假如有子视图时，需要对这个赋值
    [HideInInspector]
    public FocusGroup mSonFocus;
  
    //销毁自己
    public  bool isDestroy=false;

    public bool focused = false;


    //触发子item
    public abstract void OnFocusItemClick(GameObject focusItem);
    //获取当前的焦点
    public abstract GameObject GetCurrentFocus();

    public virtual void OnEnable()
    {
        GazeInputModule.RegistOnGazeCallback(this);

    }

    //显示或打开的时候调用
    public virtual void OnSetAsFocus()
    {
        focused = true;
    }
    //显示或打开的动画
    public virtual bool OnSetAsFocusAnimation()
    {
        return false;    
    }

    #region 失去焦点
    public virtual void OnFocusLost()
    {
        focused = false;
        GazeInputModule.UnRegistOnGazeCallback(this);
       }
    //失去焦点的动画
    public virtual bool OnFocusLostAnimation()
    {
        return false;
    }
    #endregion
    #region 重新获取焦点
    //重新获取焦点
    public virtual void OnFocusAgain()
    {
        focused = true;
        GazeInputModule.RegistOnGazeCallback(this);
    }

    /// <summary>
    /// FocusManager.OnFocusFinish uses this to choose which group of the revealed scene takes
    /// focus; it follows one level only.
    /// </summary>
    public virtual FocusGroup OnGetCurrentFocus()
    {
        if (mSonFocus != null)
        {
            focused = false;
            return mSonFocus;
        }
        focused = true;
        return this;
    }
    //重新获取焦点动画
    public virtual bool OnFocusAgainAnimation()
    {
        return false;
    }
    #endregion

    #region 返回上一层
    //自主处理返回按钮，不运行系统自动释放焦点
    public virtual bool OnBackPress()
    {
        // False lets FocusManager call FinishSelf; true means the group handled the press itself.
        return false;
    }
    //释放自身时的动画
    public virtual bool OnFinishSelfAnimation()
    {
        return false; 
    }
    #endregion

    public virtual void FinishSelf()
    {
        BoxLog.debug("FinishSelf="+ FocusManager.Singleton);
        // OnFocusFinish pops the top of the stack whichever object is passed.
        FocusManager.Singleton.OnFocusFinish(gameObject);
    }
    public virtual void OnDestroy()
    {
        isDestroy = true;
        GazeInputModule.UnRegistOnGazeCallback(this);
    }

    public virtual void OnFocusChange(bool hasFocus, GameObject focusItem)
    {
        focused = hasFocus;
    }

    public virtual void OnFocusMenuClick(GameObject focusItem)
    {
    }

    /// <summary>
    /// Up or down moves to the linked neighbour, records it as mSonFocus, clears the neighbour's
    /// own mSonFocus and returns its current item. Left, right or a missing link keeps focus here
    /// and returns null, so FocusManager fires no change.
    /// </summary>
    public virtual GameObject FindFocus(ViewFocus.NextFoucsDirection direction,out FocusGroup mNextFocusGroup)
    {
        if (direction == ViewFocus.NextFoucsDirection.nextUp)
        {
            if (mNextFocusUp != null)
            {
                mNextFocusGroup=mNextFocusUp;
                mSonFocus=mNextFocusUp;
                mNextFocusUp.mSonFocus = null;
                return mNextFocusUp.GetCurrentFocus();
            }
        }
        else if (direction == ViewFocus.NextFoucsDirection.nextDown)
        {
            if (mNextFocusDown != null) {
                mNextFocusGroup=mNextFocusDown;
                mSonFocus=mNextFocusDown;
                mNextFocusDown.mSonFocus = null;
                return mNextFocusDown.GetCurrentFocus();
            }
        }
        mNextFocusGroup = this;
        return null;
    
    }

    public virtual void OnSlowMove(float x, float y)
    {
    }

    public virtual void OnSlowMoveUp()
    {
        BoxLog.debug("OnSlowMoveUp  OnSlowMoveUp");
    }
    #region IGazeCallback 实现
    public virtual void OnGazeItemClick(GameObject gazeItem)
    {
    
    }

    public virtual void OnGazeItemStart(GameObject gazeItem)
    {

    }

    public virtual void OnGazeItemStay(GameObject gazeItem)
    {
    }

    public virtual void OnGazeItemExit(GameObject gazeItem)
    {

    }

    public virtual void OnGazeEnable(bool isEnable)
    {
    }

    #endregion


}
