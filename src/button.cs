/*
 * A pressure switch that sends On or Off messages to linked objects when non-kinematic rigidbodies
 * enter or leave its trigger. A plain switch flips its state for each newly entering body. A
 * triggered switch holds the opposite of its start state only while something is inside and
 * reverts when the last body leaves. enter_index tracks the bodies inside, StartSwitch and
 * GoToStartPos arm and reset the switch between plays, and material swaps mirror the state when
 * enabled.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SwitchObject
{
	/// <summary>
	/// Filled by GetObjsByIds from the matching id. is_on chooses which message StartSwitch sends
	/// to it.
	/// </summary>
	public GameObject obj;
	public string id;
	public bool is_on;
}

public class button : MonoBehaviour {

	/// <summary>
	/// Selects hold mode. It may be set after Awake, so every switch whose materials change needs a
	/// child named trigger_light.
	/// </summary>
	public bool triggered;
	public bool is_on;
	public bool is_on_on_start;

	public Material on_material;
	public Material off_material;

	public Material on_light_material;
	public Material off_light_material;

	MeshRenderer self_rend;
	MeshRenderer trigger_light_rend;

	/// <summary>
	/// Bodies currently inside the trigger, each listed once.
	/// </summary>
	public List<Rigidbody> enter_index;

	AudioSource aud;

	public bool need_change_materials = true;

	public List <SwitchObject> objs = new List<SwitchObject> ();

	public AudioClip on_sound;
	public AudioClip off_sound;

	Collider trigger;

	bool pause;

	void Awake () {
		aud = GetComponent<AudioSource> ();
		if (need_change_materials) {
			self_rend = GetComponent<MeshRenderer> ();
			trigger_light_rend = transform.Find ("trigger_light").GetComponent<MeshRenderer> ();
		}
		FindTrigger ();
	}

	/// <summary>
	/// Keeps the last trigger collider on this object. It is disabled on reset and enabled again by
	/// StartSwitch.
	/// </summary>
	void FindTrigger()
	{
		Collider[] colls = GetComponents <Collider>();
		for (int i = 0; i < colls.Length; i++)
        {
			if (colls [i].isTrigger)
				trigger = colls [i];
		}
	}

	GameObject my_button;
	public void GetMyButton(GameObject g)
	{
		my_button = g;
	}

	/// <summary>
	/// Shows the linked object only while this switch is on screen.
	/// </summary>
	void OnBecameVisible()
    {
        if (my_button!=null)
			my_button.SetActive (true);
    }

    void OnBecameInvisible()
    {
		if (my_button!=null)
			my_button.SetActive (false);
    }

	public void StartSwitch()
	{
		if (trigger != null)
			trigger.enabled = true;
		for (int i = 0; i < objs.Count; i++) {
			if (objs [i].obj != null) {
				if (objs [i].is_on)
					objs [i].obj.SendMessage ("On", SendMessageOptions.DontRequireReceiver);
				else
					objs [i].obj.SendMessage ("Off", SendMessageOptions.DontRequireReceiver);
			} else {
				// Null links are dropped, and i is decremented so the entry that shifted into this
				// slot is not skipped.
				objs.Remove (objs [i]);
				i--;
			}
		}
		if (is_on_on_start) {
			is_on = true;
			if (need_change_materials) {
				self_rend.material = on_material;
				if (triggered)
					trigger_light_rend.material = on_light_material;
			}
		} else {
			is_on = false;
			if (need_change_materials) {
				self_rend.material = off_material;
				if (triggered)
					trigger_light_rend.material = off_light_material;
			}
		}
	}

	void GoToStartPos()
	{
		if (trigger != null)
			trigger.enabled = false;
		enter_index.Clear ();
		is_on = false;
		if (need_change_materials) {
			self_rend.material = off_material;
			if (triggered)
				trigger_light_rend.material = off_light_material;
		}
	}


	void Update () {
		// If the bodies left inside have all been destroyed, the switch toggles as if they had
		// exited.
		if (enter_index.Count > 0) {
			for (int i = 0; i < enter_index.Count; i++) {
				if (enter_index [i] == null)
					enter_index.RemoveAt (i);
			}
			if (enter_index.Count == 0) {
				if (is_on)
					OffObjects ();
				else
					OnObjects ();
			}
		}
	}



	void OnTriggerEnter(Collider other)
	{
		Rigidbody body = other.GetComponent<Rigidbody> ();
		if (body != null) 
		{
			if (!body.isKinematic)
			{
				if (!enter_index.Contains (body)) 
				{
					enter_index.Add (body);
					// A plain switch toggles its state once for each newly entering body.
					if (!triggered) 
					{
						if (enter_index.Count > 0) 
						{
							if (is_on)
								OffObjects ();
							else
								OnObjects ();
						}
					} 
					else 
					{
						// A triggered switch moves to the opposite of its start state. For
						// example, a switch that starts off turns on.
						if (!is_on_on_start)
							OnObjects ();
						else
							OffObjects ();
					}
				}
			}
		}
	}

	void OnTriggerExit(Collider other)
	{
		Rigidbody body = other.GetComponent<Rigidbody> ();
		if (body != null && !body.isKinematic) {
			enter_index.Remove (body);
			if (triggered) {
				// Only the last body leaving restores the start state. A plain switch ignores
				// exits.
				if (enter_index.Count == 0) {
					if (!is_on_on_start) {
						OffObjects ();
					} else {
						OnObjects ();
					}
				}
			}
		}
	}

	/// <summary>
	/// Plays the sound, records the state, updates the materials and tells every live target.
	/// OffObjects mirrors this.
	/// </summary>
	void OnObjects()
	{
		aud.clip = on_sound;
		aud.Play ();
		is_on = true;
		if (need_change_materials) {
			self_rend.material = on_material;
			if (triggered)
				trigger_light_rend.material = on_light_material;
		}
		for (int i = 0; i < objs.Count; i++) {
			if (objs [i].obj != null) {
				objs [i].obj.SendMessage ("On", SendMessageOptions.DontRequireReceiver);
			} else {
				objs.Remove (objs [i]);
				i--;
			}
		}
	}

	void OffObjects()
	{
		aud.clip = off_sound;
		aud.Play ();
		is_on = false;
		if (need_change_materials) {
			self_rend.material = off_material;
			if (triggered)
				trigger_light_rend.material = off_light_material;
		}
		for (int i = 0; i < objs.Count; i++) {
			if (objs [i].obj != null) {
				objs [i].obj.SendMessage ("Off", SendMessageOptions.DontRequireReceiver);
			} else {
				objs.Remove (objs [i]);
				i--;
			}
		}
	}

	/// <summary>
	/// Matches each link's id against every obj_id in the scene. When several match, the last one
	/// found wins, and links with no match keep their old object.
	/// </summary>
	public void GetObjsByIds()
	{
		obj_id[] ois = FindObjectsOfType <obj_id>();
		for (int i = 0; i < ois.Length; i++) {
			for (int j = 0; j < objs.Count; j++) {
				if (objs [j].id == ois [i].id)
					objs [j].obj = ois [i].gameObject;
			}
		}
	}
}
