/*
 * The app's logger. Debug lines go to Unity's console only while isDebug is on; warnings, errors
 * and exceptions always do.
 */
using UnityEngine;

public static class BoxLog
{
    public static bool isDebug = true;

    public static void debug(string msg)
    {
        if (isDebug)
        {
            Debug.Log(msg);
        }
    }

    public static void debugWarning(string msg)
    {
        Debug.LogWarning(msg);
    }

    public static void debugError(string msg)
    {
        Debug.LogError(msg);
    }

    public static void debugException(System.Exception e)
    {
        Debug.LogException(e);
    }
}
