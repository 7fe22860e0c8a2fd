using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;
using System;

public class story_level : MonoBehaviour
{

    GameObject game_window;
    GameObject pause_window;
    GameObject win_window;
    GameObject win_load_next_level_button;
    Button win_next_button;
    Button pause_resume_button;
    Button game_pause_button;

    /// <summary>
    /// True while the pause window is up; Update reads it to decide whether Escape pauses or
    /// resumes.
    /// </summary>
    bool pause = false;

    GameObject[] objs;
    GameObject root_obj;

    ball_control bc;

    int level_index;
    /// <summary>
    /// 1 means a story level; any other value, including the 0 that GetInt returns when the key is
    /// missing, is handled as a custom level.
    /// </summary>
    int is_story_level;
    /// <summary>
    /// OpenSettings and GameWin clear it and CloseSettings restores it. While it is false, Update
    /// ignores all keys and Pause does nothing, but Resume still runs.
    /// </summary>
    bool can_pause = true;

    GameObject loading_window;
    AudioSource aud;

    public AudioClip click;
    public AudioClip popup;
    public AudioClip toggle_sound;
    public GameObject help_line;
    List<GameObject> help_lines = new List<GameObject>();

    settings_manager settings_man;

    ads ad_man;

    private void Awake()
    {
        ad_man = FindObjectOfType<ads>();
        settings_man = FindObjectOfType<settings_manager>();

        aud = GetComponent<AudioSource>();
        Cursor.visible = false;
        root_obj = GameObject.FindGameObjectWithTag("root");
        bc = FindObjectOfType<ball_control>();
        // These transform.Find paths must match the child hierarchy, or .gameObject and
        // GetComponent throw NullReferenceException here.
        game_window = transform.Find("game").gameObject;
        game_pause_button = game_window.transform.Find("panel/pause").GetComponent<Button>();
        pause_window = transform.Find("pause").gameObject;
        pause_resume_button = pause_window.transform.Find("Panel/resume").GetComponent<Button>();
        win_window = transform.Find("win").gameObject;
        loading_window = transform.Find("loading").gameObject;
        win_load_next_level_button = win_window.transform.Find("panel/next_level").gameObject;
        win_next_button = win_load_next_level_button.GetComponent<Button>();

        // The prefab list must exist before LoadLevel, because constructor.Load receives it.
        LoadObjsList();
        LoadLevel();
    }

    public void ToggleSound()
    {
        aud.PlayOneShot(toggle_sound);
    }
    public void ClickSound()
    {
        aud.PlayOneShot(click);
    }
    public void PopUpSound()
    {
        aud.PlayOneShot(popup);
    }

    public void OpenSettings()
    {
        ClickSound();
        pause_window.SetActive(false);
        can_pause = false;
        settings_man.OpenSettings();
    }
    public void CloseSettings()
    {
        pause_window.SetActive(true);
        pause_resume_button.Select();
        can_pause = true;
    }
    void LoadObjsList()
    {
        objs = Resources.LoadAll<GameObject>("objects");
    }

    void LoadLevel()
    {
        is_story_level = PlayerPrefs.GetInt("IsStoryLevel");
        string path = PlayerPrefs.GetString("LevelForLoad");

        if (is_story_level == 1)
        {
            // Story level files are named by their number, so a path ending in 3.lev gives
            // level_index 3; a non-numeric name makes Convert.ToInt32 throw FormatException.
            level_index = Convert.ToInt32(Path.GetFileNameWithoutExtension(path));
        }
        else
        {            
            // Custom levels have no following level, so the win screen hides its next-level
            // button.
            win_load_next_level_button.SetActive(false);
        }

        constructor.Load(path, objs, root_obj, null, null, true);

        StartGame();
    }

