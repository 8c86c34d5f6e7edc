// Stand-in for the Unity engine (not rebuilt here): objects, components, the hierarchy, messages,
// the lifecycle, coroutines, scenes, resources, time and input, as the game's scripts use them,
// and EngineHost, the host's side that registers scenes and prefabs and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public enum KeyCode { None = 0, Escape = 27 }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class Object
    {
        [NonSerialized] internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b) { return Alive(a) ? ReferenceEquals(a, b) : !Alive(b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        /// <summary>
        /// Unity's ToString adds the type in parentheses after the name; this stub gives the name
        /// alone.
        /// </summary>
        public override string ToString() { return name; }

        /// <summary>
        /// Unity destroys at the end of the current frame; this stub destroys at once, so the
        /// object reads as null right after the call. Behaviours that were on get only OnDisable
        /// here, never OnDestroy, and a Transform passed in is silently ignored where Unity logs an
        /// error.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject) EngineHost.DestroyTree((GameObject)o);
            else if (o is Component && !(o is Transform)) EngineHost.DestroyComponent((Component)o);
        }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject g = o as GameObject ?? ((Component)o).gameObject;
            // Unity warns and does nothing for an object that is not a root; this stub marks the
            // root of its tree instead, so the whole tree is kept.
            g.transform.root.gameObject.keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        /// <summary>
        /// Fields are copied by EngineHost.CopyFields, not by Unity's serializer. Non-public fields
        /// are copied only on engine classes, so a private [SerializeField] field of a game script
        /// keeps its default. Arrays and plain class instances are shared with the original, where
        /// Unity copies them. Lists are rebuilt. As in Unity, references into the cloned tree point
        /// at the copies.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            return EngineHost.Clone(original);
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineHost.Live().SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool active = true, keep, inWorld = true;

        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            EngineHost.objects.Add(this);
            transform = (Transform)AddComponent(types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type t in types.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                AddComponent(t);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            EngineHost.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            Component c = EngineHost.NewComponent(this, type);
            EngineHost.Refresh(c);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(transform, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, List<T> found)
        {
            found.AddRange(t.gameObject.components.OfType<T>());
            foreach (Transform child in t.children.ToArray())
                if (child.gameObject.active) Collect(child, found);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            EngineHost.Send(this, methodName, value, value != null, options, false);
        }

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            EngineHost.Send(this, methodName, value, value != null, options, true);
        }

        /// <summary>
        /// Unity treats a name containing '/' as a path through the hierarchy; this stub only
        /// compares whole object names.
        /// </summary>
        public static GameObject Find(string name) { return EngineHost.Live().FirstOrDefault(g => g.name == name); }
        public static GameObject FindGameObjectWithTag(string tag) { return EngineHost.Live().FirstOrDefault(g => g.tag == tag); }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }

        public void SendMessage(string methodName) { EngineHost.Send(go, methodName, null, false, SendMessageOptions.RequireReceiver, false); }
        public void SendMessage(string methodName, object value) { EngineHost.Send(go, methodName, value, true, SendMessageOptions.RequireReceiver, false); }
        public void SendMessage(string methodName, SendMessageOptions options) { EngineHost.Send(go, methodName, null, false, options, false); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { EngineHost.Send(go, methodName, value, true, options, false); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { EngineHost.Send(go, methodName, null, false, options, true); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        [NonSerialized] internal bool awoken, on, started;

        public bool enabled { get { return isEnabled; } set { isEnabled = value; EngineHost.Refresh(this); } }
    }

    /// <summary>
    /// Of the per-frame messages, EngineHost.Step sends only Start, Update and LateUpdate; Unity's
    /// FixedUpdate is never called here.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartRoutine(this, routine); }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public int childCount { get { return children.Count; } }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
            }
            EngineHost.RefreshTree(gameObject);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentTransform == null ? p : parentTransform.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if (parentTransform != null) point = parentTransform.InverseTransformPoint(point);
            Vector3 p = Quaternion.Inverse(localRotation) * (point - localPosition);
            return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }

        public Transform GetChild(int index) { return children[index]; }

        public int GetSiblingIndex()
        {
            return parentTransform == null ? EngineHost.Roots.ToList().IndexOf(gameObject) : parentTransform.children.IndexOf(this);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public class RectTransform : Transform { }

    public class YieldInstruction { }
    /// <summary>
    /// StartCoroutine hands back a fresh, empty Coroutine. A routine that yields it resumes on the
    /// next frame, whereas Unity waits until that coroutine has finished.
    /// </summary>
    public class Coroutine : YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Unity smooths this over recent frames; here it equals deltaTime, which with fixed frames
        /// changes only with timeScale.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Debug
    {
        public static void Log(object message) { if (EngineHost.Logged != null) EngineHost.Logged(message + ""); }
        public static void LogError(object message) { Log("Error: " + message); }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                // Unity gives a fixed folder of the platform. Here it is EngineHost.dataPath, a
                // saves folder under the working directory unless SetPersistentDataPath changed
                // it, and it is created on every read.
                Directory.CreateDirectory(EngineHost.dataPath);
                return EngineHost.dataPath;
            }
        }

        /// <summary>
        /// Unity closes the player; here this only sets EngineHost.QuitRequested.
        /// </summary>
        public static void Quit() { EngineHost.QuitRequested = true; }

        // No renderer is rebuilt: the screenshot is a blank 1 x 1 PNG.
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(Path.Combine(persistentDataPath, filename),
                Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII="));
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 x 1280 until EngineHost.SetScreen changes it, where Unity reports the
        /// device's screen.
        /// </summary>
        public static int width { get; internal set; } = 720;
        public static int height { get; internal set; } = 1280;
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return EngineHost.keys.Contains(key); }
        /// <summary>
        /// Only button 0 is ever reported, and only in the frame after EngineHost.Touch;
        /// mousePosition keeps the last touched point.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && EngineHost.mouseDown; }
        public static Vector3 mousePosition { get { return EngineHost.mouse; } }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>
        /// Unlike Unity's asset database, registered prefabs are looked up first. Otherwise the
        /// first file beside the program under Resources whose name matches, with any extension, is
        /// used and cached by path. Audio and image files give an empty AudioClip or Sprite with no
        /// data, and any other file a TextAsset. For example, "sfx/jump" with
        /// Resources/sfx/jump.wav gives an AudioClip named "jump".
        /// </summary>
        public static Object Load(string path, Type type)
        {
            GameObject prefab;
            if (EngineHost.prefabs.TryGetValue(path, out prefab))
                return type.IsInstanceOfType(prefab) ? prefab : prefab.GetComponent(type);
            Object asset;
            if (!assets.TryGetValue(path, out asset))
            {
                string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
                string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
                if (file == null) return null;
                string ext = Path.GetExtension(file).ToLowerInvariant();
                if (ext == ".wav" || ext == ".ogg" || ext == ".mp3") asset = new AudioClip();
                else if (ext == ".png" || ext == ".jpg") asset = new Sprite();
                else asset = new TextAsset { text = File.ReadAllText(file) };
                asset.name = Path.GetFileNameWithoutExtension(file);
                assets[path] = asset;
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }
    }

    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;

        public static Action<string> Logged = Console.WriteLine;
        public static bool QuitRequested { get; set; }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static bool mouseDown;
        internal static Vector3 mouse;
        internal static string dataPath = Path.Combine(Directory.GetCurrentDirectory(), "saves");
        internal static string activeScene = "";

        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
        static bool nextMouseDown;
        static List<Action> nextFrame = new List<Action>();
        static List<Routine> routines = new List<Routine>();
        static List<Tuple<AsyncOperation, string, int>> asyncLoads = new List<Tuple<AsyncOperation, string, int>>();
        static string pendingLoad;
        static int hold, frame;
        static bool inFrame;
        static HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();
        static Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public float resumeAt;
            public int frame;
        }

        public static IEnumerable<GameObject> Roots
        {
            get { return objects.Where(g => !g.destroyed && g.transform.parent == null).ToArray(); }
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static void RegisterPrefab(string path, GameObject prefab)
        {
            TakeOut(prefab);
            prefabs[path] = prefab;
        }

        static void TakeOut(GameObject g)
        {
            g.inWorld = false;
            objects.Remove(g);
            foreach (Transform child in g.transform.children) TakeOut(child.gameObject);
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SetPersistentDataPath(string path) { dataPath = Path.GetFullPath(path); }
        public static void PressKey(KeyCode key) { nextKeys.Add(key); }

        public static void Touch(Vector3 screenPosition)
        {
            nextMouseDown = true;
            mouse = screenPosition;
        }

        public static void NextFrame(Action action) { nextFrame.Add(action); }

        public static void Reset()
        {
            foreach (GameObject g in Roots) DestroyTree(g);
            objects.Clear();
            pendingLoad = null;
            asyncLoads.Clear();
            nextFrame.Clear();
            routines.Clear();
            touching.Clear();
            nextKeys.Clear();
            nextMouseDown = false;
            QuitRequested = false;
            Time.timeScale = 1f;
            activeScene = "";
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Step();
        }

        public static void Step()
        {
            frame++;
            keys = nextKeys;
            nextKeys = new HashSet<KeyCode>();
            mouseDown = nextMouseDown;
            nextMouseDown = false;
            Time.unscaledDeltaTime = FrameTime;
            Time.unscaledTime += FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;

            inFrame = true;
            Action[] actions = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action a in actions) Guard(a);
            Physics2D.Triggers(touching);

            MonoBehaviour[] live = Live().SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.on).ToArray();
            foreach (MonoBehaviour b in live)
            {
                if (b.on && !b.started)
                {
                    b.started = true;
                    Call(b, "Start", null, false);
                }
            }
            foreach (MonoBehaviour b in live) if (b.on) Call(b, "Update", null, false);
            foreach (Routine r in routines.ToArray())
            {
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (r.frame < frame && Ready(r)) Advance(r);
            }
            foreach (MonoBehaviour b in live) if (b.on) Call(b, "LateUpdate", null, false);
            inFrame = false;

            keys.Clear();
            mouseDown = false;
            foreach (var load in asyncLoads.Where(l => l.Item3 < frame).ToArray())
            {
                asyncLoads.Remove(load);
                Load(load.Item2);
                load.Item1.isDone = true;
            }
            if (pendingLoad != null)
            {
                string name = pendingLoad;
                pendingLoad = null;
                Load(name);
            }
        }

        internal static void RequestLoad(string name, AsyncOperation operation)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (operation != null) asyncLoads.Add(Tuple.Create(operation, name, frame));
            else if (inFrame) pendingLoad = name;
            else Load(name);
        }

        static void Load(string name)
        {
            foreach (GameObject g in Roots)
                if (!g.keep) DestroyTree(g);
            objects.RemoveAll(g => g.destroyed);
            activeScene = name;
            hold++;
            try { scenes[name](); }
            finally { Release(); }
        }

        internal static IEnumerable<GameObject> Live()
        {
            return objects.Where(g => !g.destroyed && g.inWorld && g.activeInHierarchy).ToArray();
        }

        internal static Component NewComponent(GameObject g, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = g;
            g.components.Add(c);
            return c;
        }

        static void Release()
        {
            if (--hold == 0)
                foreach (GameObject g in objects.ToArray())
                    foreach (Component c in g.components.ToArray()) Refresh(c);
        }

        internal static void RefreshTree(GameObject g)
        {
            foreach (Component c in g.components.ToArray()) Refresh(c);
            foreach (Transform child in g.transform.children.ToArray()) RefreshTree(child.gameObject);
        }

        internal static void Refresh(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || hold > 0) return;
            Func<bool> active = () => !b.destroyed && b.go.inWorld && b.go.activeInHierarchy;
            if (active() && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null, false);
            }
            // Asked again: Awake may have deactivated or destroyed it.
            bool on = b.enabled && active();
            if (on && !b.on)
            {
                b.on = true;
                Call(b, "OnEnable", null, false);
            }
            else if (!on && b.on)
            {
                b.on = false;
                Call(b, "OnDisable", null, false);
            }
        }

        internal static void DestroyComponent(Component c)
        {
            c.destroyed = true;
            Refresh(c);
            c.go.components.Remove(c);
        }

        internal static void DestroyTree(GameObject g)
        {
            if (g.destroyed) return;
            foreach (Transform child in g.transform.children.ToArray()) DestroyTree(child.gameObject);
            g.destroyed = true;
            foreach (Component c in g.components.ToArray())
            {
                c.destroyed = true;
                Refresh(c);
            }
            if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
        }

        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            hold++;
            try
            {
                GameObject copy = CloneTree(source, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            finally { Release(); }
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.active = source.active;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1))
                map[c] = NewComponent(copy, c.GetType());
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Component).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && (engine || f.IsPublic))
                        f.SetValue(to, Remap(f.GetValue(from), map));
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            Object mapped;
            if (o != null && map.TryGetValue(o, out mapped)) return mapped;
            IList list = value as IList;
            if (list == null || value is Array) return value;
            IList copy = (IList)Activator.CreateInstance(value.GetType());
            foreach (object item in list) copy.Add(Remap(item, map));
            return copy;
        }

        internal static void Send(GameObject g, string method, object value, bool hasValue, SendMessageOptions options, bool broadcast)
        {
            if (!g.activeInHierarchy) return;
            bool received = Deliver(g, method, value, hasValue, broadcast);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver!");
        }

        static bool Deliver(GameObject g, string method, object value, bool hasValue, bool broadcast)
        {
            bool received = false;
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
                if (!b.destroyed) received |= Call(b, method, value, hasValue);
            if (broadcast)
                foreach (Transform child in g.transform.children.ToArray())
                    if (child.gameObject.active) received |= Deliver(child.gameObject, method, value, hasValue, true);
            return received;
        }

        static MethodInfo Find(Type type, string name)
        {
            var key = Tuple.Create(type, name);
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[key] = m;
            }
            return m;
        }

        static bool Call(Behaviour b, string name, object value, bool hasValue)
        {
            MethodInfo m = b is MonoBehaviour ? Find(b.GetType(), name) : null;
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { hasValue ? value : null };
            Guard(() =>
            {
                object result = m.Invoke(b, args);
                if (result is IEnumerator) StartRoutine((MonoBehaviour)b, (IEnumerator)result);
            });
            return true;
        }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body, frame = frame };
            routines.Add(r);
            Advance(r);
            return new Coroutine();
        }

        static bool Ready(Routine r)
        {
            if (r.wait is WaitForSeconds) return Time.time >= r.resumeAt;
            if (r.wait is AsyncOperation) return ((AsyncOperation)r.wait).isDone;
            return true;
        }

        static void Advance(Routine r)
        {
            bool more = false;
            Guard(() => more = r.body.MoveNext());
            if (!more)
            {
                routines.Remove(r);
                return;
            }
            r.wait = r.body.Current;
            if (r.wait is WaitForSeconds) r.resumeAt = Time.time + ((WaitForSeconds)r.wait).seconds;
        }

        internal static void SendTrigger(Collider2D to, string method, Collider2D other)
        {
            Send(to.gameObject, method, other, true, SendMessageOptions.DontRequireReceiver, false);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>
        /// Called during a frame, the scene is built after that frame's LateUpdate calls. Called by
        /// the host between frames, it is built at once, where Unity always waits for the next
        /// frame.
        /// </summary>
        public static void LoadScene(string sceneName) { EngineHost.RequestLoad(sceneName, null); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation();
            EngineHost.RequestLoad(sceneName, operation);
            return operation;
        }

        public static Scene GetActiveScene() { return new Scene { name = EngineHost.activeScene }; }
    }
}
