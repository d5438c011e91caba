/*
 * Builds a black sprite scaled 100 times in x and y and fades the screen by changing only that
 * sprite's alpha in a coroutine. FadeInOut stops any fade already running and starts a new one.
 * That fade raises FadeEvent with VISIBLE when alpha reaches 1 and with INVISIBLE when it is back
 * at 0.
 */
using System.Collections;
using UnityEngine;

namespace EduUtils.Visual.FadeScreen
{
    /// <summary>
    /// A full-screen black sprite that fades the screen out and back in.
    /// </summary>
    public class FadeScreen : MonoBehaviour
    {
        public delegate void FadeDelegate(FadeScreen target, FadeState state);

        public event FadeDelegate FadeEvent;

        private SpriteRenderer screen;

        public static FadeScreen CreateFadeScreen(FadeState state, string sortingLayer)
        {
            GameObject go = new GameObject("FadeScreen");
            go.transform.localScale = new Vector3(100f, 100f, 1f);
            FadeScreen fadeScreen = go.AddComponent<FadeScreen>();
            fadeScreen.screen = go.AddComponent<SpriteRenderer>();
            fadeScreen.screen.sortingLayerName = sortingLayer;
            // The start state only sets the first alpha; no FadeEvent is raised at creation.
            fadeScreen.SetAlpha(state == FadeState.VISIBLE ? 1f : 0f);
            return fadeScreen;
        }

        /// <summary>
        /// Fades to fully visible over fadeIn seconds, then back to invisible over fadeOut seconds, raising
        /// FadeEvent at each end.
        /// </summary>
        public void FadeInOut(float fadeIn, float fadeOut)
        {
            StopAllCoroutines();
            StartCoroutine(Fade(fadeIn, fadeOut));
        }

        private IEnumerator Fade(float fadeIn, float fadeOut)
        {
            // Alpha follows the elapsed time. For example, fadeIn 0.5 with frames of 0.1 gives 0,
            // 0.2, 0.4, 0.6 and 0.8, and then exactly 1 below; a fadeIn of 0 skips the loop.
            for (float t = 0f; t < fadeIn; t += Time.deltaTime)
            {
                SetAlpha(t / fadeIn);
                yield return null;
            }
            SetAlpha(1f);
            Raise(FadeState.VISIBLE);
            for (float t = 0f; t < fadeOut; t += Time.deltaTime)
            {
                SetAlpha(1f - t / fadeOut);
                yield return null;
            }
            SetAlpha(0f);
            Raise(FadeState.INVISIBLE);
        }

        private void SetAlpha(float alpha)
        {
            screen.color = new Color(0f, 0f, 0f, alpha);
        }

        private void Raise(FadeState state)
        {
            if (FadeEvent != null)
            {
                FadeEvent(this, state);
            }
        }
    }
}
