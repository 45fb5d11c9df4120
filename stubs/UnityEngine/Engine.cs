// Stands in for Unity's player loop, scene loading, Time and Application (UnityEngine,
// UnityEngine.SceneManagement). The host (example/) registers scene builders, loads the first scene
// and steps frames; each frame is one fixed step of 0.02 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static class Time
    {
        public const float step = 0.02f;
        /// <summary>
        /// deltaTime is always the fixed 0.02 s step in this stub, equal to fixedDeltaTime. In
        /// Unity it is the measured length of the last frame and differs from fixedDeltaTime inside
        /// Update.
        /// </summary>
        public static float deltaTime => step;
        public static float fixedDeltaTime => step;
        public static float unscaledDeltaTime => step;
        /// <summary>
        /// timeScale is always 1 in this stub and has no setter. In Unity, scripts can assign it to
        /// slow down or pause scaled time.
        /// </summary>
        public static float timeScale => 1f;
        public static float maximumDeltaTime => 1f / 3f;
        public static int frameCount => Engine.frameCount;
        public static float time => (float)Engine.time;
    }

    public static class Application
    {
        /// <summary>At the end of the frame every behaviour gets OnApplicationQuit and the host stops.</summary>
        public static void Quit() => Engine.quitRequested = true;
    }

    /// <summary>The host's side of the engine: objects, the frame loop and scene loading.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<(MonoBehaviour target, string method, double time)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(Object target, double time)> destroys = new List<(Object, double)>();
        static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static List<GameObject> pending;
        static string pendingScene;
        internal static int frameCount;
        internal static double time;
        internal static bool quitRequested;
        internal static bool unloading;

        public static string ActiveScene { get; private set; }
        /// <summary>True once Application.Quit has run OnApplicationQuit: the host stops.</summary>
        public static bool HasQuit { get; private set; }
        public static IEnumerable<GameObject> Objects => objects.ToArray();

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Destroys every object, kept ones too, and clears time, input, FMOD's record and saved values.</summary>
        public static void Reset(int seed = 0)
        {
            kept.Clear();
            DestroyScene();
            invokes.Clear();
            destroys.Clear();
            pendingScene = null;
            frameCount = 0;
            time = 0;
            quitRequested = HasQuit = false;
            Random.InitState(seed);
            Gamepad.pads.Clear();
            Physics2D.contacts.Clear();
            Physics2D.overlaps.Clear();
            FMODUnity.RuntimeManager.ClearRecord();
            PlayerPrefs.DeleteAll();
        }

        /// <summary>Destroys all that is not kept, builds the scene, then wakes what it made.</summary>
        public static void LoadScene(string name)
        {
            DestroyScene();
            ActiveScene = name;
            // A name that was never registered throws KeyNotFoundException here. Unity instead
            // logs an error that the scene cannot be loaded and keeps the current scene.
            BuildDeferred(scenes[name]);
            DestroyDue();
        }

        static void DestroyScene()
        {
            unloading = true;
            // Objects that OnDestroy makes during the unload go too.
            while (objects.Exists(go => !go.destroyed && !kept.Contains(go)))
            {
                // Latest first, as prefabs that OnDestroy copies were made before their users.
                for (int i = objects.Count - 1; i >= 0; i--)
                {
                    var go = objects[Math.Min(i, objects.Count - 1)];
                    if (!go.destroyed && !kept.Contains(go) && go.transform.parent is null) DestroyNow(go);
                }
            }
            unloading = false;
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.step);
            for (int i = 0; i < frames && !HasQuit; i++) Step();
        }

        public static void Step()
        {
            frameCount++;
            time += Time.step;
            Gamepad.UpdateAll();
            // Exactly one FixedUpdate runs per frame here, because each frame is one fixed step.
            // Unity runs FixedUpdate zero, one or several times per frame, depending on the time
            // that has passed.
            Phase("FixedUpdate");
            Physics2D.Step();
            Phase("Update");
            RunInvokes();
            Animator.StepAll();
            Phase("LateUpdate");
            DestroyDue();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
            if (quitRequested && !HasQuit) Quit();
        }

        /// <summary>Sends OnApplicationQuit to every behaviour; the host then stops.</summary>
        public static void Quit()
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.awoken && !mb.destroyed) Send(mb, "OnApplicationQuit");
            }
            HasQuit = true;
        }

        internal static void RequestScene(string name) => pendingScene = name;

        static void Phase(string message)
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (!mb.started && Runs(mb))
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.started && Runs(mb)) Send(mb, message);
            }
        }

        static bool Runs(MonoBehaviour mb) => mb.awoken && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy;

        static void RunInvokes()
        {
            var due = invokes.FindAll(i => i.time <= time + 1e-6);
            invokes.RemoveAll(i => i.time <= time + 1e-6);
            foreach (var call in due)
            {
                if (!call.target.destroyed) Send(call.target, call.method);
            }
        }

        /// <summary>
        /// Calls a message found by name on the most derived class that declares it, private ones of
        /// base classes included. An exception is logged with its stack and the loop goes on.
        /// </summary>
        internal static void Send(MonoBehaviour mb, string name, object argument = null, bool hasArgument = false)
        {
            var key = (mb.GetType(), name);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var t = mb.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length == (hasArgument ? 1 : 0)) method = m;
                    }
                }
                messages[key] = method;
            }
            try
            {
                method?.Invoke(mb, hasArgument ? new[] { argument } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            pending?.Add(go);
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (pending == null) Wake(mb);
            }
        }

        /// <summary>Objects made inside build wake only once it is over, in creation order.</summary>
        static void BuildDeferred(Action build)
        {
            var outer = pending;
            var made = pending = new List<GameObject>();
            try
            {
                build();
            }
            finally
            {
                pending = outer;
            }
            if (outer != null)
            {
                outer.AddRange(made);
                return;
            }
            foreach (var go in made)
            {
                foreach (var c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb) Wake(mb);
                }
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.onEnabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.onEnabled = true;
                Send(mb, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (!mb.onEnabled) return;
            mb.onEnabled = false;
            Send(mb, "OnDisable");
        }

        internal static void Activate(GameObject go)
        {
            if (pending != null) return;
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb) Wake(mb);
            }
            foreach (var child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) Activate(child.gameObject);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb) Sleep(mb);
            }
            foreach (var child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.enabled) Wake(mb);
            else Sleep(mb);
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj) destroys.Add((obj, time + delay));
        }

        static void DestroyDue()
        {
            var due = destroys.FindAll(d => d.time <= time + 1e-6);
            destroys.RemoveAll(d => d.time <= time + 1e-6);
            foreach (var d in due) DestroyNow(d.target);
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var part in go.components.ToArray()) DestroyNow(part);
                go.destroyed = true;
                go.transform.parent = null;
                objects.Remove(go);
                kept.Remove(go);
                return;
            }
            if (obj is MonoBehaviour mb)
            {
                Sleep(mb);
                if (mb.awoken) Send(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            obj.destroyed = true;
            if (obj is Component c && !(obj is Transform)) c.gameObject.components.Remove(c);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            // For a child object, or a component on one, this keeps the whole root hierarchy,
            // because the next loop climbs to the root. Unity applies DontDestroyOnLoad only to
            // root objects and logs a warning for any other.
            var go = target is Component c ? c.gameObject : (GameObject)target;
            while (go.transform.parent is not null) go = go.transform.parent.gameObject;
            kept.Add(go);
        }

        /// <summary>
        /// Copies the object and its children as Unity does: serialized fields copied, [Serializable]
        /// values deep-copied, references inside the copy pointing at the copies.
        /// </summary>
        internal static T Instantiate<T>(T original, Vector3? position) where T : Object
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original is Component oc ? oc.gameObject : original as GameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = null;
            BuildDeferred(() =>
            {
                copy = CopyTree(source, null, map);
                copy.m_Name = source.m_Name + "(Clone)";
                copy.transform.position = position ?? source.transform.position;
                foreach (var pair in map)
                {
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value);
                }
            });
            return (T)map[original];

            void CopyFields(object from, object to)
            {
                for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // A public field marked [NonSerialized] still counts as serialized here
                        // and is copied. Unity leaves such a field out of the copy.
                        bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly;
                        if (serialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(to, CopyValue(f.GetValue(from)));
                    }
                }
            }

            object CopyValue(object value)
            {
                if (value is null || value is Delegate || value is string || value.GetType().IsValueType) return value;
                if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
                if (value is Array array)
                {
                    var copyArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) copyArray.SetValue(CopyValue(array.GetValue(i)), i);
                    return copyArray;
                }
                if (value is IList list)
                {
                    var copyList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copyList.Add(CopyValue(item));
                    return copyList;
                }
                if (!value.GetType().IsDefined(typeof(SerializableAttribute), false)) return value;
                var copyObject = RuntimeHelpers.GetUninitializedObject(value.GetType());
                for (var t = value.GetType(); t != typeof(object); t = t.BaseType)
                {
                    // Every instance field of a [Serializable] value is copied, including private
                    // ones without [SerializeField]. Unity copies only the fields it serializes.
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(copyObject, CopyValue(f.GetValue(value)));
                    }
                }
                return copyObject;
            }
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = source.transform is RectTransform ? new GameObject(source.m_Name, typeof(RectTransform)) : new GameObject(source.m_Name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.m_ActiveSelf = source.activeSelf;
            go.transform.parent = parent;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.localEulerAngles = source.transform.localEulerAngles;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components)
            {
                if (!(c is Transform)) map[c] = go.AddComponent(c.GetType());
            }
            foreach (var child in source.transform.children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        /// <summary>False while the scene's objects are being destroyed to unload it.</summary>
        public bool isLoaded;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene, isLoaded = !Engine.unloading };

        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
    }
}
