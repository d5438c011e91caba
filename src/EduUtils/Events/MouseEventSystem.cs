using UnityEngine;

namespace EduUtils.Events
{
    /// <summary>
    /// Mouse events whose target is this GameObject.
    /// </summary>
    public class MouseEventSystem : GenericMouseEvent<GameObject>
    {
        protected override GameObject Target
        {
            get { return gameObject; }
        }
    }
}
