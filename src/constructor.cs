/*
 * Runs an in-game level editor. Awake finds the UI panels and scene objects once, and Update then
 * routes mouse and keyboard input according to the string field state. Placed objects are spawned
 * from prefabs loaded from Resources, parented under a root object, edited through a gizmo and
 * linked to switch objects. Each create, delete, move, rotate and scale is recorded with the
 * undo_redo component. Levels are serialized with BinaryFormatter into per-level folders under
 * persistentDataPath next to a JPG preview, and static helpers rebuild them and list them. Test
 * mode resets and pauses level objects through broadcast messages, and a workshop upload first
 * needs a level name set by Save or Load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.EventSystems;

public class constructor : MonoBehaviour {

    /// <summary>
    /// Bounds that ClampVector enforces on gizmo moves: x and z stay within ±200 and y within ±100.
    /// For example, dragging to x = 250 leaves the gizmo at x = 200.
    /// </summary>
    public int max_level_xz = 200;
    public int max_level_y = 100;

    /// <summary>
    /// Prefabs from the Resources folder "objects". An object button's obj_index is an index into
    /// this array, and Load matches saved names against the names of these prefabs.
    /// </summary>
    public GameObject[] objs;
    /// <summary>
    /// Parent of every placed object. Save walks its obj_info children, FindObjById searches it,
    /// and DeleteObject reads its child count.
    /// </summary>
    private GameObject root_obj;

    /// <summary>
    /// The mode that Update checks against string literals. It stays "wait" until FullButtons has
    /// built the object buttons, so clicks before then do nothing. The modes used are building,
    /// edit, move, remove, remove_all, camera_focus, select_for_edit, edit_button, save, load,
    /// game_test and send_to_workshop.
    /// </summary>
    public string state = "wait";

    /// <summary>
    /// The prefab that a click places in building mode. ChoseObject sets it, and it stays null
    /// until some button has been chosen.
    /// </summary>
    private GameObject temp_build_obj;
    /// <summary>
    /// The placed object under the gizmo while in edit or move mode. ApplyObjToEdit sets it back to
    /// null.
    /// </summary>
    private GameObject obj_to_edit;
    /// <summary>
    /// When true, GetSnapPos rounds positions and scales to steps of 0.5, and RotateGizmo turns in
    /// 5-degree steps.
    /// </summary>
    public bool snaping;
    public bool edit_after_create;
    /// <summary>
    /// When true, DuplicateObject offsets the copy by +1 on x and z.
    /// </summary>
    public bool move_duplacate;

    /// <summary>
    /// Category chosen by OpenCategory. OpenCategory only stores it and fires the animator trigger,
    /// and SwichCategory applies it.
    /// </summary>
    private int temp_category_index;
    /// <summary>
    /// Slot 0 holds the category list and slots 1–3 hold the static, dynamic and cubes scrolls.
    /// FullButtons uses obj_info.category directly as the slot index, so that value has to be 0–3.
    /// </summary>
    private GameObject[] button_scrolls = new GameObject[4];
    private Animator category_animator;
    private GameObject close_category_button;
    public GameObject obj_button;
    /// <summary>
    /// The Image of each object button, recoloured by ChoseObject and destroyed by ClearButtons.
    /// </summary>
    private List<Image> all_buttons = new List<Image>();

    public string story_folder = "story_levels";

    public string user_folder = "user_levels";

    private GameObject main_menu_window;

    private GameObject editor_window;
    private GameObject game_test_window;
    private GameObject level_complete_window;

    private GameObject editor_main_window;
    private GameObject editor_buttons_controls_window;
    private Toggle editor_buttons_defailt_toggle;
    private GameObject editor_cubes_controls_window;
    private Toggle editor_cubes_control_use_phy_toggle;
    private GameObject editor_get_obj_for_edit_window;
    private GameObject editor_controls_panel_window;
    private Animator editor_controls_panel_anim;
    private GameObject editor_remove_objects_window;
    private GameObject editor_remove_all_question_window;
    private GameObject camera_focus_window;

    private GameObject editor_load_gui;
    private GameObject editor_load_buttons_root;
    public GameObject editor_load_button;
    private GameObject editor_save_gui;
    private GameObject editor_save_input_window;
    private InputField editor_save_input_field;
    private GameObject editor_save_name_allready_window;
    /// <summary>
    /// Name of the current level file. Empty means the level has no name yet, and FastSave then
    /// opens the save dialog. NameInput, OkSave and LoadLevel set it, and ClearWorkshopData empties
    /// it.
    /// </summary>
    private string temp_save_file_name = string.Empty;
    /// <summary>
    /// Kept inactive except while CaptureScreen renders the preview.
    /// </summary>
    private Camera screenshot_camera;
    private GameObject editor_send_to_workshop_window;
    private InputField editor_workshop_title_field;
    private InputField editor_workshop_description_field;
    private Toggle editor_workshop_send_as_new;
    private Image editor_workshop_preview_img;
    private GameObject send_to_workshop_shade;
    private GameObject send_to_workshop_ok_window;
    private GameObject send_to_workshop_error_window;
    private GameObject send_to_workshop_error_need_save;
    private GameObject editor_statics_scroll;
    private GameObject editor_dynamics_scroll;
    private GameObject editor_cubes_scroll;

    private localizator loc;
    public Color button_normal_color;
    public Color button_select_color;


    private orbit_camera camera_controls;
    private Camera main_cam;
    private Camera gizmo_camera;
    public LayerMask gizmo_layer;
    public GameObject gizmo_move;
    private GameObject temp_gizmo;
    private gizmo_trigger temp_gizmo_trigger;
    /// <summary>
    /// Normalized screen-space direction along the grabbed gizmo handle. Init*Gizmo computes it,
    /// and the move and scale drags project the mouse delta onto it.
    /// </summary>
    private Vector3 screen_vector;
    /// <summary>
    /// Unsnapped accumulated gizmo position. Small drags keep adding up here even when snapping
    /// rounds the position that is shown.
    /// </summary>
    private Vector3 temp_move_vector;
    /// <summary>
    /// Accumulator for snapped rotation. RotateGizmo turns by one 5-degree step each time it
    /// reaches ±10.
    /// </summary>
    private float temp_rot_angle;
    /// <summary>
    /// Unsnapped accumulated scale during a scale drag.
    /// </summary>
    private Vector3 temp_scale_vector;
    /// <summary>
    /// Multiplier for move and free rotate drags, which SetSensitivityGizmos can change. Scale
    /// drags use a fixed 0.1 instead.
    /// </summary>
    private float sensitivity_gizmos = 0.1f;
    /// <summary>
    /// Mouse position at the previous GetMouseDelta call. It is seeded with the click point when a
    /// drag starts.
    /// </summary>
    private Vector3 last_mouse_pos;
    private Vector3 mouse_delta;

    private GameObject switch_objs_infos_scroll;
    private GameObject switch_edit_buttons;
    public GameObject switch_edit_button;
    private button switch_for_edit;
    public GameObject switch_obj_button;
    public GameObject switch_line_obj;
    /// <summary>
    /// Line renderers from the edited switch to each object linked to it. They live only while a
    /// switch is being edited.
    /// </summary>
    private List<SwitchLine> switch_lines = new List<SwitchLine>();
    /// <summary>
    /// Original colours of switchable objects' mesh renderers, stored in traversal order.
    /// PaintAllSwitchableObjsBack restores them by walking the same order.
    /// </summary>
    private List<Color> switchable_objs_colors = new List<Color>();
    /// <summary>
    /// The same store for skinned mesh renderers, kept in a separate list so both counters can
    /// advance on their own.
    /// </summary>
    private List<Color> switchable_objs_skined_colors = new List<Color>();


    private MeshRenderer grid;
    public LayerMask grid_layer;
    /// <summary>
    /// Layer mask for picking placed objects when focusing the camera, removing, choosing an object
    /// to edit and linking objects to a switch.
    /// </summary>
    public LayerMask def_layer;

    private GameObject ball;
    private ball_control ball_con;
    private GameObject level_end;

    private undo_redo undo_redo_manager;
    /// <summary>
    /// Undo record under construction. During a gizmo drag it holds the old values from Init*Gizmo
    /// until mouse-up fills in the new ones and registers it.
    /// </summary>
    private UndoRendo temp_undo;
    private GameObject undo_button;
    private GameObject redo_button;

    private workshop_manager wp_manager;
    /// <summary>
    /// Workshop metadata. level_workshop_name stays null until Save or a loaded level supplies it,
    /// and SendLevelToWorkshop refuses to open the dialog while it is null.
    /// </summary>
    private string level_workshop_title;
    private string level_workshop_description;
    private string level_workshop_name;

    private GameObject loading_window;

    private AudioSource aud;
    public AudioClip click;
    public AudioClip popup;
    public AudioClip anhor_click;
    public AudioClip anhor_click_off;
    public AudioClip create_sound;
    public AudioClip add_obj_to_swith_sound;
    public AudioClip remove_obj_from_switch;
    public AudioClip toggle_sound;

    void Awake() {
        // Every lookup below is by tag or by a child path under this object. Transform.Find
        // returns null for a missing path, so each named child has to exist for Awake to finish.
        aud = GetComponent<AudioSource>();
        wp_manager = FindObjectOfType<workshop_manager>();

        undo_redo_manager = FindObjectOfType<undo_redo>();
        ball = GameObject.FindGameObjectWithTag("Player");
        ball_con = ball.GetComponent<ball_control>();
        camera_controls = FindObjectOfType<orbit_camera>();
        grid = camera_controls.transform.Find("grid").GetComponent<MeshRenderer>();

        screenshot_camera = GameObject.FindGameObjectWithTag("screen_cam").GetComponent<Camera>();
        // Deactivated so that it renders only inside CaptureScreen.
        screenshot_camera.gameObject.SetActive(false);

        root_obj = GameObject.FindGameObjectWithTag("root");
        level_end = GameObject.FindGameObjectWithTag("level_end");

        loading_window = transform.Find( "loading" ).gameObject;
        editor_window = transform.Find( "editor" ).gameObject;
        game_test_window = transform.Find( "game_test" ).gameObject;
        level_complete_window = transform.Find( "level_win" ).gameObject;
        editor_main_window = editor_window.transform.Find( "main" ).gameObject;
        category_animator = editor_main_window.GetComponent<Animator>();
        editor_buttons_controls_window = editor_window.transform.Find( "buttons_controls" ).gameObject;
        editor_buttons_defailt_toggle = editor_buttons_controls_window.transform.Find( "panel/is_on" ).GetComponent<Toggle>();
        editor_cubes_controls_window = editor_window.transform.Find( "cubes_controls" ).gameObject;
        editor_cubes_control_use_phy_toggle = editor_cubes_controls_window.transform.Find( "use_phy" ).GetComponent<Toggle>();
        editor_get_obj_for_edit_window = editor_window.transform.Find( "get_for_edit" ).gameObject;
        camera_focus_window = editor_window.transform.Find( "camera_focus" ).gameObject;
        editor_send_to_workshop_window= editor_window.transform.Find( "send_to_workshop" ).gameObject;
        editor_workshop_title_field = editor_send_to_workshop_window.transform.Find( "window/title_field" ).GetComponent<InputField>();
        editor_workshop_description_field = editor_send_to_workshop_window.transform.Find( "window/description_field" ).GetComponent<InputField>();
        editor_workshop_send_as_new = editor_send_to_workshop_window.transform.Find( "window/send_as_new" ).GetComponent<Toggle>();
        editor_workshop_preview_img = editor_send_to_workshop_window.transform.Find( "window/preview_img" ).GetComponent<Image>();
       
        send_to_workshop_shade = editor_window.transform.Find( "send_to_workshop_shade" ).gameObject;
        send_to_workshop_ok_window = editor_window.transform.Find( "level_sended_to_workshop" ).gameObject;
        send_to_workshop_error_window = editor_window.transform.Find( "send_error_to_workshop" ).gameObject;
        send_to_workshop_error_need_save = editor_window.transform.Find( "send_error_need_save" ).gameObject;
        editor_controls_panel_window = editor_window.transform.Find( "controls" ).gameObject;
        editor_controls_panel_anim = editor_window.transform.Find( "controls" ).GetComponent<Animator>();
        undo_button = editor_controls_panel_window.transform.Find("panel/panel_undo/undo").gameObject;
        redo_button = editor_controls_panel_window.transform.Find("panel/panel_undo/redo").gameObject;

        editor_remove_objects_window = editor_window.transform.Find( "remove" ).gameObject;
        editor_remove_all_question_window = editor_window.transform.Find( "remove_all" ).gameObject;

        close_category_button = editor_main_window.transform.Find( "all/close" ).gameObject;
        button_scrolls[0] = editor_main_window.transform.Find( "all/categories" ).gameObject;
        button_scrolls[1] = editor_main_window.transform.Find( "all/static" ).gameObject;
        button_scrolls[2] = editor_main_window.transform.Find( "all/dynamic" ).gameObject;
        button_scrolls[3] = editor_main_window.transform.Find( "all/cubes" ).gameObject;

        editor_load_gui = editor_window.transform.Find( "load_gui" ).gameObject;
        editor_load_buttons_root = editor_load_gui.transform.Find( "panel/scroll/buttons" ).gameObject;
       
        editor_save_gui = editor_window.transform.Find( "save_gui" ).gameObject;
        editor_save_input_window = editor_save_gui.transform.Find( "save_input" ).gameObject;
        editor_save_input_field = editor_save_input_window.transform.Find( "panel/input" ).GetComponent<InputField>();
        editor_save_name_allready_window = editor_save_gui.transform.Find( "name_allready" ).gameObject;

        switch_objs_infos_scroll = editor_buttons_controls_window.transform.Find( "panel/scroll/buttons" ).gameObject;
        switch_edit_buttons = editor_main_window.transform.Find( "switch_edit_buttons" ).gameObject;

        loc = FindObjectOfType<localizator>();
        main_cam = GameObject.FindGameObjectWithTag( "MainCamera" ).GetComponent<Camera>();
        gizmo_camera = main_cam.transform.Find( "Camera" ).GetComponent<Camera>();


        // LoadObjsList has to run before FullButtons, because the buttons index into objs.
        // FullButtons itself waits until the end of the frame before building.
        LoadObjsList();
        StartCoroutine(FullButtons());
    }

    /// <summary>
    /// Opens the upload dialog only when the level has a name from a save or a load. Otherwise it
    /// shows the "needs save" window. A missing title or description gets a placeholder text before
    /// the fields are filled.
    /// </summary>
    public void SendLevelToWorkshop(){

        aud.PlayOneShot( click );

        if(level_workshop_name != null){

            aud.PlayOneShot( popup );
            // Reads the JPG that CaptureScreen wrote into the level's folder when it was saved.
            LoadPreviewWorkshopImg(level_workshop_name);
            editor_controls_panel_window.SetActive(false);
            editor_main_window.SetActive( false );
            state = "send_to_workshop";

            if(level_workshop_title == null){
                level_workshop_title = "Title";
            }

            if(level_workshop_description == null){
                level_workshop_description = "Description";
            }

            editor_workshop_title_field.text = level_workshop_title;
            editor_workshop_description_field.text = level_workshop_description;
            editor_send_to_workshop_window.SetActive(true);

        }else{
            send_to_workshop_error_need_save.SetActive(true);
            aud.PlayOneShot( popup );
        }
    }

    private void LoadPreviewWorkshopImg(string file_name){
        // The folder here is the literal "user_levels", while Save and SendToWorkshop use
        // user_folder, so the two must name the same folder. File.ReadAllBytes throws if the
        // preview file is absent.
        string file_path = Application.persistentDataPath + "/user_levels/" + file_name + "/" + file_name + ".jpg";
        // The 2×2 size is only a start, because LoadImage replaces it with the decoded image's
        // size.
        Texture2D t2d = new Texture2D(2, 2);
        t2d.LoadImage(File.ReadAllBytes(file_path));
        Sprite s = Sprite.Create(t2d, new Rect(0.0f, 0.0f, t2d.width, t2d.height), new Vector2(0.5f, 0.5f));
        editor_workshop_preview_img.sprite = s;
    }

    /// <summary>
    /// Hides the dialog and shows the blocking shade before handing the folder path, title,
    /// description and "send as new" flag to the workshop manager. SendToWorkshopOk and
    /// SendToWorkshopError are the methods that hide the shade again.
    /// </summary>
    public void SendToWorkshop(){
        aud.PlayOneShot( click );

        editor_send_to_workshop_window.SetActive( false );
        SendToWorkshopSade(true);
        wp_manager.SendLevel(this, Application.persistentDataPath + "/" + user_folder + "/" + level_workshop_name, level_workshop_title, level_workshop_description, editor_workshop_send_as_new.isOn);
    }

    public void SendToWorkshopSade(bool e){
        send_to_workshop_shade.SetActive(e);
    }

	/// <summary>
	/// Success result: removes the shade, shows the OK window and, if an achievements component
	/// exists in the scene, reports the upload to it.
	/// </summary>
	public void SendToWorkshopOk(){
		aud.PlayOneShot( popup );
        SendToWorkshopSade(false);
		send_to_workshop_ok_window.SetActive( true );

        steam_atchvments e = FindObjectOfType<steam_atchvments>();

        if(e!=null){
            e.SetLevelToWorkshop();
        }
	}

	public void SendToWorkshopError(){
		aud.PlayOneShot( popup );
        SendToWorkshopSade(false);
		send_to_workshop_error_window.SetActive( true );
	}

	/// <summary>
	/// Closes all four upload-related windows whichever one is open, and brings the editor back to
	/// building mode.
	/// </summary>
	public void CanselSendToWorkshop(){
		aud.PlayOneShot( click );
        send_to_workshop_error_need_save.SetActive( false );
		send_to_workshop_error_window.SetActive( false );
		send_to_workshop_ok_window.SetActive( false );
		editor_send_to_workshop_window.SetActive( false );

        editor_controls_panel_window.SetActive( true );
		editor_main_window.SetActive( true );
		state = "building";
	}

    /// <summary>
    /// Stored at once, and written into the level file by the next Save.
    /// </summary>
    public void SetTitle(string t){
        level_workshop_title = t;
    }

    public void SetDescription(string d){
        level_workshop_description = d;
    }

    /// <summary>
    /// dir -1 steps back and +1 steps forward. Update binds these to left Ctrl+Z and left Ctrl+X.
    /// </summary>
    public void UndoRedo(int dir){
        aud.PlayOneShot( click );
        undo_redo_manager.UndoRendo(dir);
    }

    /// <summary>
    /// Shows undo when the history position is above 0, and redo when it is below the number of
    /// recorded steps.
    /// </summary>
    void CheckUndoButtons(){
        if(undo_redo_manager.undo_rendo_step > 0){
            undo_button.SetActive(true);
        }else{
            undo_button.SetActive(false);
        }

        if(undo_redo_manager.undo_rendo_step < undo_redo_manager.list_count){
            redo_button.SetActive(true);
        }else{
            redo_button.SetActive(false);
        }
    }

	/// <summary>
	/// After an undo or redo, a delete while editing leaves edit mode through ApplyObjToEdit, which
	/// destroys the gizmo and clears obj_to_edit. After a move or rotate, the gizmo is snapped back
	/// onto the object so that the next drag starts from the restored pose.
	/// </summary>
	public void CheckStateAfterUndo(UndoRedoTupe t){
        if(t == UndoRedoTupe.delete && state == "edit"){
			ApplyObjToEdit();
		} 
		

		if(t == UndoRedoTupe.move || t == UndoRedoTupe.rotate){
            if(temp_gizmo!=null){
			    temp_gizmo.transform.position = obj_to_edit.transform.position;
			    temp_gizmo.transform.rotation = obj_to_edit.transform.rotation;
            }
		}
	}

    void LoadObjsList() {
        // The order returned here sets every prefab's index in objs, which the buttons rely on.
        objs = Resources.LoadAll<GameObject>("objects");
    }

    public void LoadMainMenu() {
        aud.PlayOneShot( click );
        LoadScene("main_menu");
    }

    void LoadScene(string s) {
        loading_window.SetActive(true);
        StartCoroutine(load(s));
    }

    /// <summary>
    /// Keeps the loading window up for 3 seconds of scaled time before starting the asynchronous
    /// scene load.
    /// </summary>
    IEnumerator load(string s) {
        yield return new WaitForSeconds( 3 );
        SceneManager.LoadSceneAsync(s);
    }

    public void CloseEditor() {
        LoadMainMenu();
    }

    void GameLose() {    
        // Sends the ball back to its checkpoint.
        ball_con.GoToChecPoint();
    }

    void GameWin() {
        level_complete_window.SetActive(true);
    }

    void SetNewCheckPintPos(Vector3 pos) {
        ball_con.SetNewCheckPointPos(pos);
    }

    /// <summary>
    /// Hides the editor UI, switches to game_test and then starts the simulation. Escape in Update
    /// or the StopTest button brings it back.
    /// </summary>
    public void TestGame() {
        aud.PlayOneShot( click );
        editor_window.SetActive(false);
        game_test_window.SetActive(true);
        state = "game_test";
        StartTestGame();
    }

    public void StopTest() {
        aud.PlayOneShot( click );
        editor_window.SetActive(true);
        game_test_window.SetActive(false);
        state = "building";
        StopTestGame();
    }

    /// <summary>
    /// Start positions are saved before SetPause(false), so every object records its editor pose
    /// before anything moves. Switches get their initial states after that.
    /// </summary>
    void StartTestGame() {
        grid.gameObject.SetActive(false);
        level_end.SetActive(false);
        GameObject orbit_camera = FindObjectOfType<orbit_camera>().gameObject;
        orbit_camera.SendMessage("StartGame", true, SendMessageOptions.DontRequireReceiver);
        SaveObjectsStartPositions();
        SetSwitchesStart();
        SetPause(false);
    }

    /// <summary>
    /// Pauses first and restores positions afterwards, so objects are put back while frozen. The
    /// finish is turned off and the camera leaves game mode last.
    /// </summary>
    void StopTestGame() {
        level_complete_window.SetActive(false);
        grid.gameObject.SetActive(true);
        level_end.SetActive(true);
        SetPause(true);
        SetObjectsToStart();

        GameObject finish = GameObject.FindGameObjectWithTag( "finish" );
        finish.SendMessage( "TurnOff", SendMessageOptions.DontRequireReceiver );

        GameObject orbit_camera = FindObjectOfType<orbit_camera>().gameObject;
        orbit_camera.SendMessage("StartGame", false, SendMessageOptions.DontRequireReceiver);
    }   

    /// <summary>
    /// Makes the ball and every object under root record their current pose, enables the finish and
    /// gives the death trigger the root transform. Each message is sent without requiring a
    /// receiver.
    /// </summary>
    public static void SaveObjectsStartPositions() {
        ball_control b_controls = FindObjectOfType<ball_control>();
        b_controls.SaveStartPos();
        GameObject root = GameObject.FindGameObjectWithTag( "root" );
        root.BroadcastMessage( "SaveStartPos", SendMessageOptions.DontRequireReceiver );
        GameObject finish = GameObject.FindGameObjectWithTag( "finish" );
        finish.SendMessage( "TurnOn", SendMessageOptions.DontRequireReceiver );
        death_trigger death = FindObjectOfType<death_trigger>();
        death.InitGame(root.transform);
    }

    public static void SetSwitchesStart() {
        button[] buttons = FindObjectsOfType<button>();
        for(int i = 0;i < buttons.Length;i++){
            buttons[i].StartSwitch();
        }
    }

    /// <summary>
    /// Undoes a test run: the ball and the objects under root return to their saved poses, the
    /// finish and death triggers are reset and every checkpoint is cleared.
    /// </summary>
    public static void SetObjectsToStart() {
        ball_control b_controls = FindObjectOfType<ball_control>();
        b_controls.GoToStartPos();
        GameObject root = GameObject.FindGameObjectWithTag( "root" );
        root.BroadcastMessage( "GoToStartPos", SendMessageOptions.DontRequireReceiver );
        finish_trigger finish_t = FindObjectOfType<finish_trigger>();
        finish_t.ResetFinish();
        death_trigger death_t = FindObjectOfType<death_trigger>();
        death_t.StopGame();
        check_point_trigger[] checks = FindObjectsOfType<check_point_trigger>();
        for(int i = 0; i < checks.Length;i++){
            checks[i].ResetCheckpoint();
        }
    }

    /// <summary>
    /// Pause is sent to the ball and broadcast through root. The camera always gets StartGame(true)
    /// before SetPause(p), whatever p is. StopTestGame therefore sends StartGame false afterwards,
    /// so that the camera ends up out of game mode.
    /// </summary>
    public static void SetPause(bool p) {
        GameObject ball = GameObject.FindGameObjectWithTag( "Player" );
        ball.SendMessage( "Pause", p, SendMessageOptions.DontRequireReceiver );
        GameObject root = GameObject.FindGameObjectWithTag( "root" );
        root.BroadcastMessage( "Pause", p, SendMessageOptions.DontRequireReceiver );
        orbit_camera cam = FindObjectOfType<orbit_camera>();
        cam.StartGame(true);
        cam.SetPause( p );
    }

    public void ResetCamera() {
        aud.PlayOneShot( click );
        camera_controls.ResetCamera();
    }

    /// <summary>
    /// Builds one button per prefab whose obj_info is not hidden, placed in the "buttons" child of
    /// the scroll for its category. Each button is labelled with the localized name at name_index
    /// and remembers its prefab index i.
    /// </summary>
    IEnumerator FullButtons() {
        yield return new WaitForEndOfFrame();
        for(int i = 0;i < objs.Length;i++) {
            if(!objs[i].GetComponent<obj_info>().hide){
                GameObject button = Instantiate(obj_button);
                obj_info obj_i = objs[i].GetComponent<obj_info>();
                button.transform.SetParent(button_scrolls[obj_i.category].transform.Find("buttons") );
                button.transform.localScale = Vector3.one;
                button.transform.Find("ico").GetComponent<Image>().sprite = obj_i.ico;
                button.transform.Find("name").GetComponent<Text>().text = loc.objs_lang[obj_i.name_index];
                button.GetComponent<obj_button>().obj_index = i;
                all_buttons.Add( button.GetComponent<Image>() );
                // Preselects the button for objs[0], and only when that prefab is not hidden.
                // Otherwise temp_build_obj stays null until the user picks a button.
                if(i == 0) {
                    ChoseObject(button);
                }
            }
        }
        // Building mode begins only after all buttons exist.
        state = "building";
    }
       

    void ClearButtons() {
        for(int i = 0; i < all_buttons.Count;i++) {
            Destroy(all_buttons[i].gameObject);
        }
        all_buttons.Clear();
    }

    /// <summary>
    /// Resets every button to the normal colour, highlights the one passed in and takes its prefab
    /// as the object to place. It plays the click sound even when FullButtons calls it.
    /// </summary>
    void ChoseObject(GameObject button) {
        aud.PlayOneShot( click );
        for(int i = 0;i < all_buttons.Count;i++) {
            all_buttons[i].color = button_normal_color;
            if(all_buttons[i].gameObject == button) {
                all_buttons[i].color = button_select_color;
            } 
        }
        temp_build_obj = objs[button.GetComponent<obj_button>().obj_index];   
    }

    void OpenCategory(int index) {
        aud.PlayOneShot( click );
        temp_category_index = index;
        category_animator.SetTrigger( "open" );
    }

    /// <summary>
    /// Activates exactly the scroll at temp_category_index. The close button is hidden only for
    /// index 0, the category list itself.
    /// </summary>
    void SwichCategory() {
        for(int i = 0;i < button_scrolls.Length;i++) {
            if(temp_category_index == 0) {
                close_category_button.SetActive(false);
            } else {
                close_category_button.SetActive(true);   
            }

            if(i == temp_category_index) {
                button_scrolls[i].SetActive(true);
            } else {
                 button_scrolls[i].SetActive(false);
            }
        }
    }

    public void OpenControlsPanel() {
        aud.PlayOneShot( click );
        // Toggles the panel animator's "open" bool, which flips the panel between its two states.
        if (!editor_controls_panel_anim.GetBool( "open" )) {
            editor_controls_panel_anim.SetBool( "open", true );
        } else {
            editor_controls_panel_anim.SetBool( "open", false );
        }
    }
              

    public void EnableGridSnapping(bool e) {
       aud.PlayOneShot( toggle_sound );
        snaping = e;
    }

    public void ShowGrid(bool e) {
       aud.PlayOneShot( toggle_sound );
        grid.enabled = e;
    }

	public void EditAfterCreate(bool e) {
		aud.PlayOneShot( toggle_sound );
		edit_after_create = e;
	}
   
    void Update() {

        // Escape ends a test run only in game_test mode.
        if(state == "game_test" && Input.GetKeyDown( KeyCode.Escape )) {
            StopTest();
        }

        // Undo and redo shortcuts work only in edit, building and remove modes, and only with the
        // left Ctrl key.
        if((state == "edit" || state == "building" || state == "remove") && (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Z)) )
		{
			UndoRedo(-1);
		}

        if((state == "edit" || state == "building" || state == "remove") && (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.X)) )
		{
			UndoRedo(1);
		}

        // Hover is tested against the gizmo every frame. A press over a handle starts the matching
        // drag and switches to move mode. The move block below then runs in the same frame with a
        // zero delta, because Init*Gizmo has just reset last_mouse_pos.
        if(state == "edit") {
            CheckGizmo(Input.mousePosition);
            if(temp_gizmo_trigger != null && Input.GetMouseButtonDown(0)) {

                aud.PlayOneShot( anhor_click );

                if(temp_gizmo_trigger.gt == GizmoType.move) {
                    InitMoveGizmo(Input.mousePosition);
                }

                if(temp_gizmo_trigger.gt == GizmoType.rotate) {
                    InitRotateGizmo(Input.mousePosition);
                }

                if(temp_gizmo_trigger.gt == GizmoType.scale) {
                    InitScaleGizmo(Input.mousePosition);
                }
            }
        }


        if(state == "building") {
            // Clicks over UI elements are ignored, so pressing an editor button never places an
            // object behind it.
            if(!EventSystem.current.IsPointerOverGameObject()) {
                if(Input.GetMouseButtonDown(0)) {
                    CreateObject(Input.mousePosition,null);
                }
            }
        }

        if(state == "camera_focus") {
            if(!EventSystem.current.IsPointerOverGameObject()) {
                if(Input.GetMouseButtonDown(0)) {
                    FocusCameraToObject(Input.mousePosition);
                }
            }
        }

        if(state == "remove") {
            if(!EventSystem.current.IsPointerOverGameObject()) {
                if(Input.GetMouseButtonDown(0)) {
                    RemoveObject(Input.mousePosition);
                }
            }
        }

        if(state == "select_for_edit") {
            if(!EventSystem.current.IsPointerOverGameObject()) {
                if(Input.GetMouseButtonDown(0)) {
                    PickObjToEdit(Input.mousePosition);
                }
            }
        }

        if(state == "edit_button") {
            if(!EventSystem.current.IsPointerOverGameObject()) {
                if(Input.GetMouseButtonDown(0)) {
                    AddOrRemoveObjToSwitch(Input.mousePosition);
                }
            }
        }

        // Each frame of a drag applies the delta for the grabbed handle type. Mouse-up completes
        // the undo record with the final position, rotation and scale, and returns to edit mode.
        if(state == "move") {

            if(temp_gizmo_trigger.gt == GizmoType.move) {
                MoveGizmo(Input.mousePosition);
            }

            if(temp_gizmo_trigger.gt == GizmoType.rotate) {
                RotateGizmo(Input.mousePosition);
            }

            if(temp_gizmo_trigger.gt == GizmoType.scale){
                ScaleGizmo(Input.mousePosition);
            }

            if(Input.GetMouseButtonUp(0)) {

                aud.PlayOneShot( anhor_click_off );

                state = "edit";
                temp_gizmo_trigger.Select(false);
                temp_gizmo_trigger = null;

                temp_undo.pos = obj_to_edit.transform.position;
                temp_undo.rot = obj_to_edit.transform.rotation;
                temp_undo.scale = obj_to_edit.transform.localScale;
                undo_redo_manager.RegisterUndoRendo(temp_undo);
                temp_undo = null;
            }

            // The object follows the gizmo's position and rotation every frame of a drag,
            // including the release frame. Scale is not copied here, because ScaleGizmo writes the
            // object's scale directly.
            obj_to_edit.transform.position = temp_gizmo.transform.position;
            obj_to_edit.transform.rotation = temp_gizmo.transform.rotation;
        }
    }

    /// <summary>
    /// Places a new object under root and records a create step for undo. With trs null, it places
    /// the selected prefab where the screen ray hits, or 10 units in front of the screen centre if
    /// nothing is hit within 1000 units. With trs set, as in DuplicateObject, the prefab, position
    /// and rotation come from trs. The position is snapped in both cases.
    /// </summary>
    GameObject CreateObject(Vector3 screen_pos,ObjTransform trs) {
        aud.PlayOneShot( create_sound );
        RaycastHit hit;
        Ray ray = main_cam.ScreenPointToRay(screen_pos);
        Physics.Raycast(ray, out hit, 1000);
        GameObject obj_to_const = temp_build_obj;
        Vector3 creat_pos = main_cam.ScreenToWorldPoint( new Vector3( Screen.width / 2, Screen.height / 2, 10 ) );
        if(hit.collider != null) {
            creat_pos = hit.point;
        }
        Quaternion r = Quaternion.identity;

        if(trs != null){
            obj_to_const = trs.obj;
            creat_pos = trs.pos;
            r = trs.rot;
        }

        GameObject temp_go = Instantiate( obj_to_const, GetSnapPos( creat_pos ), r );
        // Copies the source's name so that Save stores a name that Load can match against a prefab
        // name.
        temp_go.name = obj_to_const.name;
        temp_go.transform.SetParent( root_obj.transform );
        // The new object always ends up with an obj_id whose SetID receives an empty string,
        // whether or not the source already had one.
        obj_id o_id = temp_go.GetComponent<obj_id>();
        if(o_id == null) {
            temp_go.AddComponent<obj_id>().SetID(string.Empty);
        } else {
            o_id.SetID(string.Empty);
        }
        // Edit mode is entered before the switch button is made and before the undo step is
        // recorded.
        if(edit_after_create){
            GetObjToEdit(temp_go, temp_go.GetComponent<obj_info>());
        }
        button is_switch = temp_go.GetComponent<button>();
        if(is_switch != null){
            CreateButtonForSwitch(is_switch);
        }

        temp_undo = new UndoRendo();
        temp_undo.action = UndoRedoTupe.create;
        temp_undo.obj_id = temp_go.GetComponent<obj_id>().id;
        temp_undo.obj = temp_go;
        temp_undo.obj_name = temp_go.name;
        temp_undo.pos = temp_go.transform.position;
        temp_undo.rot = temp_go.transform.rotation;
        temp_undo.scale = temp_go.transform.localScale;
        undo_redo_manager.RegisterUndoRendo(temp_undo);
        temp_undo = null;

        return temp_go;
    }

    /// <summary>
    /// Adds an editor button for switch b under switch_edit_buttons. Init receives that container's
    /// RectTransform.
    /// </summary>
    public void CreateButtonForSwitch(button b){

        GameObject button = Instantiate(switch_edit_button);
        button.transform.SetParent(switch_edit_buttons.transform );
        button.transform.localScale = Vector3.one;
        button.GetComponent<edit_switch_button>().target = b;
        button.GetComponent<edit_switch_button>().Init(switch_edit_buttons.GetComponent<RectTransform>() );
    }

    /// <summary>
    /// Needs an object under edit and does nothing for objects whose can_duplicate is false. For
    /// example, a source at (3,0,5) with the offset option on is copied to (4,0,6) and then
    /// snapped. The copy takes over the gizmo, and GetObjToEdit destroys any previous gizmo, so
    /// only one gizmo remains.
    /// </summary>
    public void DuplicateObject() {
        aud.PlayOneShot( click );
        if(obj_to_edit.GetComponent<obj_info>().can_duplicate) {
            ObjTransform t = new ObjTransform();
            t.obj = obj_to_edit;
            t.pos = obj_to_edit.transform.position;
            if (move_duplacate){
                t.pos.x ++;
                t.pos.z ++;
            }
            t.rot = obj_to_edit.transform.rotation;
            GameObject temp_go = CreateObject( Vector3.zero,t);
            GetObjToEdit( temp_go, temp_go.GetComponent<obj_info>() );
        }
    }


	public void MoveDuplicateToOne(bool m){
		aud.PlayOneShot( toggle_sound );
		move_duplacate = m;
	}

    public void GoToFocusCamera() {
        aud.PlayOneShot( click );
        editor_main_window.SetActive(false);
        camera_focus_window.SetActive(true);
        state = "camera_focus";
    }

    /// <summary>
    /// The hit is resolved to the obj_info on the collider or one of its parents, so clicking any
    /// child part works. The camera is aimed at that object's pivot.
    /// </summary>
    void FocusCameraToObject(Vector3 screen_pos) {
        RaycastHit hit;
        Ray ray = main_cam.ScreenPointToRay(screen_pos);
        if(Physics.Raycast(ray, out hit, 1000,def_layer)) {
            obj_info info_target = hit.collider.GetComponentInParent<obj_info>();
            if(info_target != null) {
                camera_controls.SetNewTargetPoint(info_target.gameObject.transform.position);
            }
        }
    }

    public void CloseCameraFocus() {
        aud.PlayOneShot( click );
        editor_main_window.SetActive(true);
        camera_focus_window.SetActive(false);
        state = "building";
    }      

    public void GoToRemoveObjects() {
        aud.PlayOneShot( click );
        editor_main_window.SetActive(false);
        editor_remove_objects_window.SetActive(true);
        state = "remove";
    }

    public void CanselRemoveObjects() {
        aud.PlayOneShot( click );
        editor_main_window.SetActive(true);
        editor_remove_objects_window.SetActive(false);
        state = "building";
    }

    /// <summary>
    /// Deletes the clicked object only when its obj_info marks it deletable.
    /// </summary>
    void RemoveObject(Vector3 screen_pos) {
        RaycastHit hit;
        Ray ray = main_cam.ScreenPointToRay(screen_pos);
        if(Physics.Raycast(ray, out hit, 1000, def_layer)) {
            obj_info info_target = hit.collider.GetComponentInParent<obj_info>();
            if(info_target != null && info_target.deletable) {
                DeleteObject(info_target.gameObject);
            }
        }
    }

    /// <summary>
    /// Records a delete step with the object's id, name and full pose before destroying it, so that
    /// undo has the data it needs to restore it.
    /// </summary>
    void DeleteObject(GameObject o){
        temp_undo = new UndoRendo();
        temp_undo.action = UndoRedoTupe.delete;
        temp_undo.obj_id = o.GetComponent<obj_id>().id;
        temp_undo.obj = o;
        temp_undo.obj_name = o.name;
        temp_undo.pos = o.transform.position;
        temp_undo.rot = o.transform.rotation;
        temp_undo.scale = o.transform.localScale;
        undo_redo_manager.RegisterUndoRendo(temp_undo);
        Destroy(o);
        temp_undo = null;


        // o goes at the end of the frame, so it is still counted here.
        if(root_obj.transform.childCount == 1) {
            // When the last placed object goes, the save name and workshop data are forgotten too,
            // so the next save asks for a new name.
            temp_save_file_name = string.Empty;
            ClearWorkshopData();
        }
    }

    /// <summary>
    /// Asks for confirmation before clearing the level.
    /// </summary>
    public void RemoveCurLevel() {
		aud.PlayOneShot( popup );
        editor_remove_objects_window.SetActive( false );
        editor_remove_all_question_window.SetActive( true );
        state = "remove_all";
    }

    /// <summary>
    /// Clears the level and then reuses the cancel path to restore the editor windows, so the click
    /// sound plays twice.
    /// </summary>
    public void YesRemoveAllLevel() {
        aud.PlayOneShot( click );
        RemoveAll();
        CanselRemoveAllLevel();
    }

    public void CanselRemoveAllLevel() {
        aud.PlayOneShot( click );
        editor_main_window.SetActive( true );
        editor_remove_all_question_window.SetActive( false );
        editor_remove_objects_window.SetActive( false );
        state = "building";
    }

    /// <summary>
    /// Static, so that Load can call it as well. It clears the undo history, destroys every
    /// deletable obj_info object under root, destroys all switch editor buttons under the GUI path
    /// when that path exists, and resets workshop data on the constructor if there is one. Destroy
    /// takes effect only at the end of the frame. The child list is taken before Load instantiates
    /// anything, so objects loaded in the same frame are not caught.
    /// </summary>
    public static void RemoveAll() {
        undo_redo history = FindObjectOfType<undo_redo>();
        if(history != null) {
            history.ClearUndoRendo();
        }
        Transform switch_buttons_root = GameObject.FindGameObjectWithTag( "GUI" ).transform.Find( "editor/main/switch_edit_buttons" );
        GameObject root = GameObject.FindGameObjectWithTag( "root" );
        obj_info[] obj_infos = root.GetComponentsInChildren<obj_info>();
        for(int i = 0;i < obj_infos.Length;i++) {
            if(obj_infos[i].deletable) {
                Destroy( obj_infos[i].gameObject );
            }
        }

        if(switch_buttons_root != null) {
            edit_switch_button[] e_s_b = switch_buttons_root.GetComponentsInChildren<edit_switch_button>();
            for(int i = 0;i < e_s_b.Length;i++) {
                
                Destroy(e_s_b[i].gameObject);
                
            }
        }

        constructor edit = FindObjectOfType<constructor>();
		if(edit != null){
			edit.ClearWorkshopData();
		}
    }

    /// <summary>
    /// Returns the level to the "never saved" state, which disables workshop upload until the next
    /// save or load.
    /// </summary>
    public void ClearWorkshopData(){
        temp_save_file_name = string.Empty;
        level_workshop_title = null;
        level_workshop_name = null;
        level_workshop_description = null;
    }


    /// <summary>
    /// Enters switch editing. Every switchable object is painted yellow first, with its colours
    /// saved, and FullSwitchScroll then paints the objects already linked to butt blue over that.
    /// </summary>
    public void EditSwitch(button butt) {
        aud.PlayOneShot( click );
        editor_controls_panel_window.SetActive(false);
        editor_main_window.SetActive(false);
        editor_buttons_controls_window.SetActive(true);
        state = "edit_button";
        switch_for_edit = butt;
        PaintAllSwitchableObjs();
        FullSwitchScroll( butt );
        editor_buttons_defailt_toggle.isOn = butt.is_on_on_start;
    }

    /// <summary>
    /// Ignored when no switch is being edited.
    /// </summary>
    public void DefaultIsOnSwitch(bool b) {
        if(switch_for_edit != null) {
            switch_for_edit.is_on_on_start = b;
        }
    }

    /// <summary>
    /// Leaves switch editing in three steps: the lines are destroyed, the saved colours are
    /// restored and the scroll buttons are removed.
    /// </summary>
    public void ApplyEditSwitch() {
        aud.PlayOneShot( click );
        ClearSwitchLines();
        PaintAllSwitchableObjsBack();
        ClearSwitchButtons();

		switch_for_edit = null;
        editor_controls_panel_window.SetActive(true);
        editor_main_window.SetActive(true);
        editor_buttons_controls_window.SetActive(false);
        state = "building";
    }

    void ClearSwitchButtons() {
        switch_obj_info[] sw_buttons = switch_objs_infos_scroll.GetComponentsInChildren<switch_obj_info>();
        for(int i = 0;i < sw_buttons.Length;i++) {
            Destroy(sw_buttons[i].gameObject);
        }
    }

    /// <summary>
    /// Every renderer's colour is pushed onto its list before it turns yellow. Objects are visited
    /// in tag-search order, and renderers in child order.
    /// </summary>
    void PaintAllSwitchableObjs() {
        GameObject[] switchables = GameObject.FindGameObjectsWithTag( "switchable" );
        for(int i = 0;i < switchables.Length;i++) {
            MeshRenderer[] meshrenders = switchables[i].GetComponentsInChildren<MeshRenderer>();
            for(int v = 0; v < meshrenders.Length;v++) {
                switchable_objs_colors.Add( meshrenders[v].material.color );
                meshrenders[v].material.color = Color.yellow;
            }
            SkinnedMeshRenderer[] skin_rendere = switchables[i].GetComponentsInChildren<SkinnedMeshRenderer>();
            for(int v = 0; v < skin_rendere.Length;v++) {
                switchable_objs_skined_colors.Add( skin_rendere[v].material.color );
                skin_rendere[v].material.color = Color.yellow;
            }
        }
    }

    /// <summary>
    /// Clicking a linked object unlinks it through RemoveObjSwitch. Clicking an unlinked object
    /// links it with default state off. Only obj_info objects tagged switchable count, and each one
    /// needs an obj_id.
    /// </summary>
    void AddOrRemoveObjToSwitch(Vector3 screen_pos) {
        RaycastHit hit;
        Ray ray = main_cam.ScreenPointToRay( screen_pos );
        if(Physics.Raycast( ray, out hit, 1000,def_layer)) {

            obj_info info_target = hit.collider.GetComponentInParent<obj_info>();
            if(info_target != null && info_target.CompareTag( "switchable" )) {
                GameObject trans = info_target.gameObject;
                // The unlink check runs first, so the same object is never added twice.
                if(RemoveObjSwitch(trans)){
                    return;
                }

                aud.PlayOneShot( add_obj_to_swith_sound );
                SwitchObject temp = new SwitchObject();
                temp.obj = trans;
                temp.is_on = false;
                temp.id = trans.GetComponent<obj_id>().id;
                switch_for_edit.objs.Add(temp);
                AddSwitchButton(temp);
            
            }
        }
    }

    /// <summary>
    /// Adds the scroll row for a linked object, labelled with its localized name and showing its
    /// default state. It then draws the connecting line and paints the object blue.
    /// </summary>
    void AddSwitchButton(SwitchObject t) {
        GameObject sw_but = Instantiate(switch_obj_button);
        sw_but.transform.SetParent(switch_objs_infos_scroll.transform);
        sw_but.transform.localScale = Vector3.one;
        sw_but.GetComponent<switch_obj_info>().target = t.obj;
        sw_but.transform.Find("name").GetComponent<Text>().text = loc.objs_lang[t.obj.GetComponent<obj_info>().name_index];
        sw_but.transform.Find("default").GetComponent<Toggle>().isOn = t.is_on;
        PaintLineForSwitchObj(switch_for_edit.gameObject,t.obj);
        PaintSwitchObjToBlue(t.obj);
    }

    /// <summary>
    /// Destroys every scroll row whose target is o.
    /// </summary>
    void RemoveSwitchButton(GameObject o) {
        switch_obj_info[] switch_objs_infos = switch_objs_infos_scroll.GetComponentsInChildren<switch_obj_info>();
        for(int i = 0;i < switch_objs_infos.Length;i++) {
           if(switch_objs_infos[i].target == o) {
                Destroy(switch_objs_infos[i].gameObject);
           }
        }
    }

    /// <summary>
    /// Unlinked objects return to yellow, the "switchable" highlight, rather than to their own
    /// colour. Their own colours come back only in ApplyEditSwitch.
    /// </summary>
    void PaintSwitchableObjToYelow(GameObject o) {
        MeshRenderer[] meshrenders = o.GetComponentsInChildren<MeshRenderer>();
        for(int v = 0; v < meshrenders.Length;v++) {
            meshrenders[v].material.color = Color.yellow;
        }
        SkinnedMeshRenderer[] skin_rendere = o.GetComponentsInChildren<SkinnedMeshRenderer>();
        for(int v = 0; v < skin_rendere.Length;v++) {
            skin_rendere[v].material.color = Color.yellow;
        }
    }

    /// <summary>
    /// Entries with a live object reference get a row directly. Entries without one are resolved by
    /// id, and entries with no matching object are dropped. For example, with entries [A, B
    /// missing, C], B is removed at i = 1 and i-- means the next pass looks at index 1 again, which
    /// now holds C.
    /// </summary>
    void FullSwitchScroll(button b){
        for(int i = 0;i < b.objs.Count;i++){
             if(b.objs[i].obj != null) {
                AddSwitchButton( b.objs[i] );
             } else {
                GameObject t = FindObjById( b.objs[i].id );  
                if(t != null) {
                    b.objs[i].obj = t;
                    AddSwitchButton( b.objs[i] );
                } else {
                    b.objs.Remove( b.objs[i] );
                    i--;
                }
            }
        }
    }

    /// <summary>
    /// Returns the first switchable object under root with this id, or null if there is none.
    /// </summary>
    GameObject FindObjById(string id) {
        obj_id[] all_comps = root_obj.GetComponentsInChildren<obj_id>();
        for(int i = 0; i < all_comps.Length;i++) {
            if((all_comps[i].id) == id && (all_comps[i].gameObject.tag == "switchable")) {
                return all_comps[i].gameObject;
            }
        }
        return null;
    }

    void PaintSwitchObjToBlue(GameObject o) {
        MeshRenderer[] meshrenders = o.GetComponentsInChildren<MeshRenderer>();
        for(int v = 0; v < meshrenders.Length;v++) {
            meshrenders[v].material.color = Color.blue;
        }
        SkinnedMeshRenderer[] skin_rendere = o.GetComponentsInChildren<SkinnedMeshRenderer>();
        for(int v = 0; v < skin_rendere.Length;v++) {
            skin_rendere[v].material.color = Color.blue;
        }

    }

    /// <summary>
    /// Draws a line from 0.5 units above the switch to the target's pivot. Both ends are fixed when
    /// the line is made.
    /// </summary>
    void PaintLineForSwitchObj(GameObject root,GameObject target) {
        SwitchLine temp_line = new SwitchLine();
        temp_line.target = target;
        GameObject temp = Instantiate(switch_line_obj);
        LineRenderer lr = temp.GetComponent<LineRenderer>();
        lr.SetPosition(0,root.transform.position + new Vector3(0f,0.5f,0f));
        lr.SetPosition(1,target.transform.position);
        temp_line.line = lr;
        switch_lines.Add(temp_line);
    }

    void RemoveLineWithSwichObj(GameObject o) {
        for(int i = 0;i < switch_lines.Count;i++) {
           if(switch_lines[i].target == o) {
                Destroy(switch_lines[i].line.gameObject);
                switch_lines.Remove(switch_lines[i]);
           }
        }
    }

    void ClearSwitchLines() {
        for(int i = 0;i < switch_lines.Count;i++){
            Destroy(switch_lines[i].line.gameObject);
        }
        switch_lines.Clear();
    }

    /// <summary>
    /// Colours are restored by position in the saved lists. This depends on finding the same
    /// switchable objects and renderers in the same order as PaintAllSwitchableObjs did. Both lists
    /// are emptied afterwards, ready for the next session.
    /// </summary>
    void PaintAllSwitchableObjsBack() {
        GameObject[] switchables = GameObject.FindGameObjectsWithTag( "switchable" );
        int counter_mesh = 0;
        int counter_skin = 0;
        for(int i = 0;i < switchables.Length;i++) {
            SkinnedMeshRenderer[] skin_rendere = switchables[i].GetComponentsInChildren<SkinnedMeshRenderer>();
            for(int v = 0; v < skin_rendere.Length;v++) {
                skin_rendere[v].material.color = switchable_objs_skined_colors[counter_skin];
                counter_skin ++;
            }            
            MeshRenderer[] meshrenders = switchables[i].GetComponentsInChildren<MeshRenderer>();
            for(int v = 0; v < meshrenders.Length;v++) {
                meshrenders[v].material.color = switchable_objs_colors[counter_mesh];
                counter_mesh ++;
            }
        }
        switchable_objs_skined_colors.Clear();
        switchable_objs_colors.Clear();
    }

    /// <summary>
    /// Sets the edited switch's triggered flag, which Save writes out as is_trigger.
    /// </summary>
    public void SwitchIsSwitchOrTrigger(bool e){
        aud.PlayOneShot( toggle_sound );
        switch_for_edit.triggered = e;
    }

    void ShowButtonObj(GameObject t){
        // Centres the orbit camera on t.
        camera_controls.SetNewTargetPoint( t.transform.position );

    }

    /// <summary>
    /// Marks every entry of the edited switch that refers to t as on by default.
    /// </summary>
    void SwitchButtonObjOn(GameObject t) {
        aud.PlayOneShot( toggle_sound );
        for(int i = 0;i < switch_for_edit.objs.Count;i++){
            if(t ==  switch_for_edit.objs[i].obj){
                switch_for_edit.objs[i].is_on = true;
            }
        }
    }

    void SwitchButtonObjOff(GameObject t) {
        aud.PlayOneShot( toggle_sound );
        for(int i = 0;i < switch_for_edit.objs.Count;i++) {
            if(t == switch_for_edit.objs[i].obj) {
                switch_for_edit.objs[i].is_on = false;
            }
        }
    }

    /// <summary>
    /// Removes only the first entry that refers to t. It undoes everything AddSwitchButton did for
    /// that entry (row, colour and line) and returns true, or returns false if t is not linked.
    /// </summary>
    bool RemoveObjSwitch(GameObject t) {
        for(int i = 0; i < switch_for_edit.objs.Count; i++) {
       
                if(t == switch_for_edit.objs[i].obj) {
                    aud.PlayOneShot( remove_obj_from_switch );
                    RemoveSwitchButton(switch_for_edit.objs[i].obj);
                    PaintSwitchableObjToYelow(switch_for_edit.objs[i].obj);
                    RemoveLineWithSwichObj(switch_for_edit.objs[i].obj);
                    switch_for_edit.objs.Remove(switch_for_edit.objs[i]);
                    return true;
                }
        }
        return false;
    }

    public void GoToPickForEdit() {
        aud.PlayOneShot( click );
        editor_main_window.SetActive(false);
        editor_get_obj_for_edit_window.SetActive(true);
        state = "select_for_edit";
    }

    public void CanselPickToEdit() {
        aud.PlayOneShot( click );
        editor_main_window.SetActive(true);
        editor_get_obj_for_edit_window.SetActive(false);
        state = "building";
    }

    /// <summary>
    /// Picks by ray on def_layer and resolves to the obj_info on the collider or a parent, so
    /// clicking any child part selects the whole object.
    /// </summary>
    void PickObjToEdit(Vector3 screen_pos) {
        RaycastHit hit;
        Ray ray = main_cam.ScreenPointToRay(screen_pos);
        if(Physics.Raycast(ray, out hit, 1000,def_layer)) {
            obj_info info_target = hit.collider.GetComponentInParent<obj_info>();
            if(info_target != null) {
                GetObjToEdit(info_target.gameObject,info_target);
            }
        }
    }

    /// <summary>
    /// Swaps the editor UI for the edit controls and spawns a fresh gizmo at the object's pose,
    /// destroying any earlier one. The scale and rotate handles are switched on only when obj_info
    /// allows them. The physics toggle is shown, and set from use_physics, only for objects that
    /// have a phy_obj.
    /// </summary>
    void GetObjToEdit(GameObject o, obj_info info) {
        aud.PlayOneShot( anhor_click );
        editor_get_obj_for_edit_window.SetActive(false);
        editor_main_window.SetActive(false);
        editor_cubes_controls_window.SetActive(true);

        if(temp_gizmo!=null){
        Destroy(temp_gizmo);
        }
        temp_gizmo = Instantiate(gizmo_move,o.transform.position,o.transform.rotation);
        if(info.scalable){
            temp_gizmo.transform.Find("scale_x").gameObject.SetActive(true);
            temp_gizmo.transform.Find("scale_y").gameObject.SetActive(true);
            temp_gizmo.transform.Find("scale_z").gameObject.SetActive(true);
        }

        if(info.rotatable){
            temp_gizmo.transform.Find("rotate_x").gameObject.SetActive(true);
            temp_gizmo.transform.Find("rotate_y").gameObject.SetActive(true);
            temp_gizmo.transform.Find("rotate_z").gameObject.SetActive(true);
        }

        obj_to_edit = o;

        phy_obj ph_obj = o.GetComponent<phy_obj>();

        if(ph_obj == null ){
            editor_cubes_control_use_phy_toggle.gameObject.SetActive(false );
        }else{
            editor_cubes_control_use_phy_toggle.gameObject.SetActive(true );
            editor_cubes_control_use_phy_toggle.isOn = ph_obj.use_physics;
        }

        state = "edit";
    }

    /// <summary>
    /// Leaves edit mode, destroys the gizmo and forgets the edited object.
    /// </summary>
    public void ApplyObjToEdit() {
        aud.PlayOneShot( click );
        editor_main_window.SetActive(true);
        editor_cubes_controls_window.SetActive(false);
        state = "building";
        Destroy(temp_gizmo);
        obj_to_edit = null;
    }

    /// <summary>
    /// Changes use_physics directly, without adding an undo step.
    /// </summary>
    public void UsePhysicsChange(bool b) {
        phy_obj ph_obj = obj_to_edit.GetComponent<phy_obj>();
        if(ph_obj != null) {
            ph_obj.use_physics = b;
        }
    }

    /// <summary>
    /// Sends the object to the world origin through the gizmo and records a move step with the old
    /// and new positions. Neither snapping nor clamping applies here.
    /// </summary>
    public void ResetPosition() {
        aud.PlayOneShot( click );
        temp_undo = new UndoRendo();
        temp_undo.action = UndoRedoTupe.move;
        temp_undo.obj = obj_to_edit;
        temp_undo.obj_id = obj_to_edit.GetComponent<obj_id>().id;
        temp_undo.old_pos = obj_to_edit.transform.position;

        temp_gizmo.transform.position = Vector3.zero;
        obj_to_edit.transform.position = temp_gizmo.transform.position;

        temp_undo.pos = obj_to_edit.transform.position;
        undo_redo_manager.RegisterUndoRendo(temp_undo);
        temp_undo = null;
    }

    public void ResetRotatin() {
        aud.PlayOneShot( click );
        temp_undo = new UndoRendo();
        temp_undo.action = UndoRedoTupe.rotate;
        temp_undo.obj = obj_to_edit;
        temp_undo.obj_id = obj_to_edit.GetComponent<obj_id>().id;
        temp_undo.old_rot = obj_to_edit.transform.rotation;

        // Resets the rotation through the gizmo, so that the next drag starts from identity.
        temp_gizmo.transform.rotation = Quaternion.identity;
        obj_to_edit.transform.rotation = temp_gizmo.transform.rotation;

        temp_undo.rot = obj_to_edit.transform.rotation;
        undo_redo_manager.RegisterUndoRendo(temp_undo);
        temp_undo = null;
    }

    /// <summary>
    /// The gizmo is left alone, because the object's scale is never copied from it.
    /// </summary>
    public void ResetScale() {
        aud.PlayOneShot( click );
        temp_undo = new UndoRendo();
        temp_undo.action = UndoRedoTupe.scale;
        temp_undo.obj = obj_to_edit;
        temp_undo.obj_id = obj_to_edit.GetComponent<obj_id>().id;
        temp_undo.old_scale = obj_to_edit.transform.localScale;

        obj_to_edit.transform.localScale = Vector3.one;

        temp_undo.scale = obj_to_edit.transform.localScale;
        undo_redo_manager.RegisterUndoRendo(temp_undo);
        temp_undo = null;
    }

    public void RotateObjectToNinety() {
        aud.PlayOneShot( click );
        temp_undo = new UndoRendo();
        temp_undo.action = UndoRedoTupe.rotate;
        temp_undo.obj = obj_to_edit;
        temp_undo.obj_id = obj_to_edit.GetComponent<obj_id>().id;
        temp_undo.old_rot = obj_to_edit.transform.rotation;

        // Transform.Rotate defaults to local space, so this turns 90° about the gizmo's own up
        // axis.
        temp_gizmo.transform.Rotate(Vector3.up,90);
        obj_to_edit.transform.rotation = temp_gizmo.transform.rotation;

        temp_undo.rot = obj_to_edit.transform.rotation;
        undo_redo_manager.RegisterUndoRendo(temp_undo);
        temp_undo = null;
    }

    public void RemoveEditableObject() {
        aud.PlayOneShot( click );
        // The method leaves edit mode whether or not the object could be deleted.
        if(obj_to_edit.GetComponent<obj_info>().deletable){

            DeleteObject(obj_to_edit);
        }
        ApplyObjToEdit();
    }

    // гизмо

    void InitScaleGizmo(Vector3 screen_pos) {
        // Starts a scale drag. screen_vector points in screen pixels from a spot 3 units along the
        // handle's forward direction back to the handle. Dragging toward the handle's tip
        // therefore gives a negative dot product, which ScaleGizmo turns into growth.
        state = "move";
        last_mouse_pos = screen_pos;
        temp_scale_vector = obj_to_edit.transform.localScale;

        Vector3 screen_gizmo_pos_vector =  main_cam.WorldToScreenPoint( temp_gizmo_trigger.transform.position );
        Vector3 screen_forward_gizmo_pos_vector = main_cam.WorldToScreenPoint( temp_gizmo_trigger.transform.position + temp_gizmo_trigger.transform.forward * 3 );
        screen_vector = ( screen_gizmo_pos_vector - screen_forward_gizmo_pos_vector ).normalized;
        temp_undo = new UndoRendo();
        temp_undo.action = UndoRedoTupe.scale;
        temp_undo.obj = obj_to_edit;
        temp_undo.obj_id = obj_to_edit.GetComponent<obj_id>().id;
        // The old scale is captured now. Mouse-up in Update adds the new values and registers the
        // step.
        temp_undo.old_scale = obj_to_edit.transform.localScale;
    }

    void ScaleGizmo(Vector3 screen_pos) {
        // Worked example: a 40-pixel drag toward the handle's tip gives dot = -40 and d = -10. The
        // scale then grows by axis × 1.0.
        float d = Vector3.Dot( GetMouseDelta( screen_pos ), screen_vector );
        d /= 4f;
        temp_scale_vector += temp_gizmo_trigger.axis * (-d * 0.1f);
        obj_to_edit.transform.localScale = temp_scale_vector;
        // Snapping is applied to the scale as written, while temp_scale_vector keeps the unsnapped
        // sum.
        obj_to_edit.transform.localScale = GetSnapPos( obj_to_edit.transform.localScale );
    }


    /// <summary>
    /// Starts a move drag from the gizmo's current position. The screen direction is set up the
    /// same way as for scaling, and the old position goes into the undo record.
    /// </summary>
    void InitMoveGizmo(Vector3 screen_pos) {
        state = "move";
        last_mouse_pos = screen_pos;
        temp_move_vector = temp_gizmo.transform.position;

        Vector3 screen_gizmo_pos_vector =  main_cam.WorldToScreenPoint( temp_gizmo_trigger.transform.position );
        Vector3 screen_forward_gizmo_pos_vector = main_cam.WorldToScreenPoint( temp_gizmo_trigger.transform.position + temp_gizmo_trigger.transform.forward * 3 );
        screen_vector = ( screen_gizmo_pos_vector - screen_forward_gizmo_pos_vector ).normalized;

        temp_undo = new UndoRendo();
        temp_undo.action = UndoRedoTupe.move;
        temp_undo.obj = obj_to_edit;
        temp_undo.obj_id = obj_to_edit.GetComponent<obj_id>().id;
        temp_undo.old_pos = obj_to_edit.transform.position;
    }

    void MoveGizmo(Vector3 screen_pos) {
        
        // Same projection as scaling, but the handle's local axis is converted to world space
        // through the gizmo's rotation. With sensitivity 0.1, a 40-pixel drag toward the tip gives
        // d = -10, a 1.0-unit step.
        float d = Vector3.Dot( GetMouseDelta( screen_pos ), screen_vector );
        d /= 4f;
        temp_move_vector += temp_gizmo.transform.TransformDirection( temp_gizmo_trigger.axis * (-d * sensitivity_gizmos) );
        // The position is clamped to the level bounds before it is snapped. With snapping on, a
        // sum of 1.2 shows as 1.0, and adding 0.1 to make 1.3 shows as 1.5.
        temp_move_vector = ClampVector( temp_move_vector );
        temp_gizmo.transform.position = temp_move_vector;
        temp_gizmo.transform.position = GetSnapPos( temp_gizmo.transform.position );
    }

    public void SetSensitivityGizmos(float s) {
        sensitivity_gizmos = s;
    }

    /// <summary>
    /// Clamps each axis on its own: x and z to ±max_level_xz, y to ±max_level_y.
    /// </summary>
    Vector3 ClampVector(Vector3 v) {
        if(v.x > max_level_xz) {
            v.x = max_level_xz;
        }

        if(v.x < -max_level_xz) {
            v.x = -max_level_xz;
        }

        if(v.z > max_level_xz) {
            v.z = max_level_xz;
        }

        if(v.z < -max_level_xz) {
            v.z = -max_level_xz;
        }

        if(v.y < -max_level_y) {
            v.y = -max_level_y;
        }

        if(v.y > max_level_y) {
            v.y = max_level_y;
        }

        return v;
    }

    /// <summary>
    /// A rotate drag needs no screen direction, because RotateGizmo uses the raw mouse delta.
    /// </summary>
    void InitRotateGizmo(Vector3 screen_pos) {
        state = "move";
        last_mouse_pos = screen_pos;

        temp_undo = new UndoRendo();
        temp_undo.action = UndoRedoTupe.rotate;
        temp_undo.obj = obj_to_edit;
        temp_undo.obj_id = obj_to_edit.GetComponent<obj_id>().id;
        temp_undo.old_rot = obj_to_edit.transform.rotation;
    }

    /// <summary>
    /// Without snapping, the gizmo turns by (dx + dy) × sensitivity degrees about the handle's axis
    /// in local space. With snapping, half of (dx + dy) is accumulated and each ±10 turns the gizmo
    /// ±5° and resets the sum. For example, 12 pixels give +6 and 8 more reach +10, so the gizmo
    /// turns 5°. temp_rot_angle is not reset when a drag starts, so a remainder carries over into
    /// the next drag.
    /// </summary>
    void RotateGizmo(Vector3 screen_pos) {
        Vector3 d = GetMouseDelta( screen_pos );
        if(!snaping) {
            temp_gizmo.transform.Rotate( temp_gizmo_trigger.axis, (d.x + d.y) * sensitivity_gizmos, Space.Self );
        } else {
            temp_rot_angle += (d.x + d.y) / 2f;
            if(temp_rot_angle >= 10f) {
                temp_rot_angle = 10f;
                temp_gizmo.transform.Rotate( temp_gizmo_trigger.axis, 5, Space.Self );
                temp_rot_angle = 0;
            }

            if(temp_rot_angle <= -10f) {
                temp_rot_angle = -10f;
                temp_gizmo.transform.Rotate( temp_gizmo_trigger.axis, -5, Space.Self );
                temp_rot_angle = 0;
            }
        }
    }

    /// <summary>
    /// Returns the movement since the previous call and moves the reference point forward, so a
    /// second call in the same frame returns zero.
    /// </summary>
    Vector3 GetMouseDelta(Vector3 mouse_pos) {
        mouse_delta = mouse_pos - last_mouse_pos;
        last_mouse_pos = mouse_pos;
        return mouse_delta;
    }

    /// <summary>
    /// Raycasts through the gizmo camera against gizmo_layer only. When the hovered handle changes,
    /// the previous one is deselected. A hit on a collider without gizmo_trigger clears
    /// temp_gizmo_trigger, and a miss also clears it.
    /// </summary>
    void CheckGizmo(Vector3 screen_pos) {
        RaycastHit hit;
        Ray ray = gizmo_camera.ScreenPointToRay( screen_pos );
        if(Physics.Raycast( ray, out hit, 1000,gizmo_layer)) {
            if(temp_gizmo_trigger != null && temp_gizmo_trigger != hit.collider.GetComponent<gizmo_trigger>()) {
                temp_gizmo_trigger.Select( false );
            }
            temp_gizmo_trigger = hit.collider.GetComponent<gizmo_trigger>();
            if(temp_gizmo_trigger != null) {
                temp_gizmo_trigger.Select( true );
            }
        } else {
            if(temp_gizmo_trigger != null) {
                temp_gizmo_trigger.Select( false );
                temp_gizmo_trigger = null;
            }
        }
    }

    /// <summary>
    /// With snapping on, each component is rounded to the nearest multiple of 0.5, for example 1.26
    /// to 1.5. Mathf.Round sends .5 to the even number, so 0.25 becomes 0 and 0.75 becomes 1.0.
    /// </summary>
    Vector3 GetSnapPos(Vector3 pos) {
        if(snaping) {
            pos.x = Mathf.Round( pos.x / 0.5f ) * 0.5f;
            pos.y = Mathf.Round( pos.y / 0.5f ) * 0.5f;
            pos.z = Mathf.Round( pos.z / 0.5f ) * 0.5f;
            return pos;
        }
        return pos;
    }

    // загрузка/сохранение
    public void OpenSaveGUI() {
		// Opens the save dialog, prefilled with the current name if there is one, with the "name
		// already used" window hidden.
		aud.PlayOneShot( popup );
        editor_main_window.SetActive(false);
        editor_controls_panel_window.SetActive( false );
        editor_save_gui.SetActive( true );
        editor_save_input_window.SetActive( true );
        editor_save_name_allready_window.SetActive( false );
        if(temp_save_file_name != string.Empty) {
            editor_save_input_field.text = temp_save_file_name;
        }
        state = "save";
    }

    /// <summary>
    /// Also clears any load buttons left in the load scroll before returning to building mode.
    /// </summary>
    public void CloseSaveGUI() {
		aud.PlayOneShot( click );
		editor_main_window.SetActive(true);
		editor_controls_panel_window.SetActive( true );
        editor_save_gui.SetActive( false );
        editor_save_input_window.SetActive( false );
        editor_save_name_allready_window.SetActive( false );
        ClearLoadScroll( editor_load_buttons_root );
        state = "building";
    }

    /// <summary>
    /// Saves straight away under the current name, overwriting that level without a name check.
    /// With no name yet, it falls back to the dialog.
    /// </summary>
    public void FastSave() {
        aud.PlayOneShot( click );
        print("fast_save");
        if(temp_save_file_name == string.Empty) {
            print("open_gui");
            OpenSaveGUI();
        } else {
            print("save_level");
            SaveLevel();
        }
    }

    /// <summary>
    /// Called with the input field's text, so an empty field leaves the level unnamed.
    /// </summary>
    public void NameInput(string n) {
        temp_save_file_name = n;
    }

    /// <summary>
    /// An empty name becomes a generated one. If a level file with that name already exists,
    /// nothing is written and the "name already used" window appears.
    /// </summary>
    public void OkSave() {
       aud.PlayOneShot( click );
        if(temp_save_file_name == string.Empty) {
            temp_save_file_name = GenName();
        }

        if(!CheckName( temp_save_file_name )) {
            SaveLevel();
        } else {
            editor_save_input_window.SetActive( false );
            editor_save_name_allready_window.SetActive( true );
        }
    }

    /// <summary>
    /// Save has to run before CaptureScreen, because Save creates the level's folder that the JPG
    /// is written into.
    /// </summary>
    public void SaveLevel() {
        Save( user_folder, temp_save_file_name );
        CaptureScreen(temp_save_file_name);
        CloseSaveGUI();
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so names run from "Level0" to
    /// "Level9998".
    /// </summary>
    string GenName() {
        string name = "Level";
        name += UnityEngine.Random.Range( 0, 9999 ).ToString();
        return name;
    }

    /// <summary>
    /// True when persistentDataPath/user_folder/n/n.lev exists.
    /// </summary>
    bool CheckName(string n) {
        if(File.Exists( Application.persistentDataPath + "/" +user_folder + "/"+ n + "/" + n + ".lev" )) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Renders the screenshot camera into a screen-sized render texture with the level-end marker
    /// hidden. It reads the texture back through ReadPixels from the active render texture and
    /// saves it as a JPG at quality 100. Target and active texture are cleared before both textures
    /// are destroyed.
    /// </summary>
    void CaptureScreen(string file_name){
        screenshot_camera.gameObject.SetActive(true);
        level_end.SetActive(false);
        RenderTexture render_t = new RenderTexture(Screen.width, Screen.height, 24);
        screenshot_camera.targetTexture = render_t;
        RenderTexture.active = render_t;
        screenshot_camera.Render();
        Texture2D t2d = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        t2d.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        t2d.Apply();
        byte[] bytes = t2d.EncodeToJPG(100);
        File.WriteAllBytes(Application.persistentDataPath + "/" +user_folder + "/"+ file_name + "/" +file_name + ".jpg" , bytes);

        editor_window.gameObject.SetActive(true);

        screenshot_camera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(render_t);
        Destroy(t2d);
        level_end.SetActive(true);
        screenshot_camera.gameObject.SetActive(false);
    }

    void Save(string folder, string file_name) {
        LevelSaveNew save_obj = new LevelSaveNew();

        // Setting the name here is what makes workshop upload available after a save.
        level_workshop_name = file_name;

        save_obj.workshop_data = new WorkshopData();
        save_obj.workshop_data.file_name = file_name;
        save_obj.workshop_data.title = level_workshop_title;
        save_obj.workshop_data.description = level_workshop_description;

        save_obj.ball = new LevelBallObject();
        save_obj.ball.pos_x = ball.transform.position.x;
        save_obj.ball.pos_y = ball.transform.position.y;
        save_obj.ball.pos_z = ball.transform.position.z;

        save_obj.finish = new LevelFinishObject();
        GameObject finish = GameObject.FindGameObjectWithTag( "finish" );
        save_obj.finish.pos_x = finish.transform.position.x;
        save_obj.finish.pos_y = finish.transform.position.y;
        save_obj.finish.pos_z = finish.transform.position.z;

        save_obj.finish.rot_x = finish.transform.eulerAngles.x;
        save_obj.finish.rot_y = finish.transform.eulerAngles.y;
        save_obj.finish.rot_z = finish.transform.eulerAngles.z;

        // Every obj_info under root is written. Objects with a button component become switch
        // records, which store position and rotation but not scale, and the rest become simple
        // records with scale. Rotation is stored as Euler angles.
        obj_info[] root_objects = root_obj.GetComponentsInChildren<obj_info>();

        for(int i = 0; i < root_objects.Length;i++) {
            button is_switch = root_objects[i].GetComponent<button>();
            if(is_switch != null) {
                LevelSwitchObject switch_s = new LevelSwitchObject();

                switch_s.name = is_switch.gameObject.name;
                switch_s.id = is_switch.GetComponent<obj_id>().id;
                switch_s.is_trigger = is_switch.triggered;
                switch_s.is_on = is_switch.is_on_on_start;
                switch_s.pos_x = is_switch.transform.position.x;
                switch_s.pos_y = is_switch.transform.position.y;
                switch_s.pos_z = is_switch.transform.position.z;
                switch_s.rot_x = is_switch.transform.eulerAngles.x;
                switch_s.rot_y = is_switch.transform.eulerAngles.y;
                switch_s.rot_z = is_switch.transform.eulerAngles.z;

                // Each link stores only the target's id and its default state, and LoadSwitches
                // resolves the ids again.
                for(int v = 0;v < is_switch.objs.Count;v++) {
                    SwitchInfo temp_info = new SwitchInfo();

                    temp_info.switchsble_id = is_switch.objs[v].id;
                    temp_info.switchable_default = is_switch.objs[v].is_on;

                    switch_s.s_info.Add( temp_info );
                }

                save_obj.switches_objects.Add( switch_s );
            } else {
                LevelSimpleObject ls_obj = new LevelSimpleObject();
                ls_obj.name = root_objects[i].gameObject.name;
                ls_obj.id = root_objects[i].GetComponent<obj_id>().id;
                ls_obj.pos_x = root_objects[i].transform.position.x;
                ls_obj.pos_y = root_objects[i].transform.position.y;
                ls_obj.pos_z = root_objects[i].transform.position.z;
                ls_obj.rot_x = root_objects[i].transform.eulerAngles.x;
                ls_obj.rot_y = root_objects[i].transform.eulerAngles.y;
                ls_obj.rot_z = root_objects[i].transform.eulerAngles.z;
                ls_obj.scale_x = root_objects[i].transform.localScale.x;
                ls_obj.scale_y = root_objects[i].transform.localScale.y;
                ls_obj.scale_z = root_objects[i].transform.localScale.z;

                save_obj.simple_objects.Add( ls_obj );

                phy_obj ph_obj = root_objects[i].GetComponent<phy_obj>();

                if(ph_obj != null) {
                    ls_obj.physics = ph_obj.use_physics;
                }
            }
        }

          // Directory.CreateDirectory also creates missing parent folders. File.Create overwrites
          // any existing file of the same name.
          CheckDerictory( folder + "/" + file_name );
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create( Application.persistentDataPath + "/"  + folder + "/" + file_name + "/"  + file_name + ".lev" );
        bf.Serialize( file, save_obj );
        file.Close();
    }

    /// <summary>
    /// Lists user levels and hands each button the method name "LoadLevel".
    /// </summary>
    public void OpenLoadGUI() {
		aud.PlayOneShot( click );
        editor_main_window.SetActive(false);
        editor_controls_panel_window.SetActive( false );
        editor_load_gui.SetActive( true );
        LoadLevelsList( Application.persistentDataPath + "/" +user_folder, editor_load_buttons_root, editor_load_button , "LoadLevel", false ,Color.black );
        state = "load";
    }

    public void CloseLoadGUI() {
		aud.PlayOneShot( click );
		editor_main_window.SetActive(true);
		editor_controls_panel_window.SetActive( true );
        editor_load_gui.SetActive( false );
        ClearLoadScroll( editor_load_buttons_root );
        state = "building";
    }

    /// <summary>
    /// Destroys every load_button under scroll_root.
    /// </summary>
    public static void ClearLoadScroll(GameObject scroll_root) {
        load_button[] l_buttons = scroll_root.GetComponentsInChildren<load_button>();
        for(int i = 0;i < l_buttons.Length;i++) {
            Destroy(l_buttons[i].gameObject);
        }
    }

    /// <summary>
    /// Builds one button per .lev file found in the subfolders of fo. Each button shows the file
    /// name and a same-named .jpg from that folder, and File.ReadAllBytes throws if that image is
    /// missing. For story lists the folders are ordered first, and buttons numbered above
    /// PlayerPrefs "CurLevel" are locked. For example, CurLevel 3 opens levels 1–3 and locks 4
    /// onward, and with no stored value GetInt returns 0, so every story level is locked.
    /// </summary>
    public static void LoadLevelsList(string fo, GameObject scroll_root, GameObject button,string func_name ,bool is_story,Color lock_color) {
        ClearLoadScroll( scroll_root );

        DirectoryInfo root = new DirectoryInfo( fo );
        DirectoryInfo[] folders = root.GetDirectories();
        if(is_story){
            folders = SortDirictories(folders);
        }
        int folders_count = folders.Length;
        int num_in_storry = 1;

        for(int i = 0; i < folders_count; i++) {
            DirectoryInfo child_folder = folders[i];

            FileInfo[] child_files = child_folder.GetFiles();
            foreach(FileInfo file in child_files) {
                if(file.Extension == ".lev") {
                    string trimed_name = Path.GetFileNameWithoutExtension( file.Name );
                    GameObject temp_butt = Instantiate(button);
                    temp_butt.transform.SetParent(scroll_root.transform);
                    temp_butt.transform.localScale = new Vector3(1,1,1);
                    temp_butt.transform.Find("name").GetComponent<Text>().text = trimed_name;

                    Texture2D t2d = new Texture2D(2, 2);
                    t2d.LoadImage(File.ReadAllBytes(child_folder.FullName +"/"+ trimed_name + ".jpg"));
                    Sprite s = Sprite.Create(t2d,new Rect(0, 0, t2d.width, t2d.height),new Vector2(0.5f, 0.5f));
                    temp_butt.transform.Find("ico").GetComponent<Image>().sprite = s;

                    load_button l_b = temp_butt.GetComponent<load_button>();
                    if(l_b != null){
                        l_b.file_name = file.FullName;
                        l_b.load_func_name = func_name;
                    }

                    if(is_story){
                        if(num_in_storry > PlayerPrefs.GetInt("CurLevel")){
                            temp_butt.GetComponent<Button>().interactable = false;
                            temp_butt.transform.Find("lock").gameObject.SetActive(true);
                            temp_butt.transform.Find("ico").GetComponent<Image>().color = lock_color;
                        }

                        // The counter advances per .lev file, not per folder.
                        num_in_storry ++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keeps folders named "1", "2" and so on up to the folder count, in numeric order, and drops
    /// every other folder. For example, folders "2", "1" and "10" are searched for "1", "2" and
    /// "3", giving ["1", "2"], so "10" is dropped.
    /// </summary>
    public static DirectoryInfo[] SortDirictories(DirectoryInfo[] root){
        List<DirectoryInfo> temp = new List<DirectoryInfo>();
        for(int i = 0;i < root.Length;i++){
            for(int v = 0;v < root.Length;v++){
                if(!temp.Contains(root[v])){
                    if((i+1).ToString() == root[v].Name){
                        temp.Add(root[v]);
                    }
                }
            }
        }

        root = new DirectoryInfo[temp.Count];
        for(int i = 0; i < root.Length;i++){
            root[i] = temp[i];
        }
        return root;
    }

    /// <summary>
    /// file_name is the full path. Keeping only its base name lets FastSave overwrite the loaded
    /// level.
    /// </summary>
    void LoadLevel(string file_name) {
        Load(file_name,objs,root_obj,switch_edit_buttons,switch_edit_button, false);
        temp_save_file_name = Path.GetFileNameWithoutExtension( file_name );
        CloseLoadGUI();
    }

    /// <summary>
    /// Does nothing for a missing file. The current level is cleared before deserializing, through
    /// a custom binder. An ArgumentNullException leaves load_obj as the freshly made empty
    /// LevelSaveNew, and other exceptions propagate once finally has closed the file.
    /// </summary>
    public static void Load(string file_name, GameObject[] objs_list, GameObject root,GameObject sw_root,GameObject sw_butt,bool is_story) {
        if(File.Exists( file_name )) {
            LevelSaveNew load_obj = new LevelSaveNew();
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new LevelSaveBinder();
            FileStream file = File.Open( file_name, FileMode.Open );
            try {
                RemoveAll();
                load_obj = (LevelSaveNew)bf.Deserialize( file );
            } catch(ArgumentNullException) {

            } finally {
                file.Close();
            }

            LoadWorkshopData(load_obj.workshop_data);
            LoadBall( load_obj.ball );
            LoadFinish( load_obj.finish );
            LoadSimpleObjects( load_obj.simple_objects, objs_list, root );
            // Switches are built last, so the objects they refer to by id already exist under root
            // when GetObjsByIds runs.
            LoadSwitches( load_obj.switches_objects, objs_list, root, sw_root, sw_butt,is_story );
        }
    }

    /// <summary>
    /// Static bridge to the instance. In a scene with no constructor, workshop data is ignored.
    /// </summary>
    static void LoadWorkshopData(WorkshopData wd){
        constructor c = FindObjectOfType<constructor>();
        if(c!=null){
            c.GetWorkshopData(wd);
        }
    }

    /// <summary>
    /// A null wd leaves the current title, description and name as they were.
    /// </summary>
    public void GetWorkshopData(WorkshopData wd){

        if(wd != null){
         
            level_workshop_title = wd.title;
            level_workshop_description = wd.description;
            level_workshop_name = wd.file_name;
        }
    }

    /// <summary>
    /// Instantiates the prefab whose name matches each saved switch and restores its pose, id,
    /// trigger flag, default state and links by id. Editor buttons are added only outside story
    /// mode.
    /// </summary>
    static void LoadSwitches(List<LevelSwitchObject> sws, GameObject[] objs, GameObject root,GameObject sw_root, GameObject sw_butt,bool is_story) {
        foreach(LevelSwitchObject n in sws) {
            for(int i = 0; i < objs.Length; i++) {
                if(n.name == objs[i].name) {
                    Vector3 pos = new Vector3( n.pos_x, n.pos_y, n.pos_z );
                    Vector3 rot = new Vector3( n.rot_x, n.rot_y, n.rot_z );
                    GameObject temp = Instantiate( objs[i] );
                    temp.name = objs[i].name;

                    temp.transform.SetParent( root.transform );
                    temp.transform.position = pos;
                    temp.transform.eulerAngles = rot;
                    temp.AddComponent<obj_id>().id = n.id;

                    button butt = temp.GetComponent<button>();
                    butt.triggered = n.is_trigger;
                    butt.is_on_on_start = n.is_on;

                    for(int v = 0; v < n.s_info.Count;v++) {
                        SwitchObject temp_s = new SwitchObject();
                        temp_s.id = n.s_info[v].switchsble_id;
                        temp_s.is_on = n.s_info[v].switchable_default;
                        butt.objs.Add( temp_s );
                    }
                    butt.GetObjsByIds();
                    if(!is_story){
                        GameObject button = Instantiate(sw_butt);
                        button.transform.SetParent(sw_root.transform );
                        button.transform.localScale = Vector3.one;
                        button.GetComponent<edit_switch_button>().target = butt;
                        button.GetComponent<edit_switch_button>().Init(sw_root.GetComponent<RectTransform>() );
                    }
                }
            }
        }
    }

    /// <summary>
    /// Recreates each simple object from the prefab with the same name, with its pose, scale, id
    /// and physics flag. Saved names with no matching prefab are skipped.
    /// </summary>
    static void LoadSimpleObjects(List<LevelSimpleObject> sos, GameObject[] objs, GameObject root) {
        foreach(LevelSimpleObject n in sos) {
            for(int i = 0; i < objs.Length; i++) {
                if(objs[i].name == n.name) {
                    Vector3 pos = new Vector3( n.pos_x, n.pos_y, n.pos_z );
                    Vector3 rot = new Vector3( n.rot_x, n.rot_y, n.rot_z );
                    Vector3 scale = new Vector3( n.scale_x, n.scale_y, n.scale_z );
                    GameObject temp = Instantiate( objs[i] );
                    temp.name = objs[i].name;

                    temp.transform.SetParent( root.transform );
                    temp.transform.position = pos;
                    temp.transform.eulerAngles = rot;
                    temp.transform.localScale = scale;

                    temp.AddComponent<obj_id>().id = n.id;
                    phy_obj ph_obj = temp.GetComponent<phy_obj>();
                    if(ph_obj !=null) {
                        ph_obj.use_physics = n.physics;
                    }

                }
            }
        }
    }

    static void LoadBall(LevelBallObject bo) {
        GameObject ball = GameObject.FindGameObjectWithTag( "Player" );
        Vector3 pos = new Vector3( bo.pos_x, bo.pos_y, bo.pos_z );
        ball.transform.position = pos;
    }

    static void LoadFinish(LevelFinishObject fo) {
        GameObject finish = GameObject.FindGameObjectWithTag( "finish" );
        Vector3 pos = new Vector3( fo.pos_x, fo.pos_y, fo.pos_z );
        Vector3 rot = new Vector3( fo.rot_x, fo.rot_y, fo.rot_z );
        finish.transform.position = pos;
        finish.transform.eulerAngles = rot;
    }



    /// <summary>
    /// The path is relative to persistentDataPath.
    /// </summary>
    static void CheckDerictory(string folder) {
        if(!Directory.Exists( Application.persistentDataPath + "/" + folder )) {
            Directory.CreateDirectory( Application.persistentDataPath + "/" + folder );
        }
    }

    /// <summary>
    /// n is a level file path. Its whole containing folder is deleted recursively, preview image
    /// included.
    /// </summary>
    void RemoveSave(string n) {
        string directory = Path.GetDirectoryName( n );
        Directory.Delete( directory, true );
    }
}
