/*
 * Stays across scenes and swaps the music when a scene loads. main_menu and constructor get fixed
 * clips, and story_level gets a random clip from levels_misics. In story_level, Update picks
 * another random clip whenever playback stops, and any other scene name leaves the current music
 * playing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class music_manager : MonoBehaviour
{
	AudioSource aud;
	public AudioClip main_menu_music;
	public AudioClip constructor_music;
	public AudioClip[] levels_misics;
	string cur_scene_name = string.Empty;

	void Awake ()
	{
		DontDestroyOnLoad(gameObject);
		aud = GetComponent<AudioSource>();
		SceneManager.sceneLoaded += LoadedScene;
	}

	void LoadedScene (Scene s, LoadSceneMode m)
	{
		cur_scene_name = s.name;
		if (s.name == "main_menu" )
		{
			aud.Stop();
			aud.clip = main_menu_music;
			aud.Play();
		}
		if (s.name == "constructor" )
		{
			aud.Stop();
			aud.clip = constructor_music;
			aud.Play();
		}
		if (s.name == "story_level" )
		{
			aud.Stop();
			// The int overload of Random.Range excludes the upper bound, so any index from 0 to
			// Length-1 can come up, repeats included.
			aud.clip = levels_misics[Random.Range(0, levels_misics.Length)];
			aud.Play();
		}
	}

	void Update ()
	{
		if (cur_scene_name == "story_level")
		{
			if (!aud.isPlaying)
			{
				aud.clip = levels_misics[Random.Range(0, levels_misics.Length)];
				aud.Play();
			}
		}
	}
}
