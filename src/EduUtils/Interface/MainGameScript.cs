using UnityEngine;

namespace EduUtils.Interface
{
    /// <summary>
    /// Base of every minigame: die ends the minigame with its result, which the host reads from Result.
    /// </summary>
    public class MainGameScript : MonoBehaviour
    {
        /// <summary>
        /// The result the minigame ended with; null while it is still being played.
        /// </summary>
        public DieState? Result { get; private set; }

        /// <summary>
        /// 0 is FAIL, 1 is SUCCESS.
        /// </summary>
        protected void die(int state)
        {
            die((DieState)state);
        }

        protected void die(DieState state)
        {
            Result = state;
            Debug.Log("Minigame ended: " + state);
        }
    }
}
