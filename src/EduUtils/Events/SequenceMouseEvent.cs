using EduUtils.Visual;

namespace EduUtils.Events
{
    /// <summary>
    /// Mouse events whose target is the ObjectSequence on this GameObject.
    /// </summary>
    public class SequenceMouseEvent : GenericMouseEvent<ObjectSequence>
    {
        protected override ObjectSequence Target
        {
            get { return GetComponent<ObjectSequence>(); }
        }
    }
}
