/*
 * Level 1 effect: after 1.5 seconds it stops the entry animation by disabling every tweener on the
 * sprite, resets its size, color and rotation, and hides the entry particles. It has no steady
 * animation.
 */
using System.Collections;

using UnityEngine;

public class FeverLv1 : FeverLv
{
    public UISprite sprite;
    public UISprite particles;

    public override IEnumerator StartAnimation()
    {
        yield return new WaitForSeconds(1.5f);

        UITweener[] tweeners = sprite.GetComponents<UITweener>();
        for (int i = 0; i < tweeners.Length; i++)
        {
            tweeners[i].enabled = false;
        }
        sprite.MakePixelPerfect();
        sprite.color = Color.white;
        sprite.transform.localEulerAngles = Vector3.zero;
        particles.enabled = false;

        Debug.Log("stop start animation!");
    }
}
