/*
 * Drives the level editor through GUI messages and simulated mouse and keyboard input, then checks
 * the resulting scene state: placing prefabs, gizmo editing, undo history, switch linking, test
 * play and the constructor's clamping and snapping helpers. Each test starts with OpenEditor and
 * builds its own objects, so tests share nothing beyond the fresh engine EngineTest gives each
 * one. Placed lists the obj_info children of root in hierarchy order, so tests index into it in
 * creation order. Private constructor members are reached through the Call reflection helper.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditorTests : EditorTest
{
    static string Id(GameObject g) => g.GetComponent<obj_id>().id;
    /// <summary>
    /// The point the orbit camera looks at, moved by the focus and reset commands.
    /// </summary>
    static Vector3 Target => Object.FindObjectOfType<orbit_camera>().target_point;

    [Fact]
    public void PlacesChosenPrefabsInCategoriesWithIdsSnappingFocusAndGrid()
    {
        OpenEditor();
        // The first static button is Block, and the category lists hold 5 static, 8 dynamic and 3
        // cube buttons.
        Assert.Equal("Block", Get<Text>("gui/editor/main/all/static/buttons/#0/name").text);
        Assert.Equal(new[] { 5, 8, 3 }, new[] { "static", "dynamic", "cubes" }.Select(l => At($"gui/editor/main/all/{l}/buttons").transform.childCount));

        // The second category's list only shows once AnimEnd is sent, as the panel animation would
        // send it.
        Run("send gui/editor/main/all/categories/buttons/#1 Click\nsend gui/editor/main AnimEnd");
        Assert.True(Shown("gui/editor/main/all/dynamic") && Shown("gui/editor/main/all/close"));
        Assert.False(Shown("gui/editor/main/all/static") || Shown("gui/editor/main/all/categories"));
        Choose("dynamic", 2);
        // The chosen button turns green, and buttons in other lists stay white.
        Assert.Equal(Color.green, ImageColor(At("gui/editor/main/all/dynamic/buttons/#2")));
        Assert.Equal(Color.white, ImageColor(At("gui/editor/main/all/static/buttons/#0")));
        // Door is placed with snapping off, then Block is chosen for two more placements, the
        // second one with snapping on.
        GameObject door = PlaceInEmptySpace();
        Choose("static", 0);
        GameObject free = PlaceInEmptySpace();
        Run("send gui EnableGridSnapping true");
        GameObject snapped = PlaceInEmptySpace();

        Assert.Equal(new[] { "door", "block", "block" }, Placed.Select(g => g.name));
        // Every placed object gets a ten-character id, and all three ids differ.
        Assert.All(Placed, g => Assert.Equal(10, Id(g).Length));
        Assert.Equal(3, Placed.Select(Id).Distinct().Count());
        // Without snapping the y coordinate is not a multiple of 0.5; with snapping every
        // coordinate is.
        Assert.NotEqual(0, free.transform.position.y % 0.5f);
        Vector3 p = snapped.transform.position;
        Assert.True(p.x % 0.5f == 0 && p.y % 0.5f == 0 && p.z % 0.5f == 0);

        // Focus mode moves the camera target to the clicked object, and ResetCamera moves it back
        // to the ball.
        Run("send gui GoToFocusCamera");
        Click(door.transform.position);
        Assert.Equal(door.transform.position, Target);
        Run("send gui CloseCameraFocus\nsend gui ResetCamera");
        Assert.Equal(At("ball").transform.position, Target);
        Run("send gui ShowGrid false");
        Assert.False(Get<MeshRenderer>("orbit_camera/grid").enabled);
    }

    [Fact]
    public void EditsMovesRotatesScalesDuplicatesAndRemoves()
    {
        OpenEditor();
        Run("send gui EnableGridSnapping true");
        Choose("cubes", 0);
        GameObject box = PlaceInEmptySpace();
        Pick(box);
        Assert.True(Shown("gizmo_move(Clone)/scale_x") && Shown("gizmo_move(Clone)/rotate_y"));
        Assert.True(Get<Toggle>("gui/editor/cubes_controls/use_phy").isOn);

        // Drag turns a world delta into pixels. A request of 300 units ends at x = 200, the same
        // bound ClampVector keeps in the test below.
        Drag("move_x", 300);
        Assert.Equal(200, box.transform.position.x);
        Run("send gui ResetPosition");
        Assert.Equal(Vector3.zero, box.transform.position);
        // Three frames of 20 pixels give 15 degrees. With snapping on, the undo test's two frames
        // give 10, so each frame adds 5 degrees here.
        Turn("rotate_y", 3);
        Assert.Equal(15, box.transform.eulerAngles.y, 3);
        // Scaling by 1 doubles a unit cube's x scale to 2.
        Drag("scale_x", 1);
        Assert.Equal(2, box.transform.localScale.x);
        // After rotation and scale are reset, RotateObjectToNinety sets the y angle to 90.
        Run("send gui ResetRotatin\nsend gui ResetScale\nsend gui RotateObjectToNinety");
        Assert.Equal(Vector3.one, box.transform.localScale);
        Assert.Equal(90, box.transform.eulerAngles.y, 3);

        // The first duplicate stays at the origin. After MoveDuplicateToOne true, the second one
        // is offset by (1, 0, 1) and becomes the edited object, so the next commands act on
        // Placed[2].
        Run("send gui DuplicateObject\nsend gui MoveDuplicateToOne true\nsend gui DuplicateObject");
        Assert.Equal(new[] { Vector3.zero, Vector3.zero, new Vector3(1, 0, 1) }, Placed.Select(g => g.transform.position));
        Run("send gui UsePhysicsChange false");
        Assert.False(Placed[2].GetComponent<phy_obj>().use_physics);
        Run("send gui RemoveEditableObject\nwait 0.1");
        Assert.Equal(2, Placed.Length);

        // In remove mode, a click on the box deletes it, while a click on the ball deletes
        // nothing.
        Run("send gui GoToRemoveObjects");
        Click(box.transform.position);
        Click(At("ball").transform.position);
        Assert.Single(Placed);
        Assert.True(At("ball") != null);

        // RemoveCurLevel only opens the confirmation panel; nothing is removed until
        // YesRemoveAllLevel is sent.
        Run("send gui RemoveCurLevel");
        Assert.True(Shown("gui/editor/remove_all"));
        Assert.Single(Placed);
        Run("send gui YesRemoveAllLevel\nwait 0.1");
        Assert.Empty(Placed);
        Assert.False(Shown("gui/editor/remove_all"));
    }

    /// <summary>
    /// Holds LeftControl around one key press: Z undoes and X redoes in these tests.
    /// </summary>
    void CtrlKey(string key) => Run($"hold LeftControl\nkey {key}\nrelease LeftControl");

    [Fact]
    public void UndoesAndRedoesCreateMoveRotateScaleAndDelete()
    {
        OpenEditor();
        // Undo and redo stay hidden while the history is empty, and placing a block shows undo.
        Assert.False(Shown("gui/editor/controls/panel/panel_undo/undo") || Shown("gui/editor/controls/panel/panel_undo/redo"));
        Run("send gui EnableGridSnapping true");
        GameObject block = PlaceInEmptySpace();
        string id = Id(block);
        Vector3 start = block.transform.position;
        Assert.True(Shown("gui/editor/controls/panel/panel_undo/undo"));
        Pick(block);
        // Each drag or turn registers its own history entry, so three Ctrl+Z presses undo scale,
        // then rotation, then move.
        Drag("move_x", 2);
        Turn("rotate_y", 2);
        Drag("scale_y", 1);
        Run("send gui ApplyObjToEdit");

        CtrlKey("Z");
        Assert.Equal(Vector3.one, block.transform.localScale);
        Assert.True(Shown("gui/editor/controls/panel/panel_undo/redo"));
        CtrlKey("Z");
        Assert.Equal(0, block.transform.eulerAngles.y, 3);
        CtrlKey("Z");
        Assert.Equal(start, block.transform.position);
        // Three Ctrl+X presses redo move, rotation and scale, and redo hides once nothing is left
        // to redo.
        CtrlKey("X");
        CtrlKey("X");
        CtrlKey("X");
        Assert.Equal(start + new Vector3(2, 0, 0), block.transform.position);
        Assert.Equal(10, block.transform.eulerAngles.y, 3);
        Assert.Equal(2, block.transform.localScale.y);
        Assert.False(Shown("gui/editor/controls/panel/panel_undo/redo"));

        // The delete is its own entry, and undoing it restores the block with its old id and its
        // last position.
        Run("send gui GoToRemoveObjects");
        Click(block.transform.position);
        Run("send gui CanselRemoveObjects\nwait 0.1");
        Assert.Empty(Placed);
        Run("send gui UndoRedo -1");
        GameObject back = Assert.Single(Placed);
        Assert.Equal(id, Id(back));
        Assert.Equal(start + new Vector3(2, 0, 0), back.transform.position);
        Run("send gui UndoRedo 1\nwait 0.1");
        Assert.Empty(Placed);
        // Five undos walk back through delete, scale, rotation, move and create, which leaves the
        // level empty and hides undo; redoing once brings the block back with the same id.
        for (int i = 0; i < 5; i++) Run("send gui UndoRedo -1\nwait 0.1");
        Assert.Empty(Placed);
        Assert.False(Shown("gui/editor/controls/panel/panel_undo/undo"));
        Run("send gui UndoRedo 1");
        Assert.Equal(id, Id(Assert.Single(Placed)));
    }

    [Fact]
    public void LinksAndUnlinksSwitchableObjectsAndApplyRestoresColours()
    {
        OpenEditor();
        GameObject sw = PlaceAt("dynamic", 0, new Vector3(0, 0, -3));
        GameObject door = PlaceAt("dynamic", 2, new Vector3(0, 0.5f, -7));
        GameObject loader = PlaceAt("dynamic", 3, new Vector3(3, 0, -6));
        Color Colour(GameObject g) => g.GetComponentInChildren<MeshRenderer>().material.color;
        const string list = "gui/editor/buttons_controls/panel/scroll/buttons";

        // Editing switch #0 colours every linkable object yellow and leaves the switch itself
        // uncoloured.
        Run("send gui/editor/main/switch_edit_buttons/#0 EditThisButton");
        Assert.True(Shown("gui/editor/buttons_controls"));
        Assert.Equal(Color.yellow, Colour(door));
        Assert.Equal(Color.yellow, Colour(loader));
        Assert.NotEqual(Color.yellow, Colour(sw));
        // Clicking an object links it: it turns blue and gains a row in the list and a line
        // renderer.
        Click(door.transform.position);
        Click(loader.transform.position);
        Assert.Equal(Color.blue, Colour(door));
        Assert.Equal(2, At(list).transform.childCount);
        Assert.Equal("Door", Get<Text>(list + "/#0/name").text);
        Assert.Equal(2, Object.FindObjectsOfType<LineRenderer>().Length);
        // Clicking a linked object again unlinks it: it turns yellow again and loses its row and
        // line. The wait lets the deferred Destroy finish.
        Click(loader.transform.position);
        Run("wait 0.1");
        Assert.Equal(Color.yellow, Colour(loader));
        Assert.Equal(1, At(list).transform.childCount);
        Assert.Single(Object.FindObjectsOfType<LineRenderer>());

        // Sets the door link on and shows it, which moves the camera target to the door, then sets
        // the switch on at start and triggered.
        Run($"send {list}/#0 OnOff true\nsend {list}/#0 ShowObj\nsend gui DefaultIsOnSwitch true\nsend gui SwitchIsSwitchOrTrigger true");
        button b = sw.GetComponent<button>();
        Assert.True(b.objs.Single().is_on && b.is_on_on_start && b.triggered);
        Assert.Equal(door, b.objs[0].obj);
        Assert.Equal(door.transform.position, Target);

        // Applying restores white colours, removes every line and hides the panel.
        Run("send gui ApplyEditSwitch\nwait 0.1");
        Assert.Equal(Color.white, Colour(door));
        Assert.Equal(Color.white, Colour(loader));
        Assert.Empty(Object.FindObjectsOfType<LineRenderer>());
        Assert.False(Shown("gui/editor/buttons_controls"));

        Run("send gui/editor/main/switch_edit_buttons/#0 EditThisButton");
        Assert.Equal(1, At(list).transform.childCount);
        // Removing the only link empties both the switch's objs and the list.
        Run($"send {list}/#0 RemoveObjFromSwitch\nwait 0.1");
        Assert.Empty(b.objs);
        Assert.Equal(0, At(list).transform.childCount);
    }
}

/// <summary>
/// Runs edited levels with TestGame and checks the constructor and undo_redo state directly.
/// </summary>
public class EditorPlayAndRuleTests : EditorTest
{
    [Fact]
    public void TestGameArmsTheLevelAndStopTestPutsEverythingBack()
    {
        OpenEditor();
        GameObject door = PlaceAt("dynamic", 2, new Vector3(0, 0.5f, -7));
        GameObject sw = PlaceAt("dynamic", 0, new Vector3(0, 0, -3));
        GameObject check = PlaceAt("static", 4, new Vector3(3, 0.5f, -5));
        GameObject box = PlaceAt("cubes", 0, new Vector3(3, 0.5f, -3));
        Link(0, false, door);
        // Reopens switch #0 only to set its triggered flag. The door link from Link stays as it
        // was.
        Run("send gui/editor/main/switch_edit_buttons/#0 EditThisButton\nsend gui SwitchIsSwitchOrTrigger true\nsend gui ApplyEditSwitch");
        Transform ball = At("ball").transform, death = At("death_trigger").transform;

        Run("send gui TestGame");
        Assert.True(Shown("gui/game_test") && !Shown("gui/editor"));
        // TestGame arms the death trigger at y -10, and stopping the test puts it back at -100.
        Assert.Equal(-10, death.position.y);
        Assert.False(door.GetComponent<door>().is_on);
        // The box is pushed so the test can check afterwards that it returns to its placed spot.
        box.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, -5);
        ball.position = sw.transform.position;
        Run("wait 0.1");
        Assert.True(sw.GetComponent<button>().is_on && door.GetComponent<door>().is_on);
        ball.position = check.transform.position;
        Run("wait 0.1");
        Assert.True(check.transform.Find("hologram").gameObject.activeSelf);
        // Once the ball reaches the checkpoint, its hologram shows and both switch and door are
        // off.
        Assert.False(sw.GetComponent<button>().is_on || door.GetComponent<door>().is_on);
        ball.position = death.position;
        Run("wait 0.1");
        // Falling into the death trigger respawns the ball at the checkpoint hologram.
        Assert.Equal(check.transform.Find("hologram").position, ball.position);
        ball.position = At("finish").transform.position;
        // Seven seconds cover the finish's move and animation states before the win panel shows.
        Run("wait 7");
        Assert.True(Shown("gui/level_win"));

        // Escape ends the test game and restores the ball, box, death trigger, checkpoint, switch
        // and finish timer.
        Run("key Escape\nwait 0.1");
        Assert.True(Shown("gui/editor") && !Shown("gui/game_test") && !Shown("gui/level_win"));
        Assert.Equal(new Vector3(0, 0.5f, 0), ball.position);
        Assert.Equal(new Vector3(3, 0.5f, -3), box.transform.position);
        Assert.Equal(-100, death.position.y);
        Assert.False(check.transform.Find("hologram").gameObject.activeSelf || sw.GetComponent<button>().is_on);
        Assert.Equal(0, At("finish").GetComponent<finish_trigger>().animation_timer);
    }

    [Fact]
    public void ClampVectorKeepsTheLevelBoundsAndGetSnapPosRoundsToHalvesOnlyWhenSnapping()
    {
        OpenEditor();
        // ClampVector limits x and z to [-200, 200] and y to [-100, 100]: 500 becomes 200, y -500
        // becomes -100, z -500 becomes -200, and values inside the range, such as 5, pass through.
        Assert.Equal(new Vector3(200, -100, -200), (Vector3)Call(Cons, "ClampVector", new Vector3(500, -500, -500)));
        Assert.Equal(new Vector3(-200, 100, 5), (Vector3)Call(Cons, "ClampVector", new Vector3(-201, 101, 5)));
        Vector3 p = new Vector3(0.3f, -0.74f, 1.2f);
        // Without snapping GetSnapPos returns the point unchanged. With snapping each axis rounds
        // to the nearest 0.5: 0.3 to 0.5, -0.74 to -0.5 and 1.2 to 1.
        Assert.Equal(p, (Vector3)Call(Cons, "GetSnapPos", p));
        Run("send gui EnableGridSnapping true");
        Assert.Equal(new Vector3(0.5f, -0.5f, 1), (Vector3)Call(Cons, "GetSnapPos", p));
    }

    [Fact]
    public void RegisteringAfterUndoDropsTheRedoTailAndEmptyHistoryDoesNothing()
    {
        OpenEditor();
        // Undo and redo on an empty history leave the step at 0.
        History.UndoRendo(-1);
        History.UndoRendo(1);
        Assert.Equal(0, History.undo_rendo_step);
        GameObject block = PlaceInEmptySpace();
        Pick(block);
        Drag("move_x", 1);
        Drag("move_x", 1);
        // Create plus two moves make step 3, and two undos bring it back to 1.
        Assert.Equal(3, History.undo_rendo_step);
        Run("send gui UndoRedo -1\nsend gui UndoRedo -1");
        Assert.Equal(1, History.undo_rendo_step);
        // A new move at step 1 replaces the two undone moves, which leaves create and move at step
        // 2 with nothing to redo.
        Drag("move_z", 1);
        Assert.Equal(new[] { UndoRedoTupe.create, UndoRedoTupe.move }, History.undo_rendo.Select(u => u.action));
        Assert.Equal(2, History.undo_rendo_step);
        Assert.False(Shown("gui/editor/controls/panel/panel_undo/redo"));

        // Removing the whole level clears the history, so undo and redo hide and Ctrl+Z finds
        // nothing.
        Run("send gui RemoveCurLevel\nsend gui YesRemoveAllLevel\nwait 0.1");
        Assert.False(Shown("gui/editor/controls/panel/panel_undo/undo") || Shown("gui/editor/controls/panel/panel_undo/redo"));
        Run("hold LeftControl\nkey Z\nrelease LeftControl");
        Assert.Empty(History.undo_rendo);
    }

    [Fact]
    public void UndoingADeletedSwitchRebuildsItsLinksAndEditButton()
    {
        OpenEditor();
        GameObject door = PlaceAt("dynamic", 2, new Vector3(0, 0.5f, -7));
        GameObject sw = PlaceAt("dynamic", 0, new Vector3(0, 0, -3));
        Link(0, true, door);
        string id = sw.GetComponent<obj_id>().id;
        Run("send gui GoToRemoveObjects");
        // Deleting the switch also removes its edit button.
        Click(sw.transform.position);
        Run("send gui CanselRemoveObjects\nwait 0.1");
        Assert.Equal(0, At("gui/editor/main/switch_edit_buttons").transform.childCount);

        // Undoing the delete restores the switch with its id, its door link with the on flag and
        // door id, and an edit button that targets it.
        Run("send gui UndoRedo -1\nwait 0.1");
        button back = Object.FindObjectOfType<button>();
        Assert.Equal(id, back.GetComponent<obj_id>().id);
        SwitchObject link = Assert.Single(back.objs);
        Assert.True(link.obj == door && link.is_on && link.id == door.GetComponent<obj_id>().id);
        Assert.Equal(back, Get<edit_switch_button>("gui/editor/main/switch_edit_buttons/#0").target);
    }
}
