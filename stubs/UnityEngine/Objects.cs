// Stands in for Unity's object model (UnityEngine): Object with Unity's null, GameObject, Component,
// Behaviour, MonoBehaviour, Transform, RectTransform and ScriptableObject. No rendering: the objects
// only keep the state that the scripts set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal string m_Name = "";

        public string name
        {
            get { return this is Component c ? c.gameObject.m_Name : m_Name; }
            set { if (this is Component c) c.gameObject.m_Name = value; else m_Name = value; }
        }

        // Unity's null: a destroyed object equals null.
        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// This stub returns only the name. Unity's ToString also appends the type in parentheses,
        /// as in "Enemy (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original, null);
        /// <summary>
        /// The rotation argument is ignored, so the copy keeps the source's localEulerAngles. Unity
        /// gives the copy the rotation that was passed.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Instantiate(original, position);
        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);
        public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);

        /// <summary>Components of type T on active, live objects, in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in Engine.objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.components)
                {
                    if (c is T t && !c.destroyed) found.Add(t);
                }
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_ActiveSelf = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }
        public GameObject gameObject => this;
        /// <summary>
        /// This is always the active scene in this stub, even for objects kept with
        /// DontDestroyOnLoad. Unity moves those objects into a separate DontDestroyOnLoad scene.
        /// </summary>
        public SceneManagement.Scene scene => SceneManagement.SceneManager.GetActiveScene();

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            m_Name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            transform = rect ? new RectTransform() : new Transform();
            transform.go = this;
            this.components.Add(transform);
            Engine.Register(this);
            foreach (var type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
            }
        }

        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || destroyed) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (!was && activeInHierarchy) Engine.Activate(this);
            if (was && !activeInHierarchy) Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.go = this;
            components.Add(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            }
            return null;
        }

        public T[] GetComponents<T>() => components.FindAll(c => c is T && !c.destroyed).ConvertAll(c => (T)(object)c).ToArray();

        /// <summary>Self, then active children depth-first in order.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(this, found, true);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            var found = new List<T>();
            Collect(this, found, false);
            return found.Count > 0 ? found[0] : default;
        }

        static bool Collect<T>(GameObject go, List<T> found, bool all)
        {
            foreach (var c in go.components)
            {
                if (c is T t && !c.destroyed)
                {
                    found.Add(t);
                    if (!all) return true;
                }
            }
            foreach (var child in go.transform.children)
            {
                if (child.gameObject.m_ActiveSelf && Collect(child.gameObject, found, all)) return true;
            }
            return false;
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t is not null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        /// <summary>Calls the method on every behaviour of this object that has it.</summary>
        public void SendMessage(string methodName)
        {
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed) Engine.Send(mb, methodName, null, false);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string methodName) => go.SendMessage(methodName);
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb) Engine.EnabledChanged(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started;

        /// <summary>Calls the method by name after that much game time, unless this is destroyed first.</summary>
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform m_Parent;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }

        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value);
        }

        public void SetParent(Transform newParent)
        {
            m_Parent?.children.Remove(this);
            m_Parent = newParent;
            newParent?.children.Add(this);
        }


        /// <summary>The parent's position plus the local position: no rotation or scale is applied.</summary>
        public Vector3 position
        {
            get => m_Parent is null ? localPosition : m_Parent.position + localPosition;
            set => localPosition = m_Parent is null ? value : value - m_Parent.position;
        }

        /// <summary>A rotation about z: up is the local y axis turned by localEulerAngles.z.</summary>
        public Vector3 up
        {
            get
            {
                double angle = localEulerAngles.z * Math.PI / 180.0;
                return new Vector3((float)-Math.Sin(angle), (float)Math.Cos(angle), 0);
            }
            set
            {
                var angles = localEulerAngles;
                angles.z = (float)(Math.Atan2(-value.x, value.y) * 180.0 / Math.PI);
                localEulerAngles = angles;
            }
        }
    }

    public class RectTransform : Transform
    {
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var so = (T)Activator.CreateInstance(typeof(T));
            so.m_Name = typeof(T).Name;
            return so;
        }
    }
}
