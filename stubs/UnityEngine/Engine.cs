// The stand-in's runtime: live objects in creation order, the lifecycle calls (Awake, OnEnable,
// Start, Update, FixedUpdate, OnDisable, OnDestroy), deferred destruction, the frame loop and scene
// switching, as Unity runs them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static bool building, creatingAssets;
        internal static int frame;
        internal static string pendingScene;
        internal static bool pendingAtStart;
        internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static double fixedAccum;

        internal static void Reset()
        {
            objects.Clear();
            components.Clear();
            toDestroy.Clear();
            building = creatingAssets = false;
            frame = 0;
            fixedAccum = 0;
            pendingScene = null;
            scenes.Clear();
        }

        internal static void Register(GameObject g)
        {
            if (!g.asset) objects.Add(g);
        }

        internal static bool Live(Component c) => c.go != null && !c.go.asset && !c.destroyed;
        static bool Awakes(GameObject g) => !g.asset && !building && g.activeInHierarchy;

        internal static Component Attach(GameObject g, Component c, bool lifecycle)
        {
            c.go = g;
            g.components.Add(c);
            if (!g.asset) components.Add(c);
            Serialization.InitDefaults(c);
            if (lifecycle && Awakes(g)) Wake(c);
            return c;
        }

        internal static void Replace(Component old, Component now)
        {
            int i = components.IndexOf(old);
            if (i >= 0) components[i] = now;
        }

        internal static MethodInfo Method(Type t, string name)
        {
            if (!methods.TryGetValue((t, name), out MethodInfo m))
            {
                for (Type k = t; k != null && m == null; k = k.BaseType)
                    m = k.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(t, name)] = m;
            }
            return m;
        }

        internal static void Call(Component c, string name)
        {
            MethodInfo m = Method(c.GetType(), name);
            // The return value is dropped, so a Start declared to return IEnumerator only builds
            // its iterator and its body never runs, unlike Unity, which starts such a Start as a
            // coroutine.
            if (m != null) Invoke(m, c, null);
        }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }

        static void Wake(Component c)
        {
            if (!(c is Behaviour b) || b.awoken) return;
            b.awoken = true;
            Call(b, "Awake");
            if (b.enabled && !b.destroyed && b.go.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void Activated(GameObject g)
        {
            if (g.asset || building) return;
            foreach (GameObject o in g.Subtree(false))
                foreach (Component c in o.components.ToList())
                {
                    if (!(c is Behaviour b) || c.destroyed) continue;
                    if (!b.awoken) Wake(b);
                    else if (b.enabled) Call(b, "OnEnable");
                }
        }

        internal static void Deactivating(GameObject g)
        {
            if (g.asset || building) return;
            foreach (GameObject o in g.Subtree(false))
            {
                Coroutines.StopAll(o);
                foreach (Component c in o.components.ToList())
                    if (c is Behaviour b && b.awoken && b.enabled && !c.destroyed) Call(b, "OnDisable");
            }
        }

        internal static void AwakePending()
        {
            foreach (Component c in components.ToList())
                if (!c.destroyed && c.go.activeInHierarchy) Wake(c);
        }

        internal static IEnumerable<Object> Find(Type type)
        {
            return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed && c.go.activeInHierarchy).ToList();
        }

        internal static void Destroy(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            if (o is GameObject g)
            {
                if (g.pendingDestroy) return;
                g.pendingDestroy = true;
            }
            if (!toDestroy.Contains(o)) toDestroy.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                g.pendingDestroy = true;
                if (g.activeInHierarchy) Deactivating(g);
                foreach (GameObject s in g.Subtree(true).ToList())
                {
                    foreach (Component c in s.components.ToList())
                        if (c is Behaviour b && b.awoken) Call(b, "OnDestroy");
                    Coroutines.StopAll(s);
                    foreach (Component c in s.components) { c.destroyed = true; components.Remove(c); }
                    s.destroyed = true;
                    objects.Remove(s);
                }
                g.transform.par?.children.Remove(g.transform);
                g.transform.par = null;
            }
            else if (o is Component c)
            {
                if (c is Behaviour b && b.awoken)
                {
                    if (b.enabled && c.go.activeInHierarchy) Call(b, "OnDisable");
                    Call(b, "OnDestroy");
                }
                c.destroyed = true;
                c.go.components.Remove(c);
                components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void FlushDestroys()
        {
            while (toDestroy.Count > 0)
            {
                Object o = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static void LoadScene(string name)
        {
            FlushDestroys();
            foreach (GameObject root in objects.Where(g => g.transform.parent == null && !g.dontDestroy).ToList())
                DestroyNow(root);
            SceneManager.active = new Scene { name = name };
            building = true;
            try { scenes[name](); }
            finally { building = false; }
            AwakePending();
            SceneManager.Loaded(SceneManager.active);
        }

        static List<Behaviour> Running() =>
            components.OfType<Behaviour>().Where(b => !b.destroyed && b.awoken && b.enabled && b.go.activeInHierarchy).ToList();

        static void Each(string method, bool startedOnly)
        {
            foreach (Behaviour b in Running())
            {
                if (b.destroyed || !b.enabled || !b.go.activeInHierarchy || (startedOnly && !b.started)) continue;
                if (!startedOnly)
                {
                    if (b.started) continue;
                    b.started = true;
                }
                Call(b, method);
            }
        }

        internal static void Frame()
        {
            frame++;
            Time.Advance();
            if (pendingScene != null && pendingAtStart) SwitchScene();
            Each("Start", false);
            fixedAccum += Time.deltaTime;
            while (fixedAccum >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccum -= Time.fixedDeltaTime;
                Each("FixedUpdate", true);
                Physics.Step(Time.fixedDeltaTime);
            }
            Each("Update", true);
            Coroutines.Run(false);
            foreach (Component c in components.ToList())
                if (!c.destroyed && c.go.activeInHierarchy) (c as ITicking)?.Tick(Time.deltaTime);
            Coroutines.Run(true);
            FlushDestroys();
            if (pendingScene != null && !pendingAtStart) SwitchScene();
            Input.EndFrame();
        }

        static void SwitchScene()
        {
            string s = pendingScene;
            pendingScene = null;
            LoadScene(s);
        }
    }

    /// <summary>Built-in components that keep time (particles, audio) step here each frame.</summary>
    interface ITicking { void Tick(float dt); }
}
