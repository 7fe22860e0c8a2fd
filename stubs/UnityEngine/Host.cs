// What a host (the example player, or a test) needs to run the stand-in: register scene builders,
// prefabs and shaders, set the input for the coming frames, and step frames.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Registers the builder that creates the objects of the scene of that name.</summary>
        public static void AddScene(string name, Action build) => Engine.scenes[name] = build;

        /// <summary>Objects created inside this scope are assets (prefabs, templates): outside every scene, no lifecycle, not found.</summary>
        public static IDisposable Assets() => new Scope();

        sealed class Scope : IDisposable
        {
            public Scope() => Engine.creatingAssets = true;
            public void Dispose() => Engine.creatingAssets = false;
        }

        /// <summary>Registers an asset that Resources.LoadAll returns for that path.</summary>
        public static void AddResource(string path, Object asset)
        {
            if (!Resources.registered.ContainsKey(path)) Resources.registered[path] = new System.Collections.Generic.List<Object>();
            Resources.registered[path].Add(asset);
        }

        public static void AddShader(string name) => Shader.known.Add(name);

        public static bool quitting => Application.quitting;

        public static void Press(KeyCode key) => Input.Press(key);
        public static void Release(KeyCode key) => Input.Release(key);
        public static void Mouse(Vector3 position) => Input.mouse = position;
        public static void Axis(string name, float value) => Input.axes[name] = value;
        /// <summary>A finger for the coming frame: Began, Moved or Ended (lifted where it is).</summary>
        public static void Touch(TouchPhase phase, Vector2 position) => Input.Finger(phase, position);

        /// <summary>The one-shot clip that source still plays, if any.</summary>
        public static AudioClip OneShot(AudioSource source) => Time.now < source.oneShotEnd ? source.lastOneShot : null;

        /// <summary>Runs one frame of Time.deltaTime (1/60 s).</summary>
        public static void Step() => Engine.Frame();

        /// <summary>Runs frames for that many seconds of game time.</summary>
        public static void Wait(float seconds)
        {
            for (int n = (int)Math.Round(seconds / Time.deltaTime); n > 0 && !Application.quitting; n--) Engine.Frame();
        }

        /// <summary>Forgets every object, scene, asset and setting: a fresh engine.</summary>
        internal static void Reset()
        {
            Engine.Reset();
            Coroutines.Reset();
            Physics.Reset();
            PlayerPrefs.Reset();
            Input.Reset();
            SceneManager.Reset();
            Resources.registered.Clear();
            Shader.known.Clear();
            Time.now = 0;
            Time.step = 1f / 60f;
            Screen.SetResolution(1280, 720, true);
            Application.quitting = false;
        }
    }
}