    void StartGame()
    {
       

        constructor.SaveObjectsStartPositions();
        constructor.SetSwitchesStart();

        constructor.SetPause(false);

        game_pause_button.Select();
    }
    void Update()
    {
        if (can_pause)
        {
            if (pause)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    Resume();
                }
            }
            else // if pause false
            {
                ////////// show help ////////////////
                if (Input.GetKeyDown(KeyCode.I))
                {
                    ShowHelp();
                }

                if (Input.GetKeyUp(KeyCode.I))
                {
                    HideHelp();
                }

                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    Pause();
                }
            }
        }
    }

    void ShowHelp()
    {
        button[] buttons = FindObjectsOfType<button>();

        for (int i = 0; i < buttons.Length; i++)
        {
            for (int j = 0; j < buttons[i].objs.Count; j++)
            {
                GameObject h_l = Instantiate(help_line, Vector3.zero, Quaternion.identity);
                LineRenderer l_r = h_l.GetComponent<LineRenderer>();
                l_r.SetPosition(0, buttons[i].transform.position);
                l_r.SetPosition(1, buttons[i].objs[j].obj.transform.position);
                help_lines.Add(h_l);
            }
        }
    }

    void HideHelp()
    {
        for (int i = 0; i < help_lines.Count; i++)
        {
            Destroy(help_lines[i]);
        }

        help_lines.Clear();
    }

    public void BackToLastChekpoint()
    {
        // Resume runs first, so the game is unpaused and the game window is shown before
        // ball_control.GoToChecPoint is called.
        Resume();
        bc.GoToChecPoint();
    }
    public void Pause()
    {
        if (can_pause)
        {
            aud.PlayOneShot(popup);

            pause = true;
            Cursor.visible = true;
            constructor.SetPause(true);
            game_window.SetActive(false);
            pause_window.SetActive(true);
            pause_resume_button.Select();
        }

    }
    public void Resume()
    {
        pause = false;
        aud.PlayOneShot(click);

        Cursor.visible = false;
        constructor.SetPause(false);
        game_window.SetActive(true);
        pause_window.SetActive(false);
        game_pause_button.Select();
    }

    public void EitToMainMenu()
    {
        aud.PlayOneShot(click);

        LoadScene("main_menu");

        if (ad_man != null)
        {
            ad_man.ShowADS();
        }
    }

    void GameWin()
    {
        aud.PlayOneShot(popup);
        // Blocking pause keeps Escape from opening the pause window over the win screen.
        can_pause = false;
        Cursor.visible = true;
        game_window.SetActive(false);
        win_window.SetActive(true);
        win_next_button.Select();
        constructor.SetPause(true);

        // Progress advances only when the won story level is the one stored in CurLevel. With
        // CurLevel 4, winning level 4 stores 5, while replaying level 2 leaves it at 4.
        if (is_story_level == 1 && level_index == PlayerPrefs.GetInt("CurLevel"))
        {
            PlayerPrefs.SetInt("CurLevel", PlayerPrefs.GetInt("CurLevel") + 1);
        }
    }

    void GameLose()
    {
        bc.GoToChecPoint();

        if (ad_man != null)
        {
            ad_man.ShowADS();
        }
    }

    void SetNewCheckPintPos(Vector3 p)
    {
        bc.SetNewCheckPointPos(p);
    }

    public void SetCanPause(bool b)
    {
        can_pause = b;
    }

    public void GoToNextLevel()
    {
        // Reaching LevelsCount sends the player to the main menu, which shows its own ad. Otherwise
        // only story levels load a next level, and the ad call below runs for both kinds.
        if (level_index != PlayerPrefs.GetInt("LevelsCount"))
        {
            if (is_story_level == 1)
            {
                aud.PlayOneShot(click);
                // Follows the folder-per-level layout: level_index 3 gives
                // persistentDataPath/levels/4/4.lev.
                string path = Application.persistentDataPath + "/levels/" + (level_index + 1).ToString() + "/" + (level_index + 1).ToString() + ".lev";
                PlayerPrefs.SetString("LevelForLoad", path);
                PlayerPrefs.SetInt("IsStoryLevel", 1);
                LoadScene("story_level");
            }
        }
        else
        {
            EitToMainMenu();
            return;
        }

        if (ad_man != null)
        {
            ad_man.ShowADS();
        }
    }
    public void ReloadLevel()
    {
        aud.PlayOneShot(click);
        // Reloading the active scene reruns Awake, which reads the same PlayerPrefs keys and so
        // loads the same level again.
        string l_name = SceneManager.GetActiveScene().name;
        LoadScene(l_name);
    }


    void LoadScene(string s)
    {
        loading_window.SetActive(true);
        StartCoroutine(Load(s));
    }

    IEnumerator Load(string s)
    {
        // The loading window stays visible for three seconds before LoadSceneAsync starts the
        // switch.
        yield return new WaitForSeconds(3);
        SceneManager.LoadSceneAsync(s);
    }
}
