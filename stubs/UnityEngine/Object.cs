// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override string ToString() => $"{name} ({GetType().FullName})";

        /// <summary>
        /// Accepts only a GameObject and queues it for the engine; Unity's Destroy also takes
        /// components and other objects, and an optional delay.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            if (obj != null)
            {
                Engine.destroyQueue.Add(obj);
            }
        }

        /// <summary>
        /// Takes a component and marks its GameObject; Unity's DontDestroyOnLoad takes any object.
        /// </summary>
        public static void DontDestroyOnLoad(Component target) => target.go.keep = true;

        // Prefabs only: runs the registered builder and names the copy "Name(Clone)".
        public static GameObject Instantiate(GameObject original)
        {
            if (original == null)
            {
                throw new ArgumentException("Instantiate was given no object to copy.");
            }
            GameObject copy = null;
            Engine.Build(() => (copy = original.builder()).name = original.name + "(Clone)");
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object => Find<T>(_ => true);

        internal static T Find<T>(Predicate<T> match) where T : Object
        {
            foreach (GameObject go in Engine.objects)
            {
                if (!go.destroyed && go.activeInHierarchy && go.GetComponent<T>() is T found && match(found))
                {
                    return found;
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal Func<GameObject> builder;
        internal bool keep;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.objects.Add(this);
        }

        // A prefab: an inactive template outside every scene, holding its builder.
        internal GameObject(string name, Func<GameObject> builder)
        {
            this.name = name;
            this.builder = builder;
            activeSelf = false;
            Attach(new Transform());
        }

        /// <summary>
        /// Any string is accepted here; Unity throws when the tag is not defined in the project's
        /// tag settings.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get; private set; } = true;
        public Transform transform => tr;
        public GameObject gameObject => this;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = tr; t != null; t = t.parentT)
                {
                    if (!t.go.activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            activeSelf = value;
            if (value)
            {
                Engine.Activated(this);
            }
            else
            {
                Engine.Deactivated();
            }
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            includeInactive || activeInHierarchy ? Search<T>(includeInactive) : default;

        T Search<T>(bool all)
        {
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in tr.children)
            {
                if (all || child.go.activeSelf)
                {
                    found = child.go.Search<T>(all);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (!type.IsInstanceOfType(tr))
                {
                    ((Transform)Activator.CreateInstance(type)).Replace(tr);
                }
                return tr;
            }
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            if (c is MonoBehaviour b)
            {
                Engine.Added(b);
            }
            return c;
        }

        void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is Transform t)
            {
                tr = t;
            }
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.tr;
        public override string name { get => go.name; set => go.name = value; }
        public bool CompareTag(string value) => go.tag == value;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awakened, started;
        internal Action[] calls;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(c => c.owner == this && c.routine == routine);

        public void StopAllCoroutines() => Engine.StopCoroutines(c => c.owner == this);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.InvokeRepeating(this, methodName, time, repeatRate);

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
    }
}
