using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on a fresh engine with its own persistentDataPath.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string data = Path.Combine(Path.GetTempPath(), "game_tests", Guid.NewGuid().ToString("N"));
    readonly StringWriter errors = new StringWriter();
    readonly TextWriter stderr = Console.Error;

    protected EngineTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
        Host.Reset();
        Console.SetError(errors);
    }

    /// <summary>Boots the example player (init, then main_menu after init_load's time).</summary>
    protected void Boot() { Player.Start(); Run("wait 2.5"); }

    /// <summary>Runs typed-input commands of the example player, one a line.</summary>
    protected void Run(string lines) { foreach (string l in lines.Split('\n')) Player.Run(l); }

    /// <summary>Rolls the ball forward for that long: key W on the desktop, the on-screen up arrow on Android.</summary>
    protected void RollForward(float seconds) =>
#if UNITY_ANDROID
        Run($"send gui/game/arrows UpDown\nwait {seconds}\nsend gui/game/arrows UpUp\nwait 0.02");
#else
        Run($"hold W\nwait {seconds}\nrelease W");
#endif

    protected static GameObject At(string path) => Player.Find(path);
    protected static T Get<T>(string path) where T : Component => Player.Find(path).GetComponent<T>();

    /// <summary>Where the main camera shows a world point.</summary>
    protected static Vector3 Screen(Vector3 world) => Camera.main.WorldToScreenPoint(world);

    protected void Click(Vector3 world)
    {
        Vector3 s = Screen(world);
        Run($"click {s.x} {s.y}");
    }

    protected string Errors => errors.ToString();

    /// <summary>Fails the test when a script threw or logged an error (Unity logs those and goes on).</summary>
    public virtual void Dispose()
    {
        Console.SetError(stderr);
        Host.Reset();
        if (Directory.Exists(data)) Directory.Delete(data, true);
        Assert.Equal("", Errors);
    }
}
