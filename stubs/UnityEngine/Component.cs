// Stand-ins for UnityEngine.Component, Behaviour, MonoBehaviour and ScriptableObject.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal static readonly List<Component> all = new List<Component>();

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal static new readonly List<MonoBehaviour> all = new List<MonoBehaviour>();
        internal bool awoken;
        internal bool started;
    }

    public class ScriptableObject : Object
    {
    }
}
