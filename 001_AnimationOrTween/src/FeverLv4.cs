/*
 * Level 4 effect: like FeverLv3, it stops the sprite's tweens at 1.5 seconds and shows the steady
 * particle at 2 seconds, but it hides only the entry particles and leaves lightShadow and rotation
 * untouched.
 */
using System.Collections;

using UnityEngine;

public class FeverLv4 : FeverLv
{
    public UISprite normalParticle;

    public UISprite sprite;
    public UISprite particles;
    public UISprite lightShadow;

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
        particles.enabled = false;
    }

    public override IEnumerator NormalAnimation()
    {
        yield return new WaitForSeconds(2);

        normalParticle.enabled = true;
    }

}
