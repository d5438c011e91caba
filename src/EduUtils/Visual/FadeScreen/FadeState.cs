/*
 * The two ends of a fade, passed to FadeEvent, with VISIBLE meaning alpha 1.
 */
namespace EduUtils.Visual.FadeScreen
{
    public enum FadeState
    {
        INVISIBLE,
        VISIBLE
    }
}
