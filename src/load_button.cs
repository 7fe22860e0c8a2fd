/*
 * A save-list button that forwards its file_name to the object tagged GUI: Click sends the
 * configurable load_func_name message, and Remove sends RemoveSave and then destroys the button.
 */
using UnityEngine;

public class load_button : MonoBehaviour
{
	GameObject main_gui;
	public string load_func_name = "LoadGameLevel";
	public string file_name;

	void Awake()
	{
		main_gui = GameObject.FindGameObjectWithTag("GUI");
	}

	public void Click()
	{
		main_gui.SendMessage(load_func_name, file_name, SendMessageOptions.DontRequireReceiver);
	}

	public void Remove()
	{
		main_gui.SendMessage("RemoveSave", file_name, SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);
	}
}
