using UnityEngine;

namespace EduUtils.Events
{
    /// <summary>
    /// Raises ParticleSystemDone once, the first frame that the ParticleSystem on this object is no longer alive.
    /// </summary>
    public class ParticleSystemEvent : MonoBehaviour
    {
        public delegate void ParticleSystemDelegate(ParticleSystemEvent target);

        public event ParticleSystemDelegate ParticleSystemDone;

        private bool done;

        private void Update()
        {
            if (!done && !GetComponent<ParticleSystem>().IsAlive())
            {
                done = true;
                OnParticleSystemDone();
            }
        }

        protected virtual void OnParticleSystemDone()
        {
            if (ParticleSystemDone != null)
            {
                ParticleSystemDone(this);
            }
        }
    }
}
