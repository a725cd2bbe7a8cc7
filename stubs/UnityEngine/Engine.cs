// Stand-in for the Unity engine (not the real thing): the frame loop, lifecycle messages, scene
// loading, cloning and destruction. The player and the tests drive the game through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame is exactly this long (times timeScale), whereas Unity's deltaTime follows
        /// the real time that has passed.
        /// </summary>
        public const float FrameStep = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<Action> nextFrame = new List<Action>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static bool building;
        private static string pendingScene;

        internal class Invocation
        {
            internal MonoBehaviour target;
            internal string method;
            internal float due, rate;
        }

        /// <summary>Scene names in build order (Application.loadedLevel is an index into it).</summary>
        public static readonly List<string> SceneNames = new List<string>();
        /// <summary>Builds the named scene's objects; set by the player.</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Everything the game prints or opens, one line each.</summary>
        public static readonly List<string> Lines = new List<string>();
        public static Action<string> Output;
        public static int FrameCount { get; private set; }
        public static bool QuitRequested { get; internal set; }

        internal static void Print(string line)
        {
            Lines.Add(line);
            if (Output != null) Output(line);
        }

        /// <summary>Starts afresh with the first scene (which gets no OnLevelWasLoaded).</summary>
        public static void Open(string scene)
        {
            Reset();
            Print("scene: " + scene);
            Build(scene);
        }

        /// <summary>Destroys every object (kept ones too) and clears time, input and GUI state.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.Where(o => o.tf._parent == null && !o.destroyed).ToList()) DestroyTree(g);
            objects.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear(); nextFrame.Clear(); Lines.Clear();
            Time.time = 0; Time.deltaTime = 0; Time.timeScale = 1; FrameCount = 0; QuitRequested = false; pendingScene = null;
            // Random is reseeded with 1, so each run repeats its numbers; Unity seeds it
            // differently on each run.
            Input.Clear(); GUI.Clear(); Random.rng = new System.Random(1);
        }

        /// <summary>An object kept out of the scene, for Instantiate to copy.</summary>
        public static GameObject Prefab(string name) { return new GameObject(name, false); }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++) Frame();
        }

        /// <summary>
        /// No FixedUpdate or LateUpdate is sent, and OnGUI is called once a frame, whereas Unity
        /// calls it for each GUI event, such as layout and repaint.
        /// </summary>
        public static void Frame()
        {
            FrameCount++;
            Time.deltaTime = FrameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.NextFrame();
            // Bodies move once a frame by deltaTime and never collide, unlike Unity's fixed
            // physics steps.
            foreach (Rigidbody2D body in Live<Rigidbody2D>())
            {
                if (body.isKinematic) continue;
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
                body.transform.Rotate(0, 0, body.angularVelocity * Time.deltaTime);
            }
            List<Action> actions = nextFrame.ToList();
            nextFrame.Clear();
            foreach (Action a in actions) a();

            foreach (MonoBehaviour b in Live<MonoBehaviour>())
            {
                if (b.destroyed || !b.enabled || b.started || !b.owner.activeInHierarchy) continue;
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
                if (!b.destroyed && b.enabled && b.started && b.owner.activeInHierarchy) Send(b, "Update");

            foreach (Invocation i in invokes.ToList())
            {
                if (i.target.destroyed) { invokes.Remove(i); continue; }
                if (i.due > Time.time || !i.target.owner.activeInHierarchy) continue;
                if (i.rate < 0) invokes.Remove(i); else i.due += Math.Max(i.rate, FrameStep);
                Send(i.target, i.method);
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.owner.destroyed || !c.owner.owner.activeInHierarchy) coroutines.Remove(c);
                else if (FrameCount >= c.wakeFrame && Time.time >= c.wakeAt) Step(c);
            }

            GUI.BeginPass();
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
                if (!b.destroyed && b.enabled && b.started && b.owner.activeInHierarchy) Send(b, "OnGUI");
            GUI.EndPass();

            // Objects destroyed during Update still get OnGUI in this frame; Unity destroys them
            // before rendering, and OnGUI comes after rendering.
            ProcessDestroys();
            if (pendingScene != null) LoadScene();
        }

        internal static void LoadLevel(string scene) { pendingScene = scene; }

        private static void LoadScene()
        {
            string scene = pendingScene;
            pendingScene = null;
            foreach (GameObject g in objects.Where(o => o.tf._parent == null && !o.keep && !o.destroyed).ToList()) DestroyTree(g);
            Print("scene: " + scene);
            Build(scene);
            foreach (MonoBehaviour b in Live<MonoBehaviour>()) Send(b, "OnLevelWasLoaded", Application.loadedLevel);
        }

        private static void Build(string scene)
        {
            Application.loadedLevelName = scene;
            Application.loadedLevel = SceneNames.IndexOf(scene);
            building = true;
            try { SceneBuilder(scene); }
            finally { building = false; }
            WakeNew();
        }

        private static void WakeNew()
        {
            List<GameObject> fresh = objects.Where(o => !o.awake && !o.destroyed).ToList();
            foreach (GameObject g in fresh) g.awake = true;
            foreach (GameObject g in fresh)
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (Component c in g.components.ToList()) Awaken(c);
        }

        internal static bool Building { get { return building; } }

        /// <summary>Active, live objects of the scene, in creation order.</summary>
        public static IEnumerable<GameObject> ActiveObjects()
        {
            return objects.Where(o => !o.destroyed && o.awake && o.activeInHierarchy).ToList();
        }

        private static List<T> Live<T>()
        {
            return ActiveObjects().SelectMany(o => o.components.OfType<T>()).ToList();
        }

        internal static void Awaken(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            ParticleSystem ps = c as ParticleSystem;
            if (ps != null && ps.playOnAwake) ps.Play();
            if (!(c is MonoBehaviour)) return;
            Send(c, "Awake");
            if (!c.destroyed && ((Behaviour)c).enabled) Send(c, "OnEnable");
        }

        internal static void ActivationChanged(GameObject g, bool nowActive)
        {
            foreach (Component c in g.components.ToList())
            {
                if (nowActive && !c.awoken) Awaken(c);
                else if (c is MonoBehaviour && ((Behaviour)c).enabled) Send(c, nowActive ? "OnEnable" : "OnDisable");
            }
            foreach (Transform child in g.tf.children.ToList())
                if (child.owner.active) ActivationChanged(child.owner, nowActive);
        }

        /// <summary>Calls a message method by name: the most-derived declaration only, private ones too.</summary>
        internal static void Send(Component c, string message, object arg = null)
        {
            MethodInfo m = FindMethod(c.GetType(), message);
            if (m == null) return;
            try
            {
                object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
            }
            catch (TargetInvocationException e)
            {
                Print("exception in " + c.GetType().Name + "." + message + ": " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        internal static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e)
            {
                Print("exception in coroutine of " + c.owner.GetType().Name + ": " + e.Message);
                more = false;
            }
            if (!more) { coroutines.Remove(c); return; }
            WaitForSeconds wait = c.routine.Current as WaitForSeconds;
            c.wakeFrame = FrameCount + 1;
            // Only WaitForSeconds delays a coroutine beyond the next frame; any other yield
            // resumes on the next frame, including WaitForEndOfFrame and a Coroutine from
            // StartCoroutine. Unity resumes WaitForEndOfFrame in the same frame and waits for a
            // yielded Coroutine to finish.
            c.wakeAt = Time.time + (wait == null ? 0 : wait.seconds);
        }

        private static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                List<Object> batch = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (Object o in batch)
                {
                    if (o.destroyed) continue;
                    if (o is GameObject) DestroyTree((GameObject)o);
                    else DestroyComponent((Component)o);
                }
            }
        }

        private static void DestroyTree(GameObject g)
        {
            List<GameObject> tree = new List<GameObject>();
            Collect(g, tree);
            foreach (GameObject o in tree)
                foreach (Component c in o.components.ToList()) SendDestroy(c);
            foreach (GameObject o in tree)
            {
                o.destroyed = true;
                foreach (Component c in o.components) c.destroyed = true;
                objects.Remove(o);
            }
            Transform parent = g.tf._parent;
            if (parent != null) parent.children.Remove(g.tf);
        }

        private static void Collect(GameObject g, List<GameObject> into)
        {
            into.Add(g);
            foreach (Transform child in g.tf.children) Collect(child.owner, into);
        }

        private static void DestroyComponent(Component c)
        {
            SendDestroy(c);
            c.owner.components.Remove(c);
            c.destroyed = true;
        }

        private static void SendDestroy(Component c)
        {
            if (!(c is MonoBehaviour) || !c.awoken) return;
            if (((Behaviour)c).enabled && c.owner.activeInHierarchy) Send(c, "OnDisable");
            Send(c, "OnDestroy");
        }

        internal static GameObject Clone(GameObject source, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = CopyTree(source, map);
            clone.name = source.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            if (!building) WakeNew();
            return clone;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, true) { tag = source.tag, active = source.active, awake = false };
            map[source] = copy;
            Transform from = source.tf, to = copy.tf;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.localRotation = from.localRotation;
            foreach (Component c in source.components.Skip(1))
            {
                var d = (Component)Activator.CreateInstance(c.GetType(), true);
                d.owner = copy;
                copy.components.Add(d);
                map[c] = d;
            }
            foreach (Transform child in from.children)
            {
                GameObject childCopy = CopyTree(child.owner, map);
                childCopy.tf._parent = to;
                to.children.Add(childCopy.tf);
            }
            return copy;
        }

        /// <summary>
        /// Copies what the engine would serialise: public fields of serialisable types on scripts,
        /// every field of the engine's own components; references into the source point at the copy.
        /// </summary>
        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields marked SerializeField, and public fields of plain
                    // serialisable classes, are not copied and keep their initial values; Unity
                    // copies both.
                    if (engineType ? f.Name == "started" : !f.IsPublic || f.IsInitOnly || !Serialisable(f.FieldType)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        private static bool Serialisable(Type t)
        {
            if (t.IsArray) return Serialisable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialisable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            Object mapped;
            if (o != null && map.TryGetValue(o, out mapped)) return mapped;
            Material m = value as Material;
            if (m != null) return new Material { color = m.color };
            Array a = value as Array;
            if (a != null)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            IList l = value as IList;
            if (l != null)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in l) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        // ---- what the player feeds in ----

        public static void Press(string button) { Input.Queue(button, true); }
        public static void Hold(string button) { Input.Queue(button, false); }
        public static void Release(string button) { Input.queuedUp.Add(button); }
        public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }
        public static void Tilt(Vector3 acceleration) { Input.acceleration = acceleration; }
        public static void Touch(float x, float y, TouchPhase phase)
        {
            // tapCount is always 1 here, unlike Unity, which counts quick repeated taps.
            Input.queuedTouches.Add(new Touch { position = new Vector2(x, y), phase = phase, fingerId = Input.queuedTouches.Count, tapCount = 1 });
        }
        public static void Click(string control) { GUI.Click(control); }
        public static void Type(string text) { GUI.typed = text; }

        public static void MouseUp(GameObject target)
        {
            // Needs no earlier press or pointer position; Unity sends OnMouseUp only after a press
            // began on that collider.
            nextFrame.Add(() => { if (!target.destroyed) foreach (Component c in target.components.ToList()) Send(c, "OnMouseUp"); });
        }

        /// <summary>Reports a contact (or, with exit, the end of a trigger overlap) at the next physics step.</summary>
        public static void Contact(GameObject a, GameObject b, bool exit = false)
        {
            // Unity needs a Rigidbody2D on one of the pair and also sends Stay messages and
            // collision Exit messages; this does neither.
            nextFrame.Add(() =>
            {
                if (a.destroyed || b.destroyed) return;
                bool trigger = IsTrigger(a) || IsTrigger(b);
                Deliver(a, b, trigger, exit);
                Deliver(b, a, trigger, exit);
            });
        }

        private static bool IsTrigger(GameObject g)
        {
            Collider2D c = g.components.OfType<Collider2D>().FirstOrDefault();
            return c != null && c.isTrigger;
        }

        private static void Deliver(GameObject to, GameObject other, bool trigger, bool exit)
        {
            if (to.destroyed || other.destroyed) return;
            object arg = trigger ? (object)other.components.OfType<Collider2D>().FirstOrDefault() : new Collision2D { gameObject = other };
            string message = !trigger ? "OnCollisionEnter2D" : exit ? "OnTriggerExit2D" : "OnTriggerEnter2D";
            foreach (Component c in to.components.ToList()) if (!c.destroyed) Send(c, message, arg);
        }

        /// <summary>What the last GUI pass drew, in order.</summary>
        public static IList<GuiItem> Drawn { get { return GUI.last; } }
        public static string Focused { get { return GUI.focused; } }
    }

    /// <summary>One control the GUI drew: its kind, text, control name, image name and GUI.color's alpha.</summary>
    public class GuiItem
    {
        public string Kind, Text, Name, Image;
        internal float Alpha = 1;
        internal bool Modal;
        public override string ToString()
        {
            return Kind + (string.IsNullOrEmpty(Text) ? "" : " \"" + Text.Replace("\r", "").Replace("\n", "\\n") + "\"") + (Name == null ? "" : " [" + Name + "]") + (Image == null ? "" : " (" + Image + ")")
                + (Alpha < 1 ? " alpha " + Alpha.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) : "");
        }
    }
}
