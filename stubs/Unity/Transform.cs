// Stand-in for the Unity engine: Transform, the parent and children of a GameObject and its place.
// No renderer: position is the sum of the local positions up the tree, scale and rotation aside.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform m_parent;
        private List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        internal override void ResetState(GameObject owner)
        {
            base.ResetState(owner);
            m_parent = null;
            m_children = new List<Transform>();
        }

        internal List<Transform> ChildList
        {
            get { return m_children; }
        }

        internal void CopyLocal(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            localRotation = other.localRotation;
        }

        internal void SetParentRaw(Transform parent)
        {
            if (m_parent != null)
                m_parent.m_children.Remove(this);
            m_parent = parent;
            if (parent != null)
                parent.m_children.Add(this);
        }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value); }
        }

        /// <summary>
        /// Unlike Unity, which by default keeps the world position when parenting, this keeps
        /// localPosition, so position becomes the new parent's position plus it.
        /// </summary>
        public void SetParent(Transform parent)
        {
            bool wasActive = gameObject.activeInHierarchy;
            SetParentRaw(parent);
            if (parent != null && parent.gameObject.m_inScene && !gameObject.m_inScene)
                gameObject.RegisterTree();
            if (!wasActive && gameObject.activeInHierarchy)
                gameObject.WakeTree();
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_parent != null)
                    t = t.m_parent;
                return t;
            }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        /// A child by name, or by a path of names joined by '/'.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in t.m_children)
                    if (c.name == part)
                    {
                        found = c;
                        break;
                    }
                if (found == null)
                    return null;
                t = found;
            }
            return t;
        }

        public void DetachChildren()
        {
            foreach (Transform c in m_children.ToArray())
                c.SetParentRaw(null);
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.m_parent)
                if (t == parent)
                    return true;
            return false;
        }

        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
            set { localPosition = m_parent == null ? value : value - m_parent.position; }
        }

        /// <summary>
        /// This is only the local rotation here, while Unity's rotation combines the parents'
        /// rotations.
        /// </summary>
        public Quaternion rotation
        {
            get { return localRotation; }
            set { localRotation = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        /// <summary>
        /// These are the local angles here, unlike Unity, where eulerAngles are in world space.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return localEulerAngles; }
            set { localEulerAngles = value; }
        }

        public IEnumerator GetEnumerator()
        {
            return m_children.ToArray().GetEnumerator();
        }
    }
}
