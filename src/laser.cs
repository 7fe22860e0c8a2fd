/*
 * Casts a ray up to 1000 units from the point child every frame, draws the line and places the
 * effect at the hit distance. While unpaused it sends OnObjects to a newly hit object and
 * OffObjects to the one it replaces. Pause also plays or pauses each AudioSource under the parent,
 * and GoToStartPos resets the length and forgets the target.
 */
using UnityEngine;

public class laser : MonoBehaviour{

	RaycastHit hit;
	/// <summary>
	/// Beam length; 1000 matches the raycast limit and is the value used when nothing is being hit.
	/// </summary>
	float hit_dist = 1000.0f;
	LineRenderer line;

	Transform point;
	GameObject laser_target;
	bool pause = true;
	bool activate;
	Transform effect;
	AudioSource[] audios;

	void Awake()
	{
		audios = transform.parent.GetComponentsInChildren<AudioSource>();
		effect = transform.Find("effect");
		line = GetComponent<LineRenderer>();
		point = transform.Find("point");
	}

	void Pause (bool e)
	{
		pause = e;
		if(e)
		{
			OnOffAudios(false);
		}
		else
		{
			OnOffAudios(true);
		}
	}

	void OnOffAudios (bool e)
	{
		if(e)
		{
			for(int i = 0; i < audios.Length; i ++)
			{
				audios[i].Play();
			}
		}
		else
		{
			for(int i = 0; i < audios.Length; i ++)
			{
				audios[i].Pause();
			}
		}
	}

	void GoToStartPos ()
	{
		hit_dist = 1000.0f;
		laser_target = null;
	}

	void Update()
	{
		// The ray is cast even while paused, but its result is used only when unpaused, so a
		// paused beam keeps its last length.
		Physics.Raycast (point.position, point.forward, out hit, 1000.0f);
		
		if(!pause)
		{
			if(hit.collider != null)
			{
				// Switching targets sends OffObjects to the old object before OnObjects to the new
				// one, so each target gets a matched pair.
				if (hit.collider.gameObject != laser_target)
				{
					if (laser_target != null)
					{
						laser_target.SendMessage("OffObjects", SendMessageOptions.DontRequireReceiver);
					}
					laser_target = hit.collider.gameObject;
					laser_target.SendMessage ("OnObjects", SendMessageOptions.DontRequireReceiver);
				}
				
				hit_dist = hit.distance;
				effect.rotation = Quaternion.LookRotation(hit.normal);
			}
			else if(laser_target != null)
			{
				hit_dist = 1000.0f;
				laser_target.SendMessage("OffObjects", SendMessageOptions.DontRequireReceiver);
				laser_target = null;
			}
		}
		


		line.SetPosition (0, point.transform.position);
		line.SetPosition (1, point.transform.position + point.transform.forward * hit_dist);

		effect.position = point.transform.position + point.transform.forward * hit_dist;

	}
}
