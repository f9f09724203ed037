// Stand-in for Unity's Transform and RectTransform: the parent/child hierarchy of GameObjects with
// plain (not matrix-composed) position, rotation and scale values.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform parentValue;
        private readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; }
        public Quaternion localRotation { get; set; }

        public Transform()
        {
            localScale = Vector3.one;
            localRotation = Quaternion.identity;
        }

        internal IEnumerable<Transform> Children
        {
            get { return children.ToArray(); }
        }

        internal string Path
        {
            get { return (parentValue == null ? string.Empty : parentValue.Path) + "/" + gameObject.name; }
        }

        internal void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            localRotation = other.localRotation;
        }

        public Vector3 position
        {
            // Parent rotation and scale are ignored: a parent at (1, 0, 0) scaled by 2 with a
            // child at local (1, 0, 0) gives (2, 0, 0) here and (3, 0, 0) in Unity.
            get { return parentValue == null ? localPosition : parentValue.position + localPosition; }
            set { localPosition = parentValue == null ? value : value - parentValue.position; }
        }

        public Quaternion rotation
        {
            // World rotation equals local rotation here, while Unity combines it with every
            // parent's rotation.
            get { return localRotation; }
            set { localRotation = value; }
        }

        public Vector3 eulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public void Rotate(Vector3 eulerAngles)
        {
            this.eulerAngles = this.eulerAngles + eulerAngles;
        }

        /// <summary>Exact for a unit axis along x, y or z (the only kind the scripts pass).</summary>
        public void Rotate(Vector3 axis, float angle)
        {
            Rotate(axis * angle);
        }

        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return parentValue == null ? this : parentValue.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position;
            bool wasActive = gameObject.activeInHierarchy;
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
            }
            parentValue = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            // Only position is kept here, while Unity also keeps world rotation and scale when
            // worldPositionStays is true.
            if (worldPositionStays)
            {
                position = world;
            }
            bool isActive = gameObject.activeInHierarchy;
            if (wasActive != isActive)
            {
                Engine.HierarchyActivationChanged(gameObject, isActive);
            }
        }

        public int GetSiblingIndex()
        {
            return parentValue == null ? 0 : parentValue.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            // Roots have no sibling order here, unlike in Unity: their index reads 0 and
            // reordering them is ignored.
            if (parentValue == null)
            {
                return;
            }
            parentValue.children.Remove(this);
            parentValue.children.Insert(Math.Max(0, Math.Min(index, parentValue.children.Count)), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        public Rect rect
        {
            get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); }
        }
    }
}
