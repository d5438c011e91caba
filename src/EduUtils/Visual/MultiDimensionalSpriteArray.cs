using UnityEngine;

namespace EduUtils.Visual
{
    /// <summary>
    /// One ObjectSequence per element, such as the colours of each form.
    /// </summary>
    public class MultiDimensionalSpriteArray : MonoBehaviour
    {
        public ObjectSequence[] elements;
    }
}
