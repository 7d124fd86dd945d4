// Stand-in for the Unity engine's player loop (UnityEngine): scene load, messages, frame order,
// coroutines, time, input fed by the host, destroy, instantiate, scene reload and quit. Not Unity's
// code: a plain stand-in. Engine is the host's side; Time, Input, Screen, Application, SystemInfo,
// QualitySettings, PlayerPrefs, Debug and SceneManager are the game's side.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>What the host program does: builds the scene, feeds input and device state, runs frames.</summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly List<(Action act, int frame)> later = new List<(Action, int)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static Action builder;
        static bool building, reload, paused;

        public static bool Quitting { get; internal set; }
        /// <summary>The labels GUI.Label drew in the last frame.</summary>
        public static List<string> Labels { get; } = new List<string>();
        /// <summary>Text typed into GUILayout fields, by the label before them, and buttons pressed, by label.</summary>
        public static Dictionary<string, string> Typed { get; } = new Dictionary<string, string>();
        public static HashSet<string> Pressed { get; } = new HashSet<string>();

        // Device and network state, as the host says.
        public static bool Internet = true, Tv, Vibration, Accelerometer = true;
        public static int Battery = 100, Fps = 60, ScreenWidth = 1920, ScreenHeight = 1080;
        /// <summary>Every vibration pattern the device was asked to play.</summary>
        public static List<long[]> Vibrations { get; } = new List<long[]>();

        /// <summary>Starts the game: PlayerPrefs from saveDir, then at the first frame the scene that build makes.</summary>
        public static void Start(string saveDir, Action build)
        {
            Directory.CreateDirectory(saveDir);
            Application.persistentDataPath = Path.GetFullPath(saveDir);
            PlayerPrefs.Load();
            builder = build;
            Quitting = paused = false;
            reload = true;
        }

        /// <summary>Marks a tree as an asset (a prefab): it is no part of the scene and never runs.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            foreach (var g in Tree(go))
            {
                g.asset = true;
                objects.Remove(g);
                behaviours.RemoveAll(b => b.go == g);
            }
            return go;
        }

        public static void Run(float seconds)
        {
            for (int i = 0, n = Math.Max(1, (int)Math.Round(seconds * Fps)); i < n && !Quitting; i++) Frame();
        }

        /// <summary>One frame of 1/Fps s of real time, in Unity's order; none while the app is paused.</summary>
        public static void Frame()
        {
            if (reload) LoadScene();
            if (paused) { Input.EndFrame(); return; }
            float dt = 1f / Fps;
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.realtimeSinceStartup += dt;
            float scaled = dt * Time.timeScale;
            Time.time += scaled;
            Time.timeSinceLevelLoad += scaled;

            StartPending();
            Time.fixedAccumulator += scaled;
            while (Time.timeScale > 0 && Time.fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                Time.fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Each(mb => Send(mb, "FixedUpdate"));
                Physics2D.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = scaled;

            // The target gets OnMouseDown whenever the host names it and its collider is enabled,
            // wherever the touch lands; Unity sends it only when a ray from the pointer hits that
            // collider.
            if (Input.touchTarget && Input.touchTarget.activeInHierarchy)
            {
                var col = Input.touchTarget.GetComponent<Collider2D>();
                if (col != null && col.enabled) Input.touchTarget.SendMessage("OnMouseDown");
            }
            foreach (var l in later.Where(l => l.frame <= Time.frameCount).ToList())
            {
                later.Remove(l);
                try { l.act(); } catch (Exception e) { Debug.LogError("Callback: " + e); }
            }
            StartPending();
            Each(mb => Send(mb, "Update"));
            foreach (var mb in behaviours.ToList())
                if (mb && mb.go.activeInHierarchy)
                    foreach (var c in mb.coroutines.ToList())
                        if (!c.stopped && c.frame < Time.frameCount && !(c.wait is CustomYieldInstruction y && y.keepWaiting)) Step(mb, c);
            Each(mb => Send(mb, "LateUpdate"));
            // OnGUI runs once a frame here, so each label is drawn once; Unity calls OnGUI at
            // least twice a frame, once for layout and once for repaint.
            Labels.Clear();
            Each(mb => Send(mb, "OnGUI"));

            foreach (var d in destroyQueue.Where(d => d.at <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();
            if (reload) LoadScene();
        }

        /// <summary>Runs an answer that a server, a store or a dialog gives, a fifth of a second later.</summary>
        public static void Later(Action act) => later.Add((act, Time.frameCount + 12));

        /// <summary>The host's pause and resume: OnApplicationPause to every script.</summary>
        public static void Pause(bool pause)
        {
            paused = pause;
            Each(mb => Send(mb, "OnApplicationPause", pause));
        }

        public static GameObject Find(string name) => objects.FirstOrDefault(g => g && g.name == name);

        static void Each(Action<MonoBehaviour> act)
        {
            foreach (var mb in behaviours.ToList())
                if (mb && mb.started && mb.enabled && mb.go.activeInHierarchy) act(mb);
        }

        static void StartPending()
        {
            foreach (var mb in behaviours.ToList())
                if (mb && mb.awoken && !mb.started && mb.enabled && mb.go.activeInHierarchy)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
        }

        static void LoadScene()
        {
            reload = false;
            foreach (var g in objects.ToList()) if (g && g.transform.parent == null) DestroyNow(g);
            objects.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
            Physics2D.contacts.Clear();
            Time.timeSinceLevelLoad = 0;
            building = true;
            builder();
            building = false;
            foreach (var mb in behaviours.ToList()) Wake(mb);
        }
        internal static void RequestReload() => reload = true;

        static void Wake(MonoBehaviour mb)
        {
            if (!mb || mb.awoken || !mb.go.activeInHierarchy || mb.go.asset) return;
            mb.awoken = true;
            Send(mb, "Awake");
            if (mb.enabled && mb) Send(mb, "OnEnable");
        }

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.go.asset) return;
            behaviours.Add(mb);
            if (!building) Wake(mb);
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (building || go.asset) return;
            foreach (var g in Tree(go))
            {
                if (nowActive ? !g.activeInHierarchy : !ActiveUpTo(g, go)) continue;
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (nowActive) { if (!mb.awoken) Wake(mb); else if (mb.enabled) Send(mb, "OnEnable"); }
                    else
                    {
                        if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
                        mb.StopAllCoroutines();
                    }
                }
            }
        }

        static bool ActiveUpTo(GameObject g, GameObject top)
        {
            for (; g != top; g = g.transform.parent.gameObject) if (!g.activeSelf_) return false;
            return true;
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (var t in go.transform.children.ToList())
                foreach (var g in Tree(t.gameObject)) yield return g;
        }

        /// <summary>
        /// Scripts get OnDisable before they go but never OnDestroy, unlike Unity, which sends
        /// OnDestroy to each script it destroys.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb) { if (mb.awoken && mb.enabled && c.go.activeInHierarchy) Send(mb, "OnDisable"); mb.StopAllCoroutines(); }
                c.destroyed = true;
                c.go.components.Remove(c);
                return;
            }
            var root = obj is GameObject g ? g : ((Component)obj).go;
            foreach (var o in Tree(root).ToList())
            {
                foreach (var comp in o.components)
                {
                    if (comp is MonoBehaviour mb) { if (mb.awoken && mb.enabled && o.activeInHierarchy) Send(mb, "OnDisable"); mb.StopAllCoroutines(); }
                    comp.destroyed = true;
                }
                o.destroyed = true;
                objects.Remove(o);
            }
            behaviours.RemoveAll(b => b.destroyed);
            root.transform.parent_?.children.Remove(root.transform);
        }

        internal static Object Clone(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var source = original is GameObject g ? g : ((Component)original).go;
            var copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.parent_ = null;
            foreach (var comp in map.Values.OfType<Component>()) Remap(comp, map);
            if (parent != null) copy.transform.SetParent(parent);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var o in Tree(copy).ToList())
                foreach (var comp in o.components.ToList())
                    if (comp is MonoBehaviour mb) { behaviours.Add(mb); if (!building) Wake(mb); }
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(src.name, (Transform)null) { tag = src.tag, layer = src.layer, activeSelf_ = src.activeSelf_ };
            map[src] = copy;
            foreach (var c in src.components)
            {
                var cc = (Component)c.ShallowCopy();
                cc.OnCloned();
                copy.Attach(cc);
                map[c] = cc;
            }
            var t = (Transform)map[src.transform];
            copy.transform = t;
            objects.Add(copy);
            foreach (var child in src.transform.children)
            {
                var cg = CloneTree(child.gameObject, map);
                cg.transform.parent_ = t;
                t.children.Add(cg.transform);
            }
            return copy;
        }

        // References into the cloned tree point at the clone; arrays are the clone's own.
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            // Every field, private or serialized, is remapped here, while Unity's Instantiate
            // copies only serialized fields and leaves the rest at their defaults; only arrays
            // become the clone's own, so a List field keeps whatever ShallowCopy put in it, where
            // Unity gives a serialized list its own copy.
            for (var type = c.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(c);
                    if (v is Object o && !(o is null) && map.TryGetValue(o, out var m)) f.SetValue(c, m);
                    else if (v is Array a && f.Name != "children")
                    {
                        var na = (Array)a.Clone();
                        for (int i = 0; i < na.Length; i++)
                            if (na.GetValue(i) is Object e && !(e is null) && map.TryGetValue(e, out var me)) na.SetValue(me, i);
                        f.SetValue(c, na);
                    }
                }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        /// <summary>A message by reflection; an exception is logged with the script's name, as Unity does.</summary>
        internal static void Send(MonoBehaviour mb, string method, params object[] args)
        {
            var m = FindMethod(mb.GetType(), method);
            if (m == null || !mb) return;
            try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogError(mb.GetType().Name + "." + method + ": " + e.InnerException); }
        }

        /// <summary>Runs a coroutine to its next yield.</summary>
        internal static void Step(MonoBehaviour mb, Coroutine c)
        {
            c.frame = Time.frameCount;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(mb.GetType().Name + " coroutine: " + e); more = false; }
            if (more && !c.stopped) c.wait = c.routine.Current;
            else mb.coroutines.Remove(c);
        }
    }

    public static class Time
    {
        internal static float fixedAccumulator;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { Return, Escape, UpArrow, DownArrow, LeftArrow, RightArrow, Menu }

    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly HashSet<string> buttons = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static bool touched;
        internal static GameObject touchTarget;
        static string[] joysticks = new string[0];

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetButtonDown(string name) => buttons.Contains(name);
        /// <summary>
        /// The host's value comes back exactly as set, with no smoothing; Unity moves a keyboard
        /// axis toward its target by the axis's sensitivity and gravity.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        public static bool GetMouseButtonDown(int button) => button == 0 && touched;
        public static Vector3 mousePosition { get; private set; }
        public static Vector3 acceleration { get; private set; }
        public static string[] GetJoystickNames() => joysticks;

        // The host's side: a key, button or touch lasts one frame; axes, tilt and pads hold.
        public static void PressKey(KeyCode key) => keys.Add(key);
        public static void PressButton(string name) => buttons.Add(name);
        public static void SetAxis(string name, float value) => axes[name] = value;
        public static void SetTilt(float x) => acceleration = new Vector3(x, 0, 0);
        public static void SetJoysticks(params string[] names) => joysticks = names;
        /// <summary>A touch at a screen point; on target, that object gets OnMouseDown.</summary>
        public static void Touch(Vector3 screenPoint, GameObject target = null)
        {
            touched = true;
            mousePosition = screenPoint;
            touchTarget = target;
        }
        internal static void EndFrame()
        {
            keys.Clear();
            buttons.Clear();
            touched = false;
            touchTarget = null;
        }
    }

    public enum ScreenOrientation { Portrait, LandscapeLeft, LandscapeRight }
    public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

    public static class Screen
    {
        public static int width => Engine.ScreenWidth;
        public static int height => Engine.ScreenHeight;
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToLandscapeLeft, autorotateToLandscapeRight;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// Always Android in this stub, whatever the host runs on; Unity reports the platform the
        /// player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string persistentDataPath { get; internal set; }
        public static int targetFrameRate;
        public static NetworkReachability internetReachability => Engine.Internet ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        /// <summary>Ends the host's loop after this frame; PlayerPrefs are written as the app closes.</summary>
        public static void Quit() => Engine.Quitting = true;
        /// <summary>Rendering is not rebuilt: the capture is a blank screen-sized picture.</summary>
        public static void CaptureScreenshot(string filename) => File.WriteAllBytes(filename, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
    }

    public static class SystemInfo
    {
        public static bool supportsVibration => Engine.Vibration;
        public static bool supportsAccelerometer => Engine.Accelerometer;
    }

    public static class QualitySettings
    {
        public static int antiAliasing;
    }

    /// <summary>Kept in a file in persistentDataPath, written on Save and on quit.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        internal static void Load()
        {
            values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
            }
        }
        public static void Save() => File.WriteAllLines(FilePath, values.Select(kv => kv.Key + "\t" + kv.Value));
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value.ToString();
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("ERROR: " + message);
        /// <summary>A line in the editor's scene view; a player build draws nothing.</summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    /// <summary>The game has one scene: loading it rebuilds it with the host's builder at the end of the frame.</summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { buildIndex = 0 };
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestReload();
    }
}

namespace UnityEngine.Events
{
    /// <summary>The namespace's one type, so that `using UnityEngine.Events;` compiles.</summary>
    public delegate void UnityAction();
}
