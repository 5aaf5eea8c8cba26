// Stand-in for the Android (Java) side of the app, not rebuilt: the launcher activity
// com.pelbefen.vrlauncher.MainActivity, with the methods the scripts call on it by name. It keeps what it is
// told in memory (sign-in, play/cache models, fast install, brightness, volume) and answers from that.
// Pay never succeeds; voice search hears nothing; nothing on the device is touched.
using System;
using System.IO;
using UnityEngine;
using com.unity3d.player;
using Newtonsoft.Json.Linq;

namespace com.pelbefen.vrlauncher
{
    [JavaClass("com.pelbefen.vrlauncher.MainActivity")]
    public class MainActivity
    {
        // The GameObject that Androidispacher lives on: every Java -> Unity message goes there.
        public const string UNITY_OBJECT = "Androidispacher";

        public const int LOGIN = 0;
        public const int LOGOUT = 1;
        public const int PAY_FAILED = -1;

        public static readonly MainActivity Instance = new MainActivity();

        private const long USER_ID = 10001;

        private static bool loggedIn;
        private static int playModel;
        private static int cacheModel;
        private static bool fastInstall;
        private static int brightness;
        private static int volume;

        // Stand-in only: the network state.
        public static bool NetworkAvailable;

        static MainActivity() { Reset(); }

        // Stand-in only: back to the state at start.
        public static void Reset()
        {
            loggedIn = false;
            playModel = 2;
            cacheModel = 2;
            fastInstall = false;
            brightness = 128;
            volume = 8;
            NetworkAvailable = true;
        }

        internal static long CurrentUserId { get { return loggedIn ? USER_ID : 0; } }

        internal static string DataRoot
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("UNITY_DATA_ROOT");
                return string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "unity-data") : root;
            }
        }

        public int OnUnityLoaded() { return 0; }

        public void OnUnityStarted() { }

        public string getDownloadCachePath()
        {
            return Path.Combine(DataRoot, "sdcard", "vrlauncher");
        }

        public bool moveTaskToBack(bool nonRoot) { return true; }

        public int onUnityHomeSceneResume(bool isResume) { return 0; }

        // Sign-in: 0 logged in, 1 logged out.
        public int onUnityGetLoginState() { return loggedIn ? LOGIN : LOGOUT; }

        public void onUnityReqLogin()
        {
            loggedIn = true;
            UnityPlayer.UnitySendMessage(UNITY_OBJECT, "notifyUnityLoginStateChange", LOGIN.ToString());
        }

        public void onUnityReqLogout()
        {
            loggedIn = false;
            UnityPlayer.UnitySendMessage(UNITY_OBJECT, "notifyUnityLoginStateChange", LOGOUT.ToString());
        }

        public string onUnityGetMemberInfo()
        {
            if (!loggedIn)
                return null;
            return new JObject {
                { "userid", USER_ID }, { "token", "token" + USER_ID }, { "viplevel", 0 },
                { "account", "user" + USER_ID }, { "name", "" }, { "nickname", "user" + USER_ID },
                { "mail", "" }, { "occupation", "" }, { "address", "" }, { "location", "" },
                { "headposter", "" }, { "age", "" }, { "gender", "" }, { "mobile", "" }
            }.ToString(Newtonsoft.Json.Formatting.None);
        }

        public int onUnityGetVirtualAccount() { return 0; }

        // Billing: nothing is ever paid. The reply is the failure code, and the pay result that follows says so.
        public int onUnityReqPay(string priceInfo, int type)
        {
            UnityPlayer.UnitySendMessage(UNITY_OBJECT, "notifyUnityPayResult", PAY_FAILED.ToString());
            return PAY_FAILED;
        }

        public string onUnityReqAppName() { return "VRLauncher"; }

        public int onUnityReqAppVersionCode() { return 1; }

        public string onUnityGetUrlSuffix(bool isUserIdNeeded)
        {
            // The token (empty when signed out) and the time stamp end the suffix, as the cache key filter expects.
            string suffix = "lg=" + java.util.Locale.getDefault().getLanguage() + "&superProjectId=5&pm=VRBOX&di=box0001"
                + "&sv=5.1&an=VRLauncher&ci=6&av=1.8.19";
            if (isUserIdNeeded && loggedIn)
                suffix += "&uid=" + USER_ID;
            return suffix + "&gt=" + (loggedIn ? "token" + USER_ID : "") + "&ts=" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        // No partner CDN here: the play address in the GSLB item's play info is already playable.
        public string onUnityGetHuaShuCDNUrl(string glsbUrlInfo) { return (string)JObject.Parse(glsbUrlInfo)["playUrl"]; }

        public bool isNetworkAvailable() { return NetworkAvailable; }

        public int onUnityGetPlayModel() { return playModel; }

        public void onUnitySetPlayModel(int model) { playModel = model; }

        public int onUnityGetCacheModel() { return cacheModel; }

        public void onUnitySetCacheModel(int model) { cacheModel = model; }

        // The loop model is set in the launcher's own settings: off here.
        public bool onUnityGetLoopModel() { return false; }

        public bool onUnityReqFastInstallState() { return fastInstall; }

        // Flips fast install; the notify says 0 for on, 1 for off.
        public void onUnityReqFastInstallSet()
        {
            fastInstall = !fastInstall;
            UnityPlayer.UnitySendMessage(UNITY_OBJECT, "notifyFastInstallStateChange", fastInstall ? "0" : "1");
        }

        // The headset at rest: the identity matrix.
        public float[] onUnityGetSensorHeadPose()
        {
            return new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
        }

        public void Recenter() { }

        // Voice search hears nothing, so no result comes back.
        public void startIatSearch() { }

        public void cancelIatSearch() { }

        public int getScreenBrightness() { return brightness; }

        public void setBrightness(int value) { brightness = Math.Clamp(value, 0, 255); }

        public int getMusicVolume() { return volume; }

        // Java's two overloads, changeMusicVolume(boolean isUp) a step up or down and changeMusicVolume(int index)
        // a level, in one method: the bridge finds methods by name and argument count. Returns the new volume.
        public int changeMusicVolume(object value)
        {
            volume = Math.Clamp(value is bool ? volume + ((bool)value ? 1 : -1) : Convert.ToInt32(value), 0, 15);
            return volume;
        }
    }
}
