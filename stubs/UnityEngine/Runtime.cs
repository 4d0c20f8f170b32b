// Stand-in for Unity's player loop: object lifecycle, frames, coroutines, invokes, destruction, scenes (engine not rebuilt here)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;        // set when started by name
        internal bool done;
        internal object wait;
        internal int yieldFrame;
        internal double resumeAt;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public bool isDone => done;
        public float progress => done ? 1f : 0f;
        public int priority { get; set; }
        /// <summary>
        /// Setting this to false holds nothing back here; in Unity the load stops at 0.9 progress
        /// and the scene is not activated until it is set back to true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    internal static class Runtime
    {
        internal const double FrameTime = 1.0 / 60.0;
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        static readonly List<KeyValuePair<string, AsyncOperation>> pendingLoads = new List<KeyValuePair<string, AsyncOperation>>();
        static readonly Stack<List<MonoBehaviour>> held = new Stack<List<MonoBehaviour>>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<string> sceneOrder = new List<string>();
        internal static readonly Dictionary<string, Action<GameObject>> prefabs = new Dictionary<string, Action<GameObject>>();
        static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        static GameObject hiddenHolder;
        static bool quiet;
        static int fillDepth;

        internal static double time, realtime;
        internal static int frameCount;
        internal static float timeScale = 1f;
        internal static string sceneName = "";
        internal static int sceneIndex = -1;
        internal static bool quitRequested;

        class InvokeCall { public MonoBehaviour owner; public string name; public double due; }

        // ---- roots and blank objects ----
        internal static void AddRoot(GameObject go) { if (!go.hidden && !go.template && !roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => roots.Remove(go);

        static GameObject HiddenHolder
        {
            get
            {
                if (!Object.Alive(hiddenHolder)) hiddenHolder = new GameObject("(blank objects)", false) { hidden = true, ddol = true };
                return hiddenHolder;
            }
        }
        internal static Transform NewBlankChild(Transform parent, string name)
        {
            var go = new GameObject(name, false) { blank = true };
            go.m_transform.m_parent = parent;
            parent.children.Add(go.m_transform);
            return go.m_transform;
        }
        internal static GameObject NewBlankObject(string name) => NewBlankChild(HiddenHolder.m_transform, name).m_gameObject;

        internal static Vector3 Divide(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        // ---- components and lifecycle ----
        static Type Concrete(Type t)
        {
            // Asking for the abstract Renderer or Collider adds a SpriteRenderer or BoxCollider
            // here; Unity cannot add an abstract component and gives null with an error.
            if (t == typeof(Renderer)) return typeof(SpriteRenderer);
            if (t == typeof(Collider)) return typeof(BoxCollider);
            if (t.IsAbstract || t.IsInterface || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
            return t;
        }

        internal static Component AddComponent(GameObject go, Type type, bool blank)
        {
            if (type == typeof(Transform)) return go.m_transform;
            if (type == typeof(RectTransform)) return go.m_transform as RectTransform ?? MakeRect(go);
            var concrete = typeof(Component).IsAssignableFrom(type) ? Concrete(type) : null;
            if (concrete == null)
            {
                if (!blank) Debug.LogError("AddComponent: cannot add a component of type " + type.Name);
                return null;
            }
            if (!blank)
                foreach (RequireComponent rc in concrete.GetCustomAttributes(typeof(RequireComponent), true))
                    foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                        if (rt != null && !go.components.Any(c => !c.destroyed && rt.IsInstanceOfType(c))) AddComponent(go, rt, false);
            var comp = (Component)Activator.CreateInstance(concrete, true);
            comp.m_gameObject = go;
            comp.blank = blank;
            go.components.Add(comp);
            if (comp is MonoBehaviour bmb && blank && fillDepth == 0) Guard(() => FillFields(bmb));
            if (comp is SpriteRenderer sr && blank) sr.sprite = (Sprite)BlankAsset(typeof(Sprite), go.name);   // a scene's renderer shows a sprite
            if (comp is MonoBehaviour mb && !blank)
            {
                behaviours.Add(mb);
                if (held.Count > 0) { mb.held = true; mb.fill = true; held.Peek().Add(mb); }
                else if (go.InTemplate) mb.fill = true;
                else TryAwake(mb);
            }
            return comp;
        }

        // A RectTransform takes the place of the plain Transform.
        static RectTransform MakeRect(GameObject go)
        {
            var old = go.m_transform;
            var rt = new RectTransform { m_gameObject = go, m_parent = old.m_parent, children = old.children, m_localPosition = old.m_localPosition, m_localRotation = old.m_localRotation, m_localScale = old.m_localScale };
            foreach (var c in rt.children) c.m_parent = rt;
            if (old.m_parent != null) old.m_parent.children[old.m_parent.children.IndexOf(old)] = rt;
            go.components[go.components.IndexOf(old)] = rt;
            go.m_transform = rt;
            old.destroyed = true;
            return rt;
        }

        static void TryAwake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.blank || mb.held || mb.destroyed || mb.m_gameObject == null || !mb.m_gameObject.activeInHierarchy) return;
            mb.awoken = true;
            if (mb.fill) { mb.fill = false; Guard(() => FillFields(mb)); }
            Call(mb, "Awake");
        }

        static void BeginHold() => held.Push(new List<MonoBehaviour>());
        static void EndHold()
        {
            var list = held.Pop();
            foreach (var mb in list) mb.held = false;
            // a scene file is read whole before any Awake: every script's references are there first
            foreach (var mb in list)
                if (mb.fill && !mb.destroyed) { mb.fill = false; Guard(() => FillFields(mb)); }
            foreach (var mb in list) TryAwake(mb);
        }

        internal static void ActivityChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now) return;
            if (now) WakeTree(go.m_transform); else StopTree(go.m_transform);
        }
        static void WakeTree(Transform t)
        {
            if (!t.m_gameObject.activeInHierarchy) return;
            foreach (var c in t.m_gameObject.components.ToArray())
                if (c is MonoBehaviour mb) TryAwake(mb);
            foreach (var child in t.children.ToArray()) WakeTree(child);
        }
        static void StopTree(Transform t)
        {
            // Here deactivation only stops coroutines; no OnDisable is sent, where Unity sends it
            // to each enabled script.
            foreach (var c in t.m_gameObject.components)
                if (c is MonoBehaviour mb) StopCoroutines(mb, co => true);
            foreach (var child in t.children) StopTree(child);
        }

        // ---- messages by name ----
        static MethodInfo[] Methods(Type type, string name)
        {
            var key = (type, name);
            if (methodCache.TryGetValue(key, out var ms)) return ms;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) list.Add(m);
            return methodCache[key] = list.ToArray();
        }

        internal static MethodInfo FindMessage(Type type, string name, object value)
        {
            var ms = Methods(type, name);
            if (value != null)
                foreach (var m in ms)
                    if (m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value)) return m;
            foreach (var m in ms) if (m.GetParameters().Length == 0) return m;
            foreach (var m in ms) if (m.GetParameters().Length == 1 && value == null) return m;
            return null;
        }

        internal static object DefaultOf(Type t) => t.IsValueType ? Activator.CreateInstance(t) : null;

        internal static void Call(MonoBehaviour mb, string message, params object[] args)
        {
            foreach (var m in Methods(mb.GetType(), message))
                if (m.GetParameters().Length == args.Length)
                {
                    Guard(() => m.Invoke(mb, args.Length == 0 ? null : args));
                    return;
                }
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { LogException(e); }
        }

        /// <summary>
        /// Unity logs an uncaught exception with its whole stack trace; here it becomes one error
        /// line naming only the first frame outside the engine and system assemblies.
        /// </summary>
        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            string where = "";
            foreach (var f in new StackTrace(e, true).GetFrames() ?? new StackFrame[0])
            {
                var m = f.GetMethod();
                var t = m?.DeclaringType;
                if (t == null || t.Assembly == engine || t.Assembly == typeof(object).Assembly || (t.Assembly.GetName().Name ?? "").StartsWith("System")) continue;
                string method = m.Name;
                if (method.StartsWith("<")) method = method.Substring(1, Math.Max(0, method.IndexOf('>') - 1));
                while (t.DeclaringType != null && t.Name.StartsWith("<")) { if (method == "MoveNext") method = t.Name.Substring(1, Math.Max(0, t.Name.IndexOf('>') - 1)); t = t.DeclaringType; }
                where = " at " + t.Name + "." + method + (f.GetFileLineNumber() > 0 ? " (" + System.IO.Path.GetFileName(f.GetFileName()) + ":" + f.GetFileLineNumber() + ")" : "");
                break;
            }
            Debug.LogError("Exception: " + e.GetType().Name + ": " + e.Message + where);
        }

        // ---- finding ----
        internal static GameObject Find(string name)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            GameObject found = null;
            if (name.Contains("/"))
            {
                var parts = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var r in roots.ToArray())
                {
                    if (parts.Length == 0 || r.name != parts[0] || !r.m_active) continue;
                    Transform t = r.m_transform;
                    for (int i = 1; i < parts.Length && t != null; i++)
                        t = t.children.FirstOrDefault(c => c.m_gameObject.name == parts[i] && c.m_gameObject.m_active);
                    if (t != null) return t.m_gameObject;
                }
                return null;
            }
            foreach (var r in roots.ToArray())
                if ((found = Search(r.m_transform, name, true)) != null) return found;
            if (name.EndsWith("(Clone)") || IsPrefabName(name)) return null;
            foreach (var r in roots.ToArray())
                if (Search(r.m_transform, name, false) != null) return null;   // there, but inactive
            // Unity's GameObject.Find gives null when no active object has the name; here such a
            // name, unless it is a clone or prefab name or belongs to an inactive object, yields a
            // fresh blank object.
            return new GameObject(name) { blank = true };
        }
        static GameObject Search(Transform t, string name, bool activeOnly)
        {
            var go = t.m_gameObject;
            if (activeOnly && !go.m_active) return null;
            if (go.name == name) return go;
            foreach (var c in t.children)
            {
                var r = Search(c, name, activeOnly);
                if (r != null) return r;
            }
            return null;
        }
        internal static bool IsPrefabName(string name)
        {
            foreach (var k in prefabs.Keys) if (k == name || LastSegment(k) == name) return true;
            return false;
        }
        static string LastSegment(string path) { int i = path.LastIndexOf('/'); return i < 0 ? path : path.Substring(i + 1); }

        internal static Object FindObjectOfType(Type type)
        {
            foreach (var r in roots.ToArray())
            {
                var c = FindOfType(r.m_transform, type);
                if (c != null) return c;
            }
            return null;
        }
        static Object FindOfType(Transform t, Type type)
        {
            var go = t.m_gameObject;
            if (!go.m_active) return null;
            if (type.IsInstanceOfType(go)) return go;
            foreach (var c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            foreach (var ch in t.children) { var r = FindOfType(ch, type); if (r != null) return r; }
            return null;
        }

        internal static IEnumerable<T> AllLive<T>() where T : Component
        {
            var list = new List<T>();
            foreach (var r in roots.ToArray()) Collect(r.m_transform, list);
            return list;
        }
        static void Collect<T>(Transform t, List<T> list) where T : Component
        {
            if (!t.m_gameObject.m_active) return;
            foreach (var c in t.m_gameObject.components) if (!c.destroyed && c is T x) list.Add(x);
            foreach (var ch in t.children) Collect(ch, list);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner.m_gameObject == null || !owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, method = method };
            owner.routines.RemoveAll(c => c.done);
            owner.routines.Add(co);
            coroutines.Add(co);
            Step(co);
            return co;
        }
        static void Step(Coroutine co)
        {
            bool more = false;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { LogException(e); }
            if (!more || co.done) { co.done = true; return; }
            object y = co.routine.Current;
            if (y is IEnumerator e2 && !(y is CustomYieldInstruction)) y = StartCoroutine(co.owner, e2, null);
            co.wait = y;
            co.yieldFrame = frameCount;
            if (y is WaitForSeconds w) co.resumeAt = time + w.seconds;
        }
        static bool Ready(Coroutine co)
        {
            if (co.yieldFrame >= frameCount) return false;
            switch (co.wait)
            {
                case null: return true;
                case WaitForEndOfFrame _: return false;
                case WaitForSeconds _: return time >= co.resumeAt - 1e-6;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return true;
            }
        }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed) { co.done = true; continue; }
                bool ready = endOfFrame ? co.wait is WaitForEndOfFrame : Ready(co);
                if (ready) Step(co);
            }
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in owner.routines)
                if (!co.done && which(co)) co.done = true;
            owner.routines.RemoveAll(c => c.done);
        }

        // ---- invokes ----
        internal static void AddInvoke(MonoBehaviour owner, string name, float t) =>
            invokes.Add(new InvokeCall { owner = owner, name = name, due = time + Math.Max(0f, t) });
        internal static void CancelInvoke(MonoBehaviour owner, string name) =>
            invokes.RemoveAll(i => i.owner == (object)owner && (name == null || i.name == name));
        internal static bool IsInvoking(MonoBehaviour owner, string name) =>
            invokes.Any(i => i.owner == (object)owner && (name == null || i.name == name));
        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (inv.due > time + 1e-6 || !invokes.Contains(inv)) continue;
                invokes.Remove(inv);
                if (inv.owner.destroyed) continue;
                var m = Methods(inv.owner.GetType(), inv.name).FirstOrDefault(x => x.GetParameters().Length == 0);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.name + " couldn't be called."); continue; }
                Guard(() => m.Invoke(inv.owner, null));
            }
        }

        // ---- destruction ----
        internal static void Destroy(Object obj, float t)
        {
            if (!Object.Alive(obj)) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            pendingDestroys.Add(new KeyValuePair<Object, double>(obj, time + t));
        }
        internal static void DestroyImmediate(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            DestroyNow(obj);
        }
        static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go)
            {
                var t = go.m_transform;
                if (t.m_parent != null) t.m_parent.children.Remove(t); else roots.Remove(go);
                Kill(go);
            }
            else if (obj is Component c)
            {
                c.m_gameObject?.components.Remove(c);
                KillComponent(c);
            }
            else obj.destroyed = true;
        }
        static void Kill(GameObject go)
        {
            foreach (var c in go.components.ToArray()) KillComponent(c);
            go.destroyed = true;
            foreach (var ch in go.m_transform.children.ToArray()) Kill(ch.m_gameObject);
        }
        static void KillComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken && !quiet) Call(mb, "OnDestroy");
                StopCoroutines(mb, co => true);
            }
            c.destroyed = true;
        }
        static void RunDestroys()
        {
            var due = pendingDestroys.Where(p => p.Value <= time + 1e-6).ToList();
            pendingDestroys.RemoveAll(p => p.Value <= time + 1e-6);
            foreach (var p in due) DestroyNow(p.Key);
        }

        // ---- instantiate ----
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject g) return Clone(g, position, rotation, null);
            if (original is Component c)
            {
                var map = new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
                Clone(c.m_gameObject, position, rotation, map);
                return map[c];
            }
            return original.ShallowCopy();
        }

        static GameObject Clone(GameObject g, Vector3? position, Quaternion? rotation, Dictionary<object, Object> map)
        {
            map = map ?? new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            var t = CopyTree(g.m_transform, null, map, pairs);
            var root = t.m_gameObject;
            root.name = g.name + "(Clone)";
            if (position.HasValue) { t.m_localPosition = position.Value; t.m_localRotation = rotation.Value; }
            else { t.m_localPosition = g.m_transform.position; t.m_localRotation = g.m_transform.rotation; }
            foreach (var p in pairs) Guard(() => CopyFields(p.Key, p.Value, map));
            roots.Add(root);
            var mbs = pairs.Select(p => p.Value).OfType<MonoBehaviour>().Where(mb => !mb.blank).ToList();
            foreach (var mb in mbs) { mb.fill = true; behaviours.Add(mb); }
            if (held.Count > 0) foreach (var mb in mbs) { mb.held = true; held.Peek().Add(mb); }
            else
            {
                foreach (var mb in mbs) { mb.fill = false; Guard(() => FillFields(mb)); }
                foreach (var mb in mbs) TryAwake(mb);
            }
            return root;
        }

        static Transform CopyTree(Transform src, Transform parent, Dictionary<object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var sg = src.m_gameObject;
            var go = new GameObject(sg.name, false) { m_active = sg.m_active, layer = sg.layer, blank = sg.blank };
            if (src is RectTransform) MakeRect(go);
            var t = go.m_transform;
            map[sg] = go;
            map[src] = t;
            t.m_localPosition = src.m_localPosition;
            t.m_localRotation = src.m_localRotation;
            t.m_localScale = src.m_localScale;
            if (parent != null) { t.m_parent = parent; parent.children.Add(t); }
            pairs.Add(new KeyValuePair<Component, Component>(src, t));
            foreach (var c in sg.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_gameObject = go;
                copy.blank = c.blank;
                go.components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var ch in src.children) CopyTree(ch, t, map, pairs);
            return t;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                bool fromEngine = t.Assembly == engine;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral) continue;
                    if (!fromEngine && !IsSerialized(f)) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
            dst.CopiedFrom(src);
        }

        static object Remap(object v, Dictionary<object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                // The clone gets a new empty event, so listeners on the original are lost; Unity's
                // Instantiate copies the event's persistent listeners.
                case UnityEngine.Events.UnityEventBase e: return Activator.CreateInstance(e.GetType(), true);
                case Array a:
                    var na = (Array)a.Clone();
                    if (!a.GetType().GetElementType().IsValueType)
                        for (int i = 0; i < na.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                    return na;
            }
            var type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) nl.Add(Remap(item, map));
                return nl;
            }
            return v;
        }

        // Fields Unity would serialize (and so fill from the scene or prefab file).
        static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !f.IsLiteral &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType);

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            if (t.IsGenericType)
                return t.GetGenericTypeDefinition() == typeof(List<>) && !t.GetGenericArguments()[0].IsGenericType && Serializable(t.GetGenericArguments()[0]);
            if (t.IsValueType && t.Assembly == engine) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        // A scene or prefab script coming alive (or a blank one made for a blank object): null serialized references get
        // blank objects, as if the file held them; blank scripts made during the filling are left as they are.
        static void FillFields(MonoBehaviour mb)
        {
            fillDepth++;
            try { FillFieldsOf(mb); }
            finally { fillDepth--; }
        }
        static void FillFieldsOf(MonoBehaviour mb)
        {
            for (Type t = mb.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f) || f.GetValue(mb) != null) continue;
                    Type ft = f.FieldType;
                    // In Unity an unset serialized reference stays null and an unset array of
                    // references stays empty; here both get blank objects.
                    bool refs = typeof(Object).IsAssignableFrom(ft.IsArray ? ft.GetElementType() : ft);
                    if (refs && f.IsDefined(typeof(HideInInspector), true)) continue;   // never set in a scene file
                    object v = null;
                    if (typeof(Object).IsAssignableFrom(ft)) v = Blank(ft, f.Name);
                    else if (ft.IsArray)
                    {
                        var et = ft.GetElementType();
                        // art is indexed far (GemScript: colour + 6 * type), objects less so
                        var arr = Array.CreateInstance(et, !typeof(Object).IsAssignableFrom(et) ? 0 : typeof(Component).IsAssignableFrom(et) || et == typeof(GameObject) ? 64 : 256);
                        for (int i = 0; i < arr.Length; i++) arr.SetValue(Blank(et, f.Name + i), i);
                        v = arr;
                    }
                    else if (ft == typeof(string)) v = "";
                    else if (ft.IsClass && ft.GetConstructor(Type.EmptyTypes) != null) v = Activator.CreateInstance(ft);
                    if (v != null) f.SetValue(mb, v);
                }
        }

        internal static Object Blank(Type type, string name)
        {
            if (type == typeof(GameObject)) return NewBlankObject(name);
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.Assembly != engine || type == typeof(Camera))
                {
                    var existing = FindObjectOfType(type);
                    if (existing != null) return existing;
                }
                return NewBlankObject(name).GetComponent(type);
            }
            return BlankAsset(type, name);
        }

        internal static Object BlankAsset(Type type, string name)
        {
            if (type == typeof(Texture)) type = typeof(Texture2D);
            if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        // ---- scenes and prefabs ----
        internal static AsyncOperation RequestLoad(string name, bool additive)
        {
            var op = new AsyncOperation();
            pendingLoads.Add(new KeyValuePair<string, AsyncOperation>((additive ? "+" : "") + name, op));
            return op;
        }
        internal static string SceneAt(int index) => index >= 0 && index < sceneOrder.Count ? sceneOrder[index] : "#" + index;

        internal static void LoadNow(string name, bool additive)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (!additive)
            {
                foreach (var r in roots.ToArray()) if (!r.ddol) DestroyNow(r);
                sceneName = name;
                sceneIndex = sceneOrder.IndexOf(name);
            }
            BeginHold();
            try { build(); }
            catch (Exception e) { LogException(e); }
            finally { EndHold(); }
        }

        internal static GameObject Template(string path)
        {
            if (templates.TryGetValue(path, out var go) && Object.Alive(go)) return go;
            if (!prefabs.TryGetValue(path, out var build)) return null;
            go = new GameObject(LastSegment(path), false) { template = true };
            templates[path] = go;
            BeginHold();
            try { build(go); }
            catch (Exception e) { LogException(e); }
            finally { EndHold(); }
            return go;
        }

        // ---- the frame ----
        // The main thread: what the scripts do runs as a task on this scheduler, so that task continuations they ask for
        // (ContinueWith, e.g. on the Parse stand-in's tasks) run here too, in order, before the call returns.
        sealed class MainScheduler : System.Threading.Tasks.TaskScheduler
        {
            readonly Queue<System.Threading.Tasks.Task> queue = new Queue<System.Threading.Tasks.Task>();
            protected override void QueueTask(System.Threading.Tasks.Task task) { lock (queue) queue.Enqueue(task); }
            protected override bool TryExecuteTaskInline(System.Threading.Tasks.Task task, bool queued) => false;
            protected override IEnumerable<System.Threading.Tasks.Task> GetScheduledTasks() { lock (queue) return queue.ToArray(); }
            public void Run(Action action)
            {
                new System.Threading.Tasks.Task(action).Start(this);
                while (true)
                {
                    System.Threading.Tasks.Task next;
                    lock (queue) { if (queue.Count == 0) return; next = queue.Dequeue(); }
                    TryExecuteTask(next);
                }
            }
        }
        static readonly MainScheduler main = new MainScheduler();

        internal static void OnMain(Action action)
        {
            if (System.Threading.Tasks.TaskScheduler.Current == main) action();
            else main.Run(() => { try { action(); } catch (Exception e) { LogException(e); } });
        }

        internal static void Frame() => OnMain(FrameBody);

        static void FrameBody()
        {
            frameCount++;
            // Each frame advances by this fixed step (time also scaled by timeScale) whatever real
            // time passes, where Unity's deltaTime follows the actual frame duration.
            time += FrameTime * timeScale;
            realtime += FrameTime;
            Input.BeginFrame();
            // This loop sends only Start and Update; Unity also sends FixedUpdate and LateUpdate
            // each frame.
            foreach (var mb in behaviours.ToArray())
                if (!mb.started && mb.awoken && !mb.destroyed && mb.enabled && mb.m_gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            foreach (var mb in behaviours.ToArray())
                if (mb.started && !mb.destroyed && mb.enabled && mb.m_gameObject.activeInHierarchy)
                    Call(mb, "Update");
            RunCoroutines(false);
            RunInvokes();
            RunCoroutines(true);
            RunDestroys();
            var loads = pendingLoads.ToList();
            pendingLoads.Clear();
            foreach (var l in loads)
            {
                bool additive = l.Key.StartsWith("+");
                LoadNow(additive ? l.Key.Substring(1) : l.Key, additive);
                l.Value.done = true;
            }
            behaviours.RemoveAll(b => b.destroyed);
            invokes.RemoveAll(i => i.owner.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        internal static void SendToAll(string message, params object[] args)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.awoken && !mb.destroyed) Call(mb, message, args);
        }

        internal static IEnumerable<GameObject> Roots => roots.Where(r => !r.destroyed).ToList();

        internal static void Reset()
        {
            quiet = true;
            foreach (var r in roots.ToArray()) Kill(r);
            foreach (var t in templates.Values) Kill(t);
            if (hiddenHolder != null) Kill(hiddenHolder);
            quiet = false;
            roots.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroys.Clear(); pendingLoads.Clear();
            held.Clear(); scenes.Clear(); sceneOrder.Clear(); prefabs.Clear(); templates.Clear();
            hiddenHolder = null;
            time = realtime = 0; frameCount = 0; timeScale = 1f;
            sceneName = ""; sceneIndex = -1; quitRequested = false;
        }
    }
}
