// A plain stand-in for the Unity engine: only the members that the scripts in src/ call, and the frames
// that the engine plays for them (Start, Update, Invoke and scaled time). It draws nothing.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    /// <summary>The scene's objects and the frames that the player plays.</summary>
    public static class Engine {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        internal static List<(MonoBehaviour b, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();

        /// <summary>Drops the last scene, so that a new one can be built.</summary>
        public static void Clear() {
            objects.Clear();
            started.Clear();
            invokes.Clear();
            Time.time = 0;
            Time.timeScale = 1;
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.comps.OfType<MonoBehaviour>()).ToList();

        /// <summary>Plays one frame that lasts the given seconds of real time.</summary>
        public static void Frame(float seconds) {
            Time.time += seconds * Time.timeScale;
            for (MonoBehaviour b; (b = Behaviours().FirstOrDefault(m => !started.Contains(m))) != null;) {
                started.Add(b);
                b.Call("Start");
            }
            foreach (var b in Behaviours()) {
                b.Call("Update");
            }
            foreach (var i in invokes.Where(i => i.at <= Time.time).ToList()) {
                invokes.Remove(i);
                if (objects.Contains(i.b.gameObject)) {
                    i.b.Call(i.method);
                }
            }
        }
    }

    public class GameObject {
        public string name;
        public Transform transform;
        internal List<Component> comps = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<RectTransform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new() {
            var c = new T { gameObject = this };
            comps.Add(c);
            return c;
        }

        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>The components of this object first, then those of every object below it.</summary>
        public T[] GetComponentsInChildren<T>() => Tree(transform).SelectMany(t => t.gameObject.comps.OfType<T>()).ToArray();

        static IEnumerable<Transform> Tree(Transform t) => t.children.SelectMany(Tree).Prepend(t);

        internal Component Copy(GameObject to) {
            var c = (Component)MemberwiseClone();
            c.gameObject = to;
            return c;
        }
    }

    public class Transform : Component {
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();

        public string name => gameObject.name;

        /// <summary>A direct child by name, a hidden one too.</summary>
        public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);

        public void SetParent(Transform p) {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }
    }

    public class RectTransform : Transform {
        public Vector2 anchoredPosition;
    }

    public class MonoBehaviour : Component {
        internal void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));

        /// <summary>
        /// Messages go to standard error in this stub, unlike Unity, which sends print to its log
        /// console.
        /// </summary>
        public static void print(object message) => System.Console.Error.WriteLine(message);

        /// <summary>Copies the object with its components and their fields, under the given parent.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent) {
            // Position and rotation are ignored in this stub, and only the root object's own
            // components are copied, shallowly by MemberwiseClone. Unity also places the copy at
            // the given position and rotation and clones every child object.
            var copy = new GameObject(original.name + "(Clone)");
            copy.comps.AddRange(original.comps.Where(c => !(c is Transform)).Select(c => c.Copy(copy)));
            copy.transform.SetParent(parent);
            return copy;
        }

        /// <summary>Takes the object and all below it out of the scene.</summary>
        public static void Destroy(GameObject obj) {
            // Removal here happens at once, mid-frame, unlike Unity, where Destroy takes effect
            // only after the current Update loop. The object and each descendant are removed from
            // the scene list before the root is detached.
            foreach (var t in obj.transform.GetComponentsInChildren<Transform>()) {
                Engine.objects.Remove(t.gameObject);
            }
            obj.transform.SetParent(null);
        }
    }

    public class Sprite {
        public string name;
    }

    public struct Vector2 {
        public float x, y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3 {
        public static Vector3 zero;
    }

    public struct Quaternion {
        public static Quaternion identity;
    }

    public static class Time {
        public static float time { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Random {
        static System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);
    }
}

namespace UnityEngine.UI {
    public class Image : Component {
        public Sprite sprite;
    }

    public class Text : Component {
        public string text;
    }
}
