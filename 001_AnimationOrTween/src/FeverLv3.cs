/*
 * Level 3 effect: at 1.5 seconds it disables the sprite's tweeners, snaps it to pixel-perfect size
 * and white, and hides both the entry particles and the light shadow, leaving rotation as the
 * tweens left it. At 2 seconds it shows the steady particle.
 */
using System.Collections;

using UnityEngine;

public class FeverLv3 : FeverLv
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
        lightShadow.enabled = false;
    }

    public override IEnumerator NormalAnimation()
    {
        yield return new WaitForSeconds(2);

        normalParticle.enabled = true;
    }

}
