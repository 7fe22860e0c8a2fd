/*
 * Registers four scene builders under the names the scripts load. Each builder creates its scene's
 * objects, tags, named child paths and components, with their fields filled in. Init builds the
 * managers and localization tables, and MainMenu builds the menu GUI. Constructor and StoryLevel
 * both start from Level, which makes the ball, finish, camera rig and death trigger and leaves the
 * rig and the tools object in static fields for the caller to extend. Menu and editor GUIs take
 * their button templates from Prefabs, so Prefabs.Make must run first.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Builds the four scenes the scripts load by name, with just the objects, tags, child names and
/// components the scripts look up, and their public fields set as the scenes set them.
/// </summary>
static class Scenes
{
    /// <summary>
    /// Menu and editor labels by index: main-menu buttons use 0–3, level-list tabs 4–6 and editor
    /// tools 7–15. So "focus", eighth in the tool list, reads index 14, "Camera focus". rus follows
    /// the same order.
    /// </summary>
    public static readonly string[] en =
    {
        "Play", "Level editor", "Settings", "Quit", "Story levels", "My levels", "Workshop", "Save level",
        "Load level", "Test level", "Undo", "Redo", "Remove objects", "Edit object", "Camera focus", "Send to workshop"
    };
    public static readonly string[] rus =
    {
        "Играть", "Редактор уровней", "Настройки", "Выход", "Сюжет", "Мои уровни", "Мастерская", "Сохранить уровень",
        "Загрузить уровень", "Тест уровня", "Отменить", "Повторить", "Удалить объекты", "Изменить объект", "Фокус камеры", "Отправить в мастерскую"
    };
    /// <summary>
    /// Object names in the order of Prefabs.names; ball and finish read 16 and 17 through the
    /// name_index values set in Level.
    /// </summary>
    public static readonly string[] enObjs =
    {
        "Block", "Box", "Barrel", "Sphere", "Switch", "Triggered switch", "Door", "Loader", "Magnet", "Jet engine",
        "Laser", "Trampoline", "Generator", "Rotating platform", "Cat", "Checkpoint", "Ball", "Finish"
    };
    public static readonly string[] rusObjs =
    {
        "Блок", "Ящик", "Бочка", "Шар", "Переключатель", "Кнопка", "Дверь", "Лифт", "Магнит", "Реактивный двигатель",
        "Лазер", "Батут", "Генератор", "Вращающаяся платформа", "Кот", "Точка сохранения", "Шар игрока", "Финиш"
    };

    public static void Register()
    {
        // Program loads "init" right after registering, so Init is the first builder to run.
        Host.AddScene("init", Init);
        Host.AddScene("main_menu", MainMenu);
        Host.AddScene("constructor", Constructor);
        Host.AddScene("story_level", StoryLevel);
    }

    static GameObject Gui()
    {
        // Each scene builds its own GUI root, tagged "GUI", with a RectTransform and an
        // AudioSource.
        GameObject gui = Obj("gui", tag: "GUI");
        gui.AddComponent<RectTransform>();
        gui.Add<AudioSource>();
        return gui;
    }

    /// <summary>
    /// Set by Level. Constructor reads both after calling Level, so the order of those calls
    /// matters.
    /// </summary>
    static GameObject cam, tools;

    /// <summary>
    /// Adds a "Text" child under the button, with a get_my_text that carries the label index.
    /// </summary>
    static void Label(Transform button, int id) => Ui<Text>(button, "Text").gameObject.Add<get_my_text>(t => t.my_id = id);

    static void Init()
    {
        GameObject s = Obj("settings_manager");
        s.AddComponent<RectTransform>();
        Transform t = s.transform;
        // Every path is created together with its parents. The hiding calls below run after all
        // children exist, because Ui only sets the active flag of a path's last node.
        foreach (string b in new[] { "audio", "video", "controls", "apply", "close" }) Ui<Button>(t, "settings/panel_buttons/" + b);
        foreach (string v in new[] { "sounds", "music", "voice" }) Ui<Slider>(t, "settings/settings/audio/" + v);
        foreach (string v in new[] { "fullscreen", "anti", "ao", "mb", "bloom", "cg" }) Ui<Toggle>(t, "settings/settings/video/toggles/" + v);
        Ui<Dropdown>(t, "settings/settings/video/toggles/res");
        string[] sticks = { "Left stick", "Right stick", "D-pad", "None" };
        string[] buttons = { "Y", "B", "X", "RB", "LB", "LT", "RT" };
        Options(Ui<Dropdown>(t, "settings/settings/controls/joystick/cam_move"), sticks);
        Options(Ui<Dropdown>(t, "settings/settings/controls/joystick/ball_move"), sticks);
        Options(Ui<Dropdown>(t, "settings/settings/controls/joystick/cam_zoom_in"), buttons);
        Options(Ui<Dropdown>(t, "settings/settings/controls/joystick/cam_zoom_out"), buttons);
        Ui<Slider>(t, "settings/settings/controls/joystick/sens");
        Ui<Slider>(t, "settings/settings/controls/joystick/sens_zoom");
        // Four directions times pos and alt give eight key buttons, each with its own Text child.
        foreach (string k in new[] { "fwd", "back", "left", "right" })
            foreach (string p in new[] { "pos", "alt" })
            {
                Ui<Button>(t, "settings/settings/controls/keyboard/" + k + "/" + p);
                Ui<Text>(t, "settings/settings/controls/keyboard/" + k + "/" + p + "/Text");
            }
        Ui(t, "settings/settings/input_shade", false);
        Ui(t, "settings/settings/video", false);
        Ui(t, "settings/settings/controls", false);
        // Hidden last, after every node under it has been built and set active or hidden as
        // needed.
        Ui(t, "settings", false);
        s.Add<settings_manager>(m => m.pp_profile = new PostProcessingProfile());

        Obj("localizator").Add<localizator>(l => { l.en = en; l.rus = rus; l.en_objs = enObjs; l.rus_objs = rusObjs; });

        GameObject music = Obj("music");
        music.Add<AudioSource>();
        music.Add<music_manager>(m =>
        {
            // Clip length goes by seconds at 44100 Hz, so a 120-second clip holds 5,292,000
            // samples.
            m.main_menu_music = Clip("menu", 120); m.constructor_music = Clip("editor", 120);
            m.levels_misics = new[] { Clip("level1", 90), Clip("level2", 90), Clip("level3", 90) };
        });

        GameObject ach = Obj("achievements");
        ach.AddComponent<RectTransform>();
        ach.Add<AudioSource>(a => a.clip = Clip("unlock", 2));
        Ui(ach.transform, "panel").Add<Animation>();
        Ui<Image>(ach.transform, "panel/Image/ico");
        ach.Add<steam_atchvments>(a =>
        {
            a.icos_images = new[] { Blank(), Blank(), Blank(), Blank(), Blank() };
            a.cat_sound = Clip("cat");
        });

        Obj("ads").Add<ads>();
        Obj("copy_levels").Add<copy_levels>();
        Obj("init_load").Add<init_load>();
    }

    /// <summary>
    /// Appends to whatever options the dropdown already holds.
    /// </summary>
    static void Options(Dropdown d, string[] names)
    {
        foreach (string n in names) d.options.Add(new Dropdown.OptionData { text = n });
    }

    static void MainMenu()
    {
        GameObject gui = Gui();
        Transform t = gui.transform;
        string[] main = { "game", "editor", "settings", "quit" };
        // Main buttons get label indices 0 to 3; the level tabs below get 4 to 6.
        for (int i = 0; i < main.Length; i++) Label(Ui<Button>(t, "main/panel/" + main[i]).transform, i);
        string[] lists = { "story", "user", "workshop" };
        for (int i = 0; i < lists.Length; i++) Label(Ui<Button>(t, "levels/panel_buttons/" + lists[i]).transform, 4 + i);
        Ui(t, "levels/downlod_from_workshop_shade", false);
        Ui(t, "levels/download_error", false);
        // The buttons container stays active while its "levels" parent is hidden on the next line.
        Ui(t, "levels/panel/scroll/buttons");
        Ui(t, "levels", false);
        Ui(t, "story_mess", false);
        Ui(t, "loading", false);
        Ui<Text>(t, "fps").gameObject.Add<fps_counter>();
        gui.Add<main_menu>(m =>
        {
            m.levels_load_button = Prefabs.loadButton; m.workshop_button = Prefabs.workshopButton;
            m.level_ico_lock_color = new Color(0.3f, 0.3f, 0.3f); m.levels_count = 10;
            m.click = Clip("click", 0.1f); m.window_up = Clip("window_up", 0.3f); m.toggle_sound = Clip("toggle", 0.1f);
        });

        Obj("workshop").Add<workshop_manager>();

        // Unlike the level objects, the wheel gets a non-kinematic rigidbody; it sits 5 units out
        // on z.
        GameObject wheel = Solid(Obj("wheel", pos: new Vector3(0, 0, 5)));
        wheel.Add<Rigidbody>();
        // The wheel's MeshRenderer, added by Solid, already exists when this setup reads it.
        wheel.Add<ExampleWheelController>(w => { w.acceleration = 20; w.motionVectorRenderer = wheel.GetComponent<MeshRenderer>(); });
    }

    /// <summary>The objects both the editor and a level play with: ball, finish, root, camera and death trigger.</summary>
    static void Level()
    {
        GameObject ball = Obj("ball", tag: "Player", pos: new Vector3(0, 0.5f, 0));
        ball.Add<MeshRenderer>(r => r.sharedMaterial = Mat("ball"));
        ball.Add<SphereCollider>();
        ball.Add<Rigidbody>(r => r.isKinematic = true);
        ball.Add<AudioSource>();
        Obj("roll_audio", ball.transform).Add<AudioSource>(a => a.clip = Clip("roll", 2));
        Obj("light", ball.transform).Add<Light>();
        ball.Add<ball_voice>(v =>
        {
            v.hit_sounds = new[] { Clip("ouch") }; v.happy_sounds = new[] { Clip("yay"), Clip("wow") };
            v.netral_sounds = new[] { Clip("hmm"), Clip("la") };
        });
        ball.Add<phy_obj_hit_effect>(h => { h.advansed = true; h.hit_sounds = new[] { Clip("tap", 0.2f), Clip("bump", 0.3f) }; });
        ball.Add<ball_control>();
        // name_index 16 points at "Ball" in enObjs; the flags mark it hidden, not deletable and
        // not duplicable.
        ball.Add<obj_info>(i => { i.hide = true; i.deletable = false; i.can_duplicate = false; i.name_index = 16; });
        ball.Add<obj_id>(i => i.id = "ball");

        GameObject finish = Obj("finish", tag: "finish", pos: new Vector3(0, 0.5f, -10));
        Trigger(finish, new Vector3(2, 2, 2));
        finish.Add<MeshRenderer>(r => r.sharedMaterial = Mat("finish"));
        finish.Add<AudioSource>(a => { a.clip = Clip("finish", 3); a.volume = 0.5f; });
        Obj("point", finish.transform, pos: new Vector3(0, 0.5f, 0)).Add<ParticleSystem>();
        // The finish gets an Armature/root chain with three children named 1, 2 and 3.
        Transform bones = Obj("root", Obj("Armature", finish.transform).transform).transform;
        for (int i = 1; i <= 3; i++) Obj(i.ToString(), bones);
        finish.Add<finish_trigger>();
        finish.Add<obj_info>(i => { i.hide = true; i.deletable = false; i.can_duplicate = false; i.rotatable = true; i.name_index = 17; });
        finish.Add<obj_id>(i => i.id = "finish");

        Obj("root", tag: "root");

        cam = Obj("orbit_camera");
        // The main camera sits 7.64 units out on the rig's local z and is turned 180° about y, so
        // it faces back toward the rig's origin.
        GameObject main = Obj("camera", cam.transform, "MainCamera", new Vector3(0, 0, 7.64f));
        main.transform.localRotation = Quaternion.Euler(0, 180, 0);
        main.Add<Camera>();
        Obj("Camera", main.transform).Add<Camera>();
        cam.Add<orbit_camera>(o => { o.angle = new Vector3(-30, 0, 0); o.move_speed = 10; });

        GameObject death = Obj("death_trigger", pos: new Vector3(0, -100, 0));
        death.layer = IgnoreRaycast;
        // A 1000 × 2 × 1000 trigger centred 100 units down, on the Ignore Raycast layer.
        Trigger(death, new Vector3(1000, 2, 1000));
        death.Add<AudioSource>();
        death.Add<death_trigger>();

        Obj("joystic_manager").Add<joystic_manager>();
        tools = Obj("tools");
        tools.Add<screehoter>();
    }

    static void Constructor()
    {
        // Level must run first: it sets cam and tools, which the lines below extend.
        Level();
        Obj("level_end", tag: "level_end").Add<MeshRenderer>();
        Obj("screen_cam", tag: "screen_cam", pos: new Vector3(0, 20, 0)).Add<Camera>().transform.rotation = Quaternion.Euler(90, 0, 0);
        Obj("grid", cam.transform).Add<MeshRenderer>().gameObject.Add<grid>();
        tools.Add<fix_ids>();
        cam.GetComponent<orbit_camera>().locked = false;
        Obj("undo_redo").Add<undo_redo>();
        Obj("workshop").Add<workshop_manager>();

        GameObject gui = Gui();
        Transform t = gui.transform;
        Ui(t, "loading", false);
        Ui(t, "editor/main").Add<Animator>();
        gui.transform.Find("editor/main").gameObject.Add<event_translator>();
        // With c = 0 this makes a "close" button under editor/main/all; c = 1 to 3 make category1
        // to category3 under categories/buttons, each with the matching category number.
        for (int c = 0; c <= 3; c++)
        {
            Transform parent = c == 0 ? Ui(t, "editor/main/all").transform : Ui(t, "editor/main/all/categories/buttons").transform;
            GameObject b = Object.Instantiate(Prefabs.objButton, parent);
            b.name = c == 0 ? "close" : "category" + c;
            b.GetComponent<obj_button>().category_button = true;
            b.GetComponent<obj_button>().category = c;
        }
        // Find matches the instantiated "close" button by its new name, so this call hides it
        // instead of making another node.
        Ui(t, "editor/main/all/close", false);
        foreach (string s in new[] { "static", "dynamic", "cubes" }) Ui(t, "editor/main/all/" + s + "/buttons");
        foreach (string s in new[] { "static", "dynamic", "cubes" }) Ui(t, "editor/main/all/" + s, false);
        Ui(t, "editor/main/switch_edit_buttons");
        string[] controls = { "save", "load", "test", "undo", "redo", "remove", "edit", "focus", "workshop" };
        // Tool label indices run 7 + i: "save" gets 7 and "workshop" gets 15, the last entry of
        // en.
        for (int i = 0; i < controls.Length; i++) Ui<Button>(t, "editor/main/tools/" + controls[i]).gameObject.Add<editor_button_info>(b => b.name_index = 7 + i);
        Ui<Toggle>(t, "editor/buttons_controls/panel/is_on");
        Ui<Toggle>(t, "editor/buttons_controls/panel/triggered");
        Ui(t, "editor/buttons_controls/panel/scroll/buttons");
        Ui(t, "editor/buttons_controls", false);
        Ui<Toggle>(t, "editor/cubes_controls/use_phy");
        Ui(t, "editor/cubes_controls", false);
        foreach (string w in new[] { "get_for_edit", "camera_focus", "send_to_workshop_shade", "level_sended_to_workshop", "send_error_to_workshop", "send_error_need_save", "remove", "remove_all" })
            Ui(t, "editor/" + w, false);
        Ui<InputField>(t, "editor/send_to_workshop/window/title_field");
        Ui<InputField>(t, "editor/send_to_workshop/window/description_field");
        Ui<Toggle>(t, "editor/send_to_workshop/window/send_as_new");
        Ui<Image>(t, "editor/send_to_workshop/window/preview_img");
        Ui(t, "editor/send_to_workshop", false);
        Ui(t, "editor/controls").Add<Animator>();
        Ui(t, "editor/controls/panel/panel_undo/undo", false);
        Ui(t, "editor/controls/panel/panel_undo/redo", false);
        Ui(t, "editor/load_gui/panel/scroll/buttons");
        Ui(t, "editor/load_gui", false);
        Ui<InputField>(t, "editor/save_gui/save_input/panel/input");
        Ui(t, "editor/save_gui/name_allready", false);
        Ui(t, "editor/save_gui", false);
        // The window's Text child is built first. The next line hides the window and sizes it to
        // 200 × 60; the cast holds because Ui made the node with a RectTransform.
        Ui<Text>(t, "editor/button_help_window/Text");
        ((RectTransform)Ui(t, "editor/button_help_window", false).transform).sizeDelta = new Vector2(200, 60);
        Ui(t, "game_test", false);
        Ui(t, "level_win", false);
        CamArea(t);
        Ui(t, "arrows").Add<buttons_man>();
        gui.Add<constructor>(c =>
        {
            c.obj_button = Prefabs.objButton; c.editor_load_button = Prefabs.loadButton; c.gizmo_move = Prefabs.gizmo;
            c.switch_edit_button = Prefabs.switchEditButton; c.switch_obj_button = Prefabs.switchObjButton; c.switch_line_obj = Prefabs.line;
            // Masks are bit shifts: 1 << 8 = 256 selects the gizmo layer, 1 selects layer 0, and 1
            // << 9 = 512 selects layer 9.
            c.gizmo_layer = 1 << GizmoLayer; c.def_layer = 1; c.grid_layer = 1 << 9;
            c.button_normal_color = Color.white; c.button_select_color = Color.green;
            c.click = Clip("click", 0.1f); c.popup = Clip("popup", 0.3f); c.anhor_click = Clip("anchor", 0.1f); c.anhor_click_off = Clip("anchor_off", 0.1f);
            c.create_sound = Clip("create", 0.2f); c.add_obj_to_swith_sound = Clip("link", 0.2f); c.remove_obj_from_switch = Clip("unlink", 0.2f);
            c.toggle_sound = Clip("toggle", 0.1f);
        });
    }

    static void CamArea(Transform gui)
    {
        GameObject area = Ui(gui, "cam_area");
        area.tag = "cam_area";
        // The area is centred at half the screen size and sized to the full screen. On a 1920 ×
        // 1080 screen that gives a centre of (960, 540) and a size of 1920 × 1080.
        area.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        ((RectTransform)area.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
    }

    static void StoryLevel()
    {
        // Shares the Level objects with the editor, then adds the level start and this scene's own
        // GUI.
        Level();
        GameObject start = Obj("level_start");
        start.Add<level_start>();
        Obj("particles", start.transform).Add<ParticleSystem>().gameObject.Add<patricle_call>(p => p.parent = true);

        GameObject gui = Gui();
        Transform t = gui.transform;
        Ui<Button>(t, "game/panel/pause");
        Ui(t, "game/arrows").Add<buttons_man>();
        GameObject area = Ui(t, "game/joy_area");
        // With the RectTransform's default centred pivot, a 400 × 400 area centred at (200, 200)
        // spans 0 to 400 on both axes.
        area.transform.position = new Vector3(200, 200, 0);
        ((RectTransform)area.transform).sizeDelta = new Vector2(400, 400);
        Ui<Image>(t, "game/joy_area/joy/circle");
        Ui<Image>(t, "game/joy_area/joy/dot");
        // Find reaches the "joy" node made by the circle path above; a max_range of 100 is a
        // quarter of the area's width.
        area.transform.Find("joy").gameObject.Add<joy>(j => { j.max_range = 100; j.interactive = true; });
        Ui<Button>(t, "pause/Panel/resume");
        Ui(t, "pause", false);
        Ui<Button>(t, "win/panel/next_level");
        Ui(t, "win", false);
        Ui(t, "loading", false);
        Ui<Text>(t, "fps").gameObject.Add<fps_counter>();
        CamArea(t);
        gui.Add<story_level>(s =>
        {
            s.click = Clip("click", 0.1f); s.popup = Clip("popup", 0.3f); s.toggle_sound = Clip("toggle", 0.1f);
            s.help_line = Prefabs.line;
        });
    }
}
