// Stand-in for UnityEngine.GameObject: a scene object holding components and a place in the
// transform hierarchy. Every GameObject carries a RectTransform as its transform.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        private readonly Transform m_transform;
        private bool m_activeSelf = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            // Unity gives a new GameObject a plain Transform, so GetComponent<RectTransform>() on
            // it is null there; this stub always makes a RectTransform, so that call finds one
            // here.
            m_transform = new RectTransform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            PlayerLoop.Register(this);
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_activeSelf || m_destroyed)
                {
                    return false;
                }
                Transform parent = m_transform.parent;
                return ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
            {
                return;
            }
            m_activeSelf = value;
            PlayerLoop.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Adds the component (and first any component its RequireComponent attributes name);
        /// a script's Awake and OnEnable run here when the object is active.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                throw new ArgumentException("AddComponent needs a non-abstract Component type: " + componentType);
            }
            if (componentType.IsAssignableFrom(m_transform.GetType()))
            {
                return m_transform;
            }
            foreach (RequireComponent required in componentType.GetCustomAttributes<RequireComponent>(true))
            {
                if (required.m_Type0 != null && FindComponent(required.m_Type0) == null)
                {
                    AddComponent(required.m_Type0);
                }
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.m_gameObject = this;
            m_components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                PlayerLoop.Register(behaviour);
                PlayerLoop.Refresh(behaviour);
            }
            return component;
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component component in m_components)
            {
                if (type.IsInstanceOfType(component) && !component.m_destroyed)
                {
                    return component;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in m_components)
            {
                if (component is T && !component.m_destroyed)
                {
                    return (T)(object)component;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            CollectComponents(found);
            return found.ToArray();
        }

        /// <summary>Depth first over this object and its children, active objects only.</summary>
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return default(T);
            }
            T own = GetComponent<T>();
            if (own != null)
            {
                return own;
            }
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            CollectComponentsInChildren(found);
            return found.ToArray();
        }

        private void CollectComponents<T>(List<T> found)
        {
            foreach (Component component in m_components)
            {
                if (component is T && !component.m_destroyed)
                {
                    found.Add((T)(object)component);
                }
            }
        }

        private void CollectComponentsInChildren<T>(List<T> found)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            CollectComponents(found);
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                child.gameObject.CollectComponentsInChildren(found);
            }
        }

        /// <summary>
        /// Finds an active GameObject by name, or by a path of names ("Parent/Child").
        /// Null if none is found.
        /// </summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            foreach (GameObject gameObject in PlayerLoop.AllGameObjects())
            {
                if (gameObject.activeInHierarchy && MatchesPath(gameObject, path))
                {
                    return gameObject;
                }
            }
            return null;
        }

        private static bool MatchesPath(GameObject gameObject, string[] path)
        {
            Transform current = gameObject.transform;
            for (int i = path.Length - 1; i >= 0; i--)
            {
                if (ReferenceEquals(current, null) || current.gameObject.name != path[i])
                {
                    return false;
                }
                current = current.parent;
            }
            return true;
        }
    }
}
