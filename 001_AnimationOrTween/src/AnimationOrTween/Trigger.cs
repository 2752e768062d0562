/*
 * Lists fourteen input events, numbered 0 to 13 in declared order, with True and False variants
 * for hover, press, activate and select.
 */
namespace AnimationOrTween
{
    public enum Trigger
    {
        OnClick,

        OnHover,

        OnPress,

        OnHoverTrue,

        OnHoverFalse,

        OnPressTrue,

        OnPressFalse,

        OnActivate,

        OnActivateTrue,

        OnActivateFalse,

        OnDoubleClick,

        OnSelect,

        OnSelectTrue,

        OnSelectFalse
    }
}
