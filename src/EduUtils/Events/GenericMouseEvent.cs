/*
 * Each subclass picks the event target through Target. A press raises MouseDown, and a release
 * over the same collider raises CLICK. Other mouse messages raise nothing here.
 */
using UnityEngine;

namespace EduUtils.Events
{
    /// <summary>
    /// Raises MouseEvent for the mouse messages Unity sends to the object's collider.
    /// </summary>
    public abstract class GenericMouseEvent<T> : MonoBehaviour
    {
        public delegate void MouseDelegate(T target, MouseEventType type);

        public event MouseDelegate MouseEvent;

        protected abstract T Target { get; }

        private void OnMouseDown()
        {
            Raise(MouseEventType.MouseDown);
        }

        private void OnMouseUpAsButton()
        {
            Raise(MouseEventType.CLICK);
        }

        private void Raise(MouseEventType type)
        {
            // With no handler subscribed, the message is ignored.
            if (MouseEvent != null)
            {
                MouseEvent(Target, type);
            }
        }
    }
}
