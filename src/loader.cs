/*
 * Moves a child Rigidbody back and forth along axis, turned into world space, between the min and
 * max offsets from its saved start. It waits stay_time seconds at each end and replays its sound
 * on each restart. SaveStartPos records the start and switches motion on, GoToStartPos returns the
 * body there and stops, and Pause freezes both motion and audio.
 */
using UnityEngine;

public class loader : MonoBehaviour
{
	float pos;
	Vector3 floor_pos;

	int dir;
	float stay_timer;
	bool stay;
	bool is_on;

	public float speed = 3.0f;
	public int direction = -1;
	public float min = -8.0f;
	public float stay_time = 2.0f;
	public Vector3 axis;
	public float max;

	bool pause;

	Vector3 start_pos;
	Rigidbody floor;
	AudioSource aud;

	void Awake ()
	{
		aud = GetComponentInChildren<AudioSource>();
		floor = GetComponentInChildren<Rigidbody>();
	}

	void SaveStartPos ()
	{
		start_pos = floor.position;
		floor_pos = start_pos;
		is_on = true;
		dir = direction;
	}

	void GoToStartPos ()
	{
		aud.Stop();
		is_on = false;
		pos = 0.0f;
		dir = direction;
		stay = false;
		stay_timer = 0.0f;

		floor_pos = start_pos;
		floor.position = start_pos;

	}

	void Pause(bool p)
	{
		if(p)
		{
			aud.Pause();

		}
		else
		{
			// Resuming plays the sound only while moving, not during a stop at one end.
			if(is_on && !stay)
				aud.Play();
		}
		pause = p;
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
		if(is_on && !pause)
		{
			if(!stay)
			{
				// Example: speed 3, min -8, direction -1. pos falls by 3 per second and reaches -8
				// after about 2.7 s, then waits stay_time and climbs toward max; with max left at
				// 0, it climbs back to the start.
				if(dir == -1)
				{
					pos += dir * speed * Time.deltaTime;
					if(pos <= min)
					{
						pos = min;
						stay = true;
						dir = 1;
					}
					// pos scales the world-space direction of axis, so it is a distance only when
					// axis has length 1.
					floor.MovePosition(floor_pos + transform.TransformDirection(axis)* pos);
				}

				else if(dir == 1)
				{
					pos += dir * speed * Time.deltaTime;
					if(pos >= max)
					{
						pos = max;
						stay = true;
						dir = -1;
					}
					floor.MovePosition(floor_pos + transform.TransformDirection(axis)* pos);
				}
			}
			else
			{
				stay_timer += Time.deltaTime;
				if(stay_timer >= stay_time)
				{
					aud.Play();
					stay_timer = 0.0f;
					stay = false;
				}
			}
		}
	}
}
