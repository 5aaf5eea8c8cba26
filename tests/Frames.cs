using System;
using System.Diagnostics;
using System.Threading;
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
