/*
 * Rolls the player's ball by turning key input (on Android, on-screen button input) and the
 * gamepad into a camera-relative horizontal force, and keeps start and checkpoint positions for
 * respawns. Update reads the keys or the button axes and rotates them by the orbit camera's
 * transform into move_axis. FixedUpdate applies that force and
 * caps speed only while the ball touches something. Pause freezes the body and restores its
 * velocities on resume, and the collision callbacks drive a rolling sound whose volume and pitch
 * follow speed.
 */
using UnityEngine;

public class ball_control : MonoBehaviour {

	Rigidbody body;

	Vector3 start_pos;
	/// <summary>
	/// Where GoToChecPoint respawns the ball. SaveStartPos and GoToStartPos reset it to start_pos,
	/// and SetNewCheckPointPos moves it.
	/// </summary>
	Vector3 check_point_pos;

	GameObject camera_origin;

	public float speed = 5f;

	public KeyCode move_fwd = KeyCode.UpArrow;
	public KeyCode move_back = KeyCode.DownArrow;
	public KeyCode move_left = KeyCode.LeftArrow;
	public KeyCode move_right = KeyCode.RightArrow;

	public KeyCode alt_move_fwd = KeyCode.W;
	public KeyCode alt_move_back = KeyCode.S;
	public KeyCode alt_move_left = KeyCode.A;
	public KeyCode alt_move_right = KeyCode.D;

	Vector3 input_axis;
	Vector3 move_axis;


	public buttons_man move_joystic;
	joystic_manager jm;

	public float max_velocity = 10f;
	Vector3 game_pad_input_vector;


	bool pause;
	Vector3 pause_speed;
	Vector3 pause_angular_speed;

	/// <summary>
	/// True while a collision persists, so the speed cap is skipped while airborne.
	/// </summary>
	public bool can_fix_velocity;

	AudioSource aud;

	float vol;

	/// <summary>
	/// Finds collaborators once. The scene must hold a buttons_man and an orbit_camera, and the
	/// ball needs a child named roll_audio with an AudioSource.
	/// </summary>
	void Awake () {
		move_joystic = GameObject.FindObjectOfType<buttons_man> ();
		jm = GameObject.FindObjectOfType<joystic_manager> ();
		aud = transform.Find ("roll_audio").GetComponent<AudioSource> ();
		body = GetComponent<Rigidbody> ();

		camera_origin = GameObject.FindObjectOfType<orbit_camera> ().gameObject;
	}

	void OnCollisionStay(Collision collision)
	{
		can_fix_velocity = true;
		if (body.velocity.magnitude > 0.1 ) {
			if (!aud.isPlaying)
				aud.Play ();
			// Volume and pitch follow speed. At 4 units/s, vol is 0.8, which gives volume 0.08 and
			// pitch 0.8. Pitch is then held between 0.5 and 1.
			vol = 0.2f * body.velocity.magnitude;
			aud.volume = vol / 10f;
			aud.pitch = vol;
			if (aud.pitch < 0.5f)
				aud.pitch = 0.5f;
			if (aud.pitch > 1f)
				aud.pitch = 1f;
		}
	}

	void OnCollisionExit(Collision collision)
	{
		can_fix_velocity = false;
		// Leaving any contact clears the flag and stops the sound until the next OnCollisionStay
		// sets them again.
		aud.Stop ();
	}

	public void SaveStartPos()
	{
		start_pos = transform.position;
		check_point_pos = start_pos;
	}

	public void GoToStartPos()
	{
		// Shows the mesh again and zeroes both the live and the saved velocities, so a later
		// unpause does not restore old motion.
		gameObject.GetComponent<MeshRenderer> ().enabled = true;
		pause_speed = Vector3.zero;
		pause_angular_speed = Vector3.zero;
		body.angularVelocity = Vector3.zero;
		body.velocity = Vector3.zero;
		body.position = start_pos;
		body.rotation = Quaternion.identity;
		check_point_pos = start_pos;
	}

	public void GoToChecPoint()
	{
		body.velocity = Vector3.zero;
		body.angularVelocity = Vector3.zero;
		body.position = check_point_pos;
	}

	public void SetNewCheckPointPos(Vector3 p)
	{
		check_point_pos = p;
	}

	void Pause(bool p)
	{
		// Fetches body itself in case this runs before Awake.
		if (body == null)
			body = GetComponent<Rigidbody> ();
		if (p) {
			pause = true;
			pause_speed = body.velocity;
			pause_angular_speed = body.angularVelocity;
			// Going kinematic stops physics, and the velocities saved just above are put back on
			// resume.
			body.isKinematic = true;
		} else {
			pause = false;
			body.isKinematic = false;
			body.velocity = pause_speed;
			body.angularVelocity = pause_angular_speed;
		}
	}

	void Update () {
		if (!pause) {
			if (Application.platform == RuntimePlatform.Android)
				MobileInput ();
			else
				Move ();
			GamePadInput ();
			// Combines the button and gamepad vectors in the camera's frame, then flattens the
			// result onto the ground plane so camera pitch does not push the ball up or down.
			move_axis = camera_origin.transform.TransformDirection (input_axis + game_pad_input_vector);
			move_axis = Vector3.ProjectOnPlane (move_axis, Vector3.up);
		}
	}

	void FixedUpdate()
	{
		if (!pause) {
			body.AddForce (move_axis * speed);
			if (can_fix_velocity)
				body.velocity = Vector3.ClampMagnitude (body.velocity, max_velocity);
		}
	}

	void MobileInput()
	{
		// Button axes are negated here: pressing up (axies.y = 1) gives input_axis.z = -1 before
		// the camera rotation.
		input_axis.x = -move_joystic.axies.x;
		input_axis.z = -move_joystic.axies.y;
	}

	void Move () {
		if (Input.GetKeyDown (move_fwd) || Input.GetKeyDown(alt_move_fwd )) 
			input_axis.z = -1f;
		if (Input.GetKeyDown (move_back) || Input.GetKeyDown(alt_move_back)) 
			input_axis.z = 1f;
		if (Input.GetKeyUp (move_fwd) || Input.GetKeyUp (move_back) || Input.GetKeyUp(alt_move_fwd) || Input.GetKeyUp (alt_move_back)) 
			input_axis.z = 0f;


		if (Input.GetKeyDown (move_left) || Input.GetKeyDown(alt_move_left)) 
			input_axis.x = 1f;
		if (Input.GetKeyDown (move_right) || Input.GetKeyDown(alt_move_right)) 
			input_axis.x = -1f;
		if (Input.GetKeyUp (move_right) || Input.GetKeyUp (move_left) || Input.GetKeyUp(alt_move_right) || Input.GetKeyUp (alt_move_left))
			input_axis.x = 0f;
	}

	void GamePadInput()
	{
		// The chosen stick or d-pad, negated as MobileInput negates the on-screen arrows.
		Vector2 a = jm.GetAxis (jm.ball_input);
		game_pad_input_vector.x = -a.x;
		game_pad_input_vector.z = -a.y;
	}
}
