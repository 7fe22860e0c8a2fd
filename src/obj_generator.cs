/*
 * Spawns a copy of obj at the point child each time its particle effect finishes during a run. On
 * starts the sound and particles unless a spawn is still pending. PartsStop creates the copy under
 * the root object, sends it SaveStartPos and Pause(false), and unlocks On. SaveStartPos starts a
 * run, and GoToStartPos ends it, stopping the effect and destroying every copy made.
 */
using System.Collections.Generic;
using UnityEngine;

public class obj_generator : MonoBehaviour
{

	ParticleSystem parts;
	AudioSource aud;
	public GameObject obj;
	Transform point;
	bool can_play = true;
	Transform root;
	bool game_on;
	List<GameObject> created_objs = new List<GameObject>();

	void Awake()
	{
		aud = GetComponent<AudioSource>();
		parts = GetComponentInChildren<ParticleSystem>();
		root = GameObject.FindGameObjectWithTag("root").transform;
		point = transform.Find("point");
	}

	public void On ()
	{
		if(can_play)
		{
			can_play = false;
			aud.Play();
			parts.Play();
		}
	}

	/// <summary>
	/// Outside a run nothing is spawned, and can_play stays false until GoToStartPos resets it.
	/// </summary>
	void PartsStop()
	{
		if(game_on)
		{
			GameObject b = Instantiate(obj, point.position, point.rotation);
			b.transform.SetParent(root);
			created_objs.Add(b);
			// DontRequireReceiver lets copies without SaveStartPos or Pause ignore these messages.
			b.SendMessage("SaveStartPos" , SendMessageOptions.DontRequireReceiver);
			b.SendMessage("Pause", false, SendMessageOptions.DontRequireReceiver);
			can_play = true;
		}
	}

	void SaveStartPos ()
	{
		game_on = true;
	}

	void GoToStartPos ()
	{
		game_on = false;
		can_play = true;
		parts.Stop();
		RemoveCreatedObjects();
	}

	void RemoveCreatedObjects ()
	{
		for(int i = 0; i < created_objs.Count; i ++)
		{
			Destroy(created_objs[i]);
		}
		created_objs.Clear();
	}

	void Update ()
	{
		
	}
}
