// A plain stand-in for the Unity engine's Object and GameObject, not the engine itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // As in the engine, a destroyed Object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aIsNull = (object)a == null || a.destroyed;
            bool bIsNull = (object)b == null || b.destroyed;
            return aIsNull || bIsNull ? aIsNull && bIsNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object && this == (Object)other;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject clone = new GameObject(original.name + "(Clone)");
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.transform.parent = parent;
            foreach (Type type in original.components.Select(component => component.GetType()).Distinct())
            {
                if (clone.GetComponent(type) == null)
                {
                    clone.AddComponent(type);
                }
            }
            return clone;
        }

        public static void DestroyImmediate(Object obj)
        {
            Component component = (Component)obj;
            Host.Destroy(component);
            component.gameObject.components.Remove(component);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Host.objects.SelectMany(gameObject => gameObject.components).OfType<T>().FirstOrDefault();
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.objects.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent requirement in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type requiredType in requirement.types.Where(type => GetComponent(type) == null))
                {
                    AddComponent(requiredType);
                }
            }
            Component component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            components.Add(component);
            Host.Added(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(component => type.IsInstanceOfType(component));
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// This object's components first, then its children's, depth first.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        /// <summary>
        /// Reaches every MonoBehaviour of this object, disabled ones too.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                Host.Send(behaviour, methodName, value);
            }
        }
    }
}
