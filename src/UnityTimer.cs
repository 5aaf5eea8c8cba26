/*
 * Runs a repeating timer on its own GameObject. CreateTimer builds the object, adds the component
 * and stores the callback and the interval in whole seconds; start launches the looping coroutine
 * and Stop ends it. Every static helper finds the component with GetComponent on the object it is
 * given.
 */
using System.Collections;
using UnityEngine;

public class UnityTimer : MonoBehaviour
{
    public delegate void OnTimerCallback(UnityTimer timer);

    /// <summary>
    /// Creating a timer does not start it; pass the returned object to start afterwards.
    /// </summary>
    public static GameObject CreateTimer(OnTimerCallback callback, int timespace)
    {
        GameObject timerObject = new GameObject();
        timerObject.AddComponent<UnityTimer>();
        setOnTimerCallback(timerObject, callback);
        setTimespane(timerObject, timespace);
        return timerObject;
    }

    public static void setTimespane(GameObject gameObject, int timespane)
    {
        UnityTimer timer = gameObject.GetComponent<UnityTimer>();
        timer.mTimespan = timespane;
    }

    public static void setOnTimerCallback(GameObject gameObject, OnTimerCallback callback)
    {
        UnityTimer timer = gameObject.GetComponent<UnityTimer>();
        timer.mOnTimerCallback = callback;
    }

    //开始倒计时
    public static void start(GameObject gameObject)
    {
        UnityTimer timer = gameObject.GetComponent<UnityTimer>();
        // The coroutine is started by name so that Stop can end it by the same name.
        timer.StartCoroutine("TimerCallback");
    }

    //停止倒计时
    public static void Stop(GameObject gameObject)
    {
        UnityTimer timer = gameObject.GetComponent<UnityTimer>();
        timer.StopCoroutine("TimerCallback");
    }

    private OnTimerCallback mOnTimerCallback;
    private int mTimespan;
    IEnumerator TimerCallback()
    {
        while (true)
        {
            // The first callback comes only after one full interval. For example, an interval of 3
            // fires at 3, 6 and 9 seconds until the timer is stopped.
            yield return new WaitForSeconds(mTimespan);
            if (mOnTimerCallback != null)
            {
                mOnTimerCallback(this);
            }
        }
    }

};
