/*
 * Plays a spawn effect on the object tagged Player. While it runs, the player is hidden, made
 * kinematic, silenced and unable to pause, and PartsStop turns all of these back on. Awake waits
 * until the end of the first frame before moving onto the player and starting the child particles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class level_start : MonoBehaviour
{
	ParticleSystem parts;
	GameObject pl;
	Rigidbody body;
	MeshRenderer rend;
	AudioSource aud;
	Light lit;
	story_level main_script;

	void Awake()
	{
		main_script = FindObjectOfType<story_level>();
		pl = GameObject.FindGameObjectWithTag("Player");
		aud = pl.GetComponent<AudioSource>();
		body = pl.GetComponent<Rigidbody>();
		rend = pl.GetComponent<MeshRenderer>();
		lit = pl.GetComponentInChildren<Light>();
		StartCoroutine(WaitFrame());
	}

	IEnumerator WaitFrame ()
	{
		yield return new WaitForEndOfFrame ();
		transform.position = pl.transform.position;
		parts = GetComponentInChildren<ParticleSystem>();
		parts.Play(true);
		ActivePlayer(false);
	}

	/// <summary>
	/// Switches all of the player's parts together and passes the same flag to
	/// story_level.SetCanPause.
	/// </summary>
	void ActivePlayer (bool e)
	{
		main_script.SetCanPause(e);
		if(e)
		{
			body.isKinematic = false;
		}
		else
		{
			body.isKinematic = true;
		}
		rend.enabled = e;
		lit.enabled = e;
		aud.enabled = e;
	}

	void PartsStop()
	{
		ActivePlayer(true);
	}

	void Update ()
	{
		
	}
}
