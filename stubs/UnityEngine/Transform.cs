// Stand-in for UnityEngine: Transform tree and RectTransform (every GameObject's transform is a RectTransform).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        private Vector3 m_localPosition;
        private Vector3 m_localEuler;
        private Vector3 m_localScale = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localEuler; }
            set { m_localEuler = Quaternion.Euler(value).eulerAngles; }
        }

        public Quaternion localRotation
        {
            get { return Quaternion.Euler(m_localEuler); }
            set { m_localEuler = value.eulerAngles; }
        }

        public Vector3 eulerAngles
        {
            // World rotation adds the parents' Euler angles together, which matches Unity's
            // quaternion product only when the rotations share one axis.
            get { return m_parent == null ? m_localEuler : Quaternion.Euler(m_parent.eulerAngles + m_localEuler).eulerAngles; }
            set { localEulerAngles = m_parent == null ? value : value - m_parent.eulerAngles; }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(eulerAngles); }
            set { eulerAngles = value.eulerAngles; }
        }

        public Vector3 lossyScale
        {
            // This is a plain per-axis product of local scales that ignores rotation, whereas
            // Unity's lossyScale also reflects rotated parents.
            get { return m_parent == null ? m_localScale : Mul(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Mul(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 v = Quaternion.Euler(-eulerAngles) * (point - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        private static Vector3 Mul(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public void Rotate(Vector3 eulers)
        {
            localEulerAngles = m_localEuler + eulers;
        }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return m_parent == null ? this : m_parent.root; }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return m_children.ToArray().GetEnumerator();
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_parent)
            {
                return;
            }
            Vector3 pos = position;
            Vector3 euler = eulerAngles;
            Vector3 scale = lossyScale;
            SetParentRaw(parent);
            if (worldPositionStays)
            {
                position = pos;
                eulerAngles = euler;
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            LifeCycle.Refresh(gameObject);
        }

        internal void SetParentRaw(Transform parent)
        {
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            m_parent = parent;
            if (parent != null)
            {
                parent.m_children.Add(this);
            }
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.m_children.Find(c => c.gameObject.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public int GetSiblingIndex()
        {
            return m_parent == null ? 0 : m_parent.m_children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
                m_parent.m_children.Insert(System.Math.Max(0, System.Math.Min(index, m_parent.m_children.Count)), this);
            }
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        internal virtual void CopyFrom(Transform other)
        {
            m_localPosition = other.m_localPosition;
            m_localEuler = other.m_localEuler;
            m_localScale = other.m_localScale;
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// These are three independent fields here; in Unity they all come from one rect, so
        /// setting one changes the others.
        /// </summary>
        public Vector2 sizeDelta;
        public Vector2 offsetMin;
        public Vector2 offsetMax;

        internal RectTransform()
        {
        }

        public Vector2 anchoredPosition
        {
            // This is just the local position's x and y, ignoring the anchors and pivot that Unity
            // measures anchoredPosition from.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            var r = (RectTransform)other;
            sizeDelta = r.sizeDelta;
            offsetMin = r.offsetMin;
            offsetMax = r.offsetMax;
        }
    }
}
