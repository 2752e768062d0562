/*
 * Handles a tap note. Clones made by InstantiateCircleNew judge a press through CheckClick, and a
 * clone still unpressed after its circle tween's duration plus 0.5 s scores itself as a miss.
 * Originals hold a queue of approach circles from InstantiateCircle, and each press judges the
 * oldest. OnPress fires the judgement on press or release depending on trigger, and in autoplay
 * NoClick presses automatically when the tween ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NormalNode : BaseNode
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


    /// <summary>
    /// OnPress acts only for OnPress and OnRelease; the other values never trigger a judgement.
    /// </summary>
    public Trigger trigger = Trigger.OnPress;

    private GameObject circle;

    protected override void ChildStart()
    {
        circle = transform.FindChild("Circle").gameObject;
        if (isClone)
        {
            var ts = circle.GetComponent<TweenScale>();
            circleTweens.Add(ts);
            StartCoroutine(NoClick(ts, ts.duration));
        }
    }

    public void ResetCircleTweens()
    {
        // Iterates over a copy so entries can be removed during the loop.
        foreach (var item in circleTweens.ToArray())
        {
            circleTweens.Remove(item);
            Destroy(item.gameObject);
        }
    }

    void OnClickBaseNode(GameObject go)
    {
        // A press with no circle queued is ignored.
        if (circleTweens.Count > 0)
        {
            CheckClick(circleTweens[0],go);
        }
        
    }



    private void OnPress(bool isPressed)
    {
        if (enabled)
        {
            if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))
            {
                OnClickBaseNode(gameObject);
            }
        }
    }

    public void InstantiateCircle()
    {
        // The copy sits at the node's centre and, being named "Circle(Clone)", later takes
        // RemoveCircle's first branch.
        var go = (GameObject)Instantiate(circle, Vector3.zero, Quaternion.identity);
        go.SetActive(true);
        var ts = go.GetComponent<TweenScale>();
        circleTweens.Add(ts);
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        StartCoroutine(NoClick(ts, ts.duration));
    }

    /// <summary>
    /// Spawns a clone at the hit's first original point, offset by depth/240, and hides its Label
    /// and fire. Widget depths are lowered by 5 per unit of depth.z, so a depth.z of 2 lowers each
    /// by 10. The hiflash effect is added while that prop still has uses.
    /// </summary>
    public GameObject InstantiateCircleNew(HitObjectsValues hitObject, Vector3 depth)
    {
        var origin = hitObject.mListOrigPoints[0];

        var tempGo = (GameObject)Instantiate(gameObject, origin + depth / 240, Quaternion.identity);
        tempGo.transform.parent = transform.parent.parent;
        tempGo.SetActiveRecursively(true);
        tempGo.transform.localScale = Vector3.one * .85f;


        var node = tempGo.GetComponent<NormalNode>();
        node.isClone = true;
        node.hitObject = hitObject;
        tempGo.transform.FindChild("Label").gameObject.SetActiveRecursively(false);
        tempGo.transform.FindChild("fire").gameObject.SetActiveRecursively(false);

        var sprites = tempGo.GetComponentsInChildren<UIWidget>();

        foreach (var item in sprites)
        {
            item.depth -= 5 * (int)depth.z;
        }

        if (musicController.gameProps.hiflashProp!=null && musicController.gameProps.hiflashProp.CheckUsed())
        {
            musicController.gameProps.hiflashProp.InstantiateEffect(tempGo.transform);
        }

        return tempGo;
    }

    /// <summary>
    /// In autoplay, presses after the tween duration, then waits a further duration plus 0.5 s. For
    /// originals, ts uses Unity's null test, so a circle already destroyed by a press is skipped
    /// and a live one is scored as a miss.
    /// </summary>
    private IEnumerator NoClick(TweenScale ts,float t)
    {
        if (LoadManager.isAutoPlay)
        {
            yield return new WaitForSeconds(t);
            OnClickBaseNode(gameObject);
        }
        yield return new WaitForSeconds(t + .5f);

        if (isClone)
        {
            // clickResult is still none when the clone was never pressed: it is a miss.
            if (clickResult == DanceResult.none)
            {
                gameObject.SetActiveRecursively(false);
                AlertScore(DanceResult.miss, transform.position);

                RemoveCircle(ts);
            }
            else
            {
                yield return null;
            }
        }
        else if (ts != null)
        {
            clickResult = DanceResult.miss;
            AlertScore(clickResult, transform.position);
            
            RemoveCircle(ts);
        }
    }

    private void OnActive()
    {
        if(!isClone)
            transform.FindChild("fire").gameObject.active = false;
    }
}
