/*
 * Keeps the score, hit tallies and health for one play of a song. The play is judged either by
 * attributes or by technique plus charm, as chosen by the static MusicController.useAttribute. The
 * caller reports each hit to one of the GetScore methods. Those methods update the technique or
 * attribute totals and tallies, and the caller adds its own running total through
 * AppendTotalScore. Health changes through AddHp, MissLoseHp and the per-frame
 * PerSecondLoseHpAndCheckLose, and the hp setter keeps it between 0 and the maximum. At the end,
 * GetCharmScore works out the charm bonus once, GetScoreLevel and GetLevelProgress grade the
 * result against mScoreLevelLine, and UploadScore sends everything as a '#'-separated string.
 * Reset clears the totals between plays.
 */
using UnityEngine;

public class ScoreProcesser
{
    public SafeInt songStar;
    public SongDiff songDiff;
    public SongAttr songPrefer;
    /// <summary>
    /// Grade thresholds. Entries 1 to 3 mark the lower bounds of C, B and A/S. GetLevelProgress
    /// also reads entry 0, and entry 4 when the grade is A.
    /// </summary>
    public int[] mScoreLevelLine;
    public SafeInt mSingValue;
    private SafeInt songSingValue;
    public SafeInt mDanceValue;
    private SafeInt songDanceVale;
    public SafeInt mShowValue;
    private SafeInt songShowValue;
    public SafeInt mComboCount;

    public SafeInt mTotalScoreTechn;
    public SafeInt mTotalScoreAttr;
    public SafeInt mtotalScoreCharm;

    public SafeInt ClickSings;
    public SafeInt ClickDances;
    public SafeInt ClickShows;

    public SafeInt maxCombos;

    /// <summary>
    /// The constructor sets only the maximum. _hp starts at 0 until a caller assigns hp.
    /// </summary>
    private float _hp;

    private int _maxHp = 1000;
    public int MaxHp
    {
        get
        {
            return _maxHp;
        }
        set
        {
            // Setting the maximum does not clamp the current hp again.
            _maxHp = value;
        }
    }
    public float hp
    {
        get
        {
            return _hp;
        }
        set
        {
            // Out-of-range values are clamped to the nearest bound. With a maximum of 1000,
            // assigning 1200 stores 1000 and assigning -30 stores 0. Because of this, hp is never
            // negative, and PerSecondLoseHpAndCheckLose treats exactly 0 as a loss.
            if (value < 0)
            {
                _hp = 0;
            }
            else if (value > _maxHp)
            {
                _hp = _maxHp;
            }
            else
            {
                _hp = value;
            }
        }
    }

    public SafeInt ClickGoodCount;
    public SafeInt ClickFantasticCount;
    public SafeInt ClickPerfectCount;
    public SafeInt ClickMissCount;

    //总分
    public SafeInt mTotalScore;

    public static SafeInt highScore;

    public SafeInt totalScoreAttrSing;
    public SafeInt totalScoreAttrDance;
    public SafeInt totalScoreAttrShow;

    public SafeInt totalScoreCharmRight;
    public SafeInt totalScoreCharmMiddle;
    public SafeInt totalScoreCharmLeft;
    /// <summary>
    /// Weights for the three charm slots, in the order right, middle, left, matching
    /// LoadManager.charm indexes 0, 1 and 2.
    /// </summary>
    public static float[] charmPower = new float[] { 0.5f, 1, 0.5f };

