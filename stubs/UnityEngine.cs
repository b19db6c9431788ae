// Stand-in for the Unity engine: objects, components, their lifecycle, scaled time and scenes, with no rendering, physics or sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;
        internal virtual bool Dead => destroyed;

        /// <summary>A destroyed object compares equal to null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b) {
            bool aNull = a is null || a.Dead, bNull = b is null || b.Dead;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// With no delay, the object is destroyed at once and OnDestroy runs inside this call.
        /// Unity waits until after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) {
            if (t > 0) {
                Engine.Schedule(t, null, null, () => Destroy(obj));
                return;
            }
            (obj as GameObject)?.Remove();
            obj.destroyed = true;
        }

        /// <summary>Copies the object and its children, with their components and field values. A reference to a
        /// part of the original points to the same part of the copy.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original, null, map);
            foreach (var pair in map) {
                if (!(pair.Key is Component source) || source is Transform) {
                    continue;
                }
                for (var type = source.GetType(); type != typeof(Component); type = type.BaseType) {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        var value = field.GetValue(source);
                        field.SetValue(pair.Value, value is Object part && map.TryGetValue(part, out var own) ? own : value);
                    }
                }
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var behaviour in copy.GetComponentsInChildren<MonoBehaviour>()) {
                // OnEnable is never called anywhere in this stub, unlike Unity, which calls it
                // after Awake for each active, enabled behaviour.
                behaviour.Call("Awake");
            }
            return copy;
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map) {
            var copy = new GameObject(parent is null ? source.name + "(Clone)" : source.name) { tag = source.tag, active = source.active };
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.rotation = source.transform.rotation;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components.Skip(1)) {
                var own = (Component)Activator.CreateInstance(component.GetType(), true);
                own.gameObject = copy;
                copy.components.Add(own);
                map[component] = own;
            }
            foreach (var child in source.transform.children) {
                Copy(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object {
            return Engine.scene.Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object {
        public string name;
        public string tag = "Untagged";
        internal bool active = true;
        internal bool prefab;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.scene.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);

        public void SetActive(bool value) {
            var running = GetComponentsInChildren<MonoBehaviour>().Where(b => b.enabled).ToList();
            // Turning an object on calls no OnEnable here. It also gives no Awake to behaviours
            // that were added while the object was inactive, as Unity would.
            active = value;
            foreach (var behaviour in running.Where(b => !b.gameObject.activeInHierarchy)) {
                behaviour.Call("OnDisable");
            }
        }

        internal void Remove() {
            if (destroyed) {
                return;
            }
            destroyed = true;
            transform.parent?.children.Remove(transform);
            Engine.scene.Remove(this);
            foreach (var child in transform.children.ToList()) {
                child.gameObject.Remove();
            }
            foreach (var behaviour in components.OfType<MonoBehaviour>()) {
                behaviour.Call("OnDestroy");
            }
        }

        /// <summary>Awake runs when a behaviour is added to an active object of the scene.</summary>
        public T AddComponent<T>() where T : Component, new() {
            var component = new T { gameObject = this };
            components.Add(component);
            if (!prefab && activeInHierarchy) {
                (component as MonoBehaviour)?.Call("Awake");
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

        /// <summary>Calls the method of that name, private ones included, on each behaviour of this object.</summary>
        public void SendMessage(string methodName, object value) {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList()) {
                // A method that no behaviour has goes unnoticed here, whereas Unity's default
                // RequireReceiver option logs an error.
                behaviour.Call(methodName, value);
            }
        }

        public static GameObject Find(string name) => FindObjectsOfType<GameObject>().FirstOrDefault(g => g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => FindObjectsOfType<GameObject>().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        internal override bool Dead => destroyed || gameObject.Dead;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    /// <summary>A child's position follows its parent's; rotations are not passed on.</summary>
    public class Transform : Component {
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;
        Transform parentTransform;
        public Quaternion rotation;

        public Transform parent {
            get => parentTransform;
            set {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                if (value?.gameObject.prefab == true) {
                    Engine.Prefab(gameObject);
                }
            }
        }

        public Vector3 position {
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        public Vector3 right => rotation * Vector3.right;
    }

    public class Behaviour : Component {
        bool isEnabled = true;

        public bool enabled {
            get => isEnabled;
            set {
                bool wasRunning = isEnabled && gameObject.activeInHierarchy;
                isEnabled = value;
                if (wasRunning && !value) {
                    (this as MonoBehaviour)?.Call("OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour {
        internal bool started;

        public static void print(object message) => Console.WriteLine(message);

        public void Invoke(string methodName, float time) => Engine.Schedule(time, this, methodName, () => Call(methodName));
        public void CancelInvoke() => Engine.CancelInvokes(this);

        /// <summary>Runs the routine up to its first yield now, and each later step when its WaitForSeconds is over.</summary>
        public void StartCoroutine(IEnumerator routine) {
            if (routine.MoveNext()) {
                // Any yield other than WaitForSeconds, null included, waits no time here. The next
                // step can then run in the same frame, whereas Unity resumes it on the next frame.
                Engine.Schedule((routine.Current as WaitForSeconds)?.seconds ?? 0, this, null, () => StartCoroutine(routine));
            }
        }

        internal void Call(string methodName, params object[] args) {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, args.Select(a => a.GetType()).ToArray());
            method?.Invoke(this, args);
        }
    }

    public class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public static class Time {
        public static float timeScale = 1;
        public static float deltaTime;
    }

    /// <summary>The host's side of the engine: it runs frames and keeps prefabs out of the scene.</summary>
    public static class Engine {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<(double at, MonoBehaviour owner, string invoke, Action action)> timers = new List<(double, MonoBehaviour, string, Action)>();
        static double now;

        internal static void Schedule(float delay, MonoBehaviour owner, string invoke, Action action) => timers.Add((now + delay, owner, invoke, action));
        internal static void CancelInvokes(MonoBehaviour owner) => timers.RemoveAll(t => ReferenceEquals(t.owner, owner) && t.invoke != null);

        public static GameObject Prefab(GameObject gameObject) {
            gameObject.prefab = true;
            scene.Remove(gameObject);
            return gameObject;
        }

        /// <summary>One frame of 1/60 s: Start where it is due, Update, then the invokes, coroutines and
        /// destroys whose scaled time has come.</summary>
        public static void Frame() {
            Time.deltaTime = Time.timeScale / 60f;
            now += Time.deltaTime;
            var behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (var behaviour in behaviours.Where(b => !b.started && Running(b))) {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (var behaviour in behaviours.Where(Running)) {
                behaviour.Call("Update");
            }
            while (timers.Any(t => t.at <= now)) {
                var due = timers.Where(t => t.at <= now).OrderBy(t => t.at).First();
                timers.Remove(due);
                if (!(due.owner?.Dead ?? false)) {
                    due.action();
                }
            }
        }

        public static void Run(float seconds) {
            for (int i = 0; i < Math.Round(seconds * 60); i++) {
                Frame();
            }
        }

        static bool Running(MonoBehaviour behaviour) => behaviour.enabled && !behaviour.Dead && behaviour.gameObject.activeInHierarchy;
    }

    public static class PlayerPrefs {
        /// <summary>
        /// Values live only in memory for this process, while Unity's PlayerPrefs keep them on disk
        /// between runs.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static int GetInt(string key) => values.TryGetValue(key, out var value) && value is int i ? i : 0;
        public static float GetFloat(string key) => values.TryGetValue(key, out var value) && value is float f ? f : 0;
        public static string GetString(string key) => values.TryGetValue(key, out var value) && value is string s ? s : "";
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        public static readonly Dictionary<int, Action> sceneBuilders = new Dictionary<int, Action>();

        public static void LoadScene(int sceneBuildIndex) {
            foreach (var gameObject in Engine.scene.ToList()) {
                Object.Destroy(gameObject);
            }
            // The old objects are destroyed and the new ones built within this call, whereas Unity
            // finishes a LoadScene on the next frame.
            sceneBuilders[sceneBuildIndex]();
        }
    }
}
