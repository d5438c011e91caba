using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.Sound
{
    /// <summary>
    /// Plays the registered clips, each playback on an AudioSource of its own. There is one at a time.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        private static SoundManager instance;

        private readonly List<SoundClip> clips = new List<SoundClip>();
        private readonly List<AudioSource> sources = new List<AudioSource>();

        public static SoundManager getInstance()
        {
            if (instance == null)
            {
                instance = new GameObject("SoundManager").AddComponent<SoundManager>();
            }
            return instance;
        }

        /// <summary>
        /// Stops and drops the current manager, so that the next minigame starts clean.
        /// </summary>
        public static void reset()
        {
            if (instance == null)
            {
                return;
            }
            foreach (AudioSource source in instance.sources)
            {
                source.Stop();
            }
            Destroy(instance.gameObject);
            instance = null;
        }

        public SoundClip addSound(AudioClip clip, string group)
        {
            SoundClip soundClip = new SoundClip(clip, group);
            clips.Add(soundClip);
            return soundClip;
        }

        public AudibleSound Play(SoundClip soundClip)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            sources.Add(source);
            source.clip = soundClip.clip;
            source.Play();
            return new AudibleSound(source);
        }
    }
}
