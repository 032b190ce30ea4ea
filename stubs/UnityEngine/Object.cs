// Stand-in for UnityEngine.Object: a destroyed object equals null; Instantiate copies a GameObject
// hierarchy as Unity does; Destroy is carried out at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<GameObject> pendingDestroy = new List<GameObject>();
        static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();

        internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other is null && destroyed;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public static GameObject Instantiate(GameObject original)
        {
            return Clone(original, null, original.transform.position, original.transform.rotation);
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            return Clone(original, parent, null, null);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, null, position, rotation);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Clone(original, parent, position, rotation);
        }

        /// <summary>
        /// Only GameObjects can be destroyed in this stub: passing a component fails the cast and
        /// throws. Unity's Destroy removes just that component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            pendingDestroy.Add((GameObject)obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).keptOnLoad = true;
        }

        /// <summary>
        /// Only components are searched, so asking for GameObject gives an empty array here. Unity
        /// returns the active GameObjects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            IEnumerable<Component> components = typeof(MonoBehaviour).IsAssignableFrom(typeof(T)) ? MonoBehaviour.all : Component.all;
            foreach (Component component in components)
            {
                if (component is T t && !component.destroyed && component.gameObject.activeInHierarchy)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        internal static void CarryOutDestroy(List<GameObject> objects)
        {
            if (objects.Count == 0)
            {
                return;
            }
            foreach (GameObject gameObject in objects.ToArray())
            {
                gameObject.transform.parent?.children.Remove(gameObject.transform);
                MarkDestroyed(gameObject);
            }
            objects.Clear();
            GameObject.all.RemoveAll(g => g.destroyed);
            GameObject.tagged.RemoveAll(g => g.destroyed);
            Component.all.RemoveAll(c => c.destroyed);
            MonoBehaviour.all.RemoveAll(c => c.destroyed);
        }

        static void MarkDestroyed(GameObject gameObject)
        {
            gameObject.destroyed = true;
            foreach (Component component in gameObject.components)
            {
                component.destroyed = true;
            }
            foreach (Transform child in gameObject.transform.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        static GameObject Clone(GameObject original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CopyHierarchy(original, parent, copies);
            clone.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                if (pair.Key is Component source && !(source is Transform))
                {
                    CopyFields(source, (Component)pair.Value, copies);
                }
            }
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
                clone.transform.rotation = rotation.Value;
            }
            return clone;
        }

        static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActive(source.activeSelf);
            copy.transform.Attach(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            foreach (Component component in source.components)
            {
                if (!(component is Transform))
                {
                    copies[component] = copy.AddComponent(component.GetType());
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CopyHierarchy(child.gameObject, copy.transform, copies);
            }
            return copy;
        }

        static void CopyFields(Component source, Component target, Dictionary<Object, Object> copies)
        {
            foreach (FieldInfo field in SerializedFields(source.GetType()))
            {
                field.SetValue(target, CopyValue(field.GetValue(source), field.FieldType, copies));
            }
            if (source is Behaviour behaviour)
            {
                ((Behaviour)target).enabled = behaviour.enabled;
            }
        }

        static FieldInfo[] SerializedFields(Type type)
        {
            if (serializedFields.TryGetValue(type, out FieldInfo[] cached))
            {
                return cached;
            }
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Any public or [SerializeField] field is copied whatever its type, so a
                    // Dictionary or interface field reaches the clone here. Unity leaves fields of
                    // types it cannot serialize at their defaults.
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute))
                        && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        fields.Add(field);
                    }
                }
            }
            return serializedFields[type] = fields.ToArray();
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> copies)
        {
            if (value is Object obj)
            {
                return copies.TryGetValue(obj, out Object copy) ? copy : obj;
            }
            if (type.IsArray)
            {
                IList items = (IList)value ?? Array.Empty<object>();
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(CopyValue(items[i], type.GetElementType(), copies), i);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value ?? Array.Empty<object>())
                {
                    list.Add(CopyValue(item, type.GetGenericArguments()[0], copies));
                }
                return list;
            }
            // Values other than engine objects, arrays and List<T> pass through as the same
            // reference, so a serializable class held in a field is shared by the original and the
            // clone. Unity serializes it and gives the clone its own copy.
            return value;
        }
    }
}
