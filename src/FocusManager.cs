/*
 * Routes input to focus groups and keeps a stack of open scenes. Update turns joystick axes and
 * keys into OnKeyCodeUp calls, which dispatch to the current FocusGroup. For arrows, FindFocus
 * picks the next item and group, both groups get OnFocusChange, and the returned group becomes
 * current. LoadScene pushes a scene and focuses it. Back presses go to the top scene's group, and
 * FinishSelf leads to OnFocusFinish, which pops, animates the old scene away and refocuses the
 * scene below.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class FocusManager : MonoBehaviour
{
    public const float AnimDuration = 0.6f;
    /// <summary>
    /// Set by the first instance to be enabled; later instances do not replace it.
    /// </summary>
    public static FocusManager Singleton;

    /// <summary>
    /// Scene roots, with the visible one on top; each must carry a FocusGroup.
    /// </summary>
    private Stack<GameObject> mViewStacks = new Stack<GameObject>();

    /// <summary>
    /// Group receiving keys; it can be a child group inside the top scene rather than the scene
    /// root.
    /// </summary>
    private FocusGroup mCurrentFocus;

    /// <summary>
    /// Latches so that an axis held past ±0.8 sends one arrow until it returns inside ±0.8; while
    /// latched, GetKeyUp arrows on that axis are ignored.
    /// </summary>
    private bool hasPressDownX = false;
    private bool hasPressDownY = false;
    private float waitTime = 2;
    private bool hasSlowMove = false;
    public delegate void OnLoadNextSceneAnimation(GameObject oldScene);

    void OnEnable()
    {
        if (Singleton == null)
        {
			Singleton = this;
        }
    }

    public int GetSceneCount()
    {
        return mViewStacks.Count;
    }

    void OnGUI()
    {
        Event e = Event.current;
        if (e != null)
        {
            if (e.isKey)
            {
            }
        }
    }

    void Update()
    {

        {
            float x = Input.GetAxis("Horizontal");
            float y = Input.GetAxis("Vertical");
            // E.g. x = 0.9 sends one RightArrow, and no more until |x| drops below 0.8.
            if (x >= 0.8f)
            {
                if (!hasPressDownX)
                {
                    hasPressDownX = true;
                    OnKeyCodeUp(KeyCode.RightArrow);
                }
            }
            else if (x <= -0.8f)
            {
                if (!hasPressDownX)
                {
                    hasPressDownX = true;
                    OnKeyCodeUp(KeyCode.LeftArrow);
                }
            }
            else
            {
                hasPressDownX = false;
            }

            if (y >= 0.8f)
            {
                if (!hasPressDownY)
                {
                    hasPressDownY = true;
                    OnKeyCodeUp(KeyCode.UpArrow);
                }
            }
            else if (y <= -0.8f)
            {
                if (!hasPressDownY)
                {
                    hasPressDownY = true;
                    OnKeyCodeUp(KeyCode.DownArrow);
                }
            }
            else
            {
                hasPressDownY = false;
            }

            if (x != 0 || y != 0)
            {
                // Scaled by frame time: x = 0.5 at deltaTime 0.02 gives 0.5/0.02/20 = 1.25; y also
                // has its sign flipped. Sent every frame while either axis is non-zero.
                x = x / Time.deltaTime / 20;
                y = -y / Time.deltaTime / 20;
                if (mCurrentFocus!=null)
                {
                    mCurrentFocus.OnSlowMove(x, y);
                }
                hasSlowMove = true;
            }


            //x 、y归0 update的时候currentFocus 才有值
            x = Input.GetAxis("Horizontal");
            y = Input.GetAxis("Vertical");
            // OnSlowMoveUp fires once when both axes are back at zero after a slow move.
            if (x == 0 && y == 0 && mCurrentFocus != null && hasSlowMove)
            {
                hasSlowMove = false;
                mCurrentFocus.OnSlowMoveUp();
            }
        }

        // The else-if chain handles at most one key per frame, taking the first match in this
        // order.
        if (Input.GetKeyUp(KeyCode.UpArrow) && !hasPressDownY)
        {
            OnKeyCodeUp(KeyCode.UpArrow);
        }
        else if (Input.GetKeyUp(KeyCode.DownArrow) && !hasPressDownY)
        {
            OnKeyCodeUp(KeyCode.DownArrow);
        }
        else if (Input.GetKeyUp(KeyCode.LeftArrow) && !hasPressDownX)
        {
            OnKeyCodeUp(KeyCode.LeftArrow);
        }
        else if (Input.GetKeyUp(KeyCode.RightArrow) && !hasPressDownX)
        {
            OnKeyCodeUp(KeyCode.RightArrow);
        }
        else if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.JoystickButton1) || Input.GetKeyUp(KeyCode.JoystickButton11))
        {
            OnKeyCodeUp(KeyCode.Escape);
        }
        else if (Input.GetKeyUp(KeyCode.KeypadEnter) || Input.GetKeyUp(KeyCode.Home) || Input.GetKeyUp(KeyCode.JoystickButton0) || Input.GetKeyUp(KeyCode.JoystickButton8))
        {
            OnKeyCodeUp(KeyCode.KeypadEnter);
        }
        else if (Input.GetKeyUp(KeyCode.Menu) || Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.JoystickButton3))
        {
            OnKeyCodeUp(KeyCode.Menu);
        }
        else if (Input.GetKeyUp(KeyCode.X) || Input.GetKeyUp(KeyCode.JoystickButton2))
        {
            GvrViewer.Instance.Recenter();
        }
        else if (Input.GetKeyDown(KeyCode.Space))
        {
            // Space fires on key down, unlike the key-up handling above.
            OnKeyCodeUp(KeyCode.Space);

        }
        else if (Input.GetKeyDown(KeyCode.S))
        {

        }

    }

    //截图
    void capture()
    {
        // The file name is a random integer from 0 to 16665, since Random.Range with ints excludes
        // the maximum.
        string savePath = Androidispacher.IMAGE_CACHE_PATH + "/" + UnityEngine.Random.Range(0,16666) + ".png";
        BoxLog.debug("CaptureScreenshot path = " + savePath);
        Application.CaptureScreenshot(savePath);
    }

    public void OnKeyCodeUp(KeyCode keycode)
    {
        if (keycode == KeyCode.Escape)
        {
            OnBackPress();
            return;
        }

        if (keycode == KeyCode.Space || keycode==KeyCode.KeypadEnter)
        {
            if (mCurrentFocus != null)
            {
                mCurrentFocus.OnFocusItemClick(mCurrentFocus.GetCurrentFocus());
            }
            return;
        }
        if (keycode == KeyCode.Menu)
        {
            if (mCurrentFocus != null)
            {
                mCurrentFocus.OnFocusMenuClick(mCurrentFocus.GetCurrentFocus());
            }
            return;
        }

        BoxLog.debug("mCurrentFocus="+ mCurrentFocus+",keycode="+ keycode);
        if (mCurrentFocus == null)
        {
            return;
        }


        // Read before FindFocus, which may change the group's selection.
        GameObject lastFocus = mCurrentFocus.GetCurrentFocus();
        GameObject newFocus = null;

        FocusGroup mNextFocusGroup = null;
        if (keycode == KeyCode.UpArrow)
        {
            newFocus = mCurrentFocus.FindFocus(ViewFocus.NextFoucsDirection.nextUp, out mNextFocusGroup);
        }
        if (keycode == KeyCode.LeftArrow)
        {
            newFocus = mCurrentFocus.FindFocus(ViewFocus.NextFoucsDirection.nextLeft, out mNextFocusGroup);
        }
        if (keycode == KeyCode.RightArrow)
        {
            newFocus = mCurrentFocus.FindFocus(ViewFocus.NextFoucsDirection.nextRight, out mNextFocusGroup);
        }
        if (keycode == KeyCode.DownArrow)
        {
            newFocus = mCurrentFocus.FindFocus(ViewFocus.NextFoucsDirection.nextDown, out mNextFocusGroup);
        }
        // Callbacks fire only when an item was found, but the current group is replaced either
        // way.
        if (newFocus != null)
        {
            mCurrentFocus.OnFocusChange(false, lastFocus);
            mNextFocusGroup.OnFocusChange(true, newFocus);
        }
        mCurrentFocus = mNextFocusGroup;
        
    }

    /// <summary>
    /// 切换子界面
    /// </summary>
    /// <param name="newScene"></param>
    public void LoadScene(GameObject newScene, OnLoadNextSceneAnimation onLoadNextSceneAnimation=null)
    {
        BoxLog.debug("LoadScene GetSceneCount() = " + GetSceneCount());
        // The old top loses focus; if it plays no lost-animation of its own, the optional callback
        // gets the old scene. It stays on the stack under the new one.
        if (GetSceneCount() > 0)
        {
            GameObject mOldScene = mViewStacks.Peek();
            BoxLog.debug("lostFocus  mOldScene " + mOldScene);
            FocusGroup mFocusGroup = mOldScene.GetComponent<FocusGroup>();
            mFocusGroup.OnFocusLost();
            BoxLog.debug("lostFocus focusGroup = " + mFocusGroup + "  mOldScene " + mOldScene);
            if (!mFocusGroup.OnFocusLostAnimation())
            {
                if (onLoadNextSceneAnimation != null)
                {
                    onLoadNextSceneAnimation(mOldScene);
                }

            }
        }
        FocusGroup mNewFocusGroup = newScene.GetComponent<FocusGroup>();
        mCurrentFocus = mNewFocusGroup;
        mNewFocusGroup.OnSetAsFocus();
        if (!mNewFocusGroup.OnSetAsFocusAnimation())
        {

        }
        mViewStacks.Push(newScene);
    }

    public FocusGroup getCurrentFocusGroup() {
        return mCurrentFocus;
    }

    public void OnBackPress()
    {
        BoxLog.debug("...........................FocusManager OnBackPress=" + GetSceneCount());
        // The top scene's root group decides, not mCurrentFocus; with an empty stack a countdown
        // dialog is shown and backActivity runs when it is dismissed.
        if (GetSceneCount() > 0)
        {
            GameObject mCurrentScene = mViewStacks.Peek();
            FocusGroup mFocusGroup = mCurrentScene.GetComponent<FocusGroup>();
            BoxLog.debug("OnBackPress mFocusGroup="+ mFocusGroup + ",mCurrentScene="+ mCurrentScene);
            if (mFocusGroup != null)
            {
                if (!mFocusGroup.OnBackPress())
                {
                    BoxLog.debug("OnBackPress FinishSelf mFocusGroup="+ mFocusGroup);
                    mFocusGroup.FinishSelf();
                }
            }
        }
        else
        {
            SceneLoader.Instance.ShowCountDown(new AlertDialog.OnDismissListener(() =>
            {
                Androidispacher.Instance.backActivity();
            }), false);
        }
    }

    public void OnFocusFinish(GameObject needDestroy)
    {
        FocusGroup mDestroyFocusGroup = needDestroy.GetComponent<FocusGroup>();
        // Pops the top entry even when needDestroy is a different object; the log records whether
        // they match.
        GameObject game = mViewStacks.Pop();
        BoxLog.debug("OnFocusFinish needDestroy:"+ needDestroy+",game="+ game+ ",isEqual="+ (needDestroy == game));
        BoxLog.debug("Pop finish focusGroup = " + mDestroyFocusGroup);
        if (!mDestroyFocusGroup.OnFinishSelfAnimation())
        {
            // Default exit: moves 20 units along +z and scales to 0 over 0.6 s, then destroys.
            Vector3 toPos=needDestroy.transform.position;
            Vector3 mPos = new Vector3(toPos.x, toPos.y, toPos.z + 20);
            needDestroy.transform.DOMove(mPos,AnimDuration);
            needDestroy.transform.DOScale(0,AnimDuration).OnComplete(() =>
            {
                Destroy(needDestroy);
            });
        }

        BoxLog.debug("GetSceneCount() = " + GetSceneCount());
        if (GetSceneCount() > 0)
        {
            GameObject nextObj = mViewStacks.Peek();
            BoxLog.debug("Peek nextObj= " + nextObj);
            if (nextObj != null)
            {
                FocusGroup mNextFocusGroup = nextObj.GetComponent<FocusGroup>();
                // The child group of the revealed scene, if any, takes focus and re-registers for
                // gaze. The default animation moves the scene to y = 0 and activates it when the
                // tween starts.
                mCurrentFocus=mNextFocusGroup.OnGetCurrentFocus();
                mCurrentFocus.OnFocusAgain();
                BoxLog.debug("OnFocusAgain focusGroup = " + mNextFocusGroup);
                if (!mNextFocusGroup.OnFocusAgainAnimation())
                {
                    nextObj.transform.DOMoveY(0, AnimDuration)
                    .OnStart(() =>
                    {
                        nextObj.SetActive(true);
                        BoxLog.debug("nextObj " + nextObj + ".SetActive(true)");
                    });
                }
            }
        }
    }
}
