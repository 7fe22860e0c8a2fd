/*
 * While switched on, pulls each Rigidbody tagged metal that is inside the trigger toward this
 * object's position. Entering the trigger adds the body to the list and leaving removes one entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class magnet : MonoBehaviour
{
	public List<Rigidbody> metals = new List<Rigidbody>();
	Vector3 rel_dir;
	public float force = 10.0f;
	bool is_on;

	void Awake ()
	{
		
	}

	void On ()
	{
		is_on = true;
	}

	void Off ()
	{
		is_on = false;
	}

	void Update ()
	{
		if(is_on)
		{
			for(int i = 0; i < metals.Count; i ++)
			{
				rel_dir = transform.position - metals[i].transform.position;
				// The normalized direction keeps each push at force whatever the distance, and the
				// push is applied once per rendered frame.
				metals[i].AddForce(rel_dir.normalized * force);
			}
		}
	}

	void OnTriggerEnter (Collider other)
	{
		if(other.CompareTag("metal"))
		{
			// List allows duplicates, so a body that enters twice is listed twice, and each exit
			// removes only one entry.
			metals.Add(other.GetComponent<Rigidbody>());
		}
	}

	void OnTriggerExit (Collider other)
	{
		if(other.CompareTag("metal"))
		{
			if(metals.Contains(other.GetComponent<Rigidbody>()))
			{
				metals.Remove(other.GetComponent<Rigidbody>());
			}
		}
	}
}
