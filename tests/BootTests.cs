/*
 * Checks that booting switches from the init scene to main_menu between 1.9 and 2.1 seconds,
 * writes the ten story levels and sets the level prefs.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : EngineTest
{
    [Fact]
    public void InitOpensMainMenuAfterItsTimeWithStoryLevelsCopiedAndPrefsSet()
    {
        Player.Start();
        Run("wait 1.9");
        Assert.Equal("init", SceneManager.GetActiveScene().name);
        Run("wait 0.2");
        Assert.Equal("main_menu", SceneManager.GetActiveScene().name);
        // Each story level n has its own folder n under this test's data path.
        for (int n = 1; n <= 10; n++)
        {
            Assert.True(File.Exists($"{data}/levels/{n}/{n}.lev"));
            Assert.True(File.Exists($"{data}/levels/{n}/{n}.jpg"));
        }
        Assert.Equal(1, PlayerPrefs.GetInt("CurLevel"));
        Assert.Equal(10, PlayerPrefs.GetInt("LevelsCount"));
    }
}
