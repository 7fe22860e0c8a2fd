// Stand-in for UnityEngine.SceneManagement and UnityEngine.Events: scenes are built by the host's
// builder for that name; LoadScene switches at the end of the frame, LoadSceneAsync on the next one.
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public class AsyncOperation : YieldInstruction { }

    public static class SceneManager
    {
        internal static Scene active;
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void Reset() => sceneLoaded = null;
        internal static void Loaded(Scene s) => sceneLoaded?.Invoke(s, LoadSceneMode.Single);

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string name)
        {
            Engine.pendingScene = name;
            Engine.pendingAtStart = false;
        }

        public static AsyncOperation LoadSceneAsync(string name)
        {
            Engine.pendingScene = name;
            Engine.pendingAtStart = true;
            return new AsyncOperation();
        }
    }
}
