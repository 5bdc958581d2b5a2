// Stand-in for the engine's script lifecycle (part of PlayerLoop): Awake, OnEnable, OnDisable and
// OnDestroy, found by name on the script (any visibility) and called as Unity calls them.
using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace UnityEngine
{
    public static partial class PlayerLoop
    {
        private static readonly ConcurrentDictionary<(Type, string, int), MethodInfo> m_messages = new ConcurrentDictionary<(Type, string, int), MethodInfo>();

        /// <summary>
        /// Brings a script in line with its object's state: Awake the first time the object is
        /// active, OnEnable when it becomes active and enabled, OnDisable when it stops being so.
        /// A script on an object that is deactivated loses its coroutines.
        /// </summary>
        internal static void Refresh(MonoBehaviour behaviour)
        {
            if (behaviour.m_destroyed || behaviour.m_gameObject == null)
            {
                return;
            }
            bool active = behaviour.m_gameObject.activeInHierarchy;
            if (active && !behaviour.m_awoken)
            {
                behaviour.m_awoken = true;
                SendMessage(behaviour, "Awake");
                if (behaviour.m_destroyed)
                {
                    return;
                }
                active = behaviour.m_gameObject.activeInHierarchy;
            }
            bool running = active && behaviour.enabled && behaviour.m_awoken;
            if (running && !behaviour.m_onEnableCalled)
            {
                behaviour.m_onEnableCalled = true;
                SendMessage(behaviour, "OnEnable");
            }
            else if (!running && behaviour.m_onEnableCalled)
            {
                behaviour.m_onEnableCalled = false;
                SendMessage(behaviour, "OnDisable");
            }
            if (!active)
            {
                StopCoroutines(behaviour);
            }
        }

        internal static void RefreshTree(GameObject gameObject)
        {
            if (Object.IsNull(gameObject))
            {
                return;
            }
            foreach (Component component in gameObject.m_components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null)
                {
                    Refresh(behaviour);
                }
            }
            foreach (Transform child in gameObject.transform.m_children.ToArray())
            {
                RefreshTree(child.gameObject);
            }
        }

        /// <summary>Calls a parameterless message method if the script has one; an exception is logged, as Unity does.</summary>
        internal static object SendMessage(Component target, string message)
        {
            MethodInfo method = FindMethod(target.GetType(), message, 0);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                return null;
            }
        }

        /// <summary>The most derived instance method of that name and parameter count, of any visibility.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            return m_messages.GetOrAdd((type, name, parameterCount), key =>
            {
                for (Type current = type; current != null && current != typeof(Object); current = current.BaseType)
                {
                    foreach (MethodInfo method in current.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (method.Name == name && method.GetParameters().Length == parameterCount && !method.IsGenericMethodDefinition)
                        {
                            return method;
                        }
                    }
                }
                return null;
            });
        }

        /// <summary>Carries out a destroy: OnDisable and OnDestroy of the scripts, then the object counts as null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            GameObject gameObject = obj as GameObject;
            Component component = obj as Component;
            if (gameObject != null)
            {
                DestroyGameObject(gameObject);
            }
            else if (component is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (component != null)
            {
                DestroyComponent(component);
                component.m_gameObject.m_components.Remove(component);
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject gameObject)
        {
            foreach (Transform child in gameObject.transform.m_children.ToArray())
            {
                DestroyGameObject(child.gameObject);
            }
            foreach (Component component in gameObject.m_components.ToArray())
            {
                DestroyComponent(component);
            }
            gameObject.m_destroyed = true;
            Transform parent = gameObject.transform.m_parent;
            if (!ReferenceEquals(parent, null))
            {
                parent.m_children.Remove(gameObject.transform);
                gameObject.transform.m_parent = null;
            }
            lock (m_lock)
            {
                m_gameObjects.Remove(gameObject);
            }
        }

        private static void DestroyComponent(Component component)
        {
            if (component.m_destroyed)
            {
                return;
            }
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                if (behaviour.m_onEnableCalled)
                {
                    behaviour.m_onEnableCalled = false;
                    SendMessage(behaviour, "OnDisable");
                }
                if (behaviour.m_awoken)
                {
                    SendMessage(behaviour, "OnDestroy");
                }
                StopCoroutines(behaviour);
                lock (m_lock)
                {
                    m_behaviours.Remove(behaviour);
                }
            }
            component.m_destroyed = true;
        }
    }
}
