/*
 * Keeps the game's audio, video and control settings on an object that survives scene loads, shows
 * them in a tabbed settings panel, and stores them as JSON in settings.sav under the persistent
 * data path. Awake caches the post-processing models and UI widgets, builds the resolution list,
 * and then loads the saved or default SettingsSave into the widgets and the engine. Each scene
 * load looks up the scene's camera, ball, joystick and menu scripts again, re-applies the stored
 * control values to them, and collects the audio sources again to scale their volumes. UI
 * callbacks change the stored values at once, but nothing reaches disk until ApplySettings calls
 * SaveSettings. The can_sound flag mutes the menu's click and toggle sounds while values are set
 * from code.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.PostProcessing;


public class settings_manager : MonoBehaviour
{
	/// <summary>
	/// Full path of the settings JSON, set in Awake before LoadSettings reads it.
	/// </summary>
	string file_name;
	
	//audio settings
	float [] sounds_start_volumes;
	AudioSource music_audio;
	float music_start_volume;
	AudioSource robo_audio;
	float robo_voise_volume;	
	/// <summary>
	/// Every AudioSource found in the current scene that has neither a music_manager nor a
	/// ball_voice component; its indices match sounds_start_volumes.
	/// </summary>
	List<AudioSource> sounds_audios = new List<AudioSource>();

	/// <summary>
	/// Volume multipliers, normally the slider values; they outlive scenes and are applied again to
	/// each new scene's sources.
	/// </summary>
	float sounds_volume_multipler = 1;
	float music_multipler = 1;
	float robo_voise_multipler = 1;
	
	//video settings
	bool fullscreen = true;
	List<Resolution> resolutions = new List<Resolution>();
	/// <summary>
	/// Index into resolutions; a saved -1 is replaced by native_resolution.
	/// </summary>
	int resolution_index = -1;	

	//settingspanel
	GameObject main_window;
	GameObject audio_settings;
	GameObject video_settings;
	GameObject controls_settings;

	//audio
	Slider sounds_slider;
	Slider music_slider;
	Slider robo_voice_slider;
	
	//video
	Toggle fulscreen_toggle;
	Toggle anti_a_toggle;
	Toggle ao_toggle;
	Toggle mb_toggle;
	Toggle bloom_toggle;
	Toggle cg_toggle;
	
	main_menu main_menu_script;
	story_level story_level_script;
	
	//control
	orbit_camera cam_control;
	ball_control ball_controler;
	joystic_manager joy_man;
	
	/// <summary>
	/// These initial values are always replaced in Awake, because LoadSettings passes a
	/// SettingsSave to SetSettingsData, whose defaults are 4 and 3 when no file exists.
	/// </summary>
	float camera_sensetivity = 10;
	float zoom_sensetivity = 5;
	
	/// <summary>
	/// Assigned in the inspector; Awake reads its models straight away, so it must be set before
	/// this object wakes.
	/// </summary>
	public PostProcessingProfile pp_profile;
	
	//profile
	AntialiasingModel aa_model ;
	AmbientOcclusionModel ao_model;
	MotionBlurModel mb_model;
	BloomModel		bloom_model;
	ColorGradingModel cg_model;
	
	Dropdown resolution_drop;
		
	/// <summary>
	/// Index, within the filtered resolutions list, of the monitor's current resolution; stays 0 if
	/// no entry matches.
	/// </summary>
	int native_resolution ;

	int cam_move_index;
	int ball_move_index;
	int zoom_in_button;
	int zoom_out_button;
	
	Dropdown cam_control_drop;
	Dropdown ball_move_drop;
	Dropdown zoom_in_drop;
	Dropdown zoom_out_drop;
	
	Slider cam_meve_slider;
	Slider zoom_slider;

	/// <summary>
	/// Key bindings; the same object is stored in the SettingsSave that SaveSettings writes.
	/// </summary>
	BallControllButtons bb;
	
	Text fwd_pb_text;
	Text fwd_ab_text;
	Text back_pb_text;
	Text back_ab_text;
	Text left_pb_text;
	Text left_ab_text;
	Text right_pb_text;
	Text right_ab_text;
	GameObject input_shade;


	/// <summary>
	/// Empty while no rebinding is pending; otherwise it holds one of eight tags naming the binding
	/// that Update assigns the next key press to.
	/// </summary>
	string get_button_state = string.Empty;

	/// <summary>
	/// While false, ClickSound and ToggleSound do nothing, so values set from code play no UI
	/// sounds.
	/// </summary>
	bool can_sound;

	Button first_button;

	void Awake()
	{
		// Keeps settings and the sceneLoaded subscription alive across levels.
		DontDestroyOnLoad(this.gameObject);

		aa_model = pp_profile.antialiasing;
		ao_model = pp_profile.ambientOcclusion;
		mb_model = pp_profile.motionBlur;
		bloom_model = pp_profile.bloom;
		cg_model = pp_profile.colorGrading;
		
		// These paths must match the prefab hierarchy; a missing child makes Find return null, and
		// the following .gameObject or GetComponent call throws.
		main_window = transform.Find("settings").gameObject;	
		first_button = transform.Find("settings/panel_buttons/audio").GetComponent<Button>();	
		audio_settings = main_window.transform.Find("settings/audio").gameObject;
		video_settings = main_window.transform.Find("settings/video").gameObject;
		controls_settings = main_window.transform.Find("settings/controls").gameObject;
		
		sounds_slider = audio_settings.transform.Find("sounds").GetComponent<Slider>();	
		music_slider = audio_settings.transform.Find("music").GetComponent<Slider>();	
		robo_voice_slider = audio_settings.transform.Find("voice").GetComponent<Slider>();
		
		
		fulscreen_toggle = video_settings.transform.Find("toggles/fullscreen").GetComponent<Toggle>();
		anti_a_toggle= video_settings.transform.Find("toggles/anti").GetComponent<Toggle>();
		ao_toggle= video_settings.transform.Find("toggles/ao").GetComponent<Toggle>();
		mb_toggle= video_settings.transform.Find("toggles/mb").GetComponent<Toggle>();
		bloom_toggle= video_settings.transform.Find("toggles/bloom").GetComponent<Toggle>();
		cg_toggle= video_settings.transform.Find("toggles/cg").GetComponent<Toggle>();
		resolution_drop = video_settings.transform.Find("toggles/res").GetComponent<Dropdown>();

		
		cam_control_drop = controls_settings.transform.Find("joystick/cam_move").GetComponent<Dropdown>();
		ball_move_drop = controls_settings.transform.Find("joystick/ball_move").GetComponent<Dropdown>();
		zoom_in_drop = controls_settings.transform.Find("joystick/cam_zoom_in").GetComponent<Dropdown>();
		zoom_out_drop = controls_settings.transform.Find("joystick/cam_zoom_out").GetComponent<Dropdown>();
		
		cam_meve_slider = controls_settings.transform.Find("joystick/sens").GetComponent<Slider>();
		zoom_slider = controls_settings.transform.Find("joystick/sens_zoom").GetComponent<Slider>();
		
		
		fwd_pb_text = controls_settings.transform.Find("keyboard/fwd/pos/Text").GetComponent<Text>();
		fwd_ab_text = controls_settings.transform.Find("keyboard/fwd/alt/Text").GetComponent<Text>();

		back_pb_text = controls_settings.transform.Find("keyboard/back/pos/Text").GetComponent<Text>();
		back_ab_text = controls_settings.transform.Find("keyboard/back/alt/Text").GetComponent<Text>();

		left_pb_text = controls_settings.transform.Find("keyboard/left/pos/Text").GetComponent<Text>();
		left_ab_text = controls_settings.transform.Find("keyboard/left/alt/Text").GetComponent<Text>();

		right_pb_text = controls_settings.transform.Find("keyboard/right/pos/Text").GetComponent<Text>();
		right_ab_text = controls_settings.transform.Find("keyboard/right/alt/Text").GetComponent<Text>();
		
		input_shade = main_window.transform.Find("settings/input_shade").gameObject;
		
		file_name = Application.persistentDataPath + "/settings.sav";
		
		
		// Must run before LoadSettings, because SetSettingsData needs native_resolution and a
		// filled resolution dropdown.
		GetResolutions();
		
		LoadSettings();
		
		

		// On every later scene load, SceneLoaded binds the settings to that scene's scripts.
		SceneManager.sceneLoaded += SceneLoaded;
		
	}
	
	public void OpenSettings()
	{
		main_window.SetActive(true);
		OpenAudioSettings();
		
	}
	#region UI buttons
	public void OpenAudioSettings()
	{
		// Focuses the audio tab button, so the panel opens with it selected.
		first_button.Select();
		ClickSound();
		CloseAllSettings();
		
		audio_settings.SetActive(true);
	}
	public void OpenVideoSettings()
	{
		ClickSound();
		CloseAllSettings();
	
		video_settings.SetActive(true);
	}
	
	public void OpenControlsSettings()
	{
		ClickSound();
		CloseAllSettings();
		controls_settings.SetActive(true);
	}
	
	/// <summary>
	/// Hides all three tabs; each Open method calls this first, so only the requested tab stays
	/// visible.
	/// </summary>
	void CloseAllSettings()
	{
		audio_settings.SetActive(false);
		video_settings.SetActive(false);
		controls_settings.SetActive(false);
	}
	
	/// <summary>
	/// The only route that writes settings to disk; closing without it keeps the changes for this
	/// run but leaves the file unchanged.
	/// </summary>
	public void ApplySettings()
	{
		ClickSound();
		SaveSettings();
	}
	
	public void CloseSettings()
	{
		ClickSound();
		
		CloseAllSettings();
		
		main_window.SetActive(false);

		// Tells whichever scene script exists, so it can restore its own UI; both are null in
		// scenes that have neither.
		if(story_level_script != null)
		{
			story_level_script.CloseSettings();
		}
		if(main_menu_script != null)
		{
			main_menu_script.CloseSettings();
		}
	}
	
	public void SetSettingsData(SettingsSave s)
	{

		// Muted so that the setters below, and any callbacks fired by assigning widget values,
		// play no sounds.
		can_sound = false;
		
		sounds_volume_multipler = s.sounds_volume;
		music_multipler = s.music_volume;
		robo_voise_multipler = s.robo_volume;
		
		sounds_slider.value = sounds_volume_multipler;
		music_slider.value = music_multipler;
		robo_voice_slider.value = robo_voise_multipler;

		resolution_index = s.res_index;
		// Example: a fresh SettingsSave has res_index -1, so the dropdown shows the native entry;
		// SetResolution is not called directly here.
		if(resolution_index == -1)
		{
			resolution_index = native_resolution;
		}
		resolution_drop.value = resolution_index;
		
		fullscreen = s.full_screen_mode;
		fulscreen_toggle.isOn = fullscreen;
		
		SetFullScreen(fullscreen);
		
		anti_a_toggle.isOn = s.anti_a;
		ao_toggle.isOn = s.ao;
		mb_toggle.isOn = s.mb;
		bloom_toggle.isOn = s.bloom;
		cg_toggle.isOn = s.cg;
		
		SetAntiA(s.anti_a);
		SetAO(s.ao);
		SetMB(s.mb);
		SetBloom(s.bloom);
		SetCG(s.cg);
		
		camera_sensetivity = s.cam_move_sensetivity;
		zoom_sensetivity = s.cam_zoom_speed;
		
		cam_move_index = s.camera_move_index;
		ball_move_index = s.ball_move_index;
		zoom_in_button = s.zoom_in_button;
		zoom_out_button = s.zoom_out_button;
		
		cam_control_drop.value = cam_move_index;
		ball_move_drop.value = ball_move_index;
		zoom_in_drop.value = zoom_in_button;
		zoom_out_drop.value = zoom_out_button;
	
		
		cam_meve_slider.value = camera_sensetivity;
		zoom_slider.value = zoom_sensetivity;
		
		// Shared reference: later rebinding through SetKey edits this same object.
		bb = s.bb;
	
		SetButtonsNames();

		
		can_sound = true;
	}
	
	IEnumerator WaitForSound()
	{
		yield return new WaitForSeconds(5);
		can_sound = true;
	}
	
	/// <summary>
	/// Refreshes the eight key labels and then passes the bindings to the ball controller, so each
	/// rebinding takes effect at once.
	/// </summary>
	void SetButtonsNames()
	{
		fwd_pb_text.text = bb.fwd_pb.ToString();
		fwd_ab_text.text = bb.fwd_ab.ToString();
		
		back_pb_text.text = bb.back_pb.ToString();	
		back_ab_text.text = bb.back_ab.ToString();
		
		left_pb_text.text = bb.left_pb.ToString();
		left_ab_text.text = bb.left_ab.ToString();
		
		right_pb_text.text = bb.right_pb.ToString();
		right_ab_text.text = bb.right_ab.ToString();

		SetBallButtons();
	}
	
	/// <summary>
	/// Each rebinding button stores its tag and shows the input shade; Update then waits for the
	/// next key press.
	/// </summary>
	public void SetFWDPB()
	{
		ClickSound();
		get_button_state = "fwdpb";
		input_shade.SetActive(true);
	}
	public void SetFWDAB()
	{
		ClickSound();
		get_button_state = "fwdab";
		input_shade.SetActive(true);
	}
	public void SetBackPB()
	{
		ClickSound();
		get_button_state = "backpb";
		input_shade.SetActive(true);
	}
	public void SetBackAb()
	{
		ClickSound();
		get_button_state= "backab";
		input_shade.SetActive(true);
	}
	public void SetLeftPB()
	{
		ClickSound();
		get_button_state= "leftpb";
		input_shade.SetActive(true);
	}
	public void SetLeftAB()
	{
		ClickSound();
		get_button_state= "leftab";
		input_shade.SetActive(true);
	}
	public void SetRightPB()
	{
		ClickSound();
		get_button_state = "rightpb";
		input_shade.SetActive(true);
	}
	public void SetRightAB()
	{
		ClickSound();
		get_button_state = "rightab";
		input_shade.SetActive(true);
	}
	
	void Update()
	{
		
		// Polls input only while a rebinding is pending.
		if(get_button_state != string.Empty)
		{
			KeyCode key = GetAnyKey();

			if(key != KeyCode.None)
			{
				// Escape cancels: the binding stays as it was, but the state clears and the shade
				// closes as for any other key.
				if(key != KeyCode.Escape)
				{
					SetKey(get_button_state,key);
				}
				
				get_button_state = string.Empty;
				input_shade.SetActive(false);
			}
			
		}
	}

	void SetKey(string state,KeyCode key)
	{
		// A tag that matches none of these leaves bb unchanged, but the labels are still
		// refreshed.
		if(state == "fwdpb")
		{
			bb.fwd_pb = key;
		}
		if(state == "fwdab")
		{
			bb.fwd_ab = key;
		}
		if(state == "backpb")
		{
			bb.back_pb = key;
		}
		if(state == "backab")
		{
			bb.back_ab = key;
		}
		if(state == "leftpb")
		{
			bb.left_pb = key;
		}
		if(state == "leftab")
		{
			bb.left_ab = key;
		}
		if(state == "rightpb")
		{
			bb.right_pb = key;
		}
		if(state == "rightab")
		{
			bb.right_ab = key;
		}
		SetButtonsNames();

	}

	KeyCode GetAnyKey()
	{
		KeyCode key = KeyCode.None;

		// Checks every KeyCode on each call; mouse buttons count because they are KeyCode members
		// too, and if several keys go down in the same frame, the last one in enum order wins.
		foreach(KeyCode code in Enum.GetValues(typeof(KeyCode)))
		{
			if(Input.GetKeyDown(code))
			{
				key = code;
			}
		}

		return key;
	}

	/// <summary>
	/// Camera and joystick setters store the value even when the scene lacks the target, so
	/// LoadControllers can apply it after the next scene load.
	/// </summary>
	public void SetCamSens(float v)
	{
		ClickSound();
		camera_sensetivity= v;
		if(cam_control != null)
		{
			cam_control.speed_rot = camera_sensetivity;
		}
	}
	public void SetZoomSpeed(float v)
	{
		ClickSound();
		zoom_sensetivity = v;
		if(cam_control != null)
		{
			cam_control.zoom_speed = zoom_sensetivity;
		}
	}
	public void SetCamMoveType(int i)
	{
		ClickSound();
		cam_move_index = i;
		if(joy_man != null)
		{
			// The dropdown index is cast directly, so option i corresponds to the InputType member
			// whose value is i.
			joy_man.cam_input = (InputType)i;
		}
	}
	public void SetBallMoveType(int i)
	{
		ClickSound();
		ball_move_index = i;
		if(joy_man != null)
		{
			joy_man.ball_input = (InputType)i;
		}
	}
	
	public void SetZoomInButton(int i)
	{
		ClickSound();
		zoom_in_button = i;
		if(joy_man != null)
		{
			joy_man.zoom_in = (JoysticButtons)i;
		}
	}
	public void SetZoomOutButton(int i)
	{
		ClickSound();
		zoom_out_button = i;
		if(joy_man != null)
		{
			joy_man.zoom_out = (JoysticButtons)i;
		}
	}
	
	void FullResDrop()
	{
		// Labels read width x height, for example 1920x1080; AddOptions appends, so dropdown
		// indices equal resolutions indices only when the dropdown starts empty.
		List<Dropdown.OptionData> res_list = new List<Dropdown.OptionData>();
		
		for(int i = 0; i < resolutions.Count;i++)
		{
			Dropdown.OptionData d = new Dropdown.OptionData();
			d.text = resolutions[i].width.ToString() + "x" +resolutions[i].height.ToString();
			res_list.Add(d);
		}
		
		resolution_drop.AddOptions(res_list);
	}
	#endregion

	#region data
	/// <summary>
	/// Scene scripts are looked up again on every load; any that are absent become null, and the
	/// guarded setters skip them.
	/// </summary>
	void SceneLoaded(Scene s,LoadSceneMode m)
	{
		main_menu_script = FindObjectOfType<main_menu>();
		story_level_script = FindObjectOfType<story_level>();
		cam_control = FindObjectOfType<orbit_camera>();
		ball_controler = FindObjectOfType<ball_control>();
		joy_man = FindObjectOfType<joystic_manager>();
		
		LoadControllers();
		StartCoroutine(GetAllAudioSources());
	}
	
	void LoadControllers()
	{
		// Muted because each setter below calls ClickSound.
		can_sound = false;
		
		SetCamSens(camera_sensetivity);
		SetZoomSpeed(zoom_sensetivity);
	
		SetCamMoveType(cam_move_index);
		SetBallMoveType(ball_move_index);
		
		SetZoomInButton(zoom_in_button);
		SetZoomOutButton(zoom_out_button);
		
		SetBallButtons();
		
		can_sound = true;
	}
	
	void SetBallButtons()
	{
		if(ball_controler != null)
		{
			ball_controler.move_fwd = bb.fwd_pb;
			ball_controler.alt_move_fwd = bb.fwd_ab;
			
			ball_controler.move_back = bb.back_pb;
			ball_controler.alt_move_back = bb.back_ab;
			
			ball_controler.move_left = bb.left_pb;
			ball_controler.alt_move_left = bb.left_ab;
			
			ball_controler.move_right = bb.right_pb;
			ball_controler.alt_move_right = bb.right_ab;
		}
	}
	
	IEnumerator GetAllAudioSources()
	{
		yield return new WaitForEndOfFrame();
		
		AudioSource [] auds = FindObjectsOfType<AudioSource>();
	
		// Rebuilt for each scene. If several sources carry music_manager or ball_voice, the last
		// one found is kept; if none do, the previous reference stays.
		sounds_audios.Clear();
		
		for(int i = 0; i < auds.Length;i++)
		{
			if(auds[i].GetComponent<music_manager>() == null && auds[i].GetComponent<ball_voice>() == null)
			{
				sounds_audios.Add(auds[i]);
			}
			
			if(auds[i].GetComponent<music_manager>() != null)
			{
				music_audio = auds[i];
			}
			
			if(auds[i].GetComponent<ball_voice>() != null)
			{
				robo_audio = auds[i];
			}
		}
		
		// Original volumes are recorded once per scene, so the multiplier scales from them instead
		// of compounding: a source at 0.5 with multiplier 0.4 plays at 0.2, and a multiplier of 1
		// restores 0.5.
		sounds_start_volumes = new float[sounds_audios.Count];
		
		for(int i =0;i<sounds_start_volumes.Length;i++)
		{
			sounds_start_volumes[i] = sounds_audios[i].volume;
		}
		
		SetRoboVolume(robo_voise_multipler);
		SetSoundsVolume(sounds_volume_multipler);
		SetMusicVolume(music_multipler);
	}
	
	void GetResolutions()
	{
		// Keeps only modes at least 768 pixels tall; for example, 1280x720 is dropped and 1366x768
		// kept. native_resolution is taken from Count before Add, so it is the index the matching
		// entry receives.
		Resolution [] reses = Screen.resolutions;
		
		for(int i = 0; i < reses.Length;i++)
		{
			if(reses[i].height > 767)
			{
				// Resolution.Equals compares all fields, so a mode that matches only in size does
				// not count; if several match, the last one wins.
				if(Screen.currentResolution.Equals(reses[i]))
				{
					native_resolution = resolutions.Count;
				}
				resolutions.Add(reses[i]);
			}
		}
		
		FullResDrop();
	}
	
	public void SetResolution(int i)
	{
		ClickSound();
		// Applies the current fullscreen flag; i must be a valid index into resolutions.
		Screen.SetResolution(resolutions[i].width , resolutions[i].height, fullscreen);
		resolution_index = i;
	}
	
	public void SetFullScreen(bool b)
	{

		ToggleSound();
		fullscreen = b;
		
		// FullScreenWindow is a borderless window at desktop size, not exclusive full-screen mode.
		if(b)
		{
			Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
		}
		else
		{
			Screen.fullScreenMode = FullScreenMode.Windowed;
		}
	}
	
	/// <summary>
	/// Edits the model on pp_profile itself; SaveSettings reads the toggles, not these models.
	/// </summary>
	public void SetAntiA(bool b)
	{
		ToggleSound();
		aa_model.enabled = b;
	}
	
	public void SetAO(bool b)
	{
		ToggleSound();
		
		ao_model.enabled = b;
	}
	
	public void SetMB(bool b)
	{
		ToggleSound();
		mb_model.enabled= b;
	}
	
	public void SetBloom(bool b)
	{
		ToggleSound();
		bloom_model.enabled = b;
	}
	
	public void SetCG(bool b)
	{
		ToggleSound();
		
		cg_model.enabled = b;
	}

	public void SetSoundsVolume(float v)
	{
		sounds_volume_multipler = v;
		
		for(int i = 0; i < sounds_audios.Count;i++)
		{
			// Relies on sounds_start_volumes matching sounds_audios in length, which
			// GetAllAudioSources sets up; before it runs the list is empty and the loop does
			// nothing.
			sounds_audios[i].volume = sounds_start_volumes[i] * sounds_volume_multipler;
		}
	}

	public void SetMusicVolume(float v)
	{
		music_multipler = v;
		
		if(music_audio != null)
		{
			// Music and voice scale from a base of 1 rather than the source's original volume, so
			// a multiplier of 0.6 gives volume 0.6.
			music_audio.volume = 1 * music_multipler;
		}
	}

	public void SetRoboVolume(float v)
	{
		robo_voise_multipler = v;
		
		if(robo_audio != null)
		{
			robo_audio.volume = 1 * robo_voise_multipler;
		}
	}
	
	/// <summary>
	/// Plays through whichever scene script exists; nothing plays while can_sound is false or when
	/// neither script is present.
	/// </summary>
	void ClickSound()
	{
		if(can_sound)
		{
			if(story_level_script != null)
			{
				story_level_script.ClickSound();
			}
				
			if(main_menu_script != null)
			{
				main_menu_script.ClickSound();	
			}
		}
		
	}
	
	void ToggleSound()
	{
		if(can_sound)
		{
			if(story_level_script != null)
			{
				story_level_script.ToggleSound();
			}
				
			if(main_menu_script != null)
			{
				main_menu_script.ToggleSound();	
			}
		}
	}

	void LoadSettings()
	{
		SettingsSave s = new SettingsSave();
	
		// A missing file gives the defaults of a new SettingsSave. Malformed JSON throws
		// ArgumentException and also falls back to the defaults; read errors of other kinds are
		// not caught here.
		if (File.Exists(file_name))
		{
			try
			{
				s = JsonUtility.FromJson<SettingsSave>(File.ReadAllText(file_name));
			}
			catch(ArgumentException)
			{
				s = new SettingsSave();
			}

			if(s == null)
			{
				s = new SettingsSave();
			}
		}
		
		SetSettingsData(s);
	}
	
	void SaveSettings()
	{
		// Post-processing flags come from the toggles rather than the models, and the file is
		// replaced whole on each save.
		SettingsSave s = new SettingsSave();
		
		s.sounds_volume = sounds_volume_multipler;
		s.music_volume = music_multipler;
		s.robo_volume = robo_voise_multipler;
		
		s.anti_a = anti_a_toggle.isOn;
		s.ao =  ao_toggle.isOn;
		s.mb =  mb_toggle.isOn;
		s.bloom = bloom_toggle.isOn;
		s.cg = cg_toggle.isOn;
		
		s.res_index = resolution_index;
		s.full_screen_mode = fullscreen;
		
		s.cam_move_sensetivity = camera_sensetivity;
		s.cam_zoom_speed = zoom_sensetivity;
		
		s.camera_move_index =  cam_move_index;
		s.ball_move_index = ball_move_index;
		s.zoom_in_button = zoom_in_button;
		s.zoom_out_button = zoom_out_button;
		
		s.bb = bb;
		
		File.WriteAllText(file_name, JsonUtility.ToJson(s));
	}
	#endregion
}

#region data class
/// <summary>
/// Serialized with JsonUtility; these initializers are the first-run defaults, and res_index -1
/// stands for the native resolution.
/// </summary>
[Serializable]
public class SettingsSave
{
	public float sounds_volume = 1;
	public float music_volume = 1;
	public float robo_volume = 1;
	
	public bool anti_a;
	public bool ao;
	public bool mb;
	public bool bloom;
	public bool cg;
	
	public bool full_screen_mode = true;
	public int res_index = -1;
	
	public float cam_move_sensetivity = 4;
	public float cam_zoom_speed = 3;
	
	public int camera_move_index = 1;
	public int ball_move_index = 3;
	public int zoom_in_button = 0;
	public int zoom_out_button = 1;
	
	public BallControllButtons bb = new BallControllButtons();
	
	
}

/// <summary>
/// The _pb keys go to the ball controller's move_* fields, and the _ab keys go to its alt_move_*
/// fields.
/// </summary>
[Serializable]
public class BallControllButtons
{
	public KeyCode fwd_pb = KeyCode.W;
	public KeyCode fwd_ab = KeyCode.UpArrow; 
	
	public KeyCode back_pb = KeyCode.S;
	public KeyCode back_ab = KeyCode.DownArrow;
	
	public KeyCode left_pb = KeyCode.A  ;
	public KeyCode left_ab = KeyCode.LeftArrow;
	
	public KeyCode right_pb = KeyCode.D;
	public KeyCode right_ab = KeyCode.RightArrow;
}
#endregion
