/*
 * Drives the level editor and main menu with scripted command lines passed to Run, then checks the
 * files under data, the PlayerPrefs and the scene. The first test builds a level, saves it, clears
 * the scene and reloads it from the load list. It then compares a fingerprint of every placed
 * object, the switch links, the physics flag, the ball and finish poses and the workshop fields.
 * The other tests cover name clashes and fast save, story-level ordering and locking, folder
 * sorting, and the level prefs the menu clears at boot.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelsTests : EditorTest
{
    /// <summary>
    /// Container of the load window's entries; each entry is reached below it as /#n.
    /// </summary>
    const string LoadList = "gui/editor/load_gui/panel/scroll/buttons";

    [Fact]
    public void SavedLevelLoadsBackObjectsIdsLinksFlagsPosesAndWorkshopData()
    {
        OpenEditor();
        // Placement order matters: after the reload, Placed is indexed as door 0, loader 1, box 2,
        // with the switch last.
        GameObject door = PlaceAt("dynamic", 2, new Vector3(-4, 0.5f, -6));
        GameObject loader = PlaceAt("dynamic", 3, new Vector3(3, 0, -6));
        GameObject box = PlaceAt("cubes", 0, new Vector3(-3, 0.5f, -3));
        GameObject sw = PlaceAt("dynamic", 0, new Vector3(0, 0, -3));
        Link(0, false, door, loader);
        // Entry #1, the loader, is switched on while the door keeps the off state from Link, so
        // the reloaded links read false, true; DefaultIsOnSwitch sets is_on_on_start.
        Run("send gui/editor/main/switch_edit_buttons/#0 EditThisButton\nsend gui/editor/buttons_controls/panel/scroll/buttons/#1 OnOff true\nsend gui DefaultIsOnSwitch true\nsend gui ApplyEditSwitch");
        Pick(box);
        Run("send gui UsePhysicsChange false\nsend gui ApplyObjToEdit");
        Pick(At("ball"));
        // Two move_x steps put the ball at x 2, which the reload must restore.
        Drag("move_x", 2);
        Run("send gui ApplyObjToEdit");
        Pick(At("finish"));
        // Six rotate_y steps give the 30 degrees expected after the reload.
        Turn("rotate_y", 6);
        Run("send gui ApplyObjToEdit\nsend gui SetTitle My level\nsend gui SetDescription Doors and loaders");
        // Fingerprint of each object as name plus id plus position, so a changed id, order or
        // position fails the comparison.
        string[] before = Placed.Select(g => g.name + g.GetComponent<obj_id>().id + g.transform.position).ToArray();
        Run("send gui OpenSaveGUI\nsend gui NameInput mine\nsend gui OkSave");
        Assert.True(File.Exists($"{data}/user_levels/mine/mine.lev") && File.Exists($"{data}/user_levels/mine/mine.jpg"));

        // The ball and finish survive the removal, so they are moved by hand next; only the saved
        // level can restore their pose.
        Run("send gui RemoveCurLevel\nsend gui YesRemoveAllLevel\nwait 0.1");
        At("ball").transform.position = Vector3.zero;
        At("finish").transform.rotation = Quaternion.identity;
        Run("send gui OpenLoadGUI");
        Assert.Equal("mine", Get<Text>(LoadList + "/#0/name").text);
        // The saved jpg becomes the entry's icon.
        Assert.NotNull(Get<Image>(LoadList + "/#0/ico").sprite);
        Run($"send {LoadList}/#0 Click\nwait 0.1");

        Assert.Equal(before, Placed.Select(g => g.name + g.GetComponent<obj_id>().id + g.transform.position));
        button b = Placed.Last().GetComponent<button>();
        Assert.True(b.is_on_on_start);
        Assert.Equal(new[] { Placed[0], Placed[1] }, b.objs.Select(o => o.obj));
        Assert.Equal(new[] { false, true }, b.objs.Select(o => o.is_on));
        Assert.False(Placed[2].GetComponent<phy_obj>().use_physics);
        Assert.Equal(new Vector3(2, 0.5f, 0), At("ball").transform.position);
        Assert.Equal(30, At("finish").transform.eulerAngles.y, 3);
        // Loading leaves exactly one edit_switch_button in the scene.
        Assert.Single(Object.FindObjectsOfType<edit_switch_button>());
        // The workshop window is prefilled from the title and description set before saving.
        Run("send gui SendLevelToWorkshop");
        Assert.Equal("My level", Get<InputField>("gui/editor/send_to_workshop/window/title_field").text);
        Assert.Equal("Doors and loaders", Get<InputField>("gui/editor/send_to_workshop/window/description_field").text);

        string other = $"{data}/user_levels/mine/mine.lev";
        // Overwrites the level file with a serialized list of strings so that LoadLevel reads a
        // file of the wrong type.
        using (FileStream f = File.Create(other)) new BinaryFormatter().Serialize(f, new List<string> { "not", "a", "level" });
        // Call goes through reflection, so the SerializationException arrives wrapped as the inner
        // exception of a TargetInvocationException.
        Assert.IsType<SerializationException>(Assert.Throws<TargetInvocationException>(() => Call(Cons, "LoadLevel", other)).InnerException);
    }

    [Fact]
    public void TakenNameAsksGeneratedNameFastSaveAndRemoveFromList()
    {
        OpenEditor();
        PlaceInEmptySpace();
        // The second OkSave reuses the name "one", so the save shows the name-taken message
        // instead of the input.
        Run("send gui OpenSaveGUI\nsend gui NameInput one\nsend gui OkSave\nsend gui OpenSaveGUI\nsend gui OkSave");
        Assert.True(Shown("gui/editor/save_gui/name_allready") && !Shown("gui/editor/save_gui/save_input"));
        // An empty name makes the save generate a folder named Level plus one to four digits.
        Run("send gui CloseSaveGUI\nsend gui NameInput \"\"\nsend gui OpenSaveGUI\nsend gui OkSave");
        Assert.Matches("^Level[0-9]{1,4}$", Directory.GetDirectories($"{data}/user_levels").Select(Path.GetFileName).Single(n => n != "one"));
        // The file is deleted so that only FastSave can bring it back.
        File.Delete($"{data}/user_levels/one/one.lev");
        Run("send gui NameInput one\nsend gui FastSave");
        Assert.False(Shown("gui/editor/save_gui"));
        Assert.True(File.Exists($"{data}/user_levels/one/one.lev"));

        Run("send gui OpenLoadGUI");
        Assert.Equal(2, At(LoadList).transform.childCount);
        // Remove deletes both the folder and its list entry.
        Run($"send {LoadList}/#0 Remove\nwait 0.1");
        Assert.Single(Directory.GetDirectories($"{data}/user_levels"));
        Assert.Equal(1, At(LoadList).transform.childCount);
    }

    [Fact]
    public void MenuListsStoryLevelsInOrderLockedPastCurLevelAndOpensChosenLevel()
    {
        Boot();
        Directory.CreateDirectory($"{data}/user_levels/mine");
        File.Copy($"{data}/levels/2/2.lev", $"{data}/user_levels/mine/mine.lev");
        File.Copy($"{data}/levels/2/2.jpg", $"{data}/user_levels/mine/mine.jpg");
        const string list = "gui/levels/panel/scroll/buttons";
        // A level counts as locked only when all three hold: the lock icon shows, the button is
        // disabled and the icon has the menu's lock colour.
        bool Locked(int i) => Shown($"{list}/#{i}/lock") && !Get<Button>($"{list}/#{i}").interactable
            && Get<Image>($"{list}/#{i}/ico").color == Get<main_menu>("gui").level_ico_lock_color;

        Run("send gui OpenLevelsGUI\nwait 0.1");
        // Folders 1 to 10 are listed in numeric order.
        Assert.Equal(Enumerable.Range(1, 10).Select(n => n.ToString()), Enumerable.Range(0, 10).Select(i => Get<Text>($"{list}/#{i}/name").text));
        // With no CurLevel set, only the first level is open.
        Assert.Equal(new[] { false, true, true }, new[] { 0, 1, 9 }.Select(Locked));
        // CurLevel 3 opens levels 1 to 3, indices 0 to 2.
        PlayerPrefs.SetInt("CurLevel", 3);
        Run("send gui OpenStoryLevels\nwait 0.1");
        Assert.Equal(new[] { false, false, false, true }, new[] { 0, 1, 2, 3 }.Select(Locked));
        Run("send gui OpenUserLevels\nwait 0.1");
        Assert.Equal("mine", Get<Text>($"{list}/#0/name").text);
        Run($"send {list}/#0 Click");
        Assert.True(Shown("gui/loading"));
        Run("wait 3.1");
        Assert.Equal("story_level", SceneManager.GetActiveScene().name);
        Assert.Equal($"{data}/user_levels/mine/mine.lev", PlayerPrefs.GetString("LevelForLoad"));
        // A level from the user list is flagged as not a story level.
        Assert.Equal(0, PlayerPrefs.GetInt("IsStoryLevel"));
    }

    [Fact]
    public void SortDirictoriesKeepsNumberedFoldersInOrderAndLeavesStraysOut()
    {
        // "10" would sort before "2" by text, and "stray" has no number; the result must be 1 to
        // 10 with the stray left out.
        foreach (string n in new[] { "10", "2", "stray", "1", "3", "4", "5", "6", "7", "8", "9" }) Directory.CreateDirectory($"{data}/sorted/{n}");
        DirectoryInfo[] sorted = constructor.SortDirictories(new DirectoryInfo($"{data}/sorted").GetDirectories());
        Assert.Equal(Enumerable.Range(1, 10).Select(n => n.ToString()), sorted.Select(d => d.Name));
    }

    [Fact]
    public void MenuClearsLevelPrefsAndShowsStoryCompleteMessageOnce()
    {
        // CurLevel 11 is past the ten story levels, which shows the story-complete message.
        PlayerPrefs.SetInt("CurLevel", 11);
        PlayerPrefs.SetString("LevelForLoad", "x.lev");
        PlayerPrefs.SetInt("IsStoryLevel", 1);
        Boot();
        Assert.True(Directory.Exists($"{data}/user_levels") && Directory.Exists($"{data}/story_levels"));
        Assert.False(PlayerPrefs.HasKey("LevelForLoad") || PlayerPrefs.HasKey("IsStoryLevel"));
        Assert.Equal(11, PlayerPrefs.GetInt("CurLevel"));
        Assert.True(Shown("gui/story_mess") && !Shown("gui/main"));
        Run("send gui CloseStoryMess");
        Assert.True(Shown("gui/main"));
        // Coming back to the menu from the editor must not show the message again.
        Run("send gui LoadEditor\nwait 3.5\nsend gui LoadMainMenu\nwait 3.5");
        Assert.Equal("main_menu", SceneManager.GetActiveScene().name);
        Assert.False(Shown("gui/story_mess"));
    }
}
