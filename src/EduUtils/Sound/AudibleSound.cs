using UnityEngine;

namespace EduUtils.Sound
{
    /// <summary>
    /// One playback of a SoundClip.
    /// </summary>
    public class AudibleSound
    {
        private readonly AudioSource source;

        public AudibleSound(AudioSource source)
        {
            this.source = source;
        }

        public void Stop()
        {
            source.Stop();
        }
    }
}
