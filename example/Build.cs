/*
 * Creates scene objects, UI node paths, components configured as they are added, and placeholder
 * assets: sized mono audio clips, blank sprites, named Standard-shader materials and a cube mesh.
 * Obj and the Add extension are the base the other helpers build on. Ui makes missing path
 * segments with Obj, and Solid and Trigger attach their components through Add.
 */
using System;
using UnityEngine;

/// <summary>Small helpers the scene builders use: objects, UI nodes and blank placeholder art.</summary>
static class Build
{
    public const int GizmoLayer = 8, IgnoreRaycast = 2;

    public static GameObject Obj(string name, Transform parent = null, string tag = null, Vector3? pos = null)
    {
        var g = new GameObject(name);
        if (tag != null) g.tag = tag;
        if (parent != null) g.transform.SetParent(parent, false);
        if (pos.HasValue) g.transform.localPosition = pos.Value;
        return g;
    }

    /// <summary>The UI node at path under parent, made (with a RectTransform) where missing.</summary>
    public static GameObject Ui(Transform parent, string path, bool active = true)
    {
        Transform t = parent;
        foreach (string part in path.Split('/'))
        {
            // Existing segments are reused and only missing ones are made, so calls that share a
            // prefix build one tree. AddComponent returns a RectTransform, which is itself a
            // Transform, so the ?? can keep walking.
            t = t.Find(part) ?? Obj(part, t).AddComponent<RectTransform>();
        }
        // Only the last node's active flag is set, so a later call that names an existing parent
        // can hide it after its children were built.
        t.gameObject.SetActive(active);
        return t.gameObject;
    }

    public static T Ui<T>(Transform parent, string path, bool active = true) where T : Component => Ui(parent, path, active).AddComponent<T>();

    public static T Add<T>(this GameObject g, Action<T> set = null) where T : Component
    {
        T c = g.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    public static AudioClip Clip(string name, float seconds = 1f) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    public static Sprite Blank() => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));

    public static Material Mat(string name) => new Material(Shader.Find("Standard")) { name = name };

    public static Mesh Cube()
    {
        var verts = new Vector3[8];
        // Bits 0, 1 and 2 of i pick x, y and z: i = 5 (binary 101) gives (0.5, -0.5, 0.5), a
        // corner of a unit cube centred on the origin.
        for (int i = 0; i < 8; i++) verts[i] = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
        return new Mesh { name = "cube", vertices = verts };
    }

    /// <summary>A visible solid: renderer, cube mesh and box collider.</summary>
    public static GameObject Solid(GameObject g, Vector3? size = null)
    {
        g.Add<MeshFilter>(f => f.sharedMesh = Cube());
        g.Add<MeshRenderer>(r => r.sharedMaterial = Mat(g.name));
        g.Add<BoxCollider>(c => c.size = size ?? Vector3.one);
        return g;
    }

    public static BoxCollider Trigger(GameObject g, Vector3 size, Vector3 center = default) =>
        g.Add<BoxCollider>(c => { c.isTrigger = true; c.size = size; c.center = center; });
}
