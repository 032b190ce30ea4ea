// Stand-in for UnityEngine.GameObject: components, the active state, tags, and finding among active objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal static readonly List<GameObject> tagged = new List<GameObject>();
        internal bool keptOnLoad;
        string tagName = "Untagged";

        public string tag
        {
            get => tagName;
            set
            {
                if (value != "Untagged" && !tagged.Contains(this))
                {
                    tagged.Add(this);
                }
                tagName = value;
            }
        }
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
            transform = (Transform)AddComponent(typeof(Transform));
        }

        /// <summary>
        /// Only the flag changes in this stub. Unity also calls OnEnable or OnDisable on the
        /// object's scripts when its active state changes.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.childCount; i++)
            {
                found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            Component.all.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                MonoBehaviour.all.Add(behaviour);
            }
            return component;
        }

        public static GameObject Find(string name)
        {
            return all.Find(g => g.name == name && !g.destroyed && g.activeInHierarchy);
        }

        /// <summary>
        /// An undefined tag gives null here, and an empty array from FindGameObjectsWithTag, unlike
        /// Unity, which throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return tagged.Find(g => g.tag == tag && !g.destroyed && g.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return tagged.FindAll(g => g.tag == tag && !g.destroyed && g.activeInHierarchy).ToArray();
        }
    }
}
