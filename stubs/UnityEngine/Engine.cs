// Stand-in for the Unity engine's player loop: the registry of live objects, Unity's lifecycle
// messages found by name, coroutines, Invoke, delayed Destroy, trigger overlaps, Instantiate and a
// virtual clock of fixed 1/60 s frames. A host (example/) or a test drives it with Step/Run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class Component
    {
        internal bool awoken, started, onEnabled;
    }

    public static class Engine
    {
        /// <summary>
        /// Every Step advances time by exactly this amount, unlike Unity, whose frame time follows
        /// the real frame rate, so timing here is the same on every run.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> timedDestroy = new List<KeyValuePair<float, Object>>();
        static readonly List<KeyValuePair<float, Action>> answers = new List<KeyValuePair<float, Action>>();
        static readonly HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int suppressLifecycle;

        /// <summary>Exceptions thrown by the game's messages, logged like Unity does and kept here.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        class InvokeEntry { public MonoBehaviour owner; public string name; public float at; }

        /// <summary>Destroys every object, each script hearing OnDisable and OnDestroy as when the
        /// player quits, and restarts the clock (a new run of the player).</summary>
        public static void Reset()
        {
            foreach (GameObject g in Objects.ToList()) { foreach (Component c in g.components.ToList()) DestroyComponent(c); g.destroyed = true; }
            Objects.Clear(); coroutines.Clear(); invokes.Clear(); answers.Clear(); pendingDestroy.Clear(); timedDestroy.Clear(); overlaps.Clear();
            Errors.Clear();
            Time.Reset();
            Input.Reset();
            Random.InitState(Environment.TickCount);
            Application.OpenedURLs.Clear();
            PlayerPrefs.Reload();
        }

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Step()
        {
            Time.Advance(FrameTime);
            Input.BeginFrame();
            // Scripts made during this frame have not started, so one list serves every phase.
            List<MonoBehaviour> scripts = Live<MonoBehaviour>();
            foreach (MonoBehaviour b in scripts.Where(b => !b.started && b.awoken && b.isActiveAndEnabled))
            {
                if (b.destroyed || b.started || !b.isActiveAndEnabled) continue;
                b.started = true;
                Call(b, "Start");
            }
            // Triggers are checked once per frame, before Update, unlike Unity, which runs physics
            // in fixed steps that can happen zero or several times in one frame.
            Triggers();
            foreach (MonoBehaviour b in scripts.Where(b => b.started))
                if (!b.destroyed && b.isActiveAndEnabled) Call(b, "Update");
            RunInvokes();
            foreach (var a in answers.Where(a => a.Key <= Time.realtimeSinceStartup + 1e-5f).ToList())
            {
                answers.Remove(a);
                try { a.Value(); }
                catch (Exception ex) { Errors.Add(ex); Debug.LogError(ex.ToString()); }
            }
            RunCoroutines(false);
            foreach (MonoBehaviour b in scripts.Where(b => b.started))
                if (!b.destroyed && b.isActiveAndEnabled) Call(b, "LateUpdate");
            RunCoroutines(true);
            foreach (var t in timedDestroy.Where(t => t.Key <= Time.time).ToList()) { timedDestroy.Remove(t); MarkForDestroy(t.Value); }
            while (pendingDestroy.Count > 0)
            {
                List<Object> list = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            Input.EndFrame();
        }

        /// <summary>Runs frames for the given seconds of unscaled time.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds / FrameTime - 0.001f);
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>Sends a message (OnApplicationPause, OnApplicationQuit, ...) to every live script.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour b in Live<MonoBehaviour>()) if (!b.destroyed && b.gameObject.activeInHierarchy) Call(b, message, args);
        }

        static List<T> Live<T>() where T : Component
        {
            var list = new List<T>();
            foreach (GameObject g in Objects.ToList())
                foreach (Component c in g.components.ToList())
                    if (c is T t && !c.destroyed) list.Add(t);
            return list;
        }

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
                return Objects.Where(g => includeInactive || g.activeInHierarchy).ToList();
            return Objects.Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.components.Where(c => !c.destroyed && type.IsInstanceOfType(c))).Cast<Object>().ToList();
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            methods[(type, name)] = found;
            return found;
        }

        internal static object Call(Component c, string message, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), message);
            if (m == null) return null;
            ParameterInfo[] ps = m.GetParameters();
            object[] values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
                values[i] = args != null && i < args.Length ? args[i] : (ps[i].HasDefaultValue ? ps[i].DefaultValue : null);
            try
            {
                object result = m.Invoke(c, values);
                if (result is IEnumerator e && c is MonoBehaviour mb && (message == "Start" || message.StartsWith("On")))
                    StartCoroutine(mb, e, null);
                return result;
            }
            catch (TargetInvocationException ex)
            {
                Errors.Add(ex.InnerException);
                Debug.LogError(ex.InnerException.ToString());
                return null;
            }
        }

        internal static void SendMessage(GameObject g, string message, object value)
        {
            foreach (Component c in g.components.ToList()) if (!c.destroyed) Call(c, message, value);
        }

        internal static void Register(GameObject g) { Objects.Add(g); }

        internal static void ComponentAdded(Component c)
        {
            if (suppressLifecycle > 0 || !c.gameObject.activeInHierarchy) return;
            Wake(c);
        }

        static void Wake(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (!c.destroyed && !c.onEnabled && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled))
            {
                c.onEnabled = true;
                Call(c, "OnEnable");
            }
        }

        static void Sleep(Component c)
        {
            if (c.onEnabled) { c.onEnabled = false; Call(c, "OnDisable"); }
        }

        static IEnumerable<GameObject> Hierarchy(GameObject g)
        {
            yield return g;
            foreach (Transform child in g.transform.children.ToList())
                foreach (GameObject d in Hierarchy(child.gameObject)) yield return d;
        }

        internal static void ActivationChanged(GameObject g, bool active)
        {
            if (suppressLifecycle > 0) return;
            foreach (GameObject d in Hierarchy(g).ToList())
            {
                if (d.activeInHierarchy != active) continue;
                foreach (Component c in d.components.ToList())
                {
                    if (active) Wake(c);
                    else
                    {
                        Sleep(c);
                        if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (suppressLifecycle > 0 || b.gameObject == null || !b.gameObject.activeInHierarchy) return;
            if (value) Wake(b); else Sleep(b);
        }

        internal static void MarkForDestroy(Object o) { if (!pendingDestroy.Contains(o)) pendingDestroy.Add(o); }
        internal static void DestroyLater(Object o, float t) { timedDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, o)); }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (GameObject d in Hierarchy(g).Reverse().ToList())
                {
                    foreach (Component c in d.components.ToList()) DestroyComponent(c);
                    d.destroyed = true;
                    Objects.Remove(d);
                }
                g.transform.SetParent(null);
            }
            else if (o is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            Sleep(c);
            if (c.awoken) Call(c, "OnDestroy");
            if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); CancelInvoke(mb, null); }
            c.destroyed = true;
        }

        /// <summary>Like Unity's serializer, a script's serialized arrays, lists and
        /// [Serializable] objects are never null: they start empty.</summary>
        internal static void SerializedDefaults(Component c)
        {
            if (!(c is MonoBehaviour)) return;
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                if (!(f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) || f.GetValue(c) != null || f.IsInitOnly) continue;
                Type t = f.FieldType;
                if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
                else if (t.IsClass && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t != typeof(string)
                    && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(c, Activator.CreateInstance(t));
            }
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var co = new Coroutine { owner = owner, routine = routine, methodName = name };
            if (routine == null) { co.done = true; return co; }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception ex)
            {
                Errors.Add(ex);
                Debug.LogError(ex.ToString());
                more = false;
            }
            if (co.done) return;
            if (!more)
            {
                co.done = true;
                coroutines.Remove(co);
                // Like Unity, a coroutine waiting on this one goes on in the same frame.
                foreach (Coroutine parent in coroutines.Where(c => c.waitingOn == co && !c.done).ToList()) Advance(parent);
                return;
            }
            object y = co.routine.Current;
            co.startedFrame = Time.frameCount;
            switch (y)
            {
                case WaitForSeconds w: co.waitingOn = Time.time + w.seconds; break;
                case WaitForSecondsRealtime w: co.waitingOn = new Realtime { at = Time.realtimeSinceStartup + w.seconds }; break;
                case IEnumerator nested: co.waitingOn = StartCoroutine(co.owner, nested, null); break;
                default: co.waitingOn = y; break;
            }
        }

        class Realtime { public float at; }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            switch (co.waitingOn)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case float at: return !endOfFrame && Time.time >= at - 1e-5f;
                case Realtime r: return !endOfFrame && Time.realtimeSinceStartup >= r.at - 1e-5f;
                case Coroutine nested: return nested.done;
                default: return !endOfFrame && Time.frameCount > co.startedFrame;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed) { co.done = true; coroutines.Remove(co); continue; }
                if (Ready(co, endOfFrame)) Advance(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        /// <summary>An outside service (the store) answers after the given seconds of unscaled time.</summary>
        internal static void Answer(float seconds, Action action)
        {
            answers.Add(new KeyValuePair<float, Action>(Time.realtimeSinceStartup + seconds, action));
        }

        // Invoke

        internal static void Invoke(MonoBehaviour owner, string name, float time)
        {
            invokes.Add(new InvokeEntry { owner = owner, name = name, at = Time.time + time });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (name == null || i.name == name));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.Where(i => i.at <= Time.time + 1e-5f).ToList())
            {
                if (!invokes.Contains(i)) continue;
                invokes.Remove(i);
                if (!i.owner.destroyed) Call(i.owner, i.name);
            }
        }

        // Physics: enabled trigger colliders report the first overlap of another enabled collider.

        static void Triggers()
        {
            List<Collider> colliders = Live<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();
            foreach (Collider trigger in colliders.Where(c => c.isTrigger))
                foreach (Collider other in colliders)
                {
                    if (other.gameObject == trigger.gameObject) continue;
                    // Overlap is tested on the axis-aligned bounds, and no Rigidbody is needed on
                    // either side, unlike Unity, which tests the colliders' real shapes and
                    // reports triggers only when one of the two has a Rigidbody.
                    bool touching = trigger.bounds.Intersects(other.bounds);
                    if (!touching) { overlaps.Remove((trigger, other)); continue; }
                    if (!overlaps.Add((trigger, other))) continue;
                    // Only OnTriggerEnter is sent, and only to the trigger's object, unlike Unity,
                    // which also sends it to the other collider's object and sends OnTriggerStay
                    // and OnTriggerExit as well.
                    SendMessage(trigger.gameObject, "OnTriggerEnter", other);
                }
        }

        // Instantiate: copies the hierarchy and its components' fields; references into the copy
        // point into the copy.

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays = false)
        {
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)CopyPlain(original, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject root = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            suppressLifecycle++;
            GameObject newRoot;
            try
            {
                newRoot = CopyObject(root, map);
                newRoot.name = root.name + "(Clone)";
                if (parent != null)
                {
                    newRoot.transform.SetParent(parent, false);
                    if (worldPositionStays) newRoot.transform.position = root.transform.position;
                }
                foreach (var pair in map.ToList())
                    if (pair.Key is Component oc && !(oc is Transform))
                        CopyFields(oc, (Component)pair.Value, map);
            }
            finally { suppressLifecycle--; }
            if (newRoot.activeInHierarchy) ActivationChanged(newRoot, true);
            return original is GameObject ? newRoot : (Object)map[original];
        }

        static GameObject CopyObject(GameObject source, Dictionary<object, object> map)
        {
            var g = new GameObject(source.name, source.transform is RectTransform);
            map[source] = g;
            map[source.transform] = g.transform;
            g.activeSelfValue = source.activeSelfValue;
            g.tag = source.tag;
            g.layer = source.layer;
            g.transform.CopyFrom(source.transform);
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = g.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
                CopyObject(child.gameObject, map).transform.SetParent(g.transform, false);
            return g;
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        /// <summary>
        /// Every instance field is copied, private and unserialized ones included, unlike Unity's
        /// Instantiate, which copies only serialized data and leaves other fields at their
        /// defaults.
        /// </summary>
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                if (f.DeclaringType == typeof(Behaviour) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                f.SetValue(to, Remap(f.GetValue(from), map));
            }
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Object || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            Type type = value.GetType();
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                map[value] = copy;
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            if (type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false) || type.Namespace?.StartsWith("UnityEngine") == true)
            {
                if (typeof(Delegate).IsAssignableFrom(type)) return null;
                return CopyPlain(value, map);
            }
            // An object of a class that is not [Serializable] is shared between the original and
            // the copy, unlike Unity, which does not serialize such a field and so does not carry
            // the reference over.
            return value;
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static object CopyPlain(object value, Dictionary<object, object> map)
        {
            object copy = memberwiseClone.Invoke(value, null);
            if (!value.GetType().IsValueType) map[value] = copy;
            for (Type t = value.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && value.GetType().IsValueType) continue;
                    object v = f.GetValue(value);
                    if (v == null || v is string || f.FieldType.IsPrimitive || f.FieldType.IsEnum) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) { f.SetValue(copy, null); continue; }
                    f.SetValue(copy, Remap(v, map));
                }
            return copy;
        }
    }
}
