// Stand-in for the Unity engine: the host side (scenes, frames, input, reset) and the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// What the Unity player does for a game: builds scenes, runs frames on simulated time and
    /// calls the components' callbacks. Only the host (the example, the tests) calls this class.
    /// </summary>
    public static class Engine
    {
        /// <summary>Game lines: [voice], [sound], [scene], [analytics].</summary>
        public static TextWriter Out = Console.Out;
        /// <summary>Errors and exceptions, as the Unity console shows them.</summary>
        public static TextWriter Error = Console.Error;
        /// <summary>Debug.Log and print; silent unless ENGINE_LOG is set.</summary>
        public static TextWriter Log = DefaultLog();
        public static int FrameRate = 60;
        /// <summary>Where PlayerPrefs keeps its file: PERSISTENT_DATA_PATH, else "save" beside the program.</summary>
        public static string DataPath = DefaultDataPath();

        /// <summary>Called once a frame, after the Invokes (the speech engine's timer).</summary>
        public static event Action Ticking;
        /// <summary>Called by Reset before everything is cleared.</summary>
        public static event Action Resetting;

        static readonly Dictionary<int, Object> live = new Dictionary<int, Object>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Behaviour> deferred = new List<Behaviour>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string name, double due, long seq)> invokes = new List<(MonoBehaviour, string, double, long)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static Touch? touch;
        static int nextId, defer;
        static long invokeSeq;
        internal static long frame;
        internal static double time, unscaledTime, levelTime;
        internal static float deltaTime, unscaledDeltaTime, timeScale = 1;
        internal static string activeScene = "";
        internal static bool quitRequested;

        public static bool HasQuit { get; private set; }

        static TextWriter DefaultLog() => string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ENGINE_LOG")) ? TextWriter.Null : Console.Error;

        static string DefaultDataPath() => Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(AppContext.BaseDirectory, "save");

        #region Host

        public static void AddScene(string name, Action build) => scenes[name] = build;

        /// <summary>Switches to a scene at once (the first scene of a run).</summary>
        public static void LoadScene(string name) => SwitchScene(name);

        /// <summary>Runs a builder: its components get Awake/OnEnable after it returns, in creation order.</summary>
        public static void Build(Action build)
        {
            defer++;
            try
            {
                build();
            }
            finally
            {
                defer--;
                Flush();
            }
        }

        /// <summary>Makes a host-built object a prefab: in no scene, no callbacks, not found, kept.</summary>
        public static GameObject MarkAsset(GameObject go)
        {
            go.asset = true;
            foreach (Transform child in go.transform)
                MarkAsset(child.gameObject);
            return go;
        }

        public static void Press(KeyCode key)
        {
            held.Add(key);
            down.Add(key);
        }

        public static void Release(KeyCode key)
        {
            held.Remove(key);
            up.Add(key);
        }

        /// <summary>One finger on the screen for the next frame.</summary>
        public static void Touch(TouchPhase phase, Vector2 position) => touch = new Touch { phase = phase, position = position };

        public static void Run(float seconds)
        {
            for (int i = 0, n = Mathf.RoundToInt(seconds * FrameRate); i < n && !HasQuit; i++)
                Frame();
        }

        public static void Frame()
        {
            frame++;
            // Every frame lasts exactly 1/FrameRate of simulated time (at 60, about 0.0167 s), and
            // deltaTime is that times timeScale; Unity measures real elapsed time, so its frames
            // vary in length.
            unscaledDeltaTime = 1f / FrameRate;
            deltaTime = unscaledDeltaTime * timeScale;
            time += deltaTime;
            unscaledTime += unscaledDeltaTime;
            levelTime += deltaTime;

            foreach (MonoBehaviour mb in Snapshot())
                if (mb.onEnabled && !mb.started && !mb.destroyed)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            // FixedUpdate runs exactly once per frame here, before one physics step; Unity runs it
            // on its own fixed timestep, so it may run zero or several times in one frame.
            foreach (MonoBehaviour mb in Snapshot())
                if (mb.started && mb.onEnabled && !mb.destroyed)
                    Call(mb, "FixedUpdate");
            Physics.Step();
            foreach (MonoBehaviour mb in Snapshot())
                if (mb.started && mb.onEnabled && !mb.destroyed)
                    Call(mb, "Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy))
                    c.done = true;
                if (!c.done && frame >= c.resumeFrame && time >= c.resumeTime - 1e-7)
                    Step(c);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var invoke in invokes.Where(i => i.due <= time + 1e-7).OrderBy(i => i.due).ThenBy(i => i.seq).ToArray())
                if (invokes.Remove(invoke) && !invoke.owner.destroyed && !Call(invoke.owner, invoke.name))
                    Debug.LogError("Trying to Invoke method: " + invoke.owner.GetType().Name + "." + invoke.name + " couldn't be called.");
            Ticking?.Invoke();
            while (toDestroy.Count > 0)
            {
                Object obj = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
            behaviours.RemoveAll(b => b.destroyed);
            SceneStep();
            down.Clear();
            up.Clear();
            touch = null;
            if (quitRequested)
                Quit();
        }

        /// <summary>Ends the run as the player does: OnApplicationQuit on every live component.</summary>
        public static void Quit()
        {
            if (HasQuit)
                return;
            HasQuit = true;
            foreach (MonoBehaviour mb in Snapshot())
                if (!mb.destroyed)
                    Call(mb, "OnApplicationQuit");
        }

        /// <summary>Forgets everything: objects, scenes, time, input, saved-game cache.</summary>
        public static void Reset()
        {
            Resetting?.Invoke();
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent is null)
                    DestroyNow(go);
            live.Clear();
            objects.Clear();
            behaviours.Clear();
            deferred.Clear();
            toDestroy.Clear();
            coroutines.Clear();
            invokes.Clear();
            scenes.Clear();
            loads.Clear();
            held.Clear();
            down.Clear();
            up.Clear();
            touch = null;
            nextId = defer = 0;
            frame = 0;
            time = unscaledTime = levelTime = 0;
            deltaTime = unscaledDeltaTime = 0;
            timeScale = 1;
            activeScene = "";
            quitRequested = HasQuit = false;
            FrameRate = 60;
            DataPath = DefaultDataPath();
            SceneManager.Clear();
            Physics.Clear();
            PlayerPrefs.Clear();
            Screen.orientation = ScreenOrientation.Portrait;
            QualitySettings.level = 5;
            AudioListener.volume = 1;
            Application.targetFrameRate = -1;
            EventSystems.EventSystem.current = null;
            RenderSettings.skybox = null;
            Random.InitState(0);
        }

        /// <summary>Live, active components (or GameObjects) in the scenes, in creation order.</summary>
        public static IEnumerable<T> FindAll<T>()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || go.asset || !go.activeInHierarchy)
                    continue;
                if (go is T g)
                    yield return g;
                foreach (T c in go.components.OfType<T>().ToArray())
                    yield return c;
            }
        }

        #endregion

        #region Objects and lifecycle

        internal static void Register(Object obj)
        {
            obj.id = ++nextId;
            obj.destroyed = false;
            live[obj.id] = obj;
        }

        internal static Object FindById(int id) => live.TryGetValue(id, out Object obj) && !obj.destroyed ? obj : null;

        internal static void AddGameObject(GameObject go) => objects.Add(go);

        internal static void Attach(GameObject go, Component component)
        {
            component.owner = go;
            go.components.Add(component);
            if (component is MonoBehaviour mb)
                behaviours.Add(mb);
            if (component is Behaviour b)
                Refresh(b);
        }

        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b)
                    Refresh(b);
            foreach (Transform child in go.transform)
                Refresh(child.gameObject);
        }

        /// <summary>Brings a component's Awake/OnEnable/OnDisable up to its object's state.</summary>
        internal static void Refresh(Behaviour b)
        {
            GameObject go = b.gameObject;
            if (b.destroyed || go.asset)
                return;
            if (defer > 0)
            {
                deferred.Add(b);
                return;
            }
            bool active = go.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                b.EngineAwake();
            }
            bool wanted = active && b.enabled && b.awoken && !b.destroyed;
            if (wanted && !b.onEnabled)
            {
                b.onEnabled = true;
                b.EngineEnable();
            }
            else if (!wanted && b.onEnabled)
            {
                b.onEnabled = false;
                b.EngineDisable();
            }
            if (!active && b is MonoBehaviour mb)
                StopCoroutines(mb, c => true);
        }

        static void Flush()
        {
            if (defer > 0)
                return;
            Behaviour[] pending = deferred.ToArray();
            deferred.Clear();
            foreach (Behaviour b in pending)
                Refresh(b);
        }

        static MonoBehaviour[] Snapshot() => behaviours.ToArray();

        internal static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original is ScriptableObject)
            {
                Object copy = original.CloneShallow();
                Register(copy);
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            defer++;
            try
            {
                clone = Clone(source, map);
                clone.name = source.name + "(Clone)";
                foreach (Component c in map.Values.OfType<Component>().ToArray())
                    Remap(c, map);
                if (parent != null)
                    clone.transform.SetParent(parent, false);
                if (position.HasValue)
                    clone.transform.position = position.Value;
                if (rotation.HasValue)
                    clone.transform.rotation = rotation.Value;
            }
            finally
            {
                defer--;
            }
            Flush();
            return original is GameObject ? clone : map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name)
            {
                tag = source.tag,
                layer = source.layer,
                active = source.active
            };
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Skip(1))
            {
                var copy = (Component)c.CloneShallow();
                Register(copy);
                if (copy is Behaviour b)
                    b.awoken = b.onEnabled = false;
                if (copy is MonoBehaviour mb)
                    mb.started = false;
                map[c] = copy;
                Attach(clone, copy);
            }
            foreach (Transform child in source.transform)
                Clone(child.gameObject, map).transform.SetParent(clone.transform, false);
            return clone;
        }

        /// <summary>References into the copied hierarchy point at the copies.</summary>
        static void Remap(Component copy, Dictionary<Object, Object> map)
        {
            // Only fields holding an Object or an array of Objects are remapped; a List<T> field
            // still points at the originals, whereas Unity also remaps references in serialized
            // lists.
            for (Type t = copy.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(copy);
                    if (value is Object o && map.TryGetValue(o, out Object mapped))
                        f.SetValue(copy, mapped);
                    else if (value is Array array && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        var copied = (Array)array.Clone();
                        for (int i = 0; i < copied.Length; i++)
                            if (copied.GetValue(i) is Object e && map.TryGetValue(e, out Object m))
                                copied.SetValue(m, i);
                        f.SetValue(copy, copied);
                    }
                }
        }

        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed || toDestroy.Contains(obj))
                return;
            // Anything that is neither a Component nor a GameObject is marked destroyed at once,
            // while Unity delays every destruction until after the current Update loop.
            if (obj is Component || obj is GameObject)
                toDestroy.Add(obj);
            else
                obj.destroyed = true;
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is Component component)
            {
                // Destroying a Transform is silently ignored in this stub, where Unity refuses it
                // and logs an error.
                if (component is Transform)
                    return;
                Kill(component);
                component.gameObject.components.Remove(component);
                return;
            }
            var go = (GameObject)obj;
            var all = go.GetComponentsInChildren<Component>(true);
            foreach (Behaviour b in all.OfType<Behaviour>())
                if (b.onEnabled && !b.destroyed)
                {
                    b.onEnabled = false;
                    b.EngineDisable();
                }
            foreach (Component c in all)
                Kill(c);
            go.transform.parent?.children.Remove(go.transform);
            foreach (Transform t in all.OfType<Transform>())
            {
                t.gameObject.destroyed = true;
                objects.Remove(t.gameObject);
                live.Remove(t.gameObject.id);
            }
        }

        static void Kill(Component c)
        {
            if (c is Behaviour b && !c.destroyed)
            {
                if (b.onEnabled)
                {
                    b.onEnabled = false;
                    b.EngineDisable();
                }
                if (b.awoken)
                    b.EngineDestroy();
            }
            c.destroyed = true;
            live.Remove(c.id);
        }

        #endregion

        #region Scenes

        static void SceneStep()
        {
            AsyncOperation op = loads.FirstOrDefault();
            if (op == null)
                return;
            // Loading does no work here: progress reaches 0.9 after one frame, and the switch
            // happens on the next frame where allowSceneActivation is true; only the first queued
            // load advances.
            if (op.progress < 0.9f)
                op.progress = 0.9f;
            else if (op.allowSceneActivation)
            {
                loads.Remove(op);
                SwitchScene(op.sceneName);
                op.progress = 1;
                op.isDone = true;
                op.Complete();
            }
        }

        /// <summary>Destroys every object not kept by DontDestroyOnLoad and builds the new scene.</summary>
        static void SwitchScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && !go.asset && go.transform.parent is null && !go.persistent)
                    DestroyNow(go);
            toDestroy.RemoveAll(o => o.destroyed);
            Scene previous = SceneManager.GetActiveScene();
            activeScene = name;
            levelTime = 0;
            Out.WriteLine("[scene] " + name);
            Build(build);
            SceneManager.Loaded(previous);
        }

        #endregion

        #region Calls, invokes and coroutines

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out MethodInfo found))
                return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && (parameters < 0 || m.GetParameters().Length == parameters));
            return methods[(type, name, parameters)] = found;
        }

        /// <summary>
        /// Calls a method by name, most derived type first, any visibility. An exception is printed
        /// and the frame goes on. Returns whether the method was found.
        /// </summary>
        internal static bool Call(MonoBehaviour mb, string name, object value = null, bool withValue = false)
        {
            MethodInfo method = FindMethod(mb.GetType(), name, withValue && value != null ? 1 : 0)
                ?? (withValue ? FindMethod(mb.GetType(), name, value != null ? 0 : 1) : null);
            if (method == null)
                return false;
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = null;
            if (parameters.Length == 1)
            {
                Type type = parameters[0].ParameterType;
                object arg = value;
                if (arg != null && !type.IsInstanceOfType(arg) && arg is IConvertible)
                    arg = Convert.ChangeType(arg, type);
                args = new[] { arg ?? (type.IsValueType ? Activator.CreateInstance(type) : null) };
            }
            try
            {
                object result = method.Invoke(mb, args);
                if (name == "Start" && result is IEnumerator routine)
                    StartCoroutine(mb, routine, "Start");
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
            return true;
        }

        internal static void Report(Exception e) => Error.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);

        internal static void Invoke(MonoBehaviour owner, string name, float delay) => invokes.Add((owner, name, time + delay, invokeSeq++));

        internal static void CancelInvoke(MonoBehaviour owner, string name) => invokes.RemoveAll(i => i.owner == (object)owner && (name == null || i.name == name));

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null)
                return null;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Report(e);
                c.done = true;
                return;
            }
            c.resumeFrame = frame + 1;
            // Only WaitForSeconds delays by time, measured on scaled time; any other yielded
            // value, such as a nested IEnumerator, a Coroutine or WaitUntil, waits just one frame,
            // whereas Unity waits for the nested routine to finish or the condition to hold.
            c.resumeTime = c.routine.Current is WaitForSeconds wait ? time + wait.seconds : 0;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == (object)owner && match(c))
                    c.done = true;
        }

        #endregion
    }
}
