// Stand-in for the Unity engine: SceneManager, Scene and AsyncOperation.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>A scene load: progress 0.9 once loaded, the switch waits for allowSceneActivation.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation = true;
        public event Action<AsyncOperation> completed;

        internal void Complete() => completed?.Invoke(this);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };

        public static void LoadScene(string sceneName) => Engine.loads.Add(new AsyncOperation { sceneName = sceneName, progress = 0.9f });

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { sceneName = sceneName };
            Engine.loads.Add(op);
            return op;
        }

        internal static void Loaded(Scene previous)
        {
            foreach (Delegate handler in activeSceneChanged?.GetInvocationList() ?? new Delegate[0])
                Safely(() => ((UnityAction<Scene, Scene>)handler)(previous, GetActiveScene()));
            // The mode is always Single here, since no additive load is made, whereas Unity passes
            // the mode the scene was loaded with.
            foreach (Delegate handler in sceneLoaded?.GetInvocationList() ?? new Delegate[0])
                Safely(() => ((UnityAction<Scene, LoadSceneMode>)handler)(GetActiveScene(), LoadSceneMode.Single));
        }

        static void Safely(Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                Engine.Report(e);
            }
        }

        internal static void Clear()
        {
            sceneLoaded = null;
            activeSceneChanged = null;
        }
    }
}
