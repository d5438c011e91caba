/*
 * The result a finished minigame reports, which Program prints once die() sets it.
 */
namespace EduUtils.Interface
{
    public enum DieState
    {
        FAIL = 0,
        SUCCESS = 1
    }
}
