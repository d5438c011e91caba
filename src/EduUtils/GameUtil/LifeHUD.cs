using UnityEngine;

namespace EduUtils.GameUtil
{
    /// <summary>
    /// Shows one icon per life left.
    /// </summary>
    public class LifeHUD : MonoBehaviour
    {
        public GameObject[] lifes;

        /// <summary>
        /// Hides one life icon and returns how many are still shown.
        /// </summary>
        public int decreaseLifes()
        {
            int shown = 0;
            foreach (GameObject life in lifes)
            {
                if (life.activeSelf)
                {
                    shown++;
                }
            }
            if (shown > 0)
            {
                lifes[shown - 1].SetActive(false);
                shown--;
            }
            return shown;
        }
    }
}
