// Unity エンジンの代役: フレームを進める本体 (生成・破棄・Awake/Start/Update・Invoke・コルーチン・await の続き・シーン読み込み)
// ホスト (start program) と tests が Engine.Step と Engine.Reset を呼ぶ。
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<(string name, AsyncOperation op)> loads = new List<(string, AsyncOperation)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static bool loading;
        static int frame;
        static MainThreadContext context;

        /// <summary>ホスト用: 生きているすべてのオブジェクト (隠れたものも含む、作った順)</summary>
        public static IEnumerable<GameObject> Objects => objects.Where(g => !g.asset).ToList();

        /// <summary>すべてのオブジェクトを消して時間を 0 に戻す (新しい実行やテストのため)</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects) g.destroyed = true;
            foreach (MonoBehaviour m in scripts) m.destroyed = true;
            objects.Clear(); scripts.Clear(); invokes.Clear(); coroutines.Clear(); destroyQueue.Clear(); loads.Clear();
            loading = false;
            Time.time = 0; Time.deltaTime = 0;
            SceneManager.Clear();
            Resources.Clear();
            Input.Clear();
            Physics2D.Clear();
            EventSystems.EventSystem.current = new EventSystems.EventSystem();
            SynchronizationContext.SetSynchronizationContext(context = new MainThreadContext());
        }

        /// <summary>1 フレーム進める: ポインタ、Start、Update、Invoke、コルーチン、トリガー、破棄、シーン読み込み</summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            frame++;
            EventSystems.EventSystem.current.Process();
            foreach (MonoBehaviour m in scripts.ToList())
            {
                if (m.awoken && !m.started && Live(m))
                {
                    m.started = true;
                    if (Call(m, "Start") is IEnumerator e) StartCoroutine(m, e);
                }
            }
            foreach (MonoBehaviour m in scripts.ToList())
            {
                if (m.started && Live(m)) Call(m, "Update");
            }
            foreach (var inv in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (!inv.owner.destroyed) Call(inv.owner, inv.method);
            }
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
                if (co.resumeAt > Time.time || co.resumeFrame > frame || (co.waitFor is Coroutine w && !w.done)) continue;
                Advance(co);
                if (co.done) coroutines.Remove(co);
            }
            // Triggers are processed once per Step after Update and coroutines, while Unity runs
            // physics on its fixed timestep before Update.
            Physics2D.Step();
            context.Run();
            ProcessDestroyQueue();
            // Scene loads requested this frame finish before the frame ends, where Unity's
            // asynchronous loads take later frames.
            while (loads.Count > 0)
            {
                var load = loads[0];
                loads.RemoveAt(0);
                LoadScene(load.name, load.op);
            }
            Input.EndFrame();
        }

        static bool Live(MonoBehaviour m) => m.enabled && !m.pendingDestroy && !m.destroyed && m.gameObject.activeInHierarchy;

        internal static void Register(GameObject g) => objects.Add(g);

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour m) scripts.Add(m);
            if (c is Behaviour b && !loading && c.gameObject.activeInHierarchy && !c.gameObject.asset) Activate(b);
        }

        internal static void Activate(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.onEnableCalled && !b.pendingDestroy && b.gameObject.activeInHierarchy)
            {
                b.onEnableCalled = true;
                Call(b, "OnEnable");
            }
        }

        internal static void Deactivate(Behaviour b)
        {
            if (b.onEnableCalled)
            {
                b.onEnableCalled = false;
                Call(b, "OnDisable");
            }
        }

        /// <summary>シーンを組み立てる間は Awake を遅らせ、組み上がってから順に呼ぶ</summary>
        internal static void LoadScene(string name, AsyncOperation op)
        {
            foreach (GameObject root in objects.Where(g => g.transform.parent == null && !g.persistent && !g.asset).ToList())
                DestroyNow(root);
            loading = true;
            try { SceneManager.Raise(name); }
            finally { loading = false; }
            foreach (MonoBehaviour m in scripts.ToList())
                if (!m.awoken && m.gameObject.activeInHierarchy && !m.gameObject.asset) Activate(m);
            ProcessDestroyQueue();
            if (op != null) op.isDone = true;
        }

        internal static void Destroy(Object obj)
        {
            if (obj == null || obj.pendingDestroy) return;
            obj.pendingDestroy = true;
            if (obj is GameObject g)
                foreach (Transform t in g.transform.Tree())
                {
                    t.gameObject.pendingDestroy = true;
                    foreach (Component c in t.gameObject.components) c.pendingDestroy = true;
                }
            destroyQueue.Add(obj);
        }

        static void ProcessDestroyQueue()
        {
            foreach (Object obj in destroyQueue.ToList())
            {
                if (obj is GameObject g) DestroyNow(g);
                else if (obj is Component c && !c.destroyed)
                {
                    if (c is Behaviour b) Deactivate(b);
                    if (c is AudioSource a) a.Stop();
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    if (c is MonoBehaviour m) scripts.Remove(m);
                }
            }
            destroyQueue.Clear();
        }

        static void DestroyNow(GameObject root)
        {
            // Only OnDisable is sent while tearing down here; Unity would also send OnDestroy to
            // each script.
            if (root.destroyed) return;
            List<Transform> tree = root.transform.Tree().ToList();
            foreach (Transform t in tree)
                foreach (Behaviour b in t.gameObject.components.OfType<Behaviour>().ToList()) Deactivate(b);
            root.transform.SetParent(null, false);
            foreach (Transform t in tree)
            {
                t.gameObject.destroyed = true;
                objects.Remove(t.gameObject);
                foreach (Component c in t.gameObject.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour m) scripts.Remove(m);
                }
            }
        }

        internal static IEnumerable<Object> FindAll(Type type) =>
            objects.Where(g => g.activeInHierarchy && !g.asset && !g.pendingDestroy)
                .SelectMany(g => type == typeof(GameObject) ? new Object[] { g } : g.components.Where(c => type.IsInstanceOfType(c) && !c.pendingDestroy).Cast<Object>())
                .ToList();

        // ---- メソッドを名前で呼ぶ (可視性を問わず、いちばん派生した型から) ----

        static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                MethodInfo[] named = t.GetMethods(flags).Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
                found = named.FirstOrDefault(m => m.GetParameters().Length == args) ?? named.FirstOrDefault(m => m.GetParameters().Length == 0);
            }
            methods[(type, name, args)] = found;
            return found;
        }

        internal static void CallWith(Component target, string name, object value)
        {
            MethodInfo method = FindMethod(target.GetType(), name, 1);
            if (method != null && method.GetParameters().Length == 1) Invoke(target, method, value);
        }

        internal static object Call(Component target, string name) => Invoke(target, FindMethod(target.GetType(), name, 0), null);

        static object Invoke(Component target, MethodInfo method, object value)
        {
            if (method == null) return null;
            object[] args = null;
            if (method.GetParameters().Length == 1)
            {
                Type p = method.GetParameters()[0].ParameterType;
                args = new[] { value == null || p.IsInstanceOfType(value) ? value : Convert.ChangeType(value, p, CultureInfo.InvariantCulture) };
            }
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        internal static void SendMessage(GameObject target, string name, object value, bool hasValue)
        {
            bool received = false;
            foreach (MonoBehaviour m in target.components.OfType<MonoBehaviour>().Where(c => !c.pendingDestroy).ToList())
            {
                MethodInfo method = FindMethod(m.GetType(), name, hasValue ? 1 : 0);
                if (method == null) continue;
                received = true;
                Invoke(m, method, value);
            }
            if (!received) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float delay) => invokes.Add((owner, name, Time.time + delay));

        // ---- コルーチン ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.waitFor = null;
            co.resumeAt = 0;
            co.resumeFrame = frame + 1;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool next;
                try { next = top.MoveNext(); }
                catch (Exception e) { Debug.LogError(e); co.done = true; return; }
                if (!next) { co.stack.Pop(); continue; }
                switch (top.Current)
                {
                    case IEnumerator inner: co.stack.Push(inner); continue;
                    case WaitForSeconds w: co.resumeAt = Time.time + w.seconds; return;
                    case Coroutine other: co.waitFor = other; return;
                    // Null and any other yielded value resume on the next frame, so Unity
                    // instructions such as waiting for the end of the frame are not honoured.
                    default: return;
                }
            }
            co.done = true;
        }

        // ---- Instantiate: 階層とコンポーネントのフィールド値の写し ----

        internal static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                CopyFields((Component)pair.Key, (Component)pair.Value, map);
            foreach (Transform t in clone.transform.Tree())
                foreach (Component c in t.gameObject.components.ToList()) Added(c);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(source.name) { tag = source.tag, isStatic = source.isStatic };
            if (!source.activeSelf) g.SetActive(false);
            // The root clone keeps the source's local placement with no parent, whereas Unity's
            // Instantiate gives it the source's world position and rotation.
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            map[source] = g;
            map[source.transform] = g.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.owner = g;
                g.components.Add(copy);
                map[c] = copy;
            }
            for (int i = 0; i < source.transform.childCount; i++)
                CloneTree(source.transform.GetChild(i).gameObject, map).transform.SetParent(g.transform, false);
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(from);
                    if (v is Object o && map.TryGetValue(o, out Object mapped)) v = mapped;
                    else if (v is UnityEventBase) v = Activator.CreateInstance(v.GetType());
                    // Every field, private and unserialized ones included, is set to the same
                    // reference, so lists and arrays are shared with the original; Unity copies
                    // only serialized data and deep-copies it.
                    f.SetValue(to, v);
                }
            }
        }

        // ---- インスペクタの既定値: null のまま残ったシリアライズ対象フィールド ----

        internal static void SerializerDefaults(object target, int depth = 0)
        {
            // Nesting stops after four levels here; Unity's serializer goes to a depth of ten.
            if (depth > 3) return;
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetValue(target) != null) continue;
                    Type ft = f.FieldType;
                    object v = null;
                    if (ft == typeof(string)) v = string.Empty;
                    else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                    else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && ft.IsDefined(typeof(SerializableAttribute), false) && !ft.IsGenericType && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        v = Activator.CreateInstance(ft);
                        SerializerDefaults(v, depth + 1);
                    }
                    if (v != null) f.SetValue(target, v);
                }
            }
        }
    }

    /// <summary>メインスレッドの SynchronizationContext: await の続きを次のフレームでメインスレッドに走らせる</summary>
    sealed class MainThreadContext : SynchronizationContext
    {
        readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> posts = new ConcurrentQueue<(SendOrPostCallback, object)>();

        public override void Post(SendOrPostCallback d, object state) => posts.Enqueue((d, state));

        internal void Run()
        {
            while (posts.TryDequeue(out var post)) post.callback(post.state);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }
}
