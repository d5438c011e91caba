/*
 * Keeps one child active by index: setCurrentChildIndex stores the index and activates only the
 * child at that position, and Awake reapplies the serialized index. The int overload casts to
 * uint, so a negative index becomes one that matches no child and every child is hidden.
 */
using UnityEngine;

namespace EduUtils.Visual
{
    /// <summary>
    /// Shows exactly one of its children, the current one, and hides the others.
    /// </summary>
    public class ObjectSequence : MonoBehaviour
    {
        public GameObject[] children;

        [SerializeField]
        private uint currentChildIndex;

        public uint CurrentChildIndex
        {
            get { return currentChildIndex; }
        }

        public GameObject CurrentChild
        {
            get { return children[currentChildIndex]; }
        }

        void Awake()
        {
            setCurrentChildIndex(currentChildIndex);
        }

        public void setCurrentChildIndex(int index)
        {
            setCurrentChildIndex((uint)index);
        }

        public void setCurrentChildIndex(uint index)
        {
            currentChildIndex = index;
            for (int i = 0; i < children.Length; i++)
            {
                children[i].SetActive(i == index);
            }
        }
    }
}
