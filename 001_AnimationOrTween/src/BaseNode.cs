/*
 * Judges a player's hit on a rhythm-game note and produces all feedback for it. CheckClick turns
 * timing into a DanceResult and passes it to AlertScore. For originals, timing is how far the
 * circle tween has run; for clones, it is closeness to the expected hit time. AlertScore plays a
 * sound, floats a score label and lets the game's props soften misses or boost scores. It also
 * updates combo, HP and total in the score processor and refreshes the info panel. Non-clone nodes
 * also fill or drain a power gauge on every base node, and subclasses hook in through ChildStart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MusicManager;

public class BaseNode : MonoBehaviour
{
    /// <summary>
    /// Lower edge of the top timing band in CheckClick; it has no initialiser, so it is 0 unless
    /// assigned.
    /// </summary>
    public static float fantastic;

    /// <summary>
    /// Bands are tested top down: between perfect and fantastic is perfect, between goodfect and
    /// perfect is good, and anything else that is not fantastic is a miss.
    /// </summary>
    public static float perfect = 0.90f;

    public static float goodfect = 0.8f;

    protected HitObjectsValues hitObject;

    protected List<UITweener> circleTweens;

    /// <summary>
    /// NormalNode reads DanceResult.none here as "this clone was never pressed".
    /// </summary>
    protected DanceResult clickResult;

    /// <summary>
    /// True on copies made by DrawLine or InstantiateCircleNew. Clones time hits from circleTime
    /// and are destroyed after judging, while originals keep their circles and drive the power
    /// gauge.
    /// </summary>
    protected bool isClone = false;

    public MusicController musicController;

    public AbilityType abilityType;

    /// <summary>
    /// Name of a child object marking a skill on this node. AlertScore always destroys that child
    /// and clears the name, but applies the skill through UseProps only when the hit scored.
    /// </summary>
    [HideInInspector]
    public string prop = string.Empty;

    /// <summary>
    /// Expected hit time for clones, set in Start; the large negative default is only read by
    /// clones, which overwrite it.
    /// </summary>
    private float circleTime = -9990f;

    private Queue<int> m_comboQueue = new Queue<int>();


    void Start()
    {
        circleTweens = new List<UITweener>();

        // Runs after circleTweens exists so subclasses can fill it; MoveNode swaps in a list of
        // its own.
        ChildStart();

        if (isClone)
        {
            // Example: Start at time 10 with speedRate 1.5 makes the clone due at 11.5.
            circleTime = Time.time + LoadManager.speedRate;
        }
    }

    protected virtual void ChildStart()
    {

    }

    protected void CheckClick(UITweener ts,GameObject go)
    {
        var time = ts.tweenFactor / ts.duration;
        if (isClone)
        {
            // For clones the value is 1 minus the distance in seconds from circleTime, so 1 is
            // exactly on time and pressing 0.15 s early or late gives 0.85.
            time = 1 - Mathf.Abs(circleTime - Time.time);
        }

        if (MyUtil.BetweenFloat(time, fantastic, 1))
        {
            clickResult = DanceResult.fantastic;
        }
        else if (MyUtil.BetweenFloat(time, perfect, fantastic))
        {
            clickResult = DanceResult.perfect;
        }
        else if (MyUtil.BetweenFloat(time, goodfect, perfect))
        {
            clickResult = DanceResult.good;
            // A good hit is raised to perfect when the perfectShow prop exists and accepts a use.
            if (musicController.gameProps.perfectShow != null && musicController.gameProps.perfectShow.UseProp(transform.position,musicController.statePanel))
            {
                clickResult = DanceResult.perfect;
            }
        }
        else
        {
            clickResult = DanceResult.miss;

        }

        AlertScore(clickResult, transform.position);

        if (isClone)
        {
            // Clone NormalNodes hide the pressed object and destroy themselves. Every clone also
            // destroys the judged circle and drops it from circleTweens.
            if (GetType() == typeof(NormalNode))
            {
                go.SetActiveRecursively(false);
                Destroy(gameObject);
            }
               
            
            Destroy(ts.gameObject);
            circleTweens.Remove(ts);
        }
        else
        {
            RemoveCircle(ts);
        }
    }

    /// <summary>
    /// Returns at once on null. If ts is not named exactly "Circle", the oldest entry of
    /// circleTweens (index 0) is destroyed, which is not necessarily ts. Circles copied with
    /// Instantiate carry Unity's "(Clone)" name suffix, so they take this branch. A "Circle" tween
    /// on a clone destroys the whole node, and on an original nothing happens.
    /// </summary>
    protected void RemoveCircle(UITweener ts)
    {
        if (ts == null)
        {
            return;
        }

        if (ts.name != "Circle")
        {
            Destroy(circleTweens[0].gameObject);
            circleTweens.Remove(circleTweens[0]);
        }
        else if (isClone)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// For hits, the score argument is replaced by the computed score. After the switch, any zero
    /// score takes the miss path at the end: HP loss and a hidden label.
    /// </summary>
    protected void AlertScore(DanceResult danceResult, Vector3 pos, int score = 0)
    {
        if (danceResult == DanceResult.miss)
        {
            if (musicController.lowMachine)
            {
                // On lowMachine the sound is played by file name through UIKitAdapter instead of
                // the pooled AudioSource.
                UIKitAdapter.playSoundEffect(musicController.missClip.name + ".wav", musicController.currMusic.SoundEffectValue);
            }
            else
            {
                musicController.audioPool.PlayOneShot(musicController.missClip,
                musicController.currMusic.SoundEffectValue);
            }
            
        }
        else
        {
            var clip = musicController.hitNormal;

            if (hitObject != null)
            {
                // Values other than 2, 4 and 8 keep hitNormal.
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
                musicController.audioPool.PlayOneShot(clip,
                    musicController.currMusic.SoundEffectValue);
            }
            
        }

        var go = (GameObject)Instantiate(musicController.scoreGroupPrefab);
        go.transform.parent = musicController.statePanel;
        go.transform.position = pos;
        // The world position is set first, then nudged one local unit along -z.
        go.transform.localPosition -= Vector3.forward;
        go.transform.localScale = Vector3.one;

        var tweenPosition = go.GetComponent<TweenPosition>();
        tweenPosition.from = go.transform.localPosition;
        // Floats the label 100 local units upward over one second.
        tweenPosition.to = new Vector3(tweenPosition.from.x, tweenPosition.from.y + 100, tweenPosition.from.z);
        tweenPosition.duration = 1f;
        tweenPosition.Reset();
        tweenPosition.Play(true);

        var com = go.transform.FindChild("Sprite").GetComponent<UISprite>();

        #region bad better best
        switch (danceResult)
        {
            case DanceResult.miss:
                com.spriteName = "main game score_miss_hd2";

                // If perfectShow still accepts a use, BreakProp then exhausts it, so a miss ends
                // that prop.
                if (musicController.gameProps.perfectShow != null && musicController.gameProps.perfectShow.UseProp())
                {
                    musicController.gameProps.perfectShow.BreakProp();
                }

                // lightBool means the light curtain did not absorb the miss. The super curtain is
                // only tried when the plain one failed, because !lightBool short-circuits. The
                // miss counts (combo reset, miss tally, 0 queued) only when neither curtain
                // accepts a use; otherwise 1 is queued as for a hit.
                bool lightBool = musicController.gameProps.lightCurtain == null || !musicController.gameProps.lightCurtain.UseProp(pos,musicController.statePanel);
                bool superLightBool = !lightBool || musicController.gameProps.superLightCurtain == null || !musicController.gameProps.superLightCurtain.UseProp(pos,musicController.statePanel);
                if (lightBool && superLightBool)
                {
                    musicController.scoreProcesser.mComboCount.SafeValue = 0;
                    musicController.scoreProcesser.AppendMissCount(1);
                    Debug.Log("append miss!");
                    musicController.comboQueue.Enqueue(0);
                }
                else
                {
                    musicController.comboQueue.Enqueue(1);
                }
                break;

            case DanceResult.good:
                // Every hit queues 1. It scores with useProp set when the applause prop accepts a
                // use; the perfect case keeps the prefab's sprite.
                musicController.comboQueue.Enqueue(1);
                com.spriteName = "main game score_good_hd";
                score = GoodScore(musicController.gameProps.applause != null && musicController.gameProps.applause.UseProp(pos,musicController.statePanel));
                break;

            case DanceResult.perfect:
                musicController.comboQueue.Enqueue(1);
                score = PrefectScore(musicController.gameProps.applause != null && musicController.gameProps.applause.UseProp(pos,musicController.statePanel));
                break;

            case DanceResult.fantastic:
                musicController.comboQueue.Enqueue(1);
                com.spriteName = "main game score_fantastic_blue_hd";
                score = FantasticScore(musicController.gameProps.applause != null && musicController.gameProps.applause.UseProp(pos,musicController.statePanel));
                break;
        }
        #endregion

        BasePowerCtrl(danceResult);

        com.MakePixelPerfect();

        // A non-zero score shows "+score" and a star and adds HP, adding it a second time when
        // hiflashProp accepts a use. A zero score costs HP and hides the label instead.
        if (score != 0)
        {
            go.transform.FindChild("Label").GetComponent<UILabel>().text = "+" + score;
            GameObject go2 = (GameObject)Instantiate(musicController.starPrefab);
            go2.transform.parent = musicController.statePanel;
            go2.transform.position = pos;
            go2.transform.localPosition -= Vector3.forward;
            go2.transform.localScale = Vector3.one;

            musicController.scoreProcesser.AddHp(abilityType, danceResult);
            if (musicController.gameProps.hiflashProp != null && musicController.gameProps.hiflashProp.UseProp())
            {
                musicController.scoreProcesser.AddHp(abilityType, danceResult);
            }

            // The skill is applied before its marker is removed, so it fires at most once per
            // node.
            if (!string.IsNullOrEmpty(prop))
            {
                musicController.gameProps.UseProps(this, prop);  //技能实现
                Destroy(transform.FindChild(prop).gameObject);
                prop = string.Empty;
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(prop))
            {
                Destroy(transform.FindChild(prop).gameObject);
                prop = string.Empty;
            }

            musicController.scoreProcesser.MissLoseHp(abilityType);
            go.transform.FindChild("Label").gameObject.active = false;
        }
        musicController.scoreProcesser.AppendTotalScore(score);

        if (musicController.uiInfoPanel != null)
        {
            musicController.uiInfoPanel.SetCombosNum(musicController.scoreProcesser.mComboCount.SafeValue);
            musicController.uiInfoPanel.SetTotalScore(musicController.scoreProcesser.mTotalScore.SafeValue);
            musicController.uiInfoPanel.SetScoreProgress(musicController.scoreProcesser.GetScoreLevel(), musicController.scoreProcesser.GetLevelProgress());
        }
    }

    /// <summary>
    /// Clones leave the gauge alone. Each judgement moves every base node's "full" fill by 0.1.
    /// Misses also hide "fire", and hits show it only once fillAmount reads exactly 1.
    /// </summary>
    private void BasePowerCtrl(DanceResult danceResult)
    {
        if (isClone)
        {
            return;
        }
        if(danceResult == DanceResult.miss)
        {
            //fill down .1f  //fire hide;
            foreach (var item in musicController.baseNodes)
            {
                item.transform.FindChild("full").GetComponent<UISprite>().fillAmount -= .1f;
                item.transform.FindChild("fire").gameObject.active = false;
            }
        }
        else
        {
            //fill up .1f, //fire show;
            foreach (var item in musicController.baseNodes)
            {
                item.transform.FindChild("full").GetComponent<UISprite>().fillAmount += .1f;
                if (item.transform.FindChild("full").GetComponent<UISprite>().fillAmount == 1)
                {
                    item.transform.FindChild("fire").gameObject.active = true;
                }
            }
        }
    }

    /// <summary>
    /// Each scoring helper pre-increments the combo before asking for the base score, so the first
    /// hit after a miss reset scores as combo 1. The ability bonus is added on top. Without a score
    /// processor it returns 0 and the combo is untouched.
    /// </summary>
    protected int FantasticScore(bool useProp)
    {
        if (musicController.scoreProcesser == null)
        {
            return 0;
        } 
        var score = musicController.scoreProcesser.GetScoreFantastic(++musicController.scoreProcesser.mComboCount.SafeValue, isClone, useProp);
        score += GetAbilityScore(useProp);
        return score;
    }

    protected int PrefectScore(bool useProp)
    {
        if (musicController.scoreProcesser == null)
        {
            return 0;
        }
        var score = musicController.scoreProcesser.GetScorePerfect(++musicController.scoreProcesser.mComboCount.SafeValue, isClone, useProp);
        score += GetAbilityScore(useProp);
        return score;
    }

    protected int GoodScore(bool useProp)
    {
        if (musicController.scoreProcesser == null)
        {
            return 0;
        }
        var score = musicController.scoreProcesser.GetScoreGood(++musicController.scoreProcesser.mComboCount.SafeValue, isClone, useProp);
        score += GetAbilityScore(useProp);
        return score;
    }

    /// <summary>
    /// Adds an attribute bonus only while MusicController.useAttribute is on, picked by
    /// abilityType; other types add 0. For example, a bonus of 30 becomes 60 when useProp is set.
    /// </summary>
    private int GetAbilityScore(bool useProp)
    {
        var score = 0;
        if (MusicController.useAttribute)
        {
            switch (abilityType)
            {
                case AbilityType.Dance:
                    score += musicController.scoreProcesser.GetScoreAttrDance(isClone, useProp);
                    break;
                case AbilityType.Show:
                    score += musicController.scoreProcesser.GetScoreAttrShow(isClone, useProp);
                    break;
                case AbilityType.Sing:
                    score += musicController.scoreProcesser.GetScoreAttrSing(isClone, useProp);
                    break;
            }
            //技能双倍加分
            if (useProp)
                score += score;
        }
        return score;
    }
}
