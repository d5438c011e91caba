using EduUtils.Events;

namespace EduUtils.Visual
{
    /// <summary>
    /// A one-shot effect: raises ParticleSystemDone when its particles are over, then destroys its object.
    /// </summary>
    public class ParticleSystemCleaner : ParticleSystemEvent
    {
        protected override void OnParticleSystemDone()
        {
            base.OnParticleSystemDone();
            Destroy(gameObject);
        }
    }
}