    /// <summary>
    /// Copies the song's sing, dance and show requirements and the player's matching values. Index
    /// 0 is sing, 1 is dance and 2 is show in both arrays. The hp argument becomes the maximum
    /// health only.
    /// </summary>
    public ScoreProcesser(Music music, int hp = 1000)
    {
        SetScoreLevelLine(music.ScoreLevels);
        songSingValue.SafeValue = music.AttrValues[0];
        songDanceVale.SafeValue = music.AttrValues[1];
        songShowValue.SafeValue = music.AttrValues[2];

        mSingValue.SafeValue = LoadManager.mAttrValues[0];
        mDanceValue.SafeValue = LoadManager.mAttrValues[1];
        mShowValue.SafeValue = LoadManager.mAttrValues[2];

        this.songDiff = music.songDiff;
        this.songPrefer = music.PreferAttr;
        this._maxHp = hp;
        this.songStar.SafeValue = music.SongStar;
    }
    /// <summary>
    /// Clears the per-play totals and tallies, and the charm, so GetCharmScore computes it again.
    /// It leaves hp as it is.
    /// </summary>
    public void Reset()
    {
        this.mComboCount.SafeValue = 0;
        this.mTotalScore.SafeValue = 0;
        this.mTotalScoreTechn.SafeValue = 0;
        this.mTotalScoreAttr.SafeValue = 0;

        this.ClickFantasticCount.SafeValue = 0;
        this.ClickPerfectCount.SafeValue = 0;
        this.ClickGoodCount.SafeValue = 0;
        this.ClickMissCount.SafeValue = 0;
        this.maxCombos.SafeValue = 0;

        this.ClickSings.SafeValue = 0;
        this.ClickDances.SafeValue = 0;
        this.ClickShows.SafeValue = 0;
        totalScoreAttrSing.SafeValue = 0;
        totalScoreAttrDance.SafeValue = 0;
        totalScoreAttrShow.SafeValue = 0;
        mtotalScoreCharm.SafeValue = 0;
        m_isCalculated = false;
    }
    public void SetScoreLevelLine(int[] levelLine)
    {
        // Stores the caller's array itself, not a copy, so later changes the caller makes to it
        // change the grading.
        this.mScoreLevelLine = levelLine;
    }
    /// <summary>
    /// Only this method raises the miss tally, which decides between grade A and grade S.
    /// MissLoseHp does not count misses.
    /// </summary>
    public void AppendMissCount(int count)
    {
        this.ClickMissCount.SafeValue+=count;
    }
    /// <summary>
    /// The comboCount parameter hides the field of the same name, so it is the caller's combo that
    /// updates maxCombos and scales the score. Example: a combo of 120 with 3 stars gives 50 + 2×10
    /// = 70, then 70×3/2 = 105. In attribute mode, climax raises that to 126. In technique mode, a
    /// prop raises it to 157, since 157.5 is truncated.
    /// </summary>
    public int GetScoreGood(int mComboCount, bool isClimaxMode,bool useProp)
    {
        ClickGoodCount.SafeValue++;
        if (mComboCount > this.maxCombos.SafeValue)
        {
            this.maxCombos.SafeValue = mComboCount;
        }
        int returnScore = 50 + mComboCount / 50 * 10;
        returnScore = returnScore * this.songStar.SafeValue / 2;
        // Climax counts only in attribute mode, and useProp counts only in technique mode. Each
        // flag is ignored in the other mode.
        if (MusicController.useAttribute)
        {
            returnScore = isClimaxMode ? (int)(returnScore * 1.2f) : returnScore;
        }
        else
        {
            if(useProp)
            {
                returnScore = (int)(returnScore * 1.5f);
            }
        }
        this.mTotalScoreTechn.SafeValue += returnScore;
        return returnScore;
    }

    /// <summary>
    /// Same as GetScoreGood, but with a base of 80.
    /// </summary>
    public int GetScorePerfect(int mComboCount, bool isClimaxMode,bool useProp)
    {
        ClickPerfectCount.SafeValue++;
        if (mComboCount > this.maxCombos.SafeValue)
        {
            this.maxCombos.SafeValue = mComboCount;
        }
        int returnScore = 80 + mComboCount / 50 * 10;
        returnScore = returnScore * this.songStar.SafeValue / 2;
        if (MusicController.useAttribute)
        {
            returnScore = isClimaxMode ? (int)(returnScore * 1.2f) : returnScore;
        }
        else
        {
            if (useProp)
            {
                returnScore = (int)(returnScore * 1.5f);
            }
        }
        this.mTotalScoreTechn.SafeValue += returnScore;
        return returnScore;
    }

