/*
 * Builds one prefab per entry of names, in that order, and registers each as an "objects"
 * resource. It then builds the UI and gizmo templates that the scenes hand to their scripts. Make
 * drives it all: Level assembles an object by name with the Build helpers, Info and Physical add
 * the shared parts, and Templates fills the static template fields. Make must run before any scene
 * is built, because the scene builders read those fields when they set up their scripts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The game's prefabs and UI templates, as assets: one plain prefab per level-object script (registered
/// under Resources "objects"), the gizmo, and the buttons and lines the scripts instantiate.
/// </summary>
static class Prefabs
{
    /// <summary>
    /// Refilled by Make, which clears it first so a second run doesn't keep the old prefabs.
    /// </summary>
    public static List<GameObject> objects = new List<GameObject>();
    public static GameObject objButton, loadButton, workshopButton, gizmo, switchEditButton, switchObjButton, line;

    /// <summary>The prefab names, in order: localizator's en_objs / rus_objs give one name for each.</summary>
    public static readonly string[] names =
    {
        "block", "box", "barrel", "sphere", "switch", "switch_triggered", "door", "loader", "magnet",
        "jet_engine", "laser", "trampoline", "generator", "rotatable", "cat", "checkpoint", "ball", "finish"
    };

    public static void Make()
    {
        objects.Clear();
        using (Host.Assets())
        {
            GameObject sphere = null;
            foreach (string n in names)
            {
                // Ball and finish get no prefab; the level scenes build them directly. Their names
                // stay in the list so that later indices keep matching the localized name arrays.
                if (n == "ball" || n == "finish") continue;
                GameObject g = Level(n);
                if (n == "sphere") sphere = g;
                // Sphere comes before generator in names (index 3 against 12), so sphere is
                // already set here; putting generator first would hand it null.
                if (n == "generator") g.GetComponent<obj_generator>().obj = sphere;
                objects.Add(g);
                Host.AddResource("objects", g);
            }
            Templates();
        }
    }

    static obj_info Info(GameObject g, int category, bool scalable, bool rotatable) =>
        g.Add<obj_info>(i =>
        {
            // Each Level object is named after its n, so the lookup finds it: "magnet" gives 8,
            // while a name outside the list would give -1.
            i.category = category; i.name_index = System.Array.IndexOf(names, g.name);
            i.scalable = scalable; i.rotatable = rotatable; i.ico = Blank();
        });

    /// <summary>
    /// Shared kit for the movable objects: a kinematic rigidbody, sound, the physics scripts, two
    /// short hit clips, and category 3 with scaling and rotation allowed.
    /// </summary>
    static void Physical(GameObject g, phys_atchiv.Phytype type)
    {
        g.Add<Rigidbody>(r => r.isKinematic = true);
        g.Add<AudioSource>();
        g.Add<phy_obj>(p => p.use_physics = true);
        g.Add<phys_atchiv>(p => p.obj_type = type);
        g.Add<phy_obj_hit_effect>(h => h.hit_sounds = new[] { Clip("hit1", 0.2f), Clip("hit2", 0.3f) });
        Info(g, 3, true, true);
    }

    static GameObject Level(string n)
    {
        GameObject g = Obj(n);
        switch (n)
        {
            case "block":
                Solid(g);
                Info(g, 1, true, true);
                break;
            case "box":
                Solid(g);
                g.tag = "metal";
                Physical(g, phys_atchiv.Phytype.box);
                g.Add<deform>();
                break;
            case "barrel":
                Solid(g);
                Physical(g, phys_atchiv.Phytype.barrel);
                break;
            case "sphere":
                // Unlike Solid, this gives the sphere a renderer without a MeshFilter, plus a
                // default SphereCollider.
                g.Add<MeshRenderer>(r => r.sharedMaterial = Mat(n));
                g.Add<SphereCollider>();
                Physical(g, phys_atchiv.Phytype.sphere);
                break;
            case "switch":
            case "switch_triggered":
                Solid(g, new Vector3(1, 0.2f, 1));
                // The switch body is a 1 × 0.2 × 1 slab. The trigger box is one unit tall and
                // raised by 0.5, so it spans from the origin to one unit up.
                Trigger(g, new Vector3(1, 1, 1), new Vector3(0, 0.5f, 0));
                g.Add<AudioSource>();
                Solid(Obj("trigger_light", g.transform, pos: new Vector3(0, 0.2f, 0)), new Vector3(0.2f, 0.2f, 0.2f));
                g.Add<button>(b =>
                {
                    // The two switch names share every other part; only this flag tells them
                    // apart.
                    b.triggered = n == "switch_triggered";
                    b.on_material = Mat("on"); b.off_material = Mat("off");
                    b.on_light_material = Mat("light_on"); b.off_light_material = Mat("light_off");
                    b.on_sound = Clip("switch_on"); b.off_sound = Clip("switch_off");
                });
                Info(g, 2, false, true);
                break;
            case "door":
                g.tag = "switchable";
                // The door has no cube of its own. Its only collider is this 3 × 2 × 3 trigger,
                // and its visible part is the skinned mesh on the "mesh" child.
                Trigger(g, new Vector3(3, 2, 3));
                g.Add<MeshRenderer>();
                g.Add<Animator>();
                g.Add<AudioSource>();
                Obj("mesh", g.transform).Add<SkinnedMeshRenderer>(r => r.sharedMaterial = Mat("door"));
                g.Add<door>(d => { d.on_material = Mat("door_on"); d.off_material = Mat("door_off"); d.open_sound = Clip("open"); d.close_sound = Clip("close"); });
                Info(g, 2, false, true);
                break;
            case "loader":
                g.tag = "switchable";
                GameObject floor = Solid(Obj("floor", g.transform), new Vector3(2, 0.2f, 2));
                floor.Add<Rigidbody>(r => r.isKinematic = true);
                floor.Add<AudioSource>();
                g.Add<loader>(l => { l.axis = Vector3.up; l.min = -3; l.max = 0; });
                Info(g, 2, false, true);
                break;
            case "magnet":
                g.tag = "switchable";
                Solid(g);
                g.Add<SphereCollider>(c => { c.isTrigger = true; c.radius = 3; });
                g.Add<magnet>();
                Info(g, 2, false, true);
                break;
            case "jet_engine":
                g.tag = "switchable";
                Solid(g);
                // The trigger is 6 deep and centred 3.5 units back, so it spans z from -6.5 to
                // -0.5, entirely behind the engine's origin.
                Trigger(g, new Vector3(2, 2, 6), new Vector3(0, 0, -3.5f));
                g.Add<AudioSource>();
                Solid(Obj("blades", g.transform)).Add<rotarion>(r => { r.axis = Vector3.forward; r.speed = 360; });
                Obj("particles", g.transform).Add<ParticleSystem>();
                g.Add<jet_engine>();
                Info(g, 2, false, true);
                break;
            case "laser":
                Solid(g);
                g.Add<AudioSource>();
                // The laser script sits on the "laser" child, not on the root; that child's
                // "point" child lies 0.6 forward.
                GameObject beam = Obj("laser", g.transform);
                beam.Add<LineRenderer>();
                Obj("effect", beam.transform);
                Obj("point", beam.transform, pos: new Vector3(0, 0, 0.6f));
                beam.Add<laser>();
                Info(g, 1, false, true);
                break;
            case "trampoline":
                Solid(g, new Vector3(2, 0.2f, 2));
                g.Add<AudioSource>(a => a.clip = Clip("boing"));
                g.Add<trampline>();
                Info(g, 1, true, true);
                break;
            case "generator":
                g.tag = "switchable";
                Solid(g);
                g.Add<AudioSource>();
                Obj("particles", g.transform).Add<ParticleSystem>().gameObject.Add<patricle_call>(p => p.parent = true);
                Obj("point", g.transform, pos: new Vector3(0, 1.5f, 0));
                g.Add<obj_generator>();
                Info(g, 2, false, true);
                break;
            case "rotatable":
                g.tag = "switchable";
                g.Add<AudioSource>();
                Solid(Obj("rot", g.transform), new Vector3(4, 0.2f, 1)).Add<Rigidbody>(r => r.isKinematic = true);
                g.Add<rotatable_object>(r => r.speed = 30);
                Info(g, 2, false, true);
                break;
            case "cat":
                Solid(g);
                g.Add<SphereCollider>(c => { c.isTrigger = true; c.radius = 1; });
                g.Add<Animation>();
                g.Add<cat>();
                Info(g, 1, false, true);
                break;
            case "checkpoint":
                Trigger(g, new Vector3(2, 2, 2));
                g.Add<AudioSource>();
                Obj("hologram", g.transform, pos: Vector3.up).Add<MeshRenderer>();
                g.Add<check_point_trigger>();
                Info(g, 1, false, true);
                break;
        }
        return g;
    }

    /// <summary>
    /// Shared button shape: a RectTransform root with an Image and a Button, plus a "name" Text
    /// child and an "ico" Image child.
    /// </summary>
    static GameObject ListButton(string name)
    {
        GameObject b = Obj(name);
        b.AddComponent<RectTransform>();
        b.Add<Image>();
        b.Add<Button>();
        Ui<Text>(b.transform, "name");
        Ui<Image>(b.transform, "ico");
        return b;
    }

    static void Templates()
    {
        objButton = ListButton("obj_button");
        objButton.Add<obj_button>();

        loadButton = ListButton("load_button");
        Ui(loadButton.transform, "lock", false);
        loadButton.Add<load_button>();

        workshopButton = ListButton("workshop_button");
        foreach (string child in new[] { "subscrible", "unsubscrible", "download", "wait" }) Ui<Button>(workshopButton.transform, child);
        // This second call finds the node made in the loop above and only deactivates it.
        Ui(workshopButton.transform, "unsubscrible", false);
        workshopButton.GetComponent<Button>().interactable = false;
        workshopButton.Add<load_from_workshop>();
        workshopButton.Add<load_button>();

        gizmo = Obj("gizmo_move");
        string[] axes = { "x", "y", "z" };
        Vector3[] dirs = { Vector3.right, Vector3.up, Vector3.forward };
        // Each Euler turn points a handle's local z along its axis: (0, 90, 0) turns z to x, (-90,
        // 0, 0) turns it to y, and zero leaves it on z.
        Vector3[] facing = { new Vector3(0, 90, 0), new Vector3(-90, 0, 0), Vector3.zero };
        Vector3[] turns = { new Vector3(-2.5f, 1, 0), new Vector3(-2.5f, -1, 0), new Vector3(-2.5f, 0, 0) };
        for (int i = 0; i < 3; i++)
        {
            // Only the move handles start active. Move handles sit 1.5 out and are stretched along
            // local z, scale handles sit 3.2 out, and rotate handles take the offsets in turns.
            Handle("move_" + axes[i], dirs[i] * 1.5f, facing[i], dirs[i], GizmoType.move, new Vector3(0.3f, 0.3f, 1.5f), true);
            Handle("scale_" + axes[i], dirs[i] * 3.2f, facing[i], dirs[i], GizmoType.scale, Vector3.one * 0.5f, false);
            Handle("rotate_" + axes[i], turns[i], facing[i], dirs[i], GizmoType.rotate, Vector3.one * 0.5f, false);
        }

        // Unlike the list buttons, the edit-switch template is just an Image with its script and
        // has no child nodes.
        switchEditButton = Obj("switch_edit_button");
        switchEditButton.AddComponent<RectTransform>();
        switchEditButton.Add<Image>();
        switchEditButton.Add<edit_switch_button>();

        switchObjButton = ListButton("switch_obj_button");
        Ui<Toggle>(switchObjButton.transform, "default");
        switchObjButton.Add<switch_obj_info>();

        // One LineRenderer template serves both the constructor's switch_line_obj and the story
        // level's help_line.
        line = Obj("line");
        line.Add<LineRenderer>();
    }

    static void Handle(string name, Vector3 pos, Vector3 facing, Vector3 axis, GizmoType type, Vector3 size, bool active)
    {
        // Each handle is a solid cube child of gizmo on GizmoLayer; Scenes turns that layer into
        // the constructor's gizmo_layer mask.
        GameObject h = Solid(Obj(name, gizmo.transform, pos: pos), size);
        h.layer = GizmoLayer;
        h.transform.localRotation = Quaternion.Euler(facing);
        h.Add<gizmo_trigger>(t => { t.axis = axis; t.gt = type; });
        h.SetActive(active);
    }
}
