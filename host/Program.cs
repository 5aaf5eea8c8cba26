/*
 * The start: does what Unity and the Android activity do for the app's first scene, and no more.
 * It creates the scene's objects with the real classes, runs the engine's player loop, and hands
 * each line of standard input, "<GameObject> <method> [argument]", to SendMessage as
 * UnitySendMessage does; "key <KeyCode>" presses a key for one frame. It ends at end of input.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

public static class Program
{
    internal const float FrameSeconds = 1f / 60f;

    public static int Main(string[] args)
    {
        bool android = Array.IndexOf(args, "--android") >= 0;
        FirstScene.Create(android);

        var lines = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.CompleteAdding();
        });
        reader.IsBackground = true;
        reader.Start();

        while (!lines.IsCompleted)
        {
            string line;
            while (lines.TryTake(out line))
            {
                FirstScene.Dispatch(line);
                EditorLoop.Tick(FrameSeconds);
            }
            EditorLoop.Tick(FrameSeconds);
            Thread.Sleep((int)(FrameSeconds * 1000));
        }
        // Lets the last requests and their replies finish before the app closes.
        EditorLoop.RunFor(1f, FrameSeconds);
        // Closing destroys the scene, as Unity does on quit: OnDestroy stops the executor's thread.
        EditorLoop.Reset();
        return 0;
    }
}

/// <summary>
/// The first scene's objects, in the order the code needs them: Androidispacher first (the others
/// register with it in Start), then the managers, then the headset (GvrViewer makes its "Head").
/// </summary>
public static class FirstScene
{
    public static void Create(bool android)
    {
        Application.SetPlatform(android ? RuntimePlatform.Android : RuntimePlatform.WindowsEditor);
        new GameObject("Androidispacher").AddComponent<Androidispacher>();
        new GameObject("SceneLoader").AddComponent<SceneLoader>();
        new GameObject("FocusManager").AddComponent<FocusManager>();
        new GameObject("ExecutionManager").AddComponent<ExecutionManager>();
        new GameObject("DELocalManager").AddComponent<DELocalManager>();
        new GameObject("PhotoCacheManager").AddComponent<PhotoCacheManager>();
        GameObject actionBar = new GameObject("ActionBarDispatcher");
        actionBar.AddComponent<Canvas>();
        actionBar.AddComponent<ActionBarDispatcher>();
        new GameObject("GvrViewer").AddComponent<GvrViewer>();
        EditorLoop.Tick(Program.FrameSeconds);
    }

    /// <summary>
    /// One input line: "key <KeyCode>" presses a key for the next frame; otherwise
    /// "<GameObject> <method> [argument]" goes to that object's SendMessage.
    /// </summary>
    public static void Dispatch(string line)
    {
        string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length < 2)
        {
            return;
        }
        if (parts[0] == "key")
        {
            KeyCode key;
            if (Enum.TryParse(parts[1], out key))
            {
                Input.PressKey(key);
            }
            else
            {
                Debug.LogError("key: no KeyCode named " + parts[1]);
            }
            return;
        }
        GameObject target = GameObject.Find(parts[0]);
        if (target == null)
        {
            Debug.LogError("SendMessage: no GameObject named " + parts[0]);
            return;
        }
        target.SendMessage(parts[1], parts.Length > 2 ? parts[2] : null);
    }
}