    /// <summary>
    /// Same as GetScoreGood, but with a base of 100.
    /// </summary>
    public int GetScoreFantastic(int mComboCount, bool isClimaxMode, bool useProp)
    {
        ClickFantasticCount.SafeValue++;
        if (mComboCount > this.maxCombos.SafeValue)
        {
            this.maxCombos.SafeValue = mComboCount;
        }
        int returnScore = 100 + mComboCount / 50 * 10;
        returnScore = returnScore * this.songStar.SafeValue / 2;
        if (MusicController.useAttribute)
        {
            returnScore = isClimaxMode ? (int)(returnScore * 1.2f) : returnScore;
        }
        else
        {
            if (useProp)
            {
                returnScore = (int)(returnScore * 1.5f);
            }
        }
        this.mTotalScoreTechn.SafeValue += returnScore;

        return returnScore;
    }

    /// <summary>
    /// Example: a sing value of 16 gives (16+4)×2 = 40. Climax raises it to 48, and a
    /// sing-preferred song raises it to 57, with each step truncated. With a prop, the totals grow
    /// by 114, but the method still returns 57.
    /// </summary>
    public int GetScoreAttrSing(bool isClimaxMode,bool useProp)
    {
        ClickSings.SafeValue++;
        int returnScore = (this.mSingValue.SafeValue + 4) * 2;
        returnScore = isClimaxMode ? (int)(returnScore * 1.2f) : returnScore;
        returnScore = songPrefer == SongAttr.SongAttr_Sing ? (int)(returnScore * 1.2f) : returnScore;
        this.mTotalScoreAttr.SafeValue += useProp ? returnScore * 2 : returnScore;
        this.totalScoreAttrSing.SafeValue += useProp ? returnScore * 2 : returnScore;
        return returnScore;
    }

    public int GetScoreAttrDance(bool isClimaxMode,bool useProp)
    {
        ClickDances.SafeValue++;
        int returnScore = (this.mDanceValue.SafeValue + 4) * 2;
        returnScore = isClimaxMode ? (int)(returnScore * 1.2f) : returnScore;
        returnScore = songPrefer == SongAttr.SongAttr_Dance ? (int)(returnScore * 1.2f) : returnScore;
        this.mTotalScoreAttr.SafeValue += useProp ? returnScore * 2 : returnScore;
        this.totalScoreAttrDance.SafeValue += useProp ? returnScore * 2 : returnScore;
        return returnScore;
    }

