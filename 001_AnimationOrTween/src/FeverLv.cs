/*
 * Base for fever-level effects: PlayActiveEffect starts the entry and steady coroutines in
 * parallel, and both default to ending at once.
 */
using System.Collections;

using UnityEngine;

public class FeverLv : MonoBehaviour
{
    public void PlayActiveEffect()
    {
        StartCoroutine(StartAnimation());
        StartCoroutine(NormalAnimation());
    }

    public virtual IEnumerator StartAnimation()
    {
        yield break;
    }

    public virtual IEnumerator NormalAnimation()
    {
        yield break;
    }
    
}
