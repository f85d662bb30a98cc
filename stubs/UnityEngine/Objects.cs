// Stand-in of the Unity engine: objects, components and the frame loop that runs them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static T FindObjectOfType<T>() where T : Object => Engine.Components<T>().FirstOrDefault();

        /// <summary>
        /// Unlike Unity, no OnDestroy runs and the destroyed object never compares equal to null.
        /// </summary>
        public static void Destroy(GameObject obj, float t = 0f) => Engine.destroys.Add((obj, Time.time + t));

        // Clones the object with its components and their field values, and wakes the clone at once.
        public static T Instantiate<T>(T original) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var clone = new GameObject(source.name + "(Clone)");
            clone.transform.position = source.transform.position;
            foreach (var c in source.components)
            {
                // Copies are shallow: fields still refer to the source's other components, whereas
                // Unity points them at the clone's and copies children too.
                var copy = (Component)c.MemberwiseClone();
                copy.gameObject = clone;
                clone.components.Add(copy);
            }
            clone.components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Call("Awake"));
            return original is GameObject ? clone as T : clone.components[source.components.IndexOf(original as Component)] as T;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new();

        // A prefab is kept out of the scene: it is neither updated nor found, only instantiated.
        public GameObject(string name = "GameObject", bool prefab = false)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            if (!prefab)
            {
                Engine.objects.Add(this);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake waits for the next Engine.Frame here, while Unity calls it inside
            // AddComponent.
            var c = new T { gameObject = this };
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                Engine.waking.Add(b);
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Only flips the flag: no OnEnable or OnDisable runs, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public void SendMessage(string methodName, object value) =>
            components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Call(methodName, value));
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        /// <summary>
        /// Both are plain fields: moving a parent moves no child here, unlike Unity.
        /// </summary>
        public Transform parent;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);

        // Lifecycle and message methods are found by name, whatever their access.
        internal void Call(string method, params object[] args) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
    }

    /// <summary>
    /// The host's side of the engine: the scene's objects and one call that runs a frame.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new();
        internal static readonly List<MonoBehaviour> waking = new();
        internal static readonly List<(GameObject obj, float due)> destroys = new();
        // A due time of NaN waits for the end of the frame.
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float due)> routines = new();

        public static List<T> Components<T>() =>
            objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>().ToList();

        public static void Clear()
        {
            objects.Clear();
            waking.Clear();
            destroys.Clear();
            routines.Clear();
            Time.time = 0f;
            Input.Clear();
        }

        // Fills fields by name, as a scene load does: Set(target, "field", value, "field", value, ...).
        public static void Set(Object target, params object[] pairs)
        {
            for (int i = 0; i < pairs.Length; i += 2)
            {
                target.GetType().GetField((string)pairs[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .SetValue(target, pairs[i + 1]);
            }
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                // Anything but WaitForSeconds, null included, resumes at this frame's end, while
                // Unity resumes a yielded null in the next frame.
                routines.Add((owner, routine, routine.Current is WaitForSeconds w ? Time.time + w.seconds : float.NaN));
            }
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            var woken = waking.Where(b => objects.Contains(b.gameObject)).ToList();
            waking.Clear();
            woken.ForEach(b => b.Call("Awake"));
            var live = Components<MonoBehaviour>();
            foreach (var b in live.Where(b => b.enabled && !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            // Checked at each call, as an earlier script may disable a later one.
            void CallEnabled(string method) => live.ForEach(b =>
            {
                if (b.enabled) b.Call(method);
            });
            CallEnabled("FixedUpdate");
            foreach (var body in Components<Rigidbody2D>())
            {
                body.transform.position += body.velocity * deltaTime;
            }
            CallEnabled("Update");
            ResumeWhere(false);
            ResumeWhere(true);
            foreach (var source in Components<AudioSource>().Where(s => s.isPlaying))
            {
                source.time += deltaTime;
                if (source.time >= source.clip.length)
                {
                    source.isPlaying = false;
                    source.time = 0f;
                }
            }
            Input.EndFrame();
            foreach (var d in destroys.Where(d => d.due <= Time.time).ToList())
            {
                destroys.Remove(d);
                objects.Remove(d.obj);
            }
        }

        static void ResumeWhere(bool endOfFrame)
        {
            foreach (var r in routines.Where(r => endOfFrame ? float.IsNaN(r.due) : r.due <= Time.time).ToList())
            {
                routines.Remove(r);
                if (objects.Contains(r.owner.gameObject))
                {
                    Resume(r.owner, r.routine);
                }
            }
        }
    }
}
