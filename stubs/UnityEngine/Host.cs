// Stand-in for the Unity engine, which is not rebuilt here: the host API, frame loop, scenes, Instantiate, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        static string dataPath = Path.Combine(Path.GetTempPath(), "unity-stand-in");
        public static string DataPath { get => dataPath; set { dataPath = value; PlayerPrefs.store = null; } }
        public static Action<string> Output = Console.WriteLine;
        public static float FrameTime { get; } = 1f / 60;
        public static bool QuitRequested { get; internal set; }
        public static int Frame { get; private set; }
        public static int Vibrations { get; internal set; }
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<(MonoBehaviour mb, string name, float due, int frame)> invokes = new List<(MonoBehaviour, string, float, int)>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static Scene active;
        internal static AsyncOperation loading;
        internal static int loadIndex;
        internal static bool Building { get; private set; }
        static readonly List<(Object obj, float due)> doomed = new List<(Object, float)>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), (MethodInfo, Type[])[]> handlers = new Dictionary<(Type, string), (MethodInfo, Type[])[]>();
        static readonly Assembly Mine = typeof(Host).Assembly;
        static HashSet<long> touching = new HashSet<long>();
        static GameObject pressed;
        static float fixedTime;

        public static void Reset()
        {
            foreach (GameObject g in objects) { g.destroyed = true; g.comps.ForEach(c => c.destroyed = true); }
            objects.Clear(); behaviours.Clear(); invokes.Clear(); scenes.Clear(); doomed.Clear(); routines.Clear(); touching.Clear(); Errors.Clear();
            active = default; loading = null; pressed = null; Building = false;
            Frame = 0; fixedTime = 0; QuitRequested = false; Vibrations = 0;
            Time.Reset(); Input.Reset(); PlayerPrefs.Load();
        }

        public static void RegisterScene(string name, Action build) => scenes.Add((name, build));
        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);
        /// <summary>
        /// An unregistered name throws ArgumentException here, whereas Unity's
        /// SceneManager.LoadScene logs an error for a scene not in the build and carries on.
        /// </summary>
        public static void LoadScene(string name) =>
            LoadScene(SceneIndex(name) is int i && i >= 0 ? i : throw new ArgumentException("Scene '" + name + "' is not registered with the host"));
        public static void LoadScene(int buildIndex)
        {
            (string name, Action build) = scenes[buildIndex];
            foreach (GameObject g in Live().Where(g => g.transform.parent == null && !g.keep).ToList()) DestroyNow(g);
            Compact();
            active = new Scene(name);
            Building = true;
            try { build(); } finally { Building = false; }
            foreach (GameObject g in Live().ToList()) Sync(g, false);
        }

        public static GameObject CreatePrefab(string name) => new GameObject(name) { template = true };

        public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) RunFrame(); }
        public static void RunSeconds(float seconds) => Step((int)Math.Ceiling(seconds / FrameTime - 1e-4));
        public static void SetMouse(Vector3 screenPos) => Input.mouse = screenPos;
        public static void SetMouseButton(int button, bool held) => Input.Set(KeyCode.Mouse0 + button, held);
        public static void SetKey(KeyCode key, bool held) => Input.Set(key, held);
        public static void SetAxis(string name, float value) => Input.axes[name] = value;
        // Fingers held down at these screen points from the next frame on; none lifts them all.
        public static void SetTouches(params Vector2[] screenPoints) => Input.fingers = screenPoints;

        static void RunFrame()
        {
            Frame++;
            Time.Advance(FrameTime);
            Input.Edges();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.started && mb.live)
                {
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator e) StartRoutine(mb, e);
                }
            while (fixedTime <= Time.time)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.inFixed = true;
                Run("FixedUpdate");
                Triggers();
                Time.inFixed = false;
            }
            Mouse();
            Run("Update");
            foreach (Coroutine c in routines.ToArray())
                if (c.frame != Frame && !(c.wait is WaitForEndOfFrame) && Ready(c)) Advance(c);
            foreach (var i in invokes.Where(i => i.due <= Time.time && i.frame != Frame).ToList())
                if (invokes.Remove(i) && i.mb) Call(i.mb, i.name);
            Run("LateUpdate");
            foreach (Coroutine c in routines.ToArray())
                if (c.wait is WaitForEndOfFrame && Ready(c)) Advance(c);
            routines.RemoveAll(c => c.done);
            for (var due = Due(); due.Count > 0; due = Due())
            {
                doomed.RemoveAll(d => d.due <= Time.time);
                due.ForEach(d => DestroyNow(d.obj));
            }
            Compact();
            if (loading != null)
            {
                AsyncOperation op = loading;
                loading = null;
                LoadScene(loadIndex);
                op.isDone = true;
            }
        }

        static List<(Object obj, float due)> Due() => doomed.Where(d => d.due <= Time.time).ToList();
        static void Run(string method)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.live && mb.started) Call(mb, method);
        }
        static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }
        internal static IEnumerable<GameObject> Live() => objects.Where(g => g.InScene);

        /// <summary>
        /// Only the entering contact is reported, and pairs that stay in contact or separate send
        /// nothing, while Unity also sends OnTriggerStay2D and OnTriggerExit2D.
        /// </summary>
        static void Triggers()
        {
            var cols = Physics2D.Live(-1).Select(c => { Vector2[] p = c.Shape(out float r); return (c, p, r, box: Collider2D.Box(p, r, 0)); }).ToList();
            var now = new HashSet<long>();
            var enter = new List<(Collider2D a, Collider2D b)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    var (p, q) = (cols[i], cols[j]);
                    Vector3 d = p.box.center - q.box.center, e = p.box.extents + q.box.extents;
                    if (Math.Abs(d.x) > e.x || Math.Abs(d.y) > e.y || p.c.gameObject == q.c.gameObject || Physics2D.Gap(p.p, q.p) > p.r + q.r) continue;
                    long key = ((long)Math.Min(p.c.id, q.c.id) << 32) | (uint)Math.Max(p.c.id, q.c.id);
                    if (now.Add(key) && !touching.Contains(key)) enter.Add((p.c, q.c));
                }
            touching = now;
            foreach (var (a, b) in enter)
            {
                Send(a.gameObject, "OnTriggerEnter2D", b);
                Send(b.gameObject, "OnTriggerEnter2D", a);
            }
        }

        /// <summary>
        /// Only OnMouseDown, OnMouseDrag and OnMouseUp are sent here, while Unity also sends
        /// OnMouseEnter, OnMouseOver, OnMouseExit and OnMouseUpAsButton.
        /// </summary>
        static void Mouse()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Camera cam = Camera.main;
                Vector2 p = cam ? (Vector2)cam.ScreenToWorldPoint(Input.mousePosition) : default;
                pressed = cam ? Physics2D.Live(~4).Where(c => c.OverlapPoint(p)).OrderBy(c => c.transform.position.z).FirstOrDefault()?.gameObject : null;
                if (pressed) Send(pressed, "OnMouseDown");
            }
            else if (Input.GetMouseButton(0) && pressed) Send(pressed, "OnMouseDrag");
            if (Input.GetMouseButtonUp(0) && pressed) Send(pressed, "OnMouseUp");
            if (!Input.GetMouseButton(0)) pressed = null;
        }

        // Messages: handlers found by name on the script's class and its bases, private ones too.
        internal static void Send(GameObject g, string method, object arg = null)
        {
            if (!g.activeInHierarchy) return;
            foreach (MonoBehaviour mb in g.comps.OfType<MonoBehaviour>().ToArray()) if (!mb.destroyed) Call(mb, method, arg);
        }
        internal static object Call(MonoBehaviour mb, string method, object arg = null)
        {
            Type type = mb.GetType();
            if (!handlers.TryGetValue((type, method), out var ms))
            {
                var list = new List<(MethodInfo, Type[])>();
                for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == method).Select(m => (m, m.GetParameters().Select(p => p.ParameterType).ToArray())));
                handlers[(type, method)] = ms = list.ToArray();
            }
            var (h, ps) = ms.FirstOrDefault(m => m.Item2.Length == 1 && (arg == null ? !m.Item2[0].IsValueType : m.Item2[0].IsInstanceOfType(arg)));
            if (h == null) (h, ps) = ms.FirstOrDefault(m => m.Item2.Length == 0);
            if (h == null) return null;
            try { return h.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, ps.Length == 0 ? null : new[] { arg }, null); }
            catch (Exception e) { Report(e); return null; }
        }
        static void Report(Exception e)
        {
            Errors.Add(e);
            Output(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace?.Split('\n')[0]);
        }

        // Lifecycle: Awake once when first active in the scene, OnEnable/OnDisable as the behaviour goes live or not.
        internal static void Sync(GameObject g, bool deep)
        {
            if (g.destroyed) return;
            foreach (MonoBehaviour mb in g.comps.OfType<MonoBehaviour>().ToArray()) Sync(mb);
            if (deep) foreach (Transform k in g.transform.kids.ToArray()) Sync(k.gameObject, true);
        }
        internal static void Sync(MonoBehaviour mb)
        {
            GameObject g = mb.go;
            if (Building && !mb.awoken || mb.destroyed) return;
            bool run = g.activeInHierarchy && g.InScene;
            if (run && !mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            bool on = run && mb.on && g.activeInHierarchy;
            if (on != mb.live) { mb.live = on; Call(mb, on ? "OnEnable" : "OnDisable"); }
            if (!g.activeInHierarchy) StopRoutines(c => c.owner == mb);
        }

        static Component Attach(GameObject g, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = g;
            g.comps.Add(c);
            return c;
        }
        internal static Component Add(GameObject g, Type type)
        {
            Component c = Attach(g, type);
            // A second Transform is not refused here and replaces the transform reference, while
            // Unity rejects adding a Transform to a GameObject that already has one.
            if (c is Transform t) g.transform = t;
            Fill(c, 0);
            if (c is MonoBehaviour mb) { behaviours.Add(mb); Sync(mb); }
            return c;
        }

        internal static void QueueDestroy(Object o, float due) => doomed.Add((o, due));
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            // Destroying a Transform component is silently ignored here, whereas Unity logs an
            // error that destroying the transform component is not permitted.
            if (o is GameObject g) { Kill(g); g.transform.par?.kids.RemoveAll(k => ReferenceEquals(k, g.transform)); }
            else if (o is Component c) { if (!(c is Transform)) { Kill(c); c.go.comps.RemoveAll(k => ReferenceEquals(k, c)); } }
            else o.destroyed = true;
        }
        static void Kill(GameObject g)
        {
            foreach (Component c in g.comps.ToArray()) Kill(c);
            foreach (Transform k in g.transform.kids.ToArray()) Kill(k.gameObject);
            g.destroyed = true;
        }
        static void Kill(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
                if (mb.awoken) Call(mb, "OnDestroy");
                StopRoutines(r => r.owner == mb);
                invokes.RemoveAll(i => i.mb == mb);
            }
            c.destroyed = true;
        }

        // Instantiate: copy the hierarchy, then the components' fields with references into the copy remapped.
        internal static Object Clone(Object original, Transform parent, bool world, Vector3? pos, Quaternion? rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component s, Component d)>();
            GameObject copy = CopyTree(src, map, pairs);
            foreach (var (s, d) in pairs)
            {
                CopyFields(s, d, map);
                if (s is Behaviour b) ((Behaviour)d).on = b.on;
                Fill(d, 0);
                if (d is MonoBehaviour mb) behaviours.Add(mb);
            }
            Transform t = copy.transform, st = src.transform;
            Vector3 wp = st.position;
            Quaternion wr = st.rotation;
            t.Reparent(parent, false);
            if (parent == null || world) { t.position = pos ?? wp; t.rotation = rot ?? wr; }
            copy.name = src.name + "(Clone)";
            Sync(copy, true);
            return (Object)map[original];
        }
        static GameObject CopyTree(GameObject s, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, self = s.self };
            Transform gt = g.transform, st = s.transform;
            map[s] = g;
            map[st] = gt;
            gt.localPosition = st.localPosition;
            gt.localRotation = st.localRotation;
            gt.localScale = st.localScale;
            foreach (Component c in s.comps.Where(c => !(c is Transform)))
            {
                Component n = Attach(g, c.GetType());
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform k in st.kids)
            {
                Transform kt = CopyTree(k.gameObject, map, pairs).transform;
                kt.par = gt;
                gt.kids.Add(kt);
            }
            return g;
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) yield return f;
        }
        static bool Serialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Storable(f.FieldType, true);
        static bool Storable(Type t, bool list)
        {
            if (t.IsArray) return list && t.GetArrayRank() == 1 && Storable(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return list && Storable(t.GetGenericArguments()[0], false);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)
                || t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System") && (t.IsValueType || !t.IsAbstract);
        }
        static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        // The serializer's defaults: serialized strings, arrays, lists, events and [Serializable] classes are never null.
        static void Fill(object o, int depth)
        {
            foreach (FieldInfo f in Fields(o.GetType()).Where(Serialized))
            {
                Type t = f.FieldType;
                object v = f.GetValue(o);
                // Nesting stops at depth 7 here, while Unity's serializer stops at its depth limit
                // of 10.
                if (v == null && !typeof(Object).IsAssignableFrom(t) && depth < 7)
                    f.SetValue(o, v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : New(t));
                if (v != null && depth < 7 && !t.IsValueType && t.Assembly != Mine && Storable(t, false) && !typeof(Object).IsAssignableFrom(t) && t != typeof(string))
                    Fill(v, depth + 1);
            }
        }

        static void CopyFields(object s, object d, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(s.GetType()))
            {
                bool mine = f.DeclaringType.Assembly == Mine;
                if (mine || Serialized(f)) f.SetValue(d, CopyValue(f.GetValue(s), map, mine));
            }
        }
        static object CopyValue(object v, Dictionary<object, object> map, bool all)
        {
            if (v == null || v is string || v is ValueType || v is Delegate) return v;
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Object) return v;
            Type t = v.GetType();
            object r;
            if (v is UnityEventBase e) r = e.CopyRemapped(x => map.TryGetValue(x, out object y) ? y : x);
            else if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, all), i);
                r = n;
            }
            else if (v is IList l && t.IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (object x in l) n.Add(CopyValue(x, map, all));
                r = n;
            }
            else if (v is IDictionary dict && all)
            {
                var n = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry x in dict) n[x.Key] = CopyValue(x.Value, map, all);
                r = n;
            }
            else if (all ? t.Assembly == Mine : Storable(t, false))
            {
                // Because of the map, a plain object reached through several fields is copied once
                // and shared in the clone, while Unity's serializer, without SerializeReference,
                // gives each field its own copy.
                map[v] = r = New(t);
                CopyFields(v, r, map);
                return r;
            }
            else return v;
            return map[v] = r;
        }

        // Coroutines: run to the first yield at once, then resume in the frame loop.
        internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator e)
        {
            if (e == null) return null;
            var c = new Coroutine { owner = mb, routine = e };
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                c.done = true;
                return c;
            }
            c.stack.Push(e);
            routines.Add(c);
            Advance(c);
            return c;
        }
        internal static void StopRoutines(Predicate<Coroutine> which) { foreach (Coroutine c in routines) if (which(c)) c.done = true; }
        static bool Ready(Coroutine c)
        {
            if (c.done) return false;
            if (!c.owner || !c.owner.gameObject.activeInHierarchy) return !(c.done = true);
            return c.wait switch { WaitForSeconds _ => Time.time >= c.until, Coroutine k => k.done, AsyncOperation op => op.isDone, _ => true };
        }
        static void Advance(Coroutine c)
        {
            c.frame = Frame;
            while (c.stack.Count > 0 && !c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); more = false; c.stack.Clear(); }
                if (!more) { if (c.stack.Count > 0) c.stack.Pop(); continue; }
                if (top.Current is IEnumerator sub) { c.stack.Push(sub); continue; }
                c.wait = top.Current;
                c.until = Time.time + ((c.wait as WaitForSeconds)?.seconds ?? 0);
                return;
            }
            c.done = true;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
