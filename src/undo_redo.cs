/*
 * Keeps the editor's action history for undo and redo. undo_rendo holds the recorded actions in
 * order, and undo_rendo_step counts how many are applied, so the entry at step minus one is the
 * latest one in effect. RegisterUndoRendo drops any redo tail and appends a new entry, while
 * UndoRendo moves the step and replays or reverts one entry. Objects are reached through each
 * entry's obj by obj_id, and a recreated object is written back into every entry with its id.
 * After each change, constructor is told to refresh its undo buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class undo_redo : MonoBehaviour
{
    public List<UndoRendo> undo_rendo = new List<UndoRendo>();
    /// <summary>
    /// Ranges from 0 to undo_rendo.Count: 0 means nothing is left to undo and Count means nothing
    /// is left to redo.
    /// </summary>
    public int undo_rendo_step = 0;

    public int list_count;//debug

    constructor cons;
    GameObject root_obj;

    void Awake()
    {
        cons = FindObjectOfType<constructor>();
        root_obj = GameObject.FindGameObjectWithTag("root");
    }

    public void UndoRendo(int index)
    {
        // Redo advances the step first and then applies the entry just reached; undo reverts the
        // current entry and then steps back. With three entries and step 3, index -1 reverts entry
        // 2 and leaves step 2, and index 1 then reapplies entry 2 and returns the step to 3.
        if (index > 0 && undo_rendo_step < undo_rendo.Count)
        {
            undo_rendo_step += index;
            RenDo();

        }

        if (index < 0 && undo_rendo_step > 0)
        {
            UndoDo();
            undo_rendo_step += index;
        }

        cons.SendMessage("CheckUndoButtons", SendMessageOptions.DontRequireReceiver);
    }


    void UndoDo()
    {
        // Undoing a create destroys the object. Undoing a delete rebuilds the object from the
        // prefab whose name matches obj_name, with the saved pose and the same id.
        if (undo_rendo[undo_rendo_step - 1].action == UndoRedoTupe.create)
        {
            Destroy(GetObjectById(undo_rendo[undo_rendo_step - 1].obj_id));
        }
        if (undo_rendo[undo_rendo_step - 1].action == UndoRedoTupe.delete)
        {
            for (int i = 0; i < cons.objs.Length; i++)
            {
                if (cons.objs[i].name == undo_rendo[undo_rendo_step - 1].obj_name)
                {
                    GameObject obj = CreateObject(cons.objs[i], undo_rendo[undo_rendo_step - 1].pos, undo_rendo[undo_rendo_step - 1].rot, undo_rendo[undo_rendo_step - 1].scale, undo_rendo[undo_rendo_step - 1].obj_id);

                    if (!obj.activeInHierarchy)
                    {
                        obj.SetActive(true);
                    }

                    // Every entry with this id is pointed at the new instance, because the old
                    // reference was destroyed and GetObjectById would otherwise find nothing for
                    // later move, rotate or scale steps.
                    for (int k = 0; k < undo_rendo.Count; k++)
                    {
                        if (undo_rendo[k].obj_id == undo_rendo[undo_rendo_step - 1].obj_id)
                        {
                            if (undo_rendo[k].action == UndoRedoTupe.create)
                            {
                                undo_rendo[k].obj = obj;
                            }

                            if (undo_rendo[k].action == UndoRedoTupe.delete)
                            {
                                undo_rendo[k].obj = obj;

                            }
                        }

                    }
                }
            }
        }

        // Move, rotate and scale restore the old_ values; other action kinds change nothing before
        // CheckStateAfterUndo.
        if (undo_rendo[undo_rendo_step - 1].action == UndoRedoTupe.move)
        {
            GetObjectById(undo_rendo[undo_rendo_step - 1].obj_id).transform.position = undo_rendo[undo_rendo_step - 1].old_pos;
        }

        if (undo_rendo[undo_rendo_step - 1].action == UndoRedoTupe.rotate)
        {
            GetObjectById(undo_rendo[undo_rendo_step - 1].obj_id).transform.rotation = undo_rendo[undo_rendo_step - 1].old_rot;
        }

        if (undo_rendo[undo_rendo_step - 1].action == UndoRedoTupe.scale)
        {
            GetObjectById(undo_rendo[undo_rendo_step - 1].obj_id).transform.localScale = undo_rendo[undo_rendo_step - 1].old_scale;
        }

        cons.CheckStateAfterUndo(undo_rendo[undo_rendo_step - 1].action);
    }

    void RenDo()
    {
        // Mirrors UndoDo: a delete destroys again, a create rebuilds the object, and move, rotate
        // and scale apply the new pos, rot and scale.
        if (undo_rendo[undo_rendo_step - 1].action == UndoRedoTupe.delete)
        {
            Destroy(GetObjectById(undo_rendo[undo_rendo_step - 1].obj_id));
        }

        if (undo_rendo[undo_rendo_step - 1].action == UndoRedoTupe.create)
        {
            for (int i = 0; i < cons.objs.Length; i++)
            {

                if (cons.objs[i].name == undo_rendo[undo_rendo_step - 1].obj_name)
                {
                    GameObject obj = CreateObject(cons.objs[i], undo_rendo[undo_rendo_step - 1].pos, undo_rendo[undo_rendo_step - 1].rot, undo_rendo[undo_rendo_step - 1].scale, undo_rendo[undo_rendo_step - 1].obj_id);

                    if (!obj.activeInHierarchy)
                    {
                        obj.SetActive(true);
                    }

                    for (int k = 0; k < undo_rendo.Count; k++)
                    {
                        if (undo_rendo[k].obj_id == undo_rendo[undo_rendo_step - 1].obj_id)
                        {
                            if (undo_rendo[undo_rendo_step - 1].action == UndoRedoTupe.create)
                            {
                                undo_rendo[k].obj = obj;
                            }

                            if (undo_rendo[undo_rendo_step - 1].action == UndoRedoTupe.delete)
                            {
                                undo_rendo[k].obj = obj;

                            }
                        }

                    }
                }
            }
        }

        if (undo_rendo[undo_rendo_step - 1].action == UndoRedoTupe.move)
        {
            GetObjectById(undo_rendo[undo_rendo_step - 1].obj_id).transform.position = undo_rendo[undo_rendo_step - 1].pos;
        }

        if (undo_rendo[undo_rendo_step - 1].action == UndoRedoTupe.rotate)
        {
            GetObjectById(undo_rendo[undo_rendo_step - 1].obj_id).transform.rotation = undo_rendo[undo_rendo_step - 1].rot;
        }

        if (undo_rendo[undo_rendo_step - 1].action == UndoRedoTupe.scale)
        {
            GetObjectById(undo_rendo[undo_rendo_step - 1].obj_id).transform.localScale = undo_rendo[undo_rendo_step - 1].scale;
        }

        cons.CheckStateAfterUndo(undo_rendo[undo_rendo_step - 1].action);
    }

    GameObject GetObjectById(string id)
    {
        for (int i = 0; i < undo_rendo.Count; i++)
        {
            // Uses Unity's null check, so entries whose object was destroyed are skipped; the
            // method returns null when no entry matches.
            if (undo_rendo[i].obj_id == id && undo_rendo[i].obj != null)
            {
                return undo_rendo[i].obj;
            }
        }

        return null;
    }

    GameObject CreateObject(GameObject o, Vector3 pos, Quaternion rot, Vector3 scale, string id)
    {
        GameObject obj = Instantiate(o, pos, rot);
        obj.transform.localScale = scale;
        obj.AddComponent<obj_id>().SetID(id);
        // Copying the prefab's name removes the (Clone) suffix that Instantiate adds, so later
        // name matches against cons.objs still succeed.
        obj.name = o.name;
        obj.transform.SetParent(root_obj.transform);

        button b = obj.GetComponent<button>();
        if (b != null)
        {
            cons.CreateButtonForSwitch(b);
            // The switch links come from the entry at undo_rendo_step - 1, so both callers must
            // have the step on the entry being replayed.
            LoadSwith(b, undo_rendo[undo_rendo_step - 1].switch_info);
        }



       return obj;
    }

    void LoadSwith(button b, List<SwitchInfo> infos)
    {
        for (int i = 0; i < infos.Count; i++)
        {
            SwitchObject o = new SwitchObject();
            o.id = infos[i].switchsble_id;
            o.is_on = infos[i].switchable_default;

            b.objs.Add(o);
        }

        b.GetObjsByIds();
    }

    public void RegisterUndoRendo(UndoRendo udr)
    {
        if (udr.obj != null)
        {
            button b = udr.obj.GetComponent<button>();                   //if obj is switchsble, need save all switches info
            if(b != null)
            {
                // A fresh list is built, so the entry keeps a snapshot of the links and on states
                // as they were at registration.
                udr.switch_info = new List<SwitchInfo>();

                for (int i = 0; i < b.objs.Count; i++)
                {
                    SwitchInfo s_i = new SwitchInfo();

                    s_i.switchsble_id = b.objs[i].id;
                    s_i.switchable_default = b.objs[i].is_on;

                    udr.switch_info.Add(s_i);
                }
            }
        }

        if (udr.action == UndoRedoTupe.delete)                                    //if obj deleted need save position for create same deleted obj when ctrl+y or undo btn pressed 
        {
            // Collects the indexes of every earlier entry that refers to this object. The same
            // list instance is then stored on the new entry and on all of those entries, so they
            // share it.
            List<int> del_indeces = FindDeletedIndex(udr.obj);
            udr.del_index = del_indeces;

            FindCreateAfterDelete(udr.obj, del_indeces);
        }

        // Registering discards the redo tail. With five entries and step 3, indexes 4 and 3 are
        // removed, the new entry lands at index 3, and the step becomes 4.
        for (int i = undo_rendo.Count - 1; i > undo_rendo_step - 1; i--)
        {
            undo_rendo.RemoveAt(i);
        }

        undo_rendo.Add(udr);
        undo_rendo_step++;

        list_count = undo_rendo.Count;
        cons.SendMessage("CheckUndoButtons", SendMessageOptions.DontRequireReceiver);
    }

    List<int> FindDeletedIndex(GameObject o)
    {
        List<int> delete_indices = new List<int>();

        for (int i = 0; i < undo_rendo.Count; i++)
        {
            if (undo_rendo[i].obj == o)
            {
                delete_indices.Add(i);
            }
        }

        return delete_indices;
    }

    void FindCreateAfterDelete(GameObject o, List<int> del_index)
    {
        for (int i = 0; i < undo_rendo.Count; i++)
        {
            if(undo_rendo[i].obj == o)
            {
                undo_rendo[i].del_index = del_index;
            }
        }
    }


    /// <summary>
    /// With an empty list and step 0, both directions of UndoRendo do nothing, and constructor hides
    /// both undo buttons.
    /// </summary>
    public void ClearUndoRendo()
    {
        undo_rendo.Clear();
        undo_rendo_step = 0;

        list_count = undo_rendo.Count;
        cons.SendMessage("CheckUndoButtons", SendMessageOptions.DontRequireReceiver);
    }
}

/// <summary>
/// One recorded action. pos, rot and scale hold the state after the action, and old_pos, old_rot
/// and old_scale hold the state before it; for create and delete, pos, rot and scale give where the
/// object is rebuilt.
/// </summary>
[Serializable]
public class UndoRendo
{
    public UndoRedoTupe action;

    public GameObject obj;
    public string obj_name;
    public string obj_id;
    public Vector3 pos;
    public Vector3 old_pos;
    public Quaternion rot;
    public Quaternion old_rot;
    public Vector3 scale;
    public Vector3 old_scale;
    public List<int> del_index;
    public List<SwitchInfo> switch_info;
}
