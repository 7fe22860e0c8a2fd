/*
 * Runs the main menu. Awake finds the windows and creates the user_levels and story_levels folders
 * under persistentDataPath if they are missing. It also clears the level hand-off keys in
 * PlayerPrefs, sets CurLevel and LevelsCount, and shows a one-time message once CurLevel passes
 * levels_count. The public methods switch windows, play UI sounds and fill the level list through
 * constructor or workshop_manager. Starting a level writes LevelForLoad and IsStoryLevel to
 * PlayerPrefs before the story_level scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;

public class main_menu : MonoBehaviour
{
	GameObject main_window;
	GameObject levels_window;
	GameObject level_scroll;
	public GameObject levels_load_button;
	public Color level_ico_lock_color;
	public int levels_count;
	public GameObject workshop_button;
	Button main_game_button;
	Button levels_first_button;

	List<load_from_workshop> workshop_buttons_list = new List<load_from_workshop>();
	workshop_manager wp_manager;

	GameObject download_from_workshop_shade;
	GameObject  download_error;
	settings_manager settings_man;

	GameObject loading_window;

	GameObject story_ready_message;

	AudioSource aud;
	public AudioClip click;
	public AudioClip window_up;
	public AudioClip toggle_sound;

	void Awake ()
	{
		settings_man = FindObjectOfType<settings_manager>();
		aud = GetComponent<AudioSource>();
		wp_manager = FindObjectOfType<workshop_manager>();
		main_window = transform.Find ("main").gameObject;
		main_game_button = main_window.transform.Find("panel/game").GetComponent<Button>();

		levels_window = transform.Find("levels").gameObject;
		levels_first_button = levels_window.transform.Find("panel_buttons/story").GetComponent<Button>();
		download_from_workshop_shade = levels_window.transform.Find("downlod_from_workshop_shade").gameObject;
		download_error = levels_window.transform.Find("download_error").gameObject;
		level_scroll = levels_window.transform.Find("panel/scroll/buttons").gameObject;

		story_ready_message = transform.Find("story_mess").gameObject;

		loading_window = transform.Find("loading").gameObject;

		// SetFirstCurLevel runs before CheckStoryReady, so CurLevel already exists when it is
		// compared.
		CheckDerictories ();
		CheckLevelPrefs();
		SetFirstCurLevel ();
		SetAllLevelsCount();
		CheckStoryReady();
	}

	
	public void ClickSound ()
	{
		aud.PlayOneShot(click);
	}

	public void ToggleSound ()
	{
		aud.PlayOneShot(toggle_sound);
	}

	public void PopUpSound ()
	{
		aud.PlayOneShot(window_up);
	}

	public void OpenSettings ()
	{

		ClickSound ();
		main_window.SetActive(false);
		settings_man.OpenSettings ();
	}

	public void CloseSettings ()
	{
		main_window.SetActive(true);
		main_game_button.Select();
	}

	void CheckDerictories ()
	{
		if (!Directory.Exists (Application.persistentDataPath + "/user_levels"))
		{
			Directory.CreateDirectory (Application.persistentDataPath + "/user_levels");
		}
		if (!Directory.Exists (Application.persistentDataPath + "/story_levels"))
		{
			Directory.CreateDirectory (Application.persistentDataPath + "/story_levels");
		}
	}

	/// <summary>
	/// Deletes leftover hand-off keys so an earlier choice does not carry into the next load.
	/// </summary>
	void CheckLevelPrefs ()
	{
		if (PlayerPrefs.HasKey ("LevelForLoad"))
		{
			PlayerPrefs.DeleteKey ("LevelForLoad");
		}
		if (PlayerPrefs.HasKey ("IsStoryLevel"))
		{
			PlayerPrefs.DeleteKey ("IsStoryLevel");
		}
	}

	void SetFirstCurLevel ()
	{
		if (!PlayerPrefs.HasKey ("CurLevel"))
		{
			PlayerPrefs.SetInt ("CurLevel", 1);
		}
	}

	void SetAllLevelsCount ()
	{
		PlayerPrefs.SetInt ("LevelsCount", levels_count);
	}

	/// <summary>
	/// Example: with levels_count 10 and CurLevel 11 the message shows; StoryMess is stored, so
	/// later visits skip it.
	/// </summary>
	void CheckStoryReady ()
	{
		if (PlayerPrefs.GetInt ("CurLevel") > levels_count && !PlayerPrefs.HasKey ("StoryMess"))
		{
			PlayerPrefs.SetInt ("StoryMess", 1);
			main_window.SetActive(false);
			story_ready_message.SetActive(true);
			aud.PlayOneShot(window_up);
		}
	}

	public void CloseStoryMess ()
	{
		main_window.SetActive(true);
		story_ready_message.SetActive(false);
		aud.PlayOneShot(click);
	}

	public void OpenLevelsGUI ()
	{
		aud.PlayOneShot(click);
		main_window.SetActive(false);
		levels_window.SetActive(true);
		levels_first_button.Select();
		OpenStoryLevels();
	}

	public void CloseLevelsGUI ()
	{
		aud.PlayOneShot(click);
		constructor.ClearLoadScroll (level_scroll);
		main_game_button.Select();
		main_window.SetActive(true);
		levels_window.SetActive(false);
	}

	public void LoadEditor ()
	{
		aud.PlayOneShot(click);
		LoadScene("constructor");
	}

	public void LoadLevelStory (string file_name)
	{
		aud.PlayOneShot(click);
		PlayerPrefs.SetInt ("IsStoryLevel", 1);
		PlayerPrefs.SetString ("LevelForLoad", file_name);
		LoadScene("story_level");
	}

	public void LoadLevelUser (string file_name)
	{
		aud.PlayOneShot(click);
		PlayerPrefs.SetInt ("IsStoryLevel", 0);
		PlayerPrefs.SetString ("LevelForLoad", file_name);
		LoadScene("story_level");
	}

	/// <summary>
	/// Shows the loading window; Load then waits 3 seconds before starting the asynchronous scene
	/// load.
	/// </summary>
	void LoadScene (string s)
	{
		loading_window.SetActive(true);
		StartCoroutine(Load(s));
	}

	IEnumerator Load (string s)
	{
		yield return new WaitForSeconds(3.0f);
		SceneManager.LoadSceneAsync (s);
	}

	public void OpenStoryLevels ()
	{
		aud.PlayOneShot(click);
		constructor.LoadLevelsList(Application.persistentDataPath + "/levels", level_scroll, levels_load_button, "LoadLevelStory", true, level_ico_lock_color);
	}

	public void OpenUserLevels ()
	{
		aud.PlayOneShot(click);
		constructor.LoadLevelsList (Application.persistentDataPath + "/user_levels", level_scroll, levels_load_button, "LoadLevelUser", false,Color.black);
	}

	public void QuaitGame ()
	{
		aud.PlayOneShot(click);
		Application.Quit();
	}

	public void OpenWorkshopLevels ()
	{
		aud.PlayOneShot(click);
		constructor.ClearLoadScroll(level_scroll);
		wp_manager.GetItems(this);
	}

	public void WorkshopShade (bool e)
	{
		download_from_workshop_shade.SetActive(e);
	}

	public void WorkshopError ()
	{
		download_error.SetActive(true);
	}

	/// <summary>
	/// Builds folder/name.lev. Unlike LoadScene, this loads at once, without the loading window or
	/// the delay.
	/// </summary>
	public void LoadLevelFromWorkshop (string fol, string f)
	{
		string l = fol + "/" + f + ".lev"; 
		print (l);

		PlayerPrefs.SetInt ("IsStoryLevel", 0);
		PlayerPrefs.SetString ("LevelForLoad", l);
		SceneManager.LoadScene("story_level");
	}

	/// <summary>
	/// Each item gets a button under level_scroll. For items already on disk, the .lev name found
	/// in the folder replaces the file_name that Init copied from the item.
	/// </summary>
	public void GetWorkshopItems (List<WorkshopItem> items)
	{
		for ( int i = 0; i < items.Count; i ++)
		{
			GameObject b = Instantiate(workshop_button, level_scroll.transform);
			load_from_workshop l = b.GetComponent<load_from_workshop>();
			l.Init(items[i]);
			if (l.file_folder != null)
			{
				l.file_name = GetFileFromFolder(l.file_folder);
			}
			workshop_buttons_list.Add(l);
		}
	}

	/// <summary>
	/// Returns the name, without extension, of the first file whose extension is exactly .lev, in
	/// the order GetFiles lists them; returns null when there is none.
	/// </summary>
	string GetFileFromFolder (string folder)
	{
		DirectoryInfo dir = new DirectoryInfo( folder );
        FileInfo[] info = dir.GetFiles();
		foreach ( FileInfo f in info ) 
		{
			if (f.Extension == ".lev")
			{
				return Path.GetFileNameWithoutExtension(f.Name);
			} 
		}
		return null;
	}

}
