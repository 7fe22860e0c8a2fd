/*
 * A palette button that messages the object tagged GUI on click: a category button sends
 * OpenCategory with its category number, and any other button sends ChoseObject with its own
 * GameObject.
 */
using UnityEngine;

public class obj_button : MonoBehaviour
{
	public int obj_index;
	GameObject main_obj;
	public bool category_button;
	public int category;
	void Awake ()
	{
		main_obj = GameObject.FindGameObjectWithTag("GUI");
	}

	public void Click ()
	{
		if (!category_button)
		{
			main_obj.SendMessage("ChoseObject", gameObject, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			main_obj.SendMessage("OpenCategory", category, SendMessageOptions.DontRequireReceiver);
		}
	}
}
