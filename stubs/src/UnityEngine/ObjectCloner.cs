// Stand-in for the engine's Object.Instantiate copying: a GameObject is copied with its children
// and components; component fields are copied, references into the copied hierarchy point at the
// copies, and UnityEvents start without the listeners code added (as in Unity). The copies'
// Awake and OnEnable run once the whole hierarchy exists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        internal static Object Clone(Object original)
        {
            GameObject gameObject = original as GameObject;
            Component component = original as Component;
            if (gameObject == null && component == null)
            {
                // Objects other than GameObjects and components are copied field by field, so
                // reference fields (such as a Material's dictionary of shader values) stay shared
                // and a change made through the copy shows in the original; Unity's Instantiate
                // gives an independent copy.
                return original.ShallowCopy();
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject source = gameObject ?? component.gameObject;
            GameObject copy = CopyTree(source, map, pairs);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                MonoBehaviour behaviour = pair.Value as MonoBehaviour;
                if (behaviour != null)
                {
                    PlayerLoop.Register(behaviour);
                }
            }
            PlayerLoop.RefreshTree(copy);
            return gameObject != null ? copy : map[component];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var copy = new GameObject(source.name);
            if (!source.activeSelf)
            {
                copy.SetActive(false);
            }
            map[source] = copy;
            foreach (Component component in source.m_components)
            {
                if (component.m_destroyed)
                {
                    continue;
                }
                Component componentCopy;
                if (component is Transform)
                {
                    componentCopy = copy.transform;
                }
                else
                {
                    componentCopy = (Component)Activator.CreateInstance(component.GetType(), true);
                    componentCopy.m_gameObject = copy;
                    copy.m_components.Add(componentCopy);
                }
                map[component] = componentCopy;
                pairs.Add(new KeyValuePair<Component, Component>(component, componentCopy));
            }
            foreach (Transform child in source.transform.m_children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map, pairs);
                childCopy.transform.m_parent = copy.transform;
                copy.transform.m_children.Add(childCopy.transform);
            }
            return copy;
        }

        private static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); type != null && type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsInitOnly || typeof(UnityEventBase).IsAssignableFrom(field.FieldType))
                    {
                        continue;
                    }
                    field.SetValue(copy, Remap(field.GetValue(source), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object obj = value as Object;
            if (!ReferenceEquals(obj, null))
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            Array array = value as Array;
            if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    arrayCopy.SetValue(Remap(array.GetValue(i), map), i);
                }
                return arrayCopy;
            }
            IList list = value as IList;
            Type listType = value == null ? null : value.GetType();
            if (list != null && listType.IsGenericType && listType.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(listType.GetGenericArguments()[0]))
            {
                IList listCopy = (IList)Activator.CreateInstance(listType);
                foreach (object item in list)
                {
                    listCopy.Add(Remap(item, map));
                }
                return listCopy;
            }
            // Any other value, including arrays and lists of non-Object elements and instances of
            // serializable classes, is passed on as the same reference, so copy and original share
            // it; Unity gives the copy its own serialized copies of these.
            return value;
        }
    }
}
