// Stand-in for the Android (Java) side of the app, not rebuilt: Unity's com.unity3d.player.UnityPlayer as the
// scripts reach it, the current activity and UnitySendMessage (Java -> Unity: the message is delivered to the
// named GameObject at the start of the next frame, as Unity does).
using UnityEngine;
using com.pelbefen.vrlauncher;

namespace com.unity3d.player
{
    [JavaClass("com.unity3d.player.UnityPlayer")]
    public class UnityPlayer
    {
        public static MainActivity currentActivity { get { return MainActivity.Instance; } }

        public static void UnitySendMessage(string gameObject, string method, string arg)
        {
            EditorLoop.Post(() => GameObject.Find(gameObject)?.SendMessage(method, arg));
        }
    }
}
