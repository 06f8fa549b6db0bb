// The stand-in's own runner for the Unity player loop (not a Unity API): keeps the scene's objects,
// sends the messages the scripts define (found by name, as Unity does), runs frames, coroutines and
// Invoke timers, clones objects for Instantiate, destroys them at the end of the frame and loads scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<(Object obj, double time)> destroyQueue = new List<(Object, double)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly List<GameObject> built = new List<GameObject>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int building, order, pendingScene = -1;
        static double fixedClock;
        static Collider hovered;

        /// <summary>Unity's Script Execution Order (project settings): lower runs first; unlisted scripts are 0.</summary>
        public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();
        /// <summary>The project's layer table, by layer number.</summary>
        public static readonly string[] Layers = new string[32];
        /// <summary>Errors and exceptions logged so far; every line logged also goes to Logged.</summary>
        public static readonly List<string> Errors = new List<string>();
        public static event Action<string> Logged;

        public static int ActiveScene { get; private set; } = -1;
        public static string ActiveSceneName => scenes.TryGetValue(ActiveScene, out var s) ? s.name : "";
        internal static bool InFixedStep { get; private set; }

        /// <summary>Live objects of the running scenes (prefabs left out), in creation order.</summary>
        public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed && !IsPrefab(o)).ToArray();

        // ---- setup ----------------------------------------------------------------------------

        public static void RegisterScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);
        internal static int SceneIndex(string name) => scenes.First(s => s.Value.name == name).Key;

        /// <summary>Runs an editor-like build: objects made inside get Awake and OnEnable only once it ends,
        /// after their fields are set; those registered as prefabs never do.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building > 0) return;
            var made = built.ToArray();
            built.Clear();
            foreach (var go in made)
                if (!go.destroyed && !IsPrefab(go)) Refresh(go);
        }

        public static void LoadScene(int index)
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && !IsPrefab(go) && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            Compact();
            ActiveScene = index;
            Build(scenes[index].build);
            UnityEngine.SceneManagement.SceneManager.Loaded(index);
        }

        /// <summary>Forgets every object, scene, timer and setting, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear();
            scenes.Clear(); built.Clear(); ExecutionOrder.Clear(); Errors.Clear();
            Array.Clear(Layers);
            Logged = null;
            building = 0; pendingScene = -1; ActiveScene = -1; fixedClock = 0; hovered = null;
            Time.Reset(); Input.Reset(); UnityEngine.SceneManagement.SceneManager.Reset(); Resources.Reset(); Cursor.Reset(); UnityEngine.Random.InitState(0);
            Physics.Reset(); DG.Tweening.DOTween.Reset(); MilkShake.Shaker.Reset(); PhotonNetwork.Reset(); AccountServer.Reset();
        }

        // ---- the frame ------------------------------------------------------------------------

        /// <summary>Runs one frame. <paramref name="input"/> stands for the UI's event handling: it runs
        /// first in the Update phase, as Unity's EventSystem does.</summary>
        public static void Frame(Action input = null)
        {
            Input.NextFrame();
            Time.Advance();
            PhotonNetwork.Deliver();
            RunStarts();
            fixedClock += Time.deltaTime;
            while (fixedClock >= Time.fixedDeltaTime - 1e-7)
            {
                fixedClock -= Time.fixedDeltaTime;
                InFixedStep = true;
                Broadcast("FixedUpdate");
                Physics.Step();
                InFixedStep = false;
            }
            if (input != null) Guard(input);
            Broadcast("Update");
            RunCoroutines();
            RunInvokes();
            Animator.UpdateAll();
            DG.Tweening.DOTween.Update();
            MilkShake.Shaker.UpdateAll();
            PhotonNetwork.Serialize();
            UnityEngine.SceneManagement.SceneManager.Tick();
            MouseOver();
            EndOfFrame();
        }

        static void RunStarts()
        {
            for (int i = 0; i < behaviours.Count; i++)
            {
                var mb = behaviours[i];
                if (mb.started || !mb.enabledState || mb.destroyed) continue;
                mb.started = true;
                Send(mb, "Start");
            }
        }

        static void Broadcast(string message)
        {
            var list = behaviours.Where(b => !b.destroyed && Method(b.GetType(), message, 0) != null)
                .OrderBy(b => ExecutionOrder.TryGetValue(b.GetType(), out int o) ? o : 0).ThenBy(b => b.order).ToArray();
            foreach (var mb in list)
                if (mb.started && mb.enabledState && !mb.destroyed) Send(mb, message);
        }

        static void MouseOver()
        {
            var cam = Camera.main;
            Collider now = null;
            // The hover test casts along the camera's forward axis rather than through the mouse
            // position, as Unity does, and only OnMouseExit is ever sent; Unity also sends
            // OnMouseEnter and, every frame while hovering, OnMouseOver.
            if (cam != null && Physics.Raycast(cam.transform.position, cam.transform.forward, out RaycastHit hit, float.PositiveInfinity))
                now = hit.collider;
            if (hovered != null && hovered != now) SendToObject(hovered.gameObject, "OnMouseExit");
            hovered = now;
        }

        static void EndOfFrame()
        {
            var due = destroyQueue.Where(d => d.time <= Time.time + 1e-6).ToArray();
            destroyQueue.RemoveAll(d => d.time <= Time.time + 1e-6);
            foreach (var d in due) DestroyNow(d.obj);
            Compact();
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                LoadScene(index);
            }
        }

        static void Compact()
        {
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        internal static void RequestScene(int index) => pendingScene = index;

        // ---- objects --------------------------------------------------------------------------

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (building > 0) built.Add(go);
        }

        internal static void Track(MonoBehaviour mb)
        {
            mb.order = order++;
            behaviours.Add(mb);
        }

        internal static bool IsPrefab(GameObject go)
        {
            var t = go.transform;
            while (t.parent != null) t = t.parent;
            return t.gameObject.prefab;
        }

        internal static void MarkPrefab(GameObject go)
        {
            go.prefab = true;
            foreach (var mb in Subtree(go).SelectMany(g => g.components).OfType<MonoBehaviour>())
                behaviours.Remove(mb);
        }

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToArray())
                foreach (var g in Subtree(child.gameObject)) yield return g;
        }

        /// <summary>Brings Awake, OnEnable and OnDisable up to date after an object's or a behaviour's
        /// active state may have changed.</summary>
        internal static void Refresh(GameObject root)
        {
            if (building > 0 || root == null) return;
            foreach (var go in Subtree(root).ToArray())
            {
                bool active = go.activeInHierarchy;
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb.destroyed) continue;
                    if (active && !mb.awoken)
                    {
                        mb.awoken = true;
                        Send(mb, "Awake");
                    }
                    bool want = active && mb.enabled && !mb.destroyed && go.activeInHierarchy;
                    if (want == mb.enabledState) continue;
                    mb.enabledState = want;
                    Send(mb, want ? "OnEnable" : "OnDisable");
                }
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            var t = go.transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.keepOnLoad = true;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (Object.IsNull(obj)) return;
            destroyQueue.Add((obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                var all = Subtree(go).ToArray();
                var mbs = all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
                foreach (var mb in mbs)
                    if (mb.enabledState && !mb.destroyed) { mb.enabledState = false; Send(mb, "OnDisable"); }
                foreach (var mb in mbs)
                    if (mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
                go.transform.parent?.children.Remove(go.transform);
                foreach (var g in all)
                {
                    g.destroyed = true;
                    foreach (var c in g.components) c.destroyed = true;
                }
            }
            else if (obj is Component c && !(obj is Transform))
            {
                // Destroying a single component sends OnDisable but never OnDestroy, unlike Unity,
                // which also calls OnDestroy on a behaviour that has been awoken. A Transform
                // passed in here is simply marked destroyed, whereas Unity refuses to destroy a
                // Transform and logs an error.
                if (c is MonoBehaviour mb && mb.enabledState) { mb.enabledState = false; Send(mb, "OnDisable"); }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // ---- Instantiate ----------------------------------------------------------------------

        /// <summary>Clones a whole hierarchy as Unity's Instantiate does: new objects and components,
        /// serialised fields copied, references inside the hierarchy pointed at their clones.</summary>
        internal static T Clone<T>(T original, Transform parent, (Vector3 pos, Quaternion rot)? place) where T : Object
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            // An Object that is neither a GameObject nor a Component, such as a ScriptableObject,
            // comes back as the same instance. Unity's Instantiate returns a new copy of it.
            if (sourceRoot == null) return original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            building++;
            GameObject root;
            try
            {
                root = CloneTree(sourceRoot, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component src) CopyFields(src, pair.Value, src.GetType(), map);
            }
            finally { building--; }
            if (building == 0) built.Clear();
            root.name = sourceRoot.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, false);
            if (place.HasValue)
            {
                root.transform.position = place.Value.pos;
                root.transform.rotation = place.Value.rot;
            }
            else if (parent == null)
            {
                root.transform.position = sourceRoot.transform.position;
                root.transform.rotation = sourceRoot.transform.rotation;
            }
            Refresh(root);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var types = src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes;
            var go = new GameObject(src.name, types) { layer = src.layer, tag = src.tag, activeFlag = src.activeFlag };
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components)
                if (!(c is Transform) && !c.destroyed) map[c] = go.Attach(c.GetType());
            foreach (var child in src.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(type))
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map));
        }

        static object CopyValue(object value, Type type, Dictionary<object, object> map)
        {
            if (typeof(Object).IsAssignableFrom(type))
                return value != null && map.TryGetValue(value, out var clone) ? clone : value;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return value;
            if (type.IsArray)
            {
                var src = (Array)value ?? Array.CreateInstance(type.GetElementType(), 0);
                var arr = Array.CreateInstance(type.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) arr.SetValue(CopyValue(src.GetValue(i), type.GetElementType(), map), i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                if (value != null)
                    foreach (var item in (IList)value) list.Add(CopyValue(item, type.GetGenericArguments()[0], map));
                return list;
            }
            // [Serializable] classes and structs are copied deep; a null class becomes a new one, as in Unity.
            var copy = type.IsValueType ? value : Activator.CreateInstance(type, true);
            if (value != null) CopyFields(value, copy, type, map);
            return copy;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var cached)) return cached;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        && Serializable(f.FieldType))
                        list.Add(f);
            return fieldCache[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType)
                return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System")
                   && !typeof(Delegate).IsAssignableFrom(t);
        }

        // ---- messages -------------------------------------------------------------------------

        internal static MethodInfo Method(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
            return methods[key] = m;
        }

        /// <summary>Calls a message on one behaviour if it defines it; an exception is logged, as Unity does,
        /// and the caller goes on.</summary>
        internal static void Send(MonoBehaviour mb, string name, params object[] args)
        {
            var m = Method(mb.GetType(), name, args.Length);
            if (m != null) Guard(() => m.Invoke(mb, args));
        }

        /// <summary>Sends a message to the enabled behaviours of an active object.</summary>
        internal static void SendToObject(GameObject go, string name, params object[] args)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (var mb in go.GetComponents<MonoBehaviour>().ToArray())
                if (mb.enabledState) Send(mb, name, args);
        }

        /// <summary>Sends a callback to every behaviour on an active object, enabled or not (PUN's way).</summary>
        internal static void SendToAll(string name, params object[] args)
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, name, args);
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                // The script's own frames, as Unity's console shows them.
                var stack = (e.StackTrace ?? "").Split('\n').Where(l => !l.Contains("System.Reflection") && !l.Contains("InvokeStub_"));
                Write($"{e.GetType().Name}: {e.Message}\n{string.Join("\n", stack).TrimEnd()}", true);
            }
        }

        internal static void Write(string line, bool error)
        {
            if (error) Errors.Add(line);
            Logged?.Invoke(line);
        }

        // ---- coroutines and Invoke ------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            Step(c);
            if (!c.done) coroutines.Add(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.frame = Time.frameCount;
            bool more = false;
            Guard(() => more = c.routine.MoveNext());
            if (!more) { c.done = true; return; }
            c.wait = c.routine.Current;
            c.resumeAt = c.wait is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        static void RunCoroutines()
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (c.frame == Time.frameCount) continue;
                // Any yielded value other than WaitForSeconds or AsyncOperation resumes on the
                // next frame. Unity handles several of these differently: a yielded Coroutine
                // waits until it finishes, WaitForFixedUpdate waits for the next physics step, and
                // WaitForEndOfFrame resumes at the end of the same frame.
                bool ready = c.wait switch
                {
                    WaitForSeconds _ => Time.time >= c.resumeAt - 1e-6,
                    AsyncOperation op => op.isDone,
                    _ => true
                };
                if (ready) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double next;
            public float rate;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate) =>
            invokes.Add(new Invocation { owner = owner, method = method, next = Time.time + delay, rate = rate });

        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            invokes.RemoveAll(i => i.owner == owner && i.method == method);

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                if (inv.next > Time.time + 1e-6) continue;
                // Entries are never removed after they run, so one with a rate of zero runs again
                // every frame. In Unity, a plain Invoke runs its method only once.
                inv.next += inv.rate;
                Send(inv.owner, inv.method);
            }
        }
    }
}
