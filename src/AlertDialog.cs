/*
 * A confirm/cancel dialog built on FocusGroup. ShowDialog sets the message and hides the button
 * for any callback left null, then picks the initial focus. Focus moves by direction input (left
 * picks cancel, right picks sure) or by gaze, which highlights the button's "holo" child. A click
 * closes the dialog through FinishSelf and then calls that button's listener. Destroying the
 * dialog fires the dismiss listener.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AlertDialog : FocusGroup
{
  public Text title;
  public GameObject cancelButton;
  public GameObject sureButton;
  private OnButtonItemClick cancelListener;
  private OnButtonItemClick sureListener;
  private OnDismissListener onDismissListener;
  private GameObject currentFocus;

  void Start()
  {
    // Becoming the last sibling draws the dialog after, and so over, the other UI under the same
    // parent.
    transform.SetAsLastSibling();
  }

  public void SetOnDismissListener (OnDismissListener listener)
  {
    onDismissListener = listener;
  }

  public void ShowDialog (string message, OnButtonItemClick cancel, OnButtonItemClick sure)
  {
    title.text = message;
    
    if (cancel == null) {
      cancelButton.SetActive(false);
    } else {
      this.cancelListener = cancel;
    }
    
    if (sure == null) {
      sureButton.SetActive(false);
    } else {
      this.sureListener = sure;
    }

    // Focus starts on sure if it has a listener, otherwise on cancel. With neither, the button row
    // (cancel's parent) is hidden and nothing has focus.
    if (this.sureListener == null) {
      if (this.cancelListener == null) {
        currentFocus = null;
        cancelButton.transform.parent.gameObject.SetActive(false);
      } else {
        currentFocus = cancelButton;
      }
    } else {
      currentFocus = sureButton;
    }
  }

  public void UpdateTitle(string message)
  {
    title.text = message;
  }

  public override void OnDestroy ()
  {
    BoxLog.debug("OnDestroy");
    // The listener is copied to a local before the null check and the call.
    OnDismissListener call = onDismissListener;
    if (call != null) {
      call();
    }

    base.OnDestroy ();
  }

  public override bool OnBackPress ()
  {
    BoxLog.debug("OnBackPress");
    // Backing out also cancels the scene loader's countdown before the base handling runs.
    SceneLoader.Instance.CancelCountDown();
    return base.OnBackPress ();
  }

  public override void OnFocusChange (bool hasFocus, GameObject focusItem)
  {
    base.OnFocusChange (hasFocus, focusItem);
    // Each focus item needs a child named "holo" with an Image, which fades in or out over 0.4
    // seconds.
    focusItem.transform.FindChild ("holo").GetComponent<Image>().DOFade(hasFocus ? 1 : 0, 0.4f);
  }

  public override void OnFocusItemClick (GameObject focusItem)
  {
    if (focusItem == cancelButton) {
      // The dialog is finished before the listener runs, so the callback sees it already closing.
      this.FinishSelf ();
      this.cancelListener(cancelButton);
    } else if (focusItem == sureButton) {
      this.FinishSelf ();
      this.sureListener(sureButton);
    }
  }

  public override GameObject GetCurrentFocus ()
  {
    return currentFocus;
  }

  public override GameObject FindFocus (ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup)
  {
    GameObject tempFocus = null;
    // Only active buttons can take focus. Any other direction returns null and leaves currentFocus
    // as it was, and focus never leaves this group.
    if (direction == ViewFocus.NextFoucsDirection.nextLeft && cancelButton.activeSelf) {
      tempFocus = cancelButton;
    } else if (direction == ViewFocus.NextFoucsDirection.nextRight && sureButton.activeSelf) {
      tempFocus = sureButton;
    }
    mNextFocusGroup = this;
    BoxLog.debug("FindFocus cancelButton.activeSelf = " + cancelButton.activeSelf + " sureButton.activeSelf = " + sureButton.activeSelf);
    if (tempFocus != null) {
      currentFocus = tempFocus;
    }
    return tempFocus;
  }

  public override void OnGazeItemStart (GameObject gazeItem)
  {
    // Gaze highlights one button and clears the other, so at most one appears focused.
    if (gazeItem == cancelButton) {
      OnFocusChange(true, cancelButton);
      OnFocusChange(false, sureButton);
    } else if (gazeItem == sureButton) {
      OnFocusChange(false, cancelButton);
      OnFocusChange(true, sureButton);
    }
  }

  public override void OnGazeItemClick (GameObject gazeItem)
  {
    if (gazeItem == cancelButton || gazeItem == sureButton) {
      OnFocusItemClick(gazeItem);
    }
  }

  public delegate void OnDismissListener ();

  public delegate void OnButtonItemClick (GameObject sender);
}
