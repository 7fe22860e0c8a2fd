using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Opens the editor from the menu, as a player would, and drives it with typed input.</summary>
public abstract class EditorTest : EngineTest
{
    protected constructor Cons => Get<constructor>("gui");
    protected undo_redo History => UnityEngine.Object.FindObjectOfType<undo_redo>();
    protected GameObject[] Placed => At("root").GetComponentsInChildren<obj_info>().Select(i => i.gameObject).ToArray();

    /// <summary>Opens the editor, then moves the view 3 units aside (key A) so new objects do not sit behind the ball.</summary>
    protected void OpenEditor()
    {
        Boot();
        Run("send gui LoadEditor\nwait 3.5\nhold A\nwait 0.3\nrelease A\nwait 1");
    }

    /// <summary>Chooses the index-th prefab button of a category list (static, dynamic, cubes).</summary>
    protected void Choose(string list, int index) => Run($"send gui/editor/main/all/{list}/buttons/#{index} Click");

    /// <summary>Clicks where the view shows nothing: the object goes to the screen centre, 10 units out.</summary>
    protected GameObject PlaceInEmptySpace()
    {
        Run("click 50 700");
        return Placed.Last();
    }

    protected static object Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);

    protected static T Field<T>(object target, string field) =>
        (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);

    protected void Pick(GameObject g)
    {
        Run("send gui GoToPickForEdit");
        Click(g.transform.position);
    }

    /// <summary>Drags a gizmo handle so that the object moves (or scales) by delta along its axis.</summary>
    protected void Drag(string handle, float delta)
    {
        Transform h = At("gizmo_move(Clone)/" + handle).transform;
        Vector3 a = Screen(h.position), b = Screen(h.position + h.forward * 3);
        Vector3 sv = (a - b).normalized;
        Vector2 m = new Vector2(sv.x, sv.y) * (-40 * delta / (sv.x * sv.x + sv.y * sv.y));
        Run($"mouse {a.x} {a.y}\nhold Mouse0\nmouse {a.x + m.x} {a.y + m.y}\nrelease Mouse0");
    }

    /// <summary>Drags a rotate handle by steps frames of (20, 0) pixels each.</summary>
    protected void Turn(string handle, int steps)
    {
        Vector3 a = Screen(At("gizmo_move(Clone)/" + handle).transform.position);
        Run($"mouse {a.x} {a.y}\nhold Mouse0");
        for (int i = 1; i <= steps; i++) Run($"mouse {a.x + 20 * i} {a.y}");
        Run("release Mouse0");
    }

    /// <summary>Places a prefab with snapping and edit-after-create, then drags it to pos with the move handles.</summary>
    protected GameObject PlaceAt(string list, int index, Vector3 pos)
    {
        Run("send gui EnableGridSnapping true\nsend gui EditAfterCreate true");
        Choose(list, index);
        GameObject g = PlaceInEmptySpace();
        Drag("move_x", pos.x - g.transform.position.x);
        Drag("move_y", pos.y - g.transform.position.y);
        Drag("move_z", pos.z - g.transform.position.z);
        Run("send gui ApplyObjToEdit\nsend gui EditAfterCreate false");
        return g;
    }

    /// <summary>Links targets to the n-th switch by clicking them, each link on at start when on is set.</summary>
    protected void Link(int n, bool on, params GameObject[] targets)
    {
        Run($"send gui/editor/main/switch_edit_buttons/#{n} EditThisButton");
        foreach (GameObject t in targets) Click(t.transform.position);
        for (int i = 0; i < targets.Length; i++) Run($"send gui/editor/buttons_controls/panel/scroll/buttons/#{i} OnOff {on}");
        Run("send gui ApplyEditSwitch");
    }

    protected static bool Shown(string path) => At(path).activeInHierarchy;
    protected static Color ImageColor(GameObject g) => g.GetComponent<Image>().color;
}
