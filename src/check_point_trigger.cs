/*
 * A checkpoint that reacts when the player enters it: it lights its hologram, plays a sound and
 * sends the hologram's position to the object tagged GUI. It then hides every other checkpoint's
 * hologram, so only one shows at a time.
 */
using UnityEngine;


public class check_point_trigger : MonoBehaviour {

	GameObject main_gui;

	GameObject hologram;
	AudioSource aud;

	void Awake()
	{
		aud = GetComponent <AudioSource>();
		hologram = transform.Find ("hologram").gameObject;
		hologram.SetActive (false);
		main_gui = GameObject.FindGameObjectWithTag ("GUI");
	}

	public void SetActiveHologram(bool e)
	{
		hologram.SetActive (e);
	}



	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player") {
			SetActiveHologram (true);
			aud.Play ();
			// With DontRequireReceiver, a GUI that has no method of this name ignores the message
			// silently.
			main_gui.SendMessage ("SetNewCheckPintPos", hologram.transform.position, SendMessageOptions.DontRequireReceiver);
			check_point_trigger [] cptr = GameObject.FindObjectsOfType<check_point_trigger> ();
			for (int i = 0; i < cptr.Length; i++) {
				if (cptr [i] != this)
					cptr [i].SetActiveHologram (false);
			}
		}
	}
	public void ResetCheckpoint()
	{
		SetActiveHologram (false);
	}

}
