using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on a fresh engine with its own persistentDataPath.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string data = Path.Combine(Path.GetTempPath(), "game_tests", Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
        Host.Reset();
    }

    public void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(data)) Directory.Delete(data, true);
    }
}
