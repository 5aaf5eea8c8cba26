using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using com.pelbefen.vrlauncher;
using com.pelbefen.vrlauncher.manager;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the engine's player loop for the tests, as the editor does between frames.</summary>
static class Frames
{
    public static bool Until(Func<bool> done, double timeoutSeconds = 10)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done())
        {
            if (watch.Elapsed.TotalSeconds > timeoutSeconds)
            {
                return false;
            }
            EditorLoop.Tick(1f / 60f);
            Thread.Sleep(2);
        }
        return true;
    }
}

/// <summary>
/// Each test starts and ends on a fresh editor: no objects, tweens or Java-side state, English, and the
/// image decoders of earlier tests finalized while the platform is the editor (on Android their
/// finalizer calls the box's native library).
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected SceneTest()
    {
        Clear();
    }

    public void Dispose()
    {
        Clear();
    }

    static void Clear()
    {
        EditorLoop.Reset();
        DG.Tweening.DOTween.KillAll();
        Application.SetPlatform(RuntimePlatform.WindowsEditor);
        Application.SetSystemLanguage(SystemLanguage.English);
        GC.Collect();
        GC.WaitForPendingFinalizers();
        MainActivity.Reset();
        ApkDownloadMgr.Reset();
        java.util.Locale.Reset();
        new LanguageTool();
        typeof(NativeInterfaceHelper).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }
}
