// Stand-in for Unity's object model (UnityEngine): Object with Unity's null rule, GameObject,
// Component, Transform, Behaviour and MonoBehaviour with coroutines and messages. Not Unity's code:
// a plain stand-in that the host (example/) drives through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objName;
        internal bool destroyed;
        public virtual string name { get => objName; set => objName = value; }

        // Unity's null rule: a destroyed object equals null and converts to false.
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj) Engine.destroyQueue.Add((obj, Time.time + t));
        }
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, position, rotation, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Engine.Clone(original, position, rotation, parent);

        internal object ShallowCopy() => MemberwiseClone();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf_ = true, asset;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; internal set; }
        public GameObject gameObject => this;

        /// <summary>Adds a RectTransform in place of the Transform when that type is named.</summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            Engine.Register(this);
            foreach (var t in types) if (t != typeof(RectTransform)) AddComponent(t);
        }
        internal GameObject(string name, Transform t) { this.name = name; transform = t; }

        public bool activeSelf => activeSelf_;
        public bool activeInHierarchy => activeSelf_ && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == activeSelf_) return;
            bool was = activeInHierarchy;
            activeSelf_ = value;
            if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
        }

        internal void Attach(Component c) { c.go = this; components.Add(c); }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            var c = (Component)Activator.CreateInstance(t);
            Attach(c);
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            Engine.Added(c);
            return c;
        }
        public Component GetComponent(Type t) => components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        public T GetComponentInChildren<T>()
        {
            // Checks this object's own component even when the object is inactive, unlike Unity,
            // which returns only components on active objects unless told to include inactive
            // ones.
            if (GetComponent(typeof(T)) is Component c) return (T)(object)c;
            foreach (var child in transform.children)
                if (child.gameObject.activeInHierarchy && child.gameObject.GetComponentInChildren<T>() is T found && found != null) return found;
            return default;
        }

        public void SendMessage(string method)
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb) Engine.Send(mb, method);
        }

        /// <summary>
        /// Whole names are compared here, unlike Unity, where a name that contains slashes is read
        /// as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g && g.name == name && g.activeInHierarchy);
        /// <summary>
        /// A tag that no object uses gives an empty array here, whereas Unity throws when the tag
        /// is not defined in its tag list.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g && g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public void SendMessage(string method) => go.SendMessage(method);
        /// <summary>Called on a clone, so that engine parts can give it its own copies.</summary>
        internal virtual void OnCloned() { }
    }

    public class Transform : Component
    {
        internal Transform parent_;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        /// <summary>
        /// Unlike Unity's world rotation, which includes every parent's rotation, this is a plain
        /// field that no parent changes.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        // Children follow their parent's position; rotation and scale are each object's own.
        public Vector3 position
        {
            get => parent_ == null ? localPosition : parent_.position + localPosition;
            set => localPosition = parent_ == null ? value : value - parent_.position;
        }
        public Transform parent { get => parent_; set => SetParent(value); }
        public void SetParent(Transform p)
        {
            var world = position;
            parent_?.children.Remove(this);
            parent_ = p;
            p?.children.Add(this);
            position = world;
        }
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
        internal override void OnCloned() { children = new List<Transform>(); }
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component
    {
        bool enabled_ = true;
        public bool enabled
        {
            get => enabled_;
            set
            {
                if (enabled_ == value) return;
                enabled_ = value;
                if (this is MonoBehaviour mb && mb.awoken && go.activeInHierarchy) Engine.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled => enabled_ && go.activeInHierarchy;
    }

    public class Coroutine
    {
        internal string name;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal bool stopped;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Run(new Coroutine { routine = routine });
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName);
            var args = m.GetParameters().Length == 0 ? null : new[] { value };
            return Run(new Coroutine { name = methodName, routine = (IEnumerator)m.Invoke(this, args) });
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var c in coroutines.Where(c => c.name == methodName)) c.stopped = true;
            coroutines.RemoveAll(c => c.stopped);
        }
        /// <summary>
        /// This is internal here, while Unity's StopAllCoroutines is public and can be called from
        /// game scripts.
        /// </summary>
        internal void StopAllCoroutines()
        {
            foreach (var c in coroutines) c.stopped = true;
            coroutines.Clear();
        }
        Coroutine Run(Coroutine c)
        {
            coroutines.Add(c);
            Engine.Step(this, c);
            return c;
        }
        internal override void OnCloned() { coroutines = new List<Coroutine>(); awoken = started = false; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    public class CustomYieldInstruction
    {
        /// <summary>
        /// Unity's keepWaiting is abstract, so each subclass must define it; here a subclass that
        /// does not override it stops waiting at once.
        /// </summary>
        public virtual bool keepWaiting => false;
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until - 1e-4f;
    }

    public class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
}
