// Unity エンジンの代役: Object・GameObject・Component・MonoBehaviour (src/ が呼ぶものだけ)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName = string.Empty;
        internal bool destroyed;
        internal bool pendingDestroy;

        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // The flag goes on the root of the hierarchy here; Unity only accepts root objects or
            // their components and, for a child, warns and does nothing.
            go.transform.root.gameObject.persistent = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original);
        public static Object Instantiate(Object original) => Engine.Instantiate(original);

        public static Object FindObjectOfType(Type type) => Engine.FindAll(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindAll(typeof(T)).Cast<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent;
        internal bool asset;
        bool active = true;

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when the tag is not defined.
        /// </summary>
        public string tag = "Untagged";
        public bool isStatic;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.owner = this;
            components.Add(transform);
            Engine.Register(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            List<GameObject> tree = transform.Tree().Select(t => t.gameObject).ToList();
            Dictionary<GameObject, bool> before = tree.ToDictionary(g => g, g => g.activeInHierarchy);
            active = value;
            foreach (GameObject g in tree)
            {
                if (before[g] == g.activeInHierarchy) continue;
                foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
                {
                    if (g.activeInHierarchy) Engine.Activate(b); else Engine.Deactivate(b);
                }
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            Engine.SerializerDefaults(c);
            components.Add(c);
            Engine.Added(c);
            return c;
        }

        /// <summary>
        /// Components marked for destruction are skipped at once here; in Unity, Destroy takes
        /// effect at the end of the frame, so GetComponent still finds them until then.
        /// </summary>
        public T GetComponent<T>() => components.Where(c => !c.pendingDestroy).OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.pendingDestroy);
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type && !c.pendingDestroy);
        public T[] GetComponents<T>() => components.Where(c => !c.pendingDestroy).OfType<T>().ToArray();
        // 自分の部品は自分が隠れていても返し、子は有効なものだけを探す
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() =>
            GetComponents<T>().Concat(transform.Tree().Skip(1).Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.GetComponents<T>())).ToArray();
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public void SendMessage(string methodName) => Engine.SendMessage(this, methodName, null, false);
        public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, value, true);

        /// <summary>
        /// The whole name is compared as is; Unity treats a name containing '/' as a path through
        /// the hierarchy.
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy && !g.asset);
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        public string tag { get => owner.tag; set => owner.tag = value; }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(string type) => owner.GetComponent(type);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
        public void SendMessage(string methodName) => owner.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, started, onEnableCalled;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (!awoken || !gameObject.activeInHierarchy) return;
                if (value) Engine.Activate(this); else Engine.Deactivate(this);
            }
        }
        public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public static void print(object message) => Debug.Log(message);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal float resumeAt;
        internal int resumeFrame;
        internal bool done;
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    /// <summary>
    /// The arguments are dropped in this stub; Unity's RangeAttribute keeps them as min and max,
    /// and ContextMenu keeps its item name as menuItem.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}
