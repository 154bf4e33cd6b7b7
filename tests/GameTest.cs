using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh world and an empty data folder, with the example's prefabs.
public abstract class GameTest : IDisposable
{
    protected readonly string dataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Host.Reset(dataFolder);
        Host.Language = SystemLanguage.English;
        Example.Prefabs();
    }

    protected static GlobalObject Game { get { return GlobalObject.Instance; } }

    // Runs frames for the given seconds.
    protected static void Run(float seconds)
    {
        Host.Frames((int)Math.Ceiling(seconds / Host.FrameTime));
    }

    public void Dispose()
    {
        Host.Reset();
        try { Directory.Delete(dataFolder, true); } catch (IOException) { }
    }
}
