/*
 * Sends this object's name to MyUIKit.Share when a press or release matches the trigger setting;
 * the other trigger values never fire here.
 */
using UnityEngine;

public class Share : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
        OnDoubleClick,
    }

    public Trigger trigger = Trigger.OnPress;

    void OnPress(bool isPressed)
    {
        if (enabled && (isPressed && trigger == Trigger.OnPress || !isPressed && trigger == Trigger.OnRelease))
        {
          MyUIKit.Share(gameObject.name);
        }
    }
}
