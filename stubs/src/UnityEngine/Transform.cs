// Stand-in for UnityEngine.Transform: the place of a GameObject in the hierarchy. Positions,
// scales and angles are plain values; nothing is laid out or rendered.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal readonly List<Transform> m_children = new List<Transform>();

        private Vector3 m_eulerAngles;

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>Each angle is kept in [0, 360).</summary>
        public Vector3 eulerAngles
        {
            get { return m_eulerAngles; }
            set { m_eulerAngles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
        }

        public Transform parent
        {
            get { return m_parent; }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        /// <summary>
        /// worldPositionStays is ignored here, while Unity then changes the local position,
        /// rotation and scale to keep the world ones.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_parent))
            {
                return;
            }
            if (!ReferenceEquals(m_parent, null))
            {
                m_parent.m_children.Remove(this);
            }
            m_parent = parent;
            if (!ReferenceEquals(parent, null))
            {
                parent.m_children.Add(this);
            }
            PlayerLoop.RefreshTree(gameObject);
        }

        public void SetAsLastSibling()
        {
            if (!ReferenceEquals(m_parent, null))
            {
                m_parent.m_children.Remove(this);
                m_parent.m_children.Add(this);
            }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            // Adds the angles one by one, unlike Unity, which composes rotations.
            eulerAngles = new Vector3(m_eulerAngles.x + xAngle, m_eulerAngles.y + yAngle, m_eulerAngles.z + zAngle);
        }

        public IEnumerator GetEnumerator()
        {
            return m_children.ToArray().GetEnumerator();
        }

        private static float Wrap(float angle)
        {
            angle %= 360f;
            return angle < 0f ? angle + 360f : angle;
        }
    }
}
