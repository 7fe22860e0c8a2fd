/*
 * Forwards switch editing requests for target to the object tagged GUI through SendMessage. That
 * object is looked up once in Awake, and because of DontRequireReceiver a missing handler is
 * skipped without error.
 */
using UnityEngine;

public class switch_obj_info : MonoBehaviour
{

    public GameObject target;
    GameObject main_gui;

    private void Awake()
    {
        main_gui = GameObject.FindGameObjectWithTag("GUI");
    }


    void Update()
    {

    }

    public void ShowObj()
    {
        main_gui.SendMessage ("ShowButtonObj", target, SendMessageOptions.DontRequireReceiver);
    }

    public void OnOff(bool e)
    {
        // true sends SwitchButtonObjOn and false sends SwitchButtonObjOff.
        if (e)
        {
            main_gui.SendMessage("SwitchButtonObjOn", target, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            main_gui.SendMessage("SwitchButtonObjOff", target, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void RemoveObjFromSwitch()
    {
        main_gui.SendMessage("RemoveObjSwitch", target, SendMessageOptions.DontRequireReceiver);
    }
}
