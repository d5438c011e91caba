using UnityEngine;

namespace EduUtils.Visual
{
    /// <summary>
    /// Times a move at a steady speed: time seconds per distance units.
    /// </summary>
    public class TimeCalculator
    {
        private readonly float distance;
        private readonly float time;

        public TimeCalculator(float distance, float time)
        {
            this.distance = distance;
            this.time = time;
        }

        public float calcTime(Vector3 from, Vector3 to)
        {
            return Vector3.Distance(from, to) / distance * time;
        }
    }
}
