/*
 * Defines the serializable shape of a saved level: ball and finish positions, plain objects and
 * switches, plus workshop title data. Position, rotation and scale are stored as separate float
 * fields. LevelSaveBinder limits deserialization to these types by matching type names with
 * assembly details stripped. SwitchLine and ObjTransform are runtime holders and are not marked
 * serializable.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

[System.Serializable]
public class LevelSaveNew {

    public bool comple;

    public WorkshopData workshop_data;

    public LevelBallObject ball;

    public LevelFinishObject finish;

    /// <summary>
    /// Both lists start empty, so a newly built save can be filled without null checks.
    /// </summary>
    public List<LevelSimpleObject> simple_objects = new List<LevelSimpleObject>();

    public List<LevelSwitchObject> switches_objects = new List<LevelSwitchObject>();
}

[System.Serializable]
public class WorkshopData
{
    public string file_name;

    public string title;

    public string description;
}

[System.Serializable]
public class LevelBallObject
{

    /// <summary>
    /// Only a position is kept for the ball, with no rotation.
    /// </summary>
    public float pos_x;

    public float pos_y;

    public float pos_z;
}


[System.Serializable]
public class LevelFinishObject
{

    public float pos_x;

    public float pos_y;

    public float pos_z;

    public float rot_x;

    public float rot_y;

    public float rot_z;
}

[System.Serializable]
public class LevelSimpleObject
{

    public string name;

    public string id;

    public bool physics;

    public float pos_x;

    public float pos_y;

    public float pos_z;

    public float rot_x;

    public float rot_y;

    public float rot_z;

    public float scale_x;

    public float scale_y;

    public float scale_z;
}

[System.Serializable]
public class LevelSwitchObject
{
    public string name;

    public bool is_trigger;

    public bool is_on;

    public string id;

    public float pos_x;

    public float pos_y;

    public float pos_z;

    public float rot_x;

    public float rot_y;

    public float rot_z;

    /// <summary>
    /// Each entry holds a switchsble_id and its switchable_default flag.
    /// </summary>
    public List<SwitchInfo> s_info = new List<SwitchInfo>();

}

[System.Serializable]
public class SwitchInfo
{
    public string switchsble_id;

    public bool switchable_default;
}

/// <summary>
/// Lets a level file name only the level's own types, whatever assembly version wrote them, and
/// refuses any other type before it is built, since level files come from other players too.
/// </summary>
public class LevelSaveBinder : SerializationBinder
{
    /// <summary>
    /// The generic List types are listed too, because a formatter asks for a list by its own
    /// generic name and not only by its element type.
    /// </summary>
    static readonly Type[] level_types = {
        typeof(LevelSaveNew), typeof(WorkshopData), typeof(LevelBallObject), typeof(LevelFinishObject),
        typeof(LevelSimpleObject), typeof(LevelSwitchObject), typeof(SwitchInfo),
        typeof(List<LevelSimpleObject>), typeof(List<LevelSwitchObject>), typeof(List<SwitchInfo>)
    };

    public override Type BindToType(string assemblyName, string typeName)
    {
        foreach (Type t in level_types)
        {
            if (WithoutAssemblies(t.FullName) == WithoutAssemblies(typeName))
            {
                return t;
            }
        }
        // Throwing instead of returning null matters, because a null result lets the formatter
        // fall back to its own type lookup.
        throw new SerializationException("A level file can't hold " + typeName);
    }

    // "List`1[[LevelSimpleObject, Assembly-CSharp, Version=...]]" gives "List`1[[LevelSimpleObject]]".
    static string WithoutAssemblies(string type_name)
    {
        // Each match runs from a comma and space up to the next bracket, so one pass removes a
        // whole assembly name with its version, culture and key. None of these type names holds a
        // comma and space of its own.
        return System.Text.RegularExpressions.Regex.Replace(type_name, @", [^\[\]]+", "");
    }
}

public class SwitchLine
{

    public GameObject target;

    public LineRenderer line;

}

public class ObjTransform
{

    public GameObject obj;

    public Vector3 pos;

    public Quaternion rot;

}
