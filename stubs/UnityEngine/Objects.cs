// Stand-in for the Unity engine (UnityEngine): objects, components, MonoBehaviour messages,
// coroutines and scene loading, played frame by frame by Host. Only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        // A destroyed object compares equal to null and is false, as under the engine.
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? (object)a == b : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Clones the hierarchy; public fields are copied, references into it point at the clone.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = original.Copy(map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is not Component from)
                {
                    continue;
                }
                foreach (FieldInfo field in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object value = field.GetValue(from);
                    if (value is Events.UnityEventBase)
                    {
                        continue;
                    }
                    if (value is Object o && map.TryGetValue(o, out Object own))
                    {
                        value = own;
                    }
                    field.SetValue(pair.Value, value);
                }
            }
            clone.name = original.name + "(Clone)";
            if (parent is not null)
            {
                clone.transform.SetParent(parent);
            }
            clone.Activate();
            return clone;
        }

        /// <summary>
        /// The object is marked destroyed at once, and a GameObject leaves its hierarchy
        /// immediately. Unity instead delays the actual destruction until the end of the current
        /// frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                go.Kill();
            }
            obj.destroyed = true;
        }

        /// <summary>
        /// Only a GameObject is accepted here: passing a component throws an InvalidCastException,
        /// while Unity applies the call to the component's GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, kept, prefab;

        public GameObject(string name)
        {
            this.name = name;
            Host.roots.Add(this);
            // Every new GameObject gets a RectTransform as its first component here, where Unity
            // gives objects that are not UI a plain Transform.
            Add(typeof(RectTransform));
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null ? !prefab : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            if (value)
            {
                Activate();
            }
            else
            {
                Deactivate();
            }
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Add(typeof(T));
            Activate();
            return component;
        }

        internal Component Add(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Any(required.type.IsInstanceOfType))
                {
                    Add(required.type);
                }
            }
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal GameObject Copy(Dictionary<Object, Object> map)
        {
            var go = new GameObject(name) { active = active };
            map[this] = go;
            map[transform] = go.transform;
            foreach (Component component in components.Skip(1))
            {
                map[component] = go.Add(component.GetType());
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Copy(map).transform.SetParent(go.transform);
            }
            return go;
        }

        // Awake once, the first time the object is active in the hierarchy; OnEnable each time.
        internal void Activate()
        {
            if (Host.building || !activeInHierarchy)
            {
                return;
            }
            foreach (Component component in components.ToArray())
            {
                if (!component.awoken)
                {
                    component.awoken = true;
                    Host.Send(component, "Awake");
                }
                if (!activeInHierarchy)
                {
                    return;
                }
                if (!component.enabledNow)
                {
                    component.enabledNow = true;
                    Host.Send(component, "OnEnable");
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Activate();
            }
        }

        void Deactivate()
        {
            components.ForEach(component => component.enabledNow = false);
            transform.children.ForEach(child => child.gameObject.Deactivate());
        }

        internal void Kill()
        {
            destroyed = true;
            components.ForEach(component => component.destroyed = true);
            transform.children.ToList().ForEach(child => child.gameObject.Kill());
            Host.roots.Remove(this);
            transform.parent?.children.Remove(transform);
        }
    }

    public class Component : Object
    {
        internal bool awoken, enabledNow, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>What `show` prints of this component, if anything.</summary>
        internal virtual string Describe() => null;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localScale = Vector3.one;

        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p)
        {
            if (parent is null)
            {
                Host.roots.Remove(gameObject);
            }
            else
            {
                parent.children.Remove(this);
            }
            parent = p;
            if (p is null)
            {
                Host.roots.Add(gameObject);
            }
            else
            {
                p.children.Add(this);
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Rect rect => new Rect { width = sizeDelta.x, height = sizeDelta.y };
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine) => new Coroutine(this, routine);

        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null));

        public void StopCoroutine(Coroutine routine) => routine?.Stop();

        public void StopAllCoroutines() => Host.coroutines.Where(c => (object)c.owner == this).ToList().ForEach(c => c.Stop());
    }

    /// <summary>Steps once a frame: null waits a frame, WaitForSeconds that long, an AsyncOperation until done.</summary>
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        double resumeAt;
        bool stopped;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            Host.coroutines.Add(this);
            Advance();
        }

        internal void Step()
        {
            if (!owner || !owner.gameObject.activeInHierarchy)
            {
                Stop();
            }
            else if (!stopped && Host.time >= resumeAt && !(routine.Current is AsyncOperation op && !op.isDone))
            {
                Advance();
            }
        }

        void Advance()
        {
            bool more = false;
            Host.Safely(() => more = routine.MoveNext());
            if (!more)
            {
                Stop();
            }
            else if (routine.Current is WaitForSeconds wait)
            {
                resumeAt = Host.time + wait.seconds;
            }
        }

        internal void Stop()
        {
            stopped = true;
            Host.coroutines.Remove(this);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        internal volatile bool done;

        public bool isDone => done;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is switched at the end of this frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Host.nextScene = sceneName;
            return Host.sceneLoad = new AsyncOperation();
        }
    }
}
