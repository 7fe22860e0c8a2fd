/*
 * Drives the game through the host's script commands and checks the achievements panel: its icon
 * sprite, sound and animation play count, and the atch.dat file written on quit. TestWith and Add
 * place copies of a prefab, each with an obj_id, under root and then start a test game. Fall drops
 * one object far below the level. Tests that reload call Host.Reset and then Boot again.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AchievementTests : EngineTest
{
    steam_atchvments Achievements => Get<steam_atchvments>("achievements");
    Image Icon => Get<Image>("achievements/panel/Image/ico");

    /// <summary>Opens the editor, adds count copies of a prefab under root with ids, and starts TestGame.</summary>
    GameObject[] TestWith(string prefab, int count, string id = "")
    {
        Boot();
        Run("send gui LoadEditor\nwait 3.5");
        return Add(prefab, count, id);
    }

    GameObject[] Add(string prefab, int count, string id = "")
    {
        // The copies sit 3 units apart on x at height 0.5 and z -5, so the third copy (i = 2)
        // lands at (6, 0.5, -5). All of them get the same id, which is empty by default.
        GameObject[] made = Enumerable.Range(0, count).Select(i =>
        {
            GameObject g = Object.Instantiate(Resources.LoadAll<GameObject>("objects").First(o => o.name == prefab), At("root").transform);
            g.AddComponent<obj_id>().SetID(id);
            g.transform.position = new Vector3(3 * i, 0.5f, -5);
            return g;
        }).ToArray();
        // The test game starts only after the objects are placed, so they take part in it.
        Run("send gui TestGame\nwait 0.1");
        return made;
    }

    /// <summary>
    /// Moves the object to y = -60 and waits 0.05 so the game can see the fall before the next
    /// step.
    /// </summary>
    void Fall(GameObject g) { g.transform.position = new Vector3(0, -60, 0); Run("wait 0.05"); }

    [Fact]
    public void TwentyFallenBarrelsAndAWorkshopSendUnlockOnceAndAreSavedOnQuit()
    {
        GameObject[] barrels = TestWith("barrel", 21);
        foreach (GameObject b in barrels.Take(19)) Fall(b);
        Assert.Null(Icon.sprite);
        Fall(barrels[19]);
        Assert.Equal(Achievements.icos_images[0], Icon.sprite);
        Assert.True(Get<AudioSource>("achievements").isPlaying);
        Assert.Equal(1, Get<Animation>("achievements/panel").plays);
        Fall(barrels[20]);
        // SendToWorkshopOk is sent twice, yet the play count checked below is 2: one play for the
        // barrels and one for the workshop.
        Run("send gui SendToWorkshopOk\nsend gui SendToWorkshopOk");
        Assert.Equal(Achievements.icos_images[4], Icon.sprite);
        Assert.Equal(2, Get<Animation>("achievements/panel").plays);

        Run("quit");
        AtchivmentsData saved = JsonUtility.FromJson<AtchivmentsData>(File.ReadAllText($"{data}/atch.dat"));
        Assert.True(saved.workshop);
        // Twenty-one barrels fell, but the saved list stops at 20.
        Assert.Equal(20, saved.barrels.Count);
        Host.Reset();
        Boot();
        // After the reload the saved workshop flag keeps the icon from showing again.
        Run("send gui LoadEditor\nwait 3.5\nsend gui SendToWorkshopOk");
        Assert.Null(Icon.sprite);
    }

    [Fact]
    public void FoundStoryCatsAreGoneFromLaterLoadsAndTwentyCatsUnlock()
    {
        PlayerPrefs.SetInt("CurLevel", 2);
        Boot();
        const string level2 = "send gui OpenLevelsGUI\nsend gui/levels/panel/scroll/buttons/#1 Click\nwait 3.1";
        Run(level2 + "\nwait 5.2");
        RollForward(1.5f);
        Run("quit");
        Assert.Equal(Achievements.cat_sound, Get<AudioSource>("achievements").lastOneShot);
        Host.Reset();
        Boot();
        Run(level2 + "\nwait 1.5");
        // After the reload the cat is there at 1.5 s and gone by 2.1 s.
        Assert.NotNull(Object.FindObjectOfType<cat>());
        Run("wait 0.6");
        Assert.Null(Object.FindObjectOfType<cat>());

        Run("send gui EitToMainMenu\nwait 3.1\nsend gui LoadEditor\nwait 3.5");
        GameObject[] cats = Add("cat", 19);
        // Moving the ball onto a cat collects it. Here the nineteenth cat brings the icon, because
        // the cat found in the story level is already counted.
        foreach (GameObject c in cats.Take(18)) { At("ball").transform.position = c.transform.position; Run("wait 0.05"); }
        Assert.Null(Icon.sprite);
        At("ball").transform.position = cats[18].transform.position;
        Run("wait 0.05");
        Assert.Equal(Achievements.icos_images[3], Icon.sprite);
    }

    [Fact]
    public void CountsStopAtTwentyDuplicateIdsCountOnceAndUnreadableDataStartsEmpty()
    {
        Directory.CreateDirectory(data);
        // This data can't be parsed. The file saved on quit holds only the new sphere, so counting
        // began from empty.
        File.WriteAllText($"{data}/atch.dat", "{broken");
        GameObject[] same = TestWith("sphere", 2, "same");
        Fall(same[0]);
        Fall(same[1]);
        Run("quit");
        AtchivmentsData saved = JsonUtility.FromJson<AtchivmentsData>(File.ReadAllText($"{data}/atch.dat"));
        // The two spheres share the id "same", so it is saved only once.
        Assert.Equal(new[] { "same" }, saved.spheres);
        Assert.Empty(saved.boxes);
        for (int i = 0; i < 25; i++)
        {
            obj_id box = new GameObject("box").AddComponent<obj_id>();
            box.id = "b" + i;
            Achievements.SetBox(box);
        }
        // Twenty-five boxes are set, but the panel plays only once.
        Assert.Equal(1, Get<Animation>("achievements/panel").plays);
    }
}