    public int GetScoreAttrShow(bool isClimaxMode,bool useProp)
    {
        ClickShows.SafeValue++;
        int returnScore = (this.mShowValue.SafeValue + 4) * 2;
        returnScore = isClimaxMode ? (int)(returnScore * 1.2f) : returnScore;
        returnScore = (songPrefer == SongAttr.SongAttr_Show) ? (int)(returnScore * 1.2f) : returnScore;
        this.mTotalScoreAttr.SafeValue += useProp ? returnScore * 2 : returnScore;
        this.totalScoreAttrShow.SafeValue += useProp ? returnScore * 2 : returnScore;
        return returnScore;
    }
    /// <summary>
    /// The GetScore methods never add to mTotalScore, so the caller must add each hit's points
    /// here. Attribute-mode grading depends on this total.
    /// </summary>
    public void AppendTotalScore(int score)
    {
        this.mTotalScore.SafeValue += score;
    }
    /// <summary>
    /// Grades against entries 1 to 3 of mScoreLevelLine: below 1 is D, below 2 is C, below 3 is B,
    /// and otherwise A if any miss was recorded, or S if none. With lines {0, 1000, 2000, 3000,
    /// 4000} and a score of 2500, the grade is B. In technique mode the score is technique plus
    /// charm, and charm stays 0 until GetCharmScore runs.
    /// </summary>
    public ScoreLevel GetScoreLevel()
    {
        ScoreLevel levelName = ScoreLevel.Level_D;
        if (MusicController.useAttribute)
        {
            if (mScoreLevelLine[1] > this.mTotalScore.SafeValue)
            {
                levelName = ScoreLevel.Level_D;
            }
            else if (mScoreLevelLine[2] > this.mTotalScore.SafeValue)
            {
                levelName = ScoreLevel.Level_C;
            }
            else if (mScoreLevelLine[3] > this.mTotalScore.SafeValue)
            {
                levelName = ScoreLevel.Level_B;
            }
            else if (mScoreLevelLine[3] <= this.mTotalScore.SafeValue)
            {
                if (ClickMissCount.SafeValue > 0)
                {
                    levelName = ScoreLevel.Level_A;
                }
                else
                {
                    levelName = ScoreLevel.Level_S;
                }
            }
        }
        else
        {
            if (mScoreLevelLine[1] > this.mTotalScoreTechn.SafeValue + this.mtotalScoreCharm.SafeValue)
            {
                levelName = ScoreLevel.Level_D;
            }
            else if (mScoreLevelLine[2] > this.mTotalScoreTechn.SafeValue + this.mtotalScoreCharm.SafeValue)
            {
                levelName = ScoreLevel.Level_C;
            }
            else if (mScoreLevelLine[3] > this.mTotalScoreTechn.SafeValue + this.mtotalScoreCharm.SafeValue)
            {
                levelName = ScoreLevel.Level_B;
            }
            else if (mScoreLevelLine[3] <= this.mTotalScoreTechn.SafeValue + this.mtotalScoreCharm.SafeValue)
            {
                if (ClickMissCount.SafeValue > 0)
                {
                    levelName = ScoreLevel.Level_A;
                }
                else
                {
                    levelName = ScoreLevel.Level_S;
                }
            }
        }
        return levelName;
    }
    /// <summary>
    /// In attribute mode, the gain is the base value scaled by the player's share of the combined
    /// attribute, using integer division. Example: on a normal song, a perfect hit with a player
    /// value of 30 and a song value of 20 gains 150×30/50 = 90. The player and song values must not
    /// add up to zero. In technique mode the base is added as it is. Results and difficulties not
    /// listed leave the base at 0.
    /// </summary>
    public void AddHp(AbilityType abilityTpye, DanceResult danceResult)
    {
        if (MusicController.useAttribute)
        {
            int nowAttrValue = 0;
            int songAttrValue = 0;
            int baseValue = 0;
            switch (abilityTpye)
            {
                case AbilityType.Sing:
                    nowAttrValue = this.mSingValue.SafeValue;
                    songAttrValue = this.songSingValue.SafeValue;
                    break;
                case AbilityType.Show:
                    nowAttrValue = this.mShowValue.SafeValue;
                    songAttrValue = this.songShowValue.SafeValue;
                    break;
                case AbilityType.Dance:
                    nowAttrValue = this.mDanceValue.SafeValue;
                    songAttrValue = this.songDanceVale.SafeValue;
                    break;
            }
 
            switch (songDiff)
            {
                case SongDiff.Diff_Hard:
                    switch (danceResult)
                    {
                        case DanceResult.fantastic:
                            baseValue = 100;
                            break;
                        case DanceResult.awsome:
                            baseValue = 300;
                            break;
                        case DanceResult.perfect:
                            baseValue = 80;
                            break;
                        case DanceResult.good:
                            baseValue = 30;
                            break;
                        default: break;
                    }
                    break;
                case SongDiff.Diff_Normal:
                    switch (danceResult)
                    {
                        case DanceResult.fantastic:
                            baseValue = 150;
                            break;
                        case DanceResult.awsome:
                            baseValue = 250;
                            break;
                        case DanceResult.perfect:
                            baseValue = 150;
                            break;
                        case DanceResult.good:
                            baseValue = 40;
                            break;
                        default: break;
                    }
                    break;
            }

            // The result is an integer quotient, so any remainder is dropped before it is added to
            // the float hp.
            hp += ((baseValue * nowAttrValue) / (nowAttrValue + songAttrValue));
        }
        else
        {
            int baseValue = 0;
            switch (songDiff)
            {
                case SongDiff.Diff_Hard:
                    switch (danceResult)
                    {
                        case DanceResult.fantastic:
                            baseValue = 70;
                            break;
                        case DanceResult.awsome:
                            baseValue = 300;
                            break;
                        case DanceResult.perfect:
                            baseValue = 56;
                            break;
                        case DanceResult.good:
                            baseValue = 30;
                            break;
                        default: break;
                    }
                    break;
                case SongDiff.Diff_Normal:
                    switch (danceResult)
                    {
                        case DanceResult.fantastic:
                            baseValue = 75;
                            break;
                        case DanceResult.awsome:
                            baseValue = 250;
                            break;
                        case DanceResult.perfect:
                            baseValue = 75;
                            break;
                        case DanceResult.good:
                            baseValue = 35;
                            break;
                        default: break;
                    }
                    break;
            }
            hp += baseValue;
        }
    }
    //miss
    public void MissLoseHp(AbilityType abilityTpye)
    {
        if (MusicController.useAttribute)
        {
            int baseValue = 0;
            int constValue = 0;
            switch (songDiff)
            {
                case SongDiff.Diff_Normal:
                    baseValue = 140;
                    constValue = 60;
                    break;
                case SongDiff.Diff_Hard:
                    baseValue = 160;
                    constValue = 40;
                    break;
            }
            switch (abilityTpye)
            {
                case AbilityType.Dance:
                    hp = hp - baseValue + (constValue * mDanceValue.SafeValue / (mDanceValue.SafeValue + songDanceVale.SafeValue));
                    break;
                case AbilityType.Show:
                    hp = hp - baseValue + (constValue * mShowValue.SafeValue / (mShowValue.SafeValue + songShowValue.SafeValue));
                    break;
                case AbilityType.Sing:
                    hp = hp - baseValue + (constValue * mSingValue.SafeValue / (mSingValue.SafeValue + songSingValue.SafeValue));
                    break;
            }
        }
        else
        {
            switch (songDiff)
            {
                case SongDiff.Diff_Normal:
                    hp -= 100;
                    break;
                case SongDiff.Diff_Hard:
                    hp -= 120;
                    break;
            }
        }
    }
    private float intervalTime;
    /// <summary>
    /// Call this once per frame. During a break there is no drain, but the slider is still
    /// refreshed and the loss check still runs. Returns true once hp has reached 0.
    /// </summary>
    public bool PerSecondLoseHpAndCheckLose(UISlider hpSlider, bool breakTime)
    {
        if (!breakTime)
        {
            intervalTime += Time.deltaTime;
            int sumValue = 20;
            // At most one drain per call, and the time that has built up is discarded, not carried
            // over. At 60 fps, four frames (about 0.067 s) pass the 0.05 s threshold, so there are
            // about 15 drains per second. That is 4×15 = 60 hp on hard, or 3×15 = 45 on normal,
            // since 70/20 is 3 in integer division.
            if (intervalTime > (1.0 / sumValue))
            {
                switch (songDiff)
                {
                    case SongDiff.Diff_Hard:
                        hp = hp - (80 / sumValue);
                        break;
                    case SongDiff.Diff_Normal:
                        hp = hp - (70 / sumValue);
                        break;
                }
                intervalTime = 0;
            }
        }
        SetHpSlider(hpSlider);
        if (hp > 0)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// The thumb switches to warning art as health falls. For example, 250 out of 1000 gives 0.25,
    /// which uses Alarm1, and anything below 0.1 uses Alarm2.
    /// </summary>
    public void SetHpSlider(UISlider hpSlider)
    {
        hpSlider.sliderValue = _hp / _maxHp;
        UISprite hpSliderThumbSprite = hpSlider.thumb.GetComponentInChildren<UISprite>();
        if (hpSliderThumbSprite != null)
        {
            if (hpSlider.sliderValue < 0.1f)
            {
                hpSliderThumbSprite.spriteName = "main game Power_Alarm2_hd";
            }
            else if (hpSlider.sliderValue < 0.3f)
            {
                hpSliderThumbSprite.spriteName = "main game Power_Alarm1_hd";
            }
            else
            {
                hpSliderThumbSprite.spriteName = "main game Power_Arrow_hd";
            }
        }
    }

    /// <summary>
    /// Returns how far the score has moved through its current grade band, clamped to the range 0
    /// to 1. The A band runs from entry 3 to entry 4, and S always gives 0. With lines {0, 1000,
    /// 2000, 3000, 4000}, a score of 2500 is in band B and gives (2500−2000)/(3000−2000) = 0.5.
    /// </summary>
    public float GetLevelProgress()
    {
        ScoreLevel levelName=this.GetScoreLevel();
        float progress = 0;
        if (MusicController.useAttribute)
        {
            if (levelName == ScoreLevel.Level_D)
            {
                progress = ((float)(this.mTotalScore.SafeValue - this.mScoreLevelLine[0]) / (float)(this.mScoreLevelLine[1] - this.mScoreLevelLine[0]));
            }
            else if (levelName == ScoreLevel.Level_C)
            {
                progress = ((float)(this.mTotalScore.SafeValue - this.mScoreLevelLine[1]) / (float)(this.mScoreLevelLine[2] - this.mScoreLevelLine[1]));
            }
            else if (levelName == ScoreLevel.Level_B)
            {
                progress = ((float)(this.mTotalScore.SafeValue - this.mScoreLevelLine[2]) / (float)(this.mScoreLevelLine[3] - this.mScoreLevelLine[2]));
            }
            else if (levelName == ScoreLevel.Level_A)
            {
                progress = ((float)(this.mTotalScore.SafeValue - this.mScoreLevelLine[3]) / (float)(this.mScoreLevelLine[4] - this.mScoreLevelLine[3]));
            }
            else if (levelName == ScoreLevel.Level_S)
            {
                progress = 0;
            }
        }
        else
        {
            if (levelName == ScoreLevel.Level_D)
            {
                progress = ((float)(this.mTotalScoreTechn.SafeValue + mtotalScoreCharm.SafeValue - this.mScoreLevelLine[0]) / (float)(this.mScoreLevelLine[1] - this.mScoreLevelLine[0]));
            }
            else if (levelName == ScoreLevel.Level_C)
            {

                progress = ((float)(this.mTotalScoreTechn.SafeValue + mtotalScoreCharm.SafeValue - this.mScoreLevelLine[1]) / (float)(this.mScoreLevelLine[2] - this.mScoreLevelLine[1]));
            }
            else if (levelName == ScoreLevel.Level_B)
            {
                progress = ((float)(this.mTotalScoreTechn.SafeValue + mtotalScoreCharm.SafeValue - this.mScoreLevelLine[2]) / (float)(this.mScoreLevelLine[3] - this.mScoreLevelLine[2]));
            }
            else if (levelName == ScoreLevel.Level_A)
            {
                progress = ((float)(this.mTotalScoreTechn.SafeValue + mtotalScoreCharm.SafeValue - this.mScoreLevelLine[3]) / (float)(this.mScoreLevelLine[4] - this.mScoreLevelLine[3]));
            }
            else if (levelName == ScoreLevel.Level_S)
            {
                progress = 0;
            }
        }
        // A score past entry 4 in grade A, or a negative band width, would give values outside 0
        // to 1, which this clamp catches.
        if (progress > 1)
        {
            progress = 1;
        }
        else if (progress < 0)
        {
            progress = 0;
        }
        return progress;

    }
    /// <summary>
    /// Set by GetCharmScore and cleared by Reset. While it is true, the charm totals stay frozen
    /// even if the technique score keeps changing.
    /// </summary>
    private bool m_isCalculated;
    /// <summary>
    /// Charm is computed only once per play (Reset clears it), and later calls keep the first result.
    /// Each slot's bonus is technique score × factor × charmPower, with weights of 0.5, 1 and 0.5.
    /// </summary>
    public void GetCharmScore()
    {
        if (!m_isCalculated)
        {
            m_isCalculated = true;
            float charmRightScore = 0;
            // Below 6000, the factor is (charm + 60)/6000, truncated to hundredths and clamped to
            // the range 0 to 1. A charm of 3000 gives 3060/6000 = 0.51, so with 10000 technique
            // points the right slot adds 10000×0.51×0.5 = 2550.
            if (LoadManager.charm[0] < 6000)
            {
                charmRightScore = Mathf.Clamp01((int)((LoadManager.charm[0] + 60) / 6000f * 100) / 100f); ;

            }
            else
            {
                // From 6000 up, the factor starts at 1 and grows slowly. For 6000 it is exactly 1,
                // and 6000 + 6000 gives 6000^0.8/6000 + 1.
                charmRightScore = Mathf.Pow(LoadManager.charm[0] - 6000, 0.8f) / 6000f + 1;
            }
            // A charm of exactly 0 gives no bonus, even though the formula above would give a
            // factor of 0.01.
            if (LoadManager.charm[0] != 0)
            {
                totalScoreCharmRight.SafeValue = (int)(mTotalScoreTechn.SafeValue * charmRightScore * charmPower[0]);
            }
            else
            {
                totalScoreCharmRight.SafeValue = 0;
            }

            float charmMidScore = 0;
            if (LoadManager.charm[1] < 6000)
            {
                charmMidScore = Mathf.Clamp01((int)((LoadManager.charm[1] + 60) / 6000f * 100) / 100f);

            }
            else
            {
                charmMidScore = Mathf.Pow(LoadManager.charm[1] - 6000, 0.8f) / 6000f + 1;
            }
            if (LoadManager.charm[1] != 0)
            {
                totalScoreCharmMiddle.SafeValue = (int)(mTotalScoreTechn.SafeValue * charmMidScore * charmPower[1]);
            }
            else
            {
                totalScoreCharmMiddle.SafeValue = 0;
            }

            float charmLeftScore = 0;
            if (LoadManager.charm[2] < 6000)
            {
                charmLeftScore = Mathf.Clamp01((int)((LoadManager.charm[2] + 60) / 6000f * 100) / 100f); ;
            }
            else
            {
                charmLeftScore = Mathf.Pow(LoadManager.charm[2] - 6000, 0.8f) / 6000f + 1;
            }
            if (LoadManager.charm[2] != 0)
            {
                totalScoreCharmLeft.SafeValue = (int)(mTotalScoreTechn.SafeValue * charmLeftScore * charmPower[2]);
            }
            else
            {
                totalScoreCharmLeft.SafeValue = 0;
            }
            mtotalScoreCharm.SafeValue = totalScoreCharmRight.SafeValue + totalScoreCharmMiddle.SafeValue + totalScoreCharmLeft.SafeValue;
        }
    }
    /// <summary>
    /// Runs the charm calculation first, so the charm fields are filled in. If it has already run,
    /// this does nothing new. The payload alternates keys and values separated by '#', for example
    /// "mTotalScore#1200#mtotalScoreCharm#300#…".
    /// </summary>
    public void UploadScore()
    {
        GetCharmScore();
        string result = string.Empty;
        if (MusicController.useAttribute)
        {
            result += "mTotalScore#" + mTotalScore.SafeValue;
        }
        else
        {

            // In technique mode, the reported total adds only the middle charm slot. The full
            // charm sum is sent separately under mtotalScoreCharm.
            result += "mTotalScore#" + (mTotalScore.SafeValue + totalScoreCharmMiddle.SafeValue);
        }
        result += "#mtotalScoreCharm#" + mtotalScoreCharm.SafeValue;
        result += "#mTotalScoreAttr#" + mTotalScoreAttr.SafeValue;
        result += "#mTotalScoreTechn#" + mTotalScoreTechn.SafeValue;
        result += "#ClickGoodCount#" + ClickGoodCount.SafeValue;
        result += "#ClickPerfectCount#" + ClickPerfectCount.SafeValue;
        result += "#ClickFantasticCount#" + ClickFantasticCount.SafeValue;

        result += "#ClickMissCount#" + ClickMissCount.SafeValue;
        result += "#ScoreLevel#" + (int)GetScoreLevel();
        result += "#maxCombos#" + maxCombos.SafeValue;
        // skillScore always carries the raw mTotalScore, without any charm added.
        result += "#skillScore#" + mTotalScore.SafeValue;
        Debug.Log(" left charm:"+totalScoreCharmLeft.SafeValue+" right charm:"+totalScoreCharmRight.SafeValue+" mid charm:"+totalScoreCharmMiddle.SafeValue);
        Debug.Log("upload score:" + result);
        // In the editor, the payload is only logged and nothing is sent.
        if (!Application.isEditor)
        {
            MyUIKit.UploadScore(result);
        }
        else
        {
            Debug.Log("current score info:" + result);
        }
    }
}
