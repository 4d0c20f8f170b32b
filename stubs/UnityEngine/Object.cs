// Stand-in for Unity's UnityEngine.Object (engine not rebuilt here)
using System;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        [NonSerialized] internal int id = ++nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string m_name;

        public virtual string name { get => m_name ?? ""; set => m_name = value; }
        public int GetInstanceID() => id;

        internal static bool Alive(Object o) => (object)o != null && !o.destroyed;

        // Destroyed objects compare equal to null, as in Unity.
        public static bool operator ==(Object x, Object y)
        {
            bool a = Alive(x), b = Alive(y);
            if (!a || !b) return !a && !b;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => Alive(exists);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // A copy of an asset (Sprite, Material...) for Instantiate.
        internal Object ShallowCopy()
        {
            var o = (Object)MemberwiseClone();
            o.id = ++nextId;
            o.destroyed = false;
            o.m_name = name + "(Clone)";
            return o;
        }

        public static void Destroy(Object obj) => Runtime.Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Runtime.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => Runtime.DestroyImmediate(obj);
        /// <summary>
        /// The allowDestroyingAssets argument is ignored here, so any object is destroyed at once;
        /// Unity refuses to destroy an asset unless this flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Runtime.DestroyImmediate(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            // A child object is marked as readily as a root, where Unity logs a warning; here the
            // mark only matters while the object is a root, since a scene load checks only roots.
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.ddol = true;
        }
        public static Object FindObjectOfType(Type type) => Runtime.FindObjectOfType(type);
        public static T FindObjectOfType<T>() where T : Object => (T)Runtime.FindObjectOfType(typeof(T));
        public static Object Instantiate(Object original) => Runtime.Instantiate(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Runtime.Instantiate(original, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Runtime.Instantiate(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Runtime.Instantiate(original, position, rotation);
    }
}
