/*
 * Level 2 effect: the entry animation is stopped at 1.5 seconds as in FeverLv1, and the steady
 * particle is switched on at 2 seconds. Both times count from PlayActiveEffect, since the two
 * coroutines start together.
 */
using System.Collections;

using UnityEngine;

public class FeverLv2 : FeverLv
{
    public UISprite normalParticle;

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

    public override IEnumerator NormalAnimation()
    {
        yield return new WaitForSeconds(2);

        Debug.Log("Start normal animation!");
        normalParticle.enabled = true;
    }

}
