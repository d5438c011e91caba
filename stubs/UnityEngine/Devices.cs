// Plain stand-ins for Unity's renderer, animation, audio, particle and physics components. They hold what is
// set on them; the AudioSource's speaker is standard output, and a ParticleSystem is alive for its duration.
using System;

namespace UnityEngine
{
    public sealed class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public sealed class Animator : Behaviour
    {
        /// <summary>
        /// The state last played (the stand-in's own: Unity shows it in its animator window).
        /// </summary>
        public string state;

        public void Play(string stateName, int layer)
        {
            state = stateName;
        }
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("sound: " + clip.name);
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public sealed class ParticleSystem : Component
    {
        /// <summary>
        /// Seconds the effect plays after its object wakes.
        /// </summary>
        public float duration = 1f;
        private float startTime;

        private void Awake()
        {
            startTime = Time.time;
        }

        public bool IsAlive()
        {
            return Time.time < startTime + duration;
        }
    }

    /// <summary>
    /// A circle: the engine loop sends OnTriggerEnter2D when two of them, one a trigger, first overlap.
    /// </summary>
    public sealed class Collider2D : Behaviour
    {
        public bool isTrigger;
        public float radius = 0.5f;
    }
}
