namespace EduUtils.Events
{
    public enum MouseEventType
    {
        /// <summary>
        /// Pressed and released over the same object.
        /// </summary>
        CLICK,
        MouseDown
    }
}
