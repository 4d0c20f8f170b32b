// Stand-in for Unity's UnityEngine.GameObject (engine not rebuilt here)
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal Transform m_transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool m_active = true;
        internal bool blank;      // made by the stand-in for what a scene file would hold
        internal bool template;   // a prefab's root as Resources.Load gives it: never alive
        internal bool hidden;     // the holder of blank field objects: not a scene root
        internal bool ddol;       // kept by DontDestroyOnLoad
        int m_layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool root)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            components.Add(m_transform);
            if (root) Runtime.AddRoot(this);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public int layer { get => m_layer; set => m_layer = value; }
        public bool activeSelf => m_active;
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                Transform t = m_transform;
                for (; t.m_parent != null; t = t.m_parent)
                    if (!t.m_gameObject.m_active) return false;
                return t.m_gameObject.m_active && !t.m_gameObject.template;
            }
        }
        internal bool InTemplate => m_transform.root.gameObject.template;
        internal bool IsBlank
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                    if (t.m_gameObject.blank) return true;
                return false;
            }
        }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            bool was = activeInHierarchy;
            m_active = value;
            Runtime.ActivityChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType) => Runtime.AddComponent(this, componentType, false);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        /// <summary>
        /// When the object or any parent is blank, a missing component is added and returned in
        /// this stub, where Unity would give null.
        /// </summary>
        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            if (IsBlank && !destroyed) return Runtime.AddComponent(this, type, true);
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components)
                if (!c.destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));
        public Component GetComponentInChildren(Type type)
        {
            var found = FindInChildren(m_transform, type);
            // The same stub rule applies here: an active blank object with no match below it gets
            // the component added to itself, where Unity would give null.
            if (found == null && IsBlank && activeInHierarchy) return GetComponent(type);
            return found;
        }
        static Component FindInChildren(Transform t, Type type)
        {
            var go = t.m_gameObject;
            if (!go.activeInHierarchy) return null;
            foreach (var c in go.components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            foreach (var child in t.children.ToArray())
            {
                var r = FindInChildren(child, type);
                if (r != null) return r;
            }
            return null;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (var c in components.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour mb)) continue;
                MethodInfo m = Runtime.FindMessage(c.GetType(), methodName, value);
                if (m == null) continue;
                received = true;
                object[] args = m.GetParameters().Length == 0 ? null : new[] { value ?? Runtime.DefaultOf(m.GetParameters()[0].ParameterType) };
                Runtime.Guard(() => m.Invoke(mb, args));
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Active objects only; a plain name or an "a/b" path. A name that exists nowhere gives a blank object (as the
        // scene file would have held it), except the names of prefabs and of clones, which exist only once instantiated.
        public static GameObject Find(string name) => Runtime.Find(name);
    }
}
