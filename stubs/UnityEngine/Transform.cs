// Stand-in for Unity's UnityEngine.Transform: place, turn and size in a parent/child hierarchy.
// A child moves and turns with its parent; its offset from the parent is not turned or scaled by it.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        private Vector3 localPosition;
        private Vector3 localEuler;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(parent == null ? localEuler : parent.rotation.euler + localEuler); }
            set { localEuler = parent == null ? value.euler : value.euler - parent.rotation.euler; }
        }

        /// <summary>
        /// Setting the parent keeps the world position and turn.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        internal void CopyLocal(Transform source)
        {
            localPosition = source.localPosition;
            localEuler = source.localEuler;
            localScale = source.localScale;
        }
    }
}
