/*
 * Drives the user center screen as a FocusGroup. On start it shows the nickname from
 * Androidispacher's user info. Clicking or gazing at the third entry of mUserCenterFocusList logs
 * out, shows a localized toast and closes the screen. Closing or pressing back asks the HomeScene
 * object's HomeCtrl to show its models again. Focus and gaze changes toggle a "Holo" child on the
 * first three list entries.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BriviVia;
using System.Collections.Generic;

public class UserCenterManager : FocusGroup
{
    public List<GameObject> mUserCenterFocusList;
    private State mState = State.UserCenter;

    public ImageView userHeadImage;
    public Text userNickyName;
    private enum State
    {
        UserCenter,
    }
    public Text misatraCount;
    public GameObject userCenter;
    public GameObject playRecord;
    public GameObject handselRecord;

    public GameObject playRecordContent;
    public GameObject handselRecordContent;
    public DynamicScrollView mPayRecordScrollView;
    public DynamicScrollView mHandselRecordScrollView;
    public GameObject PayRecordItem;
    public GameObject PresentItem;

    /// <summary>
    /// Index 2 makes the initial focus the third list entry, the same item OnFocusItemClick treats
    /// as logout.
    /// </summary>
    int fucusIndex = 2;
    void Start()
    {

        MemberInfo userInfo = Androidispacher.Instance.getUserInfo ();

        if (userInfo != null) {

            userNickyName.text = userInfo.nickname;
        }

    }

    /// <summary>
    /// Converts the 1970-01-01 epoch to local time, then adds the milliseconds as seconds; 90000
    /// gives the local epoch plus 90 seconds.
    /// </summary>
    public static DateTime ConvertIntDateTime(double milliseconds)
    {

        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));

        return startTime.AddSeconds(milliseconds / 1000);

    }

    //获取当前时间戳
    public long GetUnixTimestamp()
    {
        var st = new DateTime(1970, 1, 1);
        // Ticks are 100 ns, so dividing by 10 gives microseconds since 1970; one second is
        // 10,000,000 ticks and becomes 1,000,000.
        return (DateTime.UtcNow.Ticks - st.Ticks) / 10;
    }


    public override void OnFocusItemClick(GameObject focusItem)
    {
        // Only the third list entry acts on a click; every other item is ignored.
        if (focusItem == mUserCenterFocusList[2])
        {
            Androidispacher.Instance.Logout();
            string hintLogout = LanguageTool.Instance.GetValue("User_Center_logout");
            Toast.showToast(hintLogout, 1f);
            FinishSelf();
        }
    }

	public override void FinishSelf()
	{
		// Looks up HomeScene by name on each call so its models are shown again before the base
		// class closes this group.
		GameObject HomeCtrlObj = GameObject.Find ("HomeScene");
		HomeCtrl HomeCtrl = HomeCtrlObj.GetComponent<HomeCtrl> ();
		HomeCtrl.ShowModels();
		base.FinishSelf();
	}

    /// <summary>
    /// Returns true after switching the panels back to the user center; otherwise it shows the home
    /// models and returns false, leaving the press unhandled here.
    /// </summary>
    public override bool OnBackPress()
    {
        if (mState != State.UserCenter)
        {
			userCenter.SetActive (true);
			handselRecord.SetActive (false);
			playRecord.SetActive (false);
            mState = State.UserCenter;
            return true;
        }
		GameObject HomeCtrlObj = GameObject.Find ("HomeScene");
		HomeCtrl HomeCtrl = HomeCtrlObj.GetComponent<HomeCtrl> ();
		HomeCtrl.ShowModels();

        return false;
    }

    public override GameObject GetCurrentFocus()
    {
        return mUserCenterFocusList[fucusIndex];
    }

    public override GameObject FindFocus(ViewFocus.NextFoucsDirection direction, out FocusGroup mNextFocusGroup)
    {
        return base.FindFocus(direction, out mNextFocusGroup);
    }

    public override void OnFocusChange(bool hasFocus, GameObject focusItem)
    {
        BoxLog.debug("OnFocusChange=" + hasFocus + ",focusItem=" + focusItem);
        switch (mState)
        {
            case State.UserCenter:
                // Each item passed here needs a direct child named Holo, whose active state
                // follows the focus.
                focusItem.transform.FindChild("Holo").gameObject.SetActive(hasFocus);
                break;
        }
    }

    public override void OnGazeItemClick(GameObject gazeItem)
    {
        // A gaze click goes through the same path as a focus click.
        OnFocusItemClick(gazeItem);
    }

    public override void OnGazeItemStart(GameObject gazeItem)
    {
        // The list needs at least three entries, or indexing throws ArgumentOutOfRangeException;
        // items past the third get no highlight.
        if (gazeItem == mUserCenterFocusList[0] || gazeItem == mUserCenterFocusList[1] || gazeItem == mUserCenterFocusList[2])
        {
            OnFocusChange(true, gazeItem);
        }
    }

    public override void OnGazeItemExit(GameObject gazeItem)
    {
        if (gazeItem == mUserCenterFocusList[0] || gazeItem == mUserCenterFocusList[1] || gazeItem == mUserCenterFocusList[2])
        {
            OnFocusChange(false, gazeItem);
        }
    }
}
