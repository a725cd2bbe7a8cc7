// Stand-in for the Unity engine (not the real thing): objects, game objects, components and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model for the player and the tests. Equality treats a destroyed
    /// object as null, as Unity does. Destroy only queues the object with Engine, and finding,
    /// cloning and awakening also go through Engine.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        private string _name;

        public string name
        {
            get { return this is Component ? ((Component)this).gameObject.name : _name; }
            set { if (this is Component) ((Component)this).gameObject.name = value; else _name = value; }
        }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return (IsNull(this) ? "null" : name) + " (" + GetType().Name + ")"; }

        internal void Check()
        {
            if (destroyed) throw new InvalidOperationException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
            GameObject clone = Engine.Clone(source, position, rotation);
            if (original is Component)
                return clone.components[source.components.IndexOf((Component)original)];
            return clone;
        }

        public static void Destroy(Object obj)
        {
            if (!IsNull(obj)) Engine.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component ? ((Component)target).gameObject : (GameObject)target;
            go.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.ActiveObjects().SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, keep, inScene, awake;
        public string tag = "Untagged";

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            awake = !Engine.Building;
            components.Add(new Transform { owner = this });
            if (inScene) Engine.objects.Add(this);
        }

        public GameObject gameObject { get { Check(); return this; } }
        public Transform transform { get { Check(); return tf; } }
        internal Transform tf { get { return (Transform)components[0]; } }
        internal bool activeInHierarchy { get { return active && (tf._parent == null || tf._parent.owner.activeInHierarchy); } }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponent(Type type)
        {
            Check();
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            if (inScene && awake && activeInHierarchy) Engine.Awaken(c);
            return c;
        }

        public T GetComponent<T>() { Check(); return components.OfType<T>().FirstOrDefault(); }

        public T GetComponentInChildren<T>()
        {
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.active) continue;
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public bool CompareTag(string t) { Check(); return tag == t; }

        public void SetActive(bool value)
        {
            Check();
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (inScene && awake && was != activeInHierarchy) Engine.ActivationChanged(this, activeInHierarchy);
        }

        public static GameObject Find(string name)
        {
            if (name.StartsWith("/"))
            {
                string[] parts = name.Substring(1).Split('/');
                GameObject root = Engine.ActiveObjects().FirstOrDefault(g => g.transform.parent == null && g.name == parts[0]);
                Transform t = root == null ? null : root.transform;
                for (int i = 1; i < parts.Length && t != null; i++) t = t.Find(parts[i]);
                return t == null ? null : t.gameObject;
            }
            return Engine.ActiveObjects().FirstOrDefault(g => g.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.ActiveObjects().Where(g => g.tag == tag).ToArray(); }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken;
        public GameObject gameObject { get { Check(); return owner; } }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public bool CompareTag(string t) { return gameObject.CompareTag(t); }
    }

    /// <summary>2D transform: children add their local position to the parent's position.</summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        internal Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get { Check(); return _parent; }
            set
            {
                Vector3 world = position;
                if (_parent != null) _parent.children.Remove(this);
                _parent = value;
                if (value != null) value.children.Add(this);
                position = world;
            }
        }

        public Vector3 position
        {
            // Only the parent's position is added. Unity also applies the parent's rotation and
            // scale, so a child of a rotated or scaled parent sits elsewhere here.
            get { Check(); return _parent == null ? localPosition : _parent.position + localPosition; }
            set { Check(); localPosition = _parent == null ? value : value - _parent.position; }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : new Quaternion { angle = value.angle - _parent.rotation.angle }; }
        }

        internal Vector3 lossyScale
        {
            get
            {
                Vector3 p = _parent == null ? Vector3.one : _parent.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
        public Vector3 up { get { return rotation * new Vector3(0, 1, 0); } }
        public Transform root { get { Check(); return _parent == null ? this : _parent.root; } }
        public int childCount { get { Check(); return children.Count; } }
        public Transform GetChild(int index) { Check(); return children[index]; }
        /// <summary>
        /// Matches direct children by exact name only, whereas Unity's Transform.Find also follows
        /// a slash-separated path.
        /// </summary>
        public Transform Find(string n) { Check(); return children.FirstOrDefault(c => c.name == n); }
        /// <summary>
        /// Only z is applied, to the single stored angle, and x and y are ignored; Unity rotates
        /// about all three axes.
        /// </summary>
        public void Rotate(float x, float y, float z) { localRotation.angle += z; }
        public IEnumerator GetEnumerator() { Check(); return children.ToList().GetEnumerator(); }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (!destroyed && owner.inScene && owner.awake && owner.activeInHierarchy)
                    Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal float wakeAt;
        internal int wakeFrame;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = this };
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.target == this); }
    }
}
