using UnityEngine;

namespace EduUtils.Sound
{
    /// <summary>
    /// A clip registered with the SoundManager under a group name.
    /// </summary>
    public class SoundClip
    {
        public readonly AudioClip clip;
        public readonly string group;

        public SoundClip(AudioClip clip, string group)
        {
            this.clip = clip;
            this.group = group;
        }
    }
}
