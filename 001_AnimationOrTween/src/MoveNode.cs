/*
 * Runs a slider note, where a clone made by DrawLine moves its movePoint along a point path with
 * iTween, possibly back and forth, while the player holds. A timely press goes to MovePress, which
 * judges the start through CheckClick and starts the path. If no press arrives 0.3 s after the
 * approach tween finishes, NoClick starts the path with a miss. While moving, Update watches for
 * release and scores the start result or a miss depending on release timing. If the hold outlasts
 * the last pass, it scores by whether the player actually moved. MoveTweenEvent chains repeat
 * passes and flags the end through aniOverTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class MoveNode : BaseNode
{
    private Transform startPoint;

    private Transform endPoint;

    private Transform movePoint;

    /// <summary>
    /// Audio time at which the path should end, set in MovePress. After a missed start it keeps its
    /// negative default, so any release passes the timing check but clickResult is already miss.
    /// </summary>
    private float moveOverTime = -9999.9f;

    private MoveState moveState;

    /// <summary>
    /// Ensures only one of MovePress and NoClick starts the path.
    /// </summary>
    private bool firstPress = true;

    private float moveSpeed = 1;

    private List<Vector3> pointList;

    /// <summary>
    /// Sum of squared touch deltas while held; above 5 counts as real sliding. Autoplay and mouse
    /// input force it to 6.
    /// </summary>
    private float moveDis;

    /// <summary>
    /// Example: a path ending at audio time 12.0 with release at 11.8 gives 0.2 &lt; 0.26, so the
    /// start result stands. Release at 11.5 gives 0.5, which is a miss.
    /// </summary>
    public static float releaseErrorTime = .26f;

    /// <summary>
    /// Set to 0 by MoveTweenEvent after the last pass; Update then scores or destroys the node.
    /// </summary>
    private float aniOverTime = -999999f;

    protected override void ChildStart()
    {
        circleTweens = new List<UITweener>();
        movePoint = transform.FindChild("movePoint");
        circleTweens.Add(movePoint.GetComponentInChildren<TweenScale>());
        startPoint = transform.FindChild("startPoint");
        circleTweens.Add(startPoint.GetComponentInChildren<TweenScale>());
        endPoint = transform.FindChild("endPoint");
        circleTweens.Add(endPoint.GetComponentInChildren<TweenScale>());
        // Only the first tween, movePoint's scale tween, is started here.
        circleTweens[0].Play(true);

        if (musicController.gameProps!=null&&musicController.gameProps.hiflashProp!=null&&musicController.gameProps.hiflashProp.CheckUsed())
        {
            musicController.gameProps.hiflashProp.InstantiateEffect(movePoint);
        }
    }

    void Update()
    {
        // Path finished: still in Move means the player held to the end, so it scores by movement.
        // MoveOut means the node was already scored on release and only needs destroying.
        if (aniOverTime >= 0)
        {
            if (moveState == MoveState.Move)
            {
                if (moveDis > 5)
                {
                    AlertScore(clickResult, movePoint.transform.position);
                }
                else
                {
                    AlertScore(DanceResult.miss, movePoint.transform.position);
                }

                Destroy(gameObject);
            }
            else if (moveState == MoveState.MoveOut)
            {
                Destroy(gameObject);
            }
        }
        else if (moveState == MoveState.Move)
        {
            if (Application.platform == RuntimePlatform.Android ||
                Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // On touch devices, lifting every finger ends the hold.
                if (Input.touchCount < 1 && !LoadManager.isAutoPlay)
                {
                    if (moveOverTime-musicController.audioSource.time < releaseErrorTime)
                    {
                        AlertScore(clickResult, movePoint.transform.position);
                    }
                    else
                    {
                        AlertScore(DanceResult.miss, movePoint.transform.position);
                    }
                    moveState = MoveState.MoveOut;
                }

                if (LoadManager.isAutoPlay)
                {
                    moveDis = 6;
                }

                //防止静止
                foreach (var touch in Input.touches)
                {
                    // Only Moved-phase touches count; a 3-pixel drag adds 9 and already passes the
                    // threshold of 5.
                    if (touch.phase == TouchPhase.Moved)
                    {
                        moveDis += touch.deltaPosition.sqrMagnitude;
                    }
                }
            }
            else
            {
                if (Input.GetMouseButtonUp(0) && !LoadManager.isAutoPlay)
                {
                    AlertScore(moveOverTime-musicController.audioSource.time < releaseErrorTime ? clickResult : DanceResult.miss, movePoint.transform.position);
                    moveState = MoveState.MoveOut;
                }
                // Mouse input tracks no movement, so the threshold is always met.
                moveDis = 6;
            }
        }
    }

    /// <summary>
    /// Clones this node as a slider for hitObject. The first point places the clone, offset by
    /// depth/240, the last places endPoint, and every point goes into pointList. One hidden arrow
    /// is made per extra repeat, named arrow1 onward, alternating between end point (odd) and start
    /// point (even); with 3 repeats, arrow1 sits at the end and arrow2 at the start. Widget depths
    /// drop by 5 per unit of depth.z.
    /// </summary>
    public GameObject DrawLine(HitObjectsValues hitObject, Vector3 depth)
    {
        GameObject tempGo = (GameObject)Instantiate(gameObject);
        tempGo.transform.parent = transform.parent.parent;
        tempGo.SetActiveRecursively(true);
        tempGo.transform.localScale = Vector3.one * .85f;

        var node = tempGo.GetComponent<MoveNode>();
        node.isClone = true;

        node.pointList = new List<Vector3>();

        node.moveSpeed /= hitObject.mArrayMakePoints.Length;

        for (int i = 0; i < hitObject.mArrayMakePoints.Length; i++)
        {
            var pos = hitObject.mArrayMakePoints[i];
            if (i == 0)
            {
                tempGo.transform.position = pos + depth / 240;
            }
            else if (i == hitObject.mArrayMakePoints.Length - 1)
            {
                tempGo.transform.FindChild("endPoint").position = pos;
            }
            node.pointList.Add(pos);
        }

        var arrow = tempGo.transform.FindChild("arrow").gameObject;
        arrow.SetActiveRecursively(false);
        arrow.transform.localPosition = Vector3.zero;
        for (int i = 1; i < hitObject.mRepeatTimes; i++)
        {
            var go = (GameObject)Instantiate(arrow);
            go.name = "arrow" + i;
            go.transform.parent = tempGo.transform;
            go.transform.localScale = Vector3.one;
            go.transform.position = i % 2 == 1
                ? hitObject.mArrayMakePoints[hitObject.mArrayMakePoints.Length - 1]
                : hitObject.mArrayMakePoints[0];
            go.transform.localPosition += Vector3.forward;
            go.SetActiveRecursively(false);
        }

        node.hitObject = hitObject;

        // Started on the clone so the coroutine lives as long as the clone does.
        tempGo.GetComponent<MoveNode>().StartCoroutine(SetLineRenderer(tempGo, node.pointList,node.hitObject));

        var sprites = tempGo.GetComponentsInChildren<UIWidget>();

        foreach (var item in sprites)
        {
            item.depth -= 5 * (int)depth.z;

        }

        return tempGo;
    }

    /// <summary>
    /// Waits a frame, then reveals the line in ten steps of Count/10 points, one frame apart,
    /// keeping endPoint at the drawn tip. The last step adds the remainder: 25 points gives temp 2,
    /// steps growing to 18 points, then all 25 at once. With fewer than 10 points temp is 0 and the
    /// whole line appears at the last step. Afterwards arrow1 is shown when the slider repeats.
    /// </summary>
    private IEnumerator SetLineRenderer(GameObject tempGo, List<Vector3> pointList, HitObjectsValues hitObjects)
    {
        yield return 0;

        var tranEndPoint = tempGo.transform.FindChild("endPoint");
        var lineRenderer = tempGo.GetComponent<LineRenderer>();

        int temp = pointList.Count / 10;

        for (int i = 0; i < 10; i++)
        {
            if (i != 9)
            {
                yield return 0;
                lineRenderer.SetVertexCount((temp * i) + temp);
                for (int j = 0; j < temp; j++)
                {
                    lineRenderer.SetPosition((temp * i) + j, pointList[(temp * i) + j] + Vector3.forward * 10);
                }
                if (temp > 0) tranEndPoint.position = pointList[(temp * i) + temp - 1];
            }
            else
            {
                lineRenderer.SetVertexCount(pointList.Count);
                for (int j = (temp * i); j < pointList.Count; j++)
                {
                    lineRenderer.SetPosition(j, pointList[j] + Vector3.forward * 10);

                    tranEndPoint.position = pointList[pointList.Count - 1];
                }
            }
        }

        if (1 < hitObjects.mRepeatTimes)
        {
            GameObject tempArrow = tempGo.transform.FindChild("arrow" + 1).gameObject;
            if(null!=tempArrow)
                tempArrow.SetActiveRecursively(true);
        }
    }

    /// <summary>
    /// Passes started so far; the first pass, begun by MovePath, counts as 1.
    /// </summary>
    private int repeatIndex = 1;

    /// <summary>
    /// iTween completion callback. While passes remain, it destroys the arrow for the pass just
    /// ended and runs the next pass in reverse with the same per-pass time. It also shows the
    /// following arrow and plays a hit sound, or the miss sound after a missed start. Example: 3
    /// repeats over 1500 ms give 0.5 s passes, consuming arrow1 and arrow2; the fourth callback
    /// sets aniOverTime.
    /// </summary>
    private void MoveTweenEvent()
    {
        if (repeatIndex < hitObject.mRepeatTimes)
        {
            
            Destroy(transform.FindChild("arrow" + repeatIndex).gameObject);

            System.Collections.Hashtable param = new System.Collections.Hashtable();

            List<Vector3> tempList = new List<Vector3>();

            // Reversing in place runs this pass back the way it came and leaves pointList facing
            // the right way for the next reversal.
            pointList.Reverse();

            tempList.AddRange(pointList.ToArray());

            param.Add("path", tempList.ToArray());
            param.Add("easetype", iTween.EaseType.linear);
            param.Add("time", hitObject.mMoveTime / 1000f/hitObject.mRepeatTimes);
            param.Add("oncomplete", "MoveTweenEvent");
            param.Add("oncompletetarget", gameObject);
            iTween.MoveTo(movePoint.gameObject, param);
            repeatIndex++;

            if (repeatIndex < hitObject.mRepeatTimes)
            {
                GameObject tempArrow = transform.FindChild("arrow" + repeatIndex).gameObject;
                if (null != tempArrow) 
                    tempArrow.SetActiveRecursively(true);
            }


            AudioClip clip = musicController.hitNormal;
            //mAudioValue: 0x02为哨音，0x04为打鼓，0x08为拍手
            if(clickResult==DanceResult.miss)
            {
                clip = musicController.missClip;
            }
            else if (hitObject != null)
            {
                switch (hitObject.mAudioValue)
                {
                    case 2:
                        clip = musicController.hitWhistle;
                        break;
                    case 4:
                        clip = musicController.hitFinish;
                        break;
                    case 8:
                        clip = musicController.hitClap;
                        break;
                }
            }

            if (musicController.lowMachine)
            {
                UIKitAdapter.playSoundEffect(clip.name + ".wav", musicController.currMusic.SoundEffectValue);
            }
            else
            {
                musicController.audioPool.PlayOneShot(clip,musicController.currMusic.SoundEffectValue);
            }

        }else
        {
            aniOverTime = 0;
        }
        
    }
   
    /// <summary>
    /// Starts the first pass along pointList (mMoveTime ms split over mRepeatTimes) and the looping
    /// slide sound. A tick repeats every mTickTime seconds until the object is destroyed. Nodes
    /// without a pointList, which were not built by DrawLine, do nothing.
    /// </summary>
    private void MovePath()
    {
        if(pointList!=null)
        {
            System.Collections.Hashtable param = new System.Collections.Hashtable();

            List<Vector3> tempList = new List<Vector3>();
            tempList.AddRange(pointList.ToArray());

            param.Add("path", tempList.ToArray());
            param.Add("easetype", iTween.EaseType.linear);
            param.Add("time", hitObject.mMoveTime / 1000f / hitObject.mRepeatTimes);
            param.Add("oncomplete", "MoveTweenEvent");
            param.Add("oncompletetarget", gameObject);
            iTween.MoveTo(movePoint.gameObject, param);
            
            //sound
            audio.clip = musicController.sliderSlide;
            audio.Play();
            audio.volume = musicController.currMusic.SoundEffectValue;
            InvokeRepeating("PlaySliderSound", hitObject.mTickTime, hitObject.mTickTime);
        }
    }

    /// <summary>
    /// Only clones react: the finished tween's object is hidden, autoplay presses at once, and the
    /// 0.3 s grace timer starts.
    /// </summary>
    private void CircleTweensMoveEvent(UITweener tween)
    {
        if (!isClone) return;

        tween.gameObject.active = false;

        if (LoadManager.isAutoPlay)
        {
            MovePress(null);
        }

        StartCoroutine(NoClick());
    }

    /// <summary>
    /// When still unpressed after 0.3 s, the slider starts anyway and is scored as a miss at
    /// startPoint.
    /// </summary>
    private IEnumerator NoClick()
    {
        yield return new WaitForSeconds(.3f);
        if(firstPress)
        {
            firstPress = false;
            MovePath();
            clickResult = DanceResult.miss;
            moveState = MoveState.Move;
            AlertScore(clickResult, startPoint.transform.position);
        }
    }

    /// <summary>
    /// The first press judges the start from circleTweens[0], starts the path and records when it
    /// should end. For example, audio time 10.0 with mMoveTime 1500 gives moveOverTime 11.5.
    /// </summary>
    private void MovePress(GameObject go)
    {
        if (firstPress)
        {
            firstPress = false;
            moveState = MoveState.Move;

            CheckClick(circleTweens[0],go);

            MovePath();

            moveOverTime = musicController.audioSource.time + hitObject.mMoveTime/1000f;
        }
    }

    private void PlaySliderSound()
    {
        if (musicController.lowMachine)
        {
            UIKitAdapter.playSoundEffect(musicController.sliderTick.name + ".wav", musicController.currMusic.SoundEffectValue);
        }
        else
        {
            musicController.audioPool.PlayOneShot(musicController.sliderTick,musicController.currMusic.SoundEffectValue);
        }
    }
}
