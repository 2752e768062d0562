/*
 * Two choices: DoNothing is 0 and EnableThenPlay is 1.
 */
namespace AnimationOrTween
{
    public enum EnableCondition
    {
        DoNothing,

        EnableThenPlay
    }
}
