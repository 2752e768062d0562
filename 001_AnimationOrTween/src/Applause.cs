/*
 * Counts uses of a clap prop capped at 20, using the same counter rules as the base prop. Each
 * accepted use spawns a looping hand-clap sprite animation at the given position, offset by
 * Vector3.back, under the given parent, and destroys it after 0.3 seconds. The 20th use passes the
 * prop to RemoveProps.
 */
using UnityEngine;

public class Applause : BaseProp
{
    public Applause(GameProps gameProps) : base(gameProps)
    {
        count = 20;
    }


    public bool UseProp(Vector3 vec, Transform parent)
    {

        if (index < count)
        {
            index++;

            if (index == count)
            {
                gameProps.RemoveProps(this);
            }


            GameObject go = (GameObject)Object.Instantiate(gameProps.propIconPerfab);
            var UiSprite = go.GetComponent<UISprite>();

            UiSprite.spriteName = "Toolkit_HandClap_001";
            go.GetComponent<UISpriteAnimation>().namePrefix = "Toolkit_HandClap_0";
            go.GetComponent<UISpriteAnimation>().loop = true;

            go.transform.position = vec + Vector3.back;
            go.transform.parent = parent;
            UiSprite.MakePixelPerfect();

            Object.Destroy(go, .3f);
            return true;
        }
        return false;
    }
}
