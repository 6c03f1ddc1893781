// Stand-in for Unity's UnityEngine.Transform: position, scale and rotation of a game object, and its place in the hierarchy.
// World position = parent's world position + local position scaled by the parent's world scale (children are not rotated with their parent).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector3 position
        {
            get
            {
                if (m_Parent is null) return m_LocalPosition;
                // Unlike Unity, which also rotates the local position by the parent's rotation,
                // this stub applies only the parent's world scale and position.
                return m_Parent.position + Vector3.Scale(m_Parent.lossyScale, m_LocalPosition);
            }
            set
            {
                if (m_Parent is null) m_LocalPosition = value;
                else m_LocalPosition = divide(value - m_Parent.position, m_Parent.lossyScale);
            }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 lossyScale
        {
            // Unity derives lossyScale from the world matrix, so rotated parents affect it; this
            // stub only multiplies the local scales up the chain.
            get { return m_Parent is null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Quaternion rotation
        {
            get { return m_Parent is null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent is null ? value : inverse(m_Parent.rotation) * value; }
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (!(t.m_Parent is null)) t = t.m_Parent;
                return t;
            }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_Parent)) return;
            for (Transform t = p; !(t is null); t = t.m_Parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("SetParent: cannot make a transform a child of itself or of one of its children");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Vector3 worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            if (!(m_Parent is null)) m_Parent.m_Children.Remove(this);
            m_Parent = p;
            if (!(p is null)) p.m_Children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                m_LocalScale = p is null ? worldScale : divide(worldScale, p.lossyScale);
            }
        }

        // Walks the children by index, as Unity does (children added during the walk are visited).
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_Children.Count; i++)
            {
                yield return m_Children[i];
            }
        }

        // A child by name, or a descendant by a '/'-separated path of names; inactive children included.
        public Transform Find(string n)
        {
            // In this stub a null name gives null, whereas Unity throws an ArgumentNullException.
            if (n == null) return null;
            return findPath(this, n.Split('/'), 0);
        }

        // Unity's older name of Find.
        public Transform FindChild(string n)
        {
            return Find(n);
        }

        private static Transform findPath(Transform t, string[] segments, int index)
        {
            if (index == segments.Length) return t;
            foreach (Transform child in t.m_Children)
            {
                if (child.m_GameObject.name != segments[index]) continue;
                Transform found = findPath(child, segments, index + 1);
                if (!(found is null)) return found;
            }
            return null;
        }

        private static Vector3 divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }

        private static Quaternion inverse(Quaternion q)
        {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }
    }
}
