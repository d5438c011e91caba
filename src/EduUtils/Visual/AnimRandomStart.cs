/*
 * Delays an Animator by a random whole number of seconds: Awake disables it and picks the delay,
 * then a coroutine waits that long and enables it again.
 */
using System.Collections;
using UnityEngine;

namespace EduUtils.Visual
{
    [RequireComponent(typeof(Animator))]
    public class AnimRandomStart : MonoBehaviour
    {
        public Animator AnimationControler;

        [Range(0, 100)]
        public int MinStartTime;

        [Range(1, 100)]
        public int MaxStartTime;

        [ReadOnly]
        [SerializeField]
        private int ActualStartTime = -1;

        // Use this for initialization
        void Awake()
        {
            AnimationControler.enabled = false;
            // The integer overload excludes the maximum, so Min 2 and Max 5 give 2, 3 or 4
            // seconds.
            ActualStartTime = UnityEngine.Random.Range(MinStartTime, MaxStartTime);
            StartCoroutine(WaitForStartTime());
        }

        IEnumerator WaitForStartTime()
        {
            yield return new WaitForSeconds(ActualStartTime);
            AnimationControler.enabled = true;
        }
    }
}
