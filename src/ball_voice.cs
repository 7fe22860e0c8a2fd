/*
 * Plays random voice clips for the ball. A timer offers a neutral line at random intervals, and
 * Jump and SayHit request happy and neutral lines directly. Say plays only when no clip is
 * playing, speech is permitted and the game is unpaused, then it clears the permission.
 */
using UnityEngine;

public class ball_voice : MonoBehaviour {
	float cur_time;
	float timer;

	public float min_time = 20f;
	public float max_time = 120f;

	bool can_say;

	AudioSource aud;

	public AudioClip[] hit_sounds;

	public AudioClip[] happy_sounds;

	public AudioClip[] netral_sounds;

	void Awake()
	{
		aud = GetComponent<AudioSource> ();
	}

	// Update is called once per frame
	void Update () {
		if (!can_say) {
			timer += Time.deltaTime;
			// cur_time starts at 0, so this check passes on the first frame. Later waits are drawn
			// between min_time and max_time, and while can_say stays true the timer does not run.
			if (timer >= cur_time) {
				timer = 0f;
				cur_time = Random.Range (min_time, max_time);
				can_say = true;
				Say (3);
			}
		}
	}

	bool game_start;
	/// <summary>
	/// Unpausing enables speech and pausing blocks it.
	/// </summary>
	void Pause(bool p)
	{
		if (p)
			game_start = false;
		else
			game_start = true;
	}

	/// <summary>
	/// t selects the clip set: 1 is hit, 2 is happy and 3 is neutral. An empty array for the chosen
	/// set throws when indexed.
	/// </summary>
	void Say(int t)
	{
		if (!aud.isPlaying && can_say && game_start) {
			if (t == 1)
				aud.PlayOneShot (hit_sounds [Random.Range(0, hit_sounds.Length)]);
			if (t == 2)
				aud.PlayOneShot (happy_sounds [Random.Range(0, happy_sounds.Length)]);
			if (t == 3)
				aud.PlayOneShot (netral_sounds [Random.Range(0, netral_sounds.Length)]);
			can_say = false;
		}
	}

	public void Jump()
	{
		can_say = true;
		Say (2);
	}

	void SayHit()
	{
		can_say = true;
		Say (3);
	}
}
