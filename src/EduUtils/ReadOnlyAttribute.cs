using UnityEngine;

namespace EduUtils
{
    /// <summary>
    /// Marks a field that the inspector shows and does not let one edit.
    /// </summary>
    public class ReadOnlyAttribute : PropertyAttribute
    {
    }
}
