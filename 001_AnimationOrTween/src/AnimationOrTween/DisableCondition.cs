/*
 * DisableAfterReverse is pinned to -1, so DoNotDisable follows as 0 and DisableAfterForward as 1.
 */
namespace AnimationOrTween
{
    public enum DisableCondition
    {
        DisableAfterReverse = -1,

        DoNotDisable,

        DisableAfterForward
    }
}
