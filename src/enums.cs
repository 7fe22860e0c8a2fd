/*
 * Serializable enums for gamepad buttons, input sources, gizmo modes and recorded editor actions.
 */
using System;


[Serializable]
public enum JoysticButtons
{
    Y,
    B,
    X,
    RB,
    LB,
    LT,
    RT

}

[Serializable]
public enum InputType
{
    LeftStick,
    RightStick,
    DPad
}

[Serializable]
public enum GizmoType
{
    move, //0
    scale, //1
    rotate //2
}

/// <summary>
/// undo_redo acts only on create, delete, move, rotate and scale; the other values reach only
/// CheckStateAfterUndo.
/// </summary>
[Serializable]
public enum UndoRedoTupe
{
    create, //0
    delete, //1
    move, //2
    rotate, //3
    scale, //4
    use_physics, //5
    add_to_swith, //6
    remove_from_swith, //7
    set_default_obj_swith //8

}
