using UnityEngine;

namespace EduUtils.Visual
{
    /// <summary>
    /// The tutorial hand: it shows where to click by playing its click animation over that place.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class HelpingHandController : MonoBehaviour
    {
        private Vector3 restPosition;

        void Awake()
        {
            restPosition = transform.position;
        }

        public void StartClickAnimation(Vector3 position)
        {
            transform.position = position;
            GetComponent<Animator>().Play("click", 0);
        }

        public void StopClickAnimation()
        {
            GetComponent<Animator>().Play("idle", 0);
            transform.position = restPosition;
        }
    }
}
