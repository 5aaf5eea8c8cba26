/*
 * Scene-level tests of launcher start-up: FirstScene builds the scene, Send pushes a text line
 * through FirstScene.Dispatch and ticks once, and assertions then read singletons or objects found
 * by name. They cover the objects and Android cache paths made at start, Androidispacher notify
 * messages reaching registered listeners, and the choice between a finished download and an online
 * url for playback. They also cover LanguageTool lookups, key-driven focus and scene stacking,
 * toast texts for error and play-state codes, gaze toggling and the gaze cursor fill. One test
 * resets the loop and recreates the scene midway, so earlier state there is discarded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using com.pelbefen.vrlauncher;
using com.pelbefen.vrlauncher.manager;
using Download.Data;
using UnityEngine;
using Xunit;

// The first scene as host/ builds it, Java -> Unity messages, languages, keys, feedback.
public class StartTests : SceneTest
{

    /// <summary>
    /// Lines name a target, a method and an optional argument, as in "Androidispacher
    /// notifyUnityAccountChange 12"; key presses use the "key" prefix instead. One Tick runs a
    /// frame before the caller asserts.
    /// </summary>
    static void Send(string line)
    {
        FirstScene.Dispatch(line);
        EditorLoop.Tick();
    }

    /// <summary>
    /// Null when no Toast object exists, otherwise the TextMesh text of that object.
    /// </summary>
    static string ToastText()
    {
        GameObject toast = GameObject.Find("Toast");
        return toast == null ? null : toast.GetComponent<TextMesh>().text;
    }

    [Fact]
    public void StartBringsUpTheSceneAndTheAndroidCachePaths()
    {
        FirstScene.Create(true);

        foreach (string name in new[] { "Androidispacher", "SceneLoader", "FocusManager", "ExecutionManager",
            "DELocalManager", "PhotoCacheManager", "ActionBarDispatcher", "GvrViewer" })
            Assert.NotNull(GameObject.Find(name));

        // DATA_PATH equals the activity's download cache path, while the two cache folders append
        // /DataCache/ and /ImageCache/ and must exist on disk after start.
        string root = MainActivity.Instance.getDownloadCachePath();
        Assert.Equal(root, Androidispacher.DATA_PATH);
        Assert.Equal(root + "/DataCache/", Androidispacher.DATA_CACHE_PATH);
        Assert.Equal(root + "/ImageCache/", Androidispacher.IMAGE_CACHE_PATH);
        Assert.True(Directory.Exists(Androidispacher.DATA_CACHE_PATH));
        Assert.True(Directory.Exists(Androidispacher.IMAGE_CACHE_PATH));
    }

    [Fact]
    public void NotifyMessagesReachTheirRegisteredListeners()
    {
        FirstScene.Create(false);
        Androidispacher a = Androidispacher.Instance;
        var heard = new List<string>();
        a.RegistOnLoginStateChangedCall(s => heard.Add("login " + s));
        a.RegistonAccountChangedCall(n => heard.Add("account " + n));
        a.RegistDownloadErrorCall(c => heard.Add("error " + c));
        a.RegistDownloadFinishedListener((key, type) => heard.Add("finished " + key + " " + type));
        a.RegistLocalVideoChangeListener(() => heard.Add("local"));
        a.RegistExternalSdStausChangedCall(() => heard.Add("sd"));
        a.RegistPlayReqCall((evt, code) => heard.Add("play " + evt + " " + code));
        a.RegistAppInstallCall((pkg, code, title) => heard.Add("install " + pkg + " " + code + " " + title));
        a.RegistIatResearchResult(r => heard.Add("iat " + r));
        // The fast-install listener is a public field assigned directly, not registered through a
        // Regist method.
        a.mFastInstallStateChangeListener = on => heard.Add("fast " + on);

        // Arguments arrive as plain numbers, JSON arrays, a "#"-joined string or a bool.
        foreach (string line in new[] {
            "notifyUnityLoginStateChange 0", "notifyUnityAccountChange 12", "notifyDownloadErrorCallback 10002",
            "notifyDownloadFinished [\"78\",\"3\"]", "notifyLocalVideoChange 0", "notifyLocalVideoChange 1",
            "notifyOnlinePlayError [2,-609]", "notifyAppInstallState [\"com.a.b\",\"1\",\"Game\"]", "notifyAppInstallState [\"com.c.d\",\"-1\"]",
            "notifyIatResult 1#snail race", "notifyFastInstallStateChange 0", "OnInputBluetoothChangeListener true" })
            Send("Androidispacher " + line);

        // Order follows send order. The value 1 of notifyLocalVideoChange fires the SD listener
        // after the local one, an install array without a title gives an empty title, and the
        // Bluetooth line has no listener here but turns gaze input off.
        Assert.Equal(new[] { "login 0", "account 12", "error 10002", "finished 78 3", "local", "local", "sd",
            "play 2 -609", "install com.a.b 1 Game", "install com.c.d -1 ", "iat 1#snail race", "fast True" }, heard);
        Assert.False(GvrViewer.Instance.GazeInputEnabled);
    }

    /// <summary>
    /// Reads the private mPlayerStartParams field of the MediaPlayer object's MediaPlayerManager by
    /// reflection; a missing object or field ends in an exception.
    /// </summary>
    static PlayerStartParams PlayerParams()
    {
        MediaPlayerManager manager = GameObject.Find("MediaPlayer").GetComponent<MediaPlayerManager>();
        return (PlayerStartParams)typeof(MediaPlayerManager)
            .GetField("mPlayerStartParams", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
    }

    [Fact]
    public void StartOnlinePlayerPlaysAFinishedDownloadElseGoesOnline()
    {
        // Single-quoted JSON naming album 78 and video 738; with no download present, the player
        // url is built on gslb/album/78/738 with bt=0.
        const string args = "{'albumId':'78','vName':'Snail','subtitleArrs':[],'mode':3,'videoId':738,'isLocal':false}";
        FirstScene.Create(true);
        Send("Androidispacher notifyStartOnlinePlayer " + args);
        EditorLoop.RunFor(0.5f);

        PlayerStartParams online = PlayerParams();
        Assert.False(online.isLocal);
        Assert.StartsWith(Cms.BaseUrl + "gslb/album/78/738?bt=0&", online.vUrl);
        Assert.Equal("Snail", online.vName);
        Assert.True(SceneLoader.Instance.isLoadingPlayer && SceneLoader.Instance.IsPlayFromAndroid);
        Assert.Equal(LanguageTool.Instance.GetValue("SceneLoader_GettingPlayUrl"),
            GameObject.Find("ProgressDialog").GetComponent<TextMesh>().text);

        // Second pass on a fresh scene: a video task for album 78 and video 738 is created and set
        // to SUCCESS at 100, so the same message must play the local file, with the download's
        // fullPath passed as albumId.
        EditorLoop.Reset();
        FirstScene.Create(true);
        NativeInterfaceHelper.getInstance().createVideoTask(null, "Snail", 78, 738, 3, "");
        ApkDownloadMgr.SetTaskState(1, DownloadInfo.SUCCESS, 100);
        Send("Androidispacher notifyStartOnlinePlayer " + args);
        EditorLoop.RunFor(0.5f);

        PlayerStartParams local = PlayerParams();
        VideoDownloadInfo download = (VideoDownloadInfo)DELocalManager.getInstance().getDownloadInfo("78", true);
        Assert.True(local.isLocal);
        Assert.Equal(download.fullPath, local.albumId);
        Assert.Equal("738", local.videoId);
        Assert.True(SceneLoader.Instance.isLoadingPlayer);
    }

    [Fact]
    public void LanguageToolGivesChineseOrEnglishAsTheDeviceSays()
    {
        // Before the platform is set, the system language picks the Chinese text.
        Application.SetSystemLanguage(SystemLanguage.Chinese);
        Assert.Equal("已加入缓存队列", new LanguageTool().GetValue("SceneLoader_AddedToCacheQueue"));

        // On Android the Java default locale decides instead; the next line reads
        // LanguageTool.Instance, so constructing a LanguageTool is expected to replace it.
        Application.SetPlatform(RuntimePlatform.Android);
        java.util.Locale.setDefault(new java.util.Locale("en", "US"));
        new LanguageTool();
        Assert.Equal("Added to the cache queue", LanguageTool.Instance.GetValue("SceneLoader_AddedToCacheQueue"));
        // An unknown key throws instead of returning a fallback text.
        Assert.Throws<KeyNotFoundException>(() => LanguageTool.Instance.GetValue("NoSuchKey"));
    }

    /// <summary>
    /// Minimal focus group: it reports its own object as the current focus and records the last
    /// item passed to the click and menu handlers.
    /// </summary>
    class Group : FocusGroup
    {
        public GameObject clicked, menu;
        public override GameObject GetCurrentFocus() { return gameObject; }
        public override void OnFocusItemClick(GameObject focusItem) { clicked = focusItem; }
        public override void OnFocusMenuClick(GameObject focusItem) { menu = focusItem; }
    }

    [Fact]
    public void KeysMoveFocusClickAndBackFinishesTheScene()
    {
        FirstScene.Create(false);
        FocusManager focus = FocusManager.Singleton;
        // Back with no scene asks for the count-down dialog, a prefab: the exception is logged and the loop goes on.
        Send("key Escape");

        Group home = new GameObject("Home").AddComponent<Group>();
        Group row = new GameObject("Row").AddComponent<Group>();
        row.transform.SetParent(home.transform, false);
        // The neighbour links are separate fields, so down and up are each set for navigation both
        // ways.
        home.mNextFocusDown = row;
        row.mNextFocusUp = home;
        focus.LoadScene(home.gameObject);

        Send("key DownArrow");
        Assert.Same(row, focus.getCurrentFocusGroup());
        Assert.True(row.focused && !home.focused);
        // Row has no right neighbour set, so RightArrow must leave the focus on row.
        Send("key RightArrow");
        Assert.Same(row, focus.getCurrentFocusGroup());
        // Enter and Menu reach row's handlers with row's own object, the value its GetCurrentFocus
        // returns.
        Send("key KeypadEnter");
        Send("key Menu");
        Assert.Same(row.gameObject, row.clicked);
        Assert.Same(row.gameObject, row.menu);

        Group detail = new GameObject("Detail").AddComponent<Group>();
        focus.LoadScene(detail.gameObject);
        Assert.Equal(2, focus.GetSceneCount());
        // Escape with two scenes closes the top one. RunFor gives the destruction time to finish,
        // after which Unity's == reports the destroyed component as null and focus returns to row.
        Send("key Escape");
        EditorLoop.RunFor(1f);
        Assert.True(detail == null);
        Assert.Equal(1, focus.GetSceneCount());
        Assert.Same(row, focus.getCurrentFocusGroup());

        // Each menu button gets its own object before the menu is loaded as a scene; DownArrow
        // must then leave the focus on the menu.
        MenuManager menu = new GameObject("Menu").AddComponent<MenuManager>();
        menu.menuButtonList = new List<MenuButton> { new MenuButton("Open", null, false), new MenuButton("Delete", null, false) };
        menu.menuButtonList.ForEach(b => b.gameObject = new GameObject(b.content));
        focus.LoadScene(menu.gameObject);
        Send("key DownArrow");
        Assert.Same(menu, focus.getCurrentFocusGroup());
    }

    [Fact]
    public void DownloadErrorAndPlayStateCodesToastTheirMessages()
    {
        FirstScene.Create(false);
        LanguageTool text = LanguageTool.Instance;
        // Known download codes map to LanguageTool keys; an unknown code such as 30014 shows
        // "Download error [30014]".
        foreach (var c in new[] { (10000, "SceneLoader_AddedToCacheQueue"), (10001, "SceneLoader_BoxStorageLack"),
            (10002, "SceneLoader_TaskAllocatedAlready"), (10004, "SceneLoader_TaskAllocateFailed") })
        {
            Send("Androidispacher notifyDownloadErrorCallback " + c.Item1);
            Assert.Equal(text.GetValue(c.Item2), ToastText());
        }
        Send("Androidispacher notifyDownloadErrorCallback 30014");
        Assert.Equal("Download error [30014]", ToastText());
        // Codes 101 and -608 both show the play-info error, -609 the login tip and 30003 the
        // network error; an unlisted code shows "Playback error [code]".
        foreach (var c in new[] { (101, "SceneLoader_PlayInfoError"), (-609, "LoginFaileTips"),
            (-608, "SceneLoader_PlayInfoError"), (30003, "SceneLoader_NetError") })
        {
            SceneLoader.Instance.onPlayStateCallback(c.Item1);
            EditorLoop.Tick();
            Assert.Equal(text.GetValue(c.Item2), ToastText());
        }
        SceneLoader.Instance.onPlayStateCallback(555);
        EditorLoop.Tick();
        Assert.Equal("Playback error [555]", ToastText());
        // 1000 and 1001 switch CheckPlayingVideo on and off, with no tick needed between them.
        SceneLoader.Instance.onPlayStateCallback(1000);
        Assert.True(SceneLoader.Instance.CheckPlayingVideo());
        SceneLoader.Instance.onPlayStateCallback(1001);
        Assert.False(SceneLoader.Instance.CheckPlayingVideo());
    }

    /// <summary>
    /// Records every value passed to OnGazeEnable, in call order.
    /// </summary>
    class Gazer : Group
    {
        public List<bool> gazeEnabled = new List<bool>();
        public override void OnGazeEnable(bool isEnable) { gazeEnabled.Add(isEnable); }
    }

    [Fact]
    public void GazeOnOffReachesTheGroupsThatHaveTheFocusOnly()
    {
        FirstScene.Create(false);
        Gazer shown = new GameObject("Shown").AddComponent<Gazer>();
        Gazer behind = new GameObject("Behind").AddComponent<Gazer>();
        // Losing focus before the toggles is what must keep this group from hearing gaze changes.
        behind.OnFocusLost();

        Send("Androidispacher OnInputBluetoothChangeListener true");
        Send("Androidispacher OnInputBluetoothChangeListener false");

        // Bluetooth on disables gaze and off enables it, so the focused group hears false, then
        // true.
        Assert.Equal(new[] { false, true }, shown.gazeEnabled);
        Assert.Empty(behind.gazeEnabled);
    }

    [Fact]
    public void GazeLeavingBeforeTheCursorFillsStopsTheFill()
    {
        // Built without FirstScene: only a renderer with a Cursor-shader material and the two
        // textures are set up.
        GazeCursor cursor = new GameObject("GazeCursor").AddComponent<GazeCursor>();
        MeshRenderer renderer = cursor.gameObject.AddComponent<MeshRenderer>();
        renderer.material = new Material(Shader.Find("Cursor"));
        cursor.dotTex = new Texture2D(1, 1);
        cursor.aniTex = new Texture2D(1, 1);

        // Stopping right after the delayed start, then running a second, must leave dotTex as
        // _MainTex, so the delayed fill never swapped in aniTex.
        cursor.RateAnimWithDelay();
        cursor.StopRateAnim();
        EditorLoop.RunFor(1f);

        Assert.Same(cursor.dotTex, renderer.material.GetTexture("_MainTex"));
    }
}
