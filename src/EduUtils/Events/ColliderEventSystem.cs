using UnityEngine;

namespace EduUtils.Events
{
    /// <summary>
    /// Raises TriggerEntered when another collider enters this object's trigger.
    /// </summary>
    public class ColliderEventSystem : MonoBehaviour
    {
        public delegate void TriggerDelegate(ColliderEventSystem eventTarget, Collider2D other);

        public event TriggerDelegate TriggerEntered;

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (TriggerEntered != null)
            {
                TriggerEntered(this, other);
            }
        }
    }
}
