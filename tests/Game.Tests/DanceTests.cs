// Tests of the main dance game (scene "Dance"): autoplay, taps, lose, pause and the tutorial through LoadManager and MusicController, then the scoring, HP, grade and chart rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using com.welsadex.westar.game.model.unity;
using Player;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class DanceTests : IDisposable
    {
        readonly IDisposable statics = TestHost.KeepStatics(typeof(LoadManager), typeof(MusicController), typeof(ScoreProcesser),
            typeof(BaseNode), typeof(MoveNode), typeof(UICamera), typeof(LoadPlayerModel), typeof(AssetsDirectory));
        readonly List<string> log = TestHost.Start();
        readonly List<string> files = new List<string>();

        public void Dispose()
        {
            statics.Dispose();
            foreach (string file in files) File.Delete(file);
        }

        // The shipped song_16. Its Normal chart: taps at 2, 3, 4, 7, 9 and 10 s, a 0.5 s slider at 8 s, a break at 4.5-6.5 s.
        const string Song = "songName#song_16#songStar#2#charm#0,0,0#scoreLevels#0,200,400,600,900#errorTime#0.9,0.75,0.5,0.26";

        MusicController Load(string info)
        {
            Host.Send("MyUIKit.SetSongInfo(" + info + ")");
            Application.LoadLevel("Dance");
            TestHost.Frames(2, 0.1f);
            return TestHost.Find<MusicController>();
        }

        void Until(Func<bool> done, float dt, float seconds)
        {
            for (float t = 0f; !done(); t += dt)
            {
                Assert.True(t < seconds, "not done after " + seconds + " s; the log ends: " + string.Join(" | ", log.GetRange(Math.Max(0, log.Count - 6), Math.Min(6, log.Count))));
                Engine.Step(dt);
            }
        }

        static void Press(GameObject go)
        {
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        }

        static int[] Counts(ScoreProcesser s)
        {
            return new[] { s.ClickFantasticCount.SafeValue, s.ClickPerfectCount.SafeValue, s.ClickGoodCount.SafeValue, s.ClickMissCount.SafeValue };
        }

        [Fact]
        public void AutoplayFromTheDanceTestPanelJudgesEveryNoteAndUploadsTheScore()
        {
            MusicController mc = Load(Song + "#songDiff#1#props#SuperLightCurtain");
            Until(() => mc.scoreProcesser != null, 0.1f, 6f);
            // On Android the native app reads the chart at its apk URL.
            Assert.Contains("broadcastUnityMsgWithReturnString(GetSongTxt, jar:file://" + Application.dataPath + "!/assets/Song2/song_16/song_16.txt)", UnityMsgReceiver.Calls);
            // A leading SuperLightCurtain is used at once; no stray prop is left in the scene.
            Assert.NotNull(mc.gameProps.superLightCurtain);
            Assert.Null(GameObject.Find("Prop(Clone)"));

            Host.Tap("DebugButton");
            TestHost.Frames(1, 0.1f);
            Host.Tap("AutoPlay");
            Assert.True(LoadManager.isAutoPlay);
            Until(() => mc.audioSource.isPlaying, 0.1f, 15f);

            // The first note, a tap circle, is spawned as a NormalNode at its place.
            Until(() => GameObject.Find("NodeRed(Clone)") != null, 0.05f, 2f);
            GameObject circle = GameObject.Find("NodeRed(Clone)");
            Assert.NotNull(circle.GetComponent<NormalNode>());
            Assert.Equal(HitObjectsValues.HitObjectType.HitObjectType_Circle, mc.currMusic.HitObjectsValues[0].mType);
            Assert.True(Vector3.Distance(mc.currMusic.HitObjectsValues[0].mListOrigPoints[0], circle.transform.position) < 0.01f);

            // HP drains until the break begins at 4.5 s, and not within it.
            Until(() => mc.audioSource.time >= 4.1f, 0.05f, 5f);
            float hp = mc.scoreProcesser.hp;
            Until(() => mc.audioSource.time >= 4.4f, 0.05f, 1f);
            Assert.True(mc.scoreProcesser.hp < hp, "no drain before the break");
            Until(() => mc.audioSource.time >= 5f, 0.05f, 1f);
            hp = mc.scoreProcesser.hp;
            Until(() => mc.audioSource.time >= 6.4f, 0.05f, 2f);
            Assert.Equal(hp, mc.scoreProcesser.hp);

            Until(() => mc.m_isGameOver, 0.05f, 6f);
            Assert.Equal(new[] { 8, 0, 0, 0 }, Counts(mc.scoreProcesser));
            Assert.Contains("broadcastUnityMsg(UploadScore, mTotalScore#800#mtotalScoreCharm#0#mTotalScoreAttr#0#mTotalScoreTechn#800"
                + "#ClickGoodCount#0#ClickPerfectCount#0#ClickFantasticCount#8#ClickMissCount#0#ScoreLevel#4#maxCombos#8#skillScore#800)", UnityMsgReceiver.Calls);
            // The stage's camera sequence (three clips of 3 s) has played each clip once.
            Assert.False(Camera.main.transform.parent.animation.isPlaying);

            // The result panel, as ShowDebriefingPage brings it 3 s later: the end sound plays once.
            mc.StopCoroutine("ShowDebriefingPage");
            mc.ShowScorePanel();
            Assert.Null(GameObject.Find("One shot audio"));
            Assert.Equal("end_win", mc.audioPool.lastOneShot.name);
            UIScorePanel panel = TestHost.Find<UIScorePanel>();
            Assert.Equal(new[] { "800", "8", "0", "0", "0", "8" }, Array.ConvertAll(panel.technicLabels, l => l.text));
            Assert.Equal("GameScore_assess_S1@2x", panel.scoreLevelSprite.spriteName);
        }

        // The stage's camera sequence, started with the song, plays its three clips once each, in turn.
        [Fact]
        public void TheCameraSequencePlaysEachClipOnce()
        {
            MusicController mc = Load(Song + "#songDiff#1#props#");
            Until(() => mc.audioSource.isPlaying, 0.1f, 15f);
            List<string> played = new List<string>();
            for (int i = 0; i < 240; i++, Engine.Step(0.05f))
                foreach (AnimationState s in Camera.main.transform.parent.animation)
                    if (s.enabled && (played.Count == 0 || played[played.Count - 1] != s.name)) played.Add(s.name);
            Assert.Equal(new[] { "cam_seq_01", "cam_seq_02", "cam_seq_03" }, played);
        }

        // A miss under both light curtains spends one use of the light curtain only.
        [Fact]
        public void AMissUnderBothLightCurtainsSpendsOnlyOne()
        {
            MusicController mc = Load(Song + "#songDiff#1#props#");
            Until(() => mc.audioSource.isPlaying, 0.1f, 15f);
            mc.gameProps.UseProps(null, "LightCurtain");
            mc.gameProps.UseProps(null, "SuperLightCurtain");
            Until(() => mc.gameProps.lightCurtain.index > 0, 0.05f, 4f);
            Assert.Equal(0, mc.gameProps.superLightCurtain.index);
            Assert.Equal(0, mc.scoreProcesser.ClickMissCount.SafeValue);
        }

        // Props sit on circle notes between the first and last twenty: a chart with fewer such circles than props gets
        // a site on each of them and no more.
        [Fact]
        public void PropsTakeNoMoreSitesThanTheChartHasCircles()
        {
            MusicController mc = Load(Song + "#songDiff#1#props#");
            string rows = "";
            for (int i = 0; i < 45; i++)
                rows += "0,0," + (1000 + 100 * i) + (i == 22 ? ",1,0\n" : ",2,0,L|140:0,1,140\n");
            mc.currMusic = Parse(Chart(rows), Info);
            MusicController.props = new[] { "LightCurtain", "Applause" };
            System.Threading.Thread set = new System.Threading.Thread(() => mc.SendMessage("SetProps")) { IsBackground = true };
            set.Start();
            Assert.True(set.Join(5000), "SetProps did not end");
            Assert.Equal(new[] { 22 }, TestHost.Field<int[]>(mc, "propsSite"));
        }

        // A tap on a popup opens its items; hard is picked, and SwitchSong reloads the dance with the hard chart.
        [Fact]
        public void HardPickedInTheDanceTestPanelLoadsTheHardChart()
        {
            Load(Song + "#songDiff#1#props#");
            Host.Tap("DebugButton");
            Host.Tap("PopupDiff");
            Host.Tap("hard");
            Host.Tap("SwitchSong");
            TestHost.Frames(2, 0.1f);
            Assert.Contains("broadcastUnityMsgWithReturnString(GetSongTxt, jar:file://" + Application.dataPath + "!/assets/Song2/song_16/song_16_hard.txt)", UnityMsgReceiver.Calls);
        }

        // Each note's offset from its moment (1 - |offset| against errorTime 0.9/0.75/0.5); null: not pressed. The fifth note
        // is the slider, held for 0.35 s of its 0.5 s.
        [Fact]
        public void TapsAreJudgedByTheirTimingAgainstErrorTime()
        {
            float?[] taps = { 0f, 0.16f, -0.34f, null, 0f, -0.6f, 0.45f };
            MusicController mc = Load(Song + "#songDiff#1#props#");
            Until(() => mc.audioSource.isPlaying, 0.1f, 15f);
            const float dt = 0.02f;
            List<BaseNode> notes = new List<BaseNode>();
            List<float> moments = new List<float>();
            HashSet<int> seen = new HashSet<int>();
            float release = -1f;
            while (!mc.m_isGameOver)
            {
                Assert.True(notes.Count == 0 || Time.time < moments[0] + 12f, "the song did not end");
                for (int i = 0; i < notes.Count; i++)
                    if (taps[i].HasValue && notes[i] != null && Time.time >= moments[i] + taps[i].Value - dt / 2)
                    {
                        if (notes[i] is MoveNode)
                        {
                            Press(notes[i].transform.FindChild("movePoint").gameObject);
                            release = Time.time + 0.35f;
                        }
                        else
                            Press(notes[i].gameObject);
                        taps[i] = null;
                    }
                if (release > 0f)
                    Input.SetTouches(new Touch { position = new Vector2(200, 200), phase = Time.time < release ? TouchPhase.Stationary : TouchPhase.Ended });
                if (Time.time >= release) release = -1f;
                Engine.Step(dt);
                // A note spawned in this frame starts next frame, and its moment is 1 s (speedRate) after its start.
                foreach (BaseNode node in Object.FindObjectsOfType(typeof(BaseNode)))
                    if (seen.Add(node.GetInstanceID()))
                    {
                        notes.Add(node);
                        moments.Add(Time.time + dt + 1f);
                    }
            }
            Assert.Equal(7, notes.Count);
            Assert.Equal(new[] { 3, 1, 2, 2 }, Counts(mc.scoreProcesser));
            Assert.Equal(100 + 80 + 50 + 100 + 100 + 50, mc.scoreProcesser.mTotalScoreTechn.SafeValue);
            Assert.Equal(3, mc.scoreProcesser.maxCombos.SafeValue);
        }

        [Fact]
        public void HardWithoutTapsEndsInTheLosePanel()
        {
            BaseNode.fantastic = 0f;
            MusicController mc = Load("songName#song_16#songDiff#2#props#");
            Until(() => GameObject.Find("Lose(Clone)") != null, 0.1f, 30f);
            // No errorTime: the Hard windows.
            Assert.Equal(new[] { 0.97f, 0.9f, 0.8f }, new[] { BaseNode.fantastic, BaseNode.perfect, BaseNode.goodfect });
            Assert.Equal(0f, mc.scoreProcesser.hp);
            Assert.True(mc.scoreProcesser.ClickMissCount.SafeValue > 0);
            Assert.False(mc.audioSource.isPlaying);
            Assert.Equal(mc.transform.parent, GameObject.Find("Lose(Clone)").transform.parent);
            Host.Tap("Lose(Clone)/Exit");
            Assert.Contains("broadcastUnityMsg(ExitDance, false)", UnityMsgReceiver.Calls);
        }

        [Fact]
        public void PauseStopsTheSongAndContinueGoesOn()
        {
            MusicController mc = Load(Song + "#songDiff#1#props#");
            Until(() => mc.audioSource.isPlaying, 0.1f, 15f);
            TestHost.Frames(30, 0.05f);
            GameObject note = GameObject.Find("NodeRed(Clone)");
            Host.Tap("ButtonPause");
            float at = mc.audioSource.time;
            TestHost.Frames(30, 0.05f);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(at, mc.audioSource.time);
            Assert.True(note != null, "a note was judged while paused");
            Assert.True(GameObject.Find("Continue").collider.enabled);

            Host.Tap("Continue");
            // The panel hides in two 0.3 s real-time tweens (13 or 14 frames of 0.05 s, as the float real time rounds), then the song plays on.
            TestHost.Frames(20, 0.05f);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(mc.audioSource.isPlaying && mc.audioSource.time > at);
            Assert.Contains("broadcastUnityMsg(GetAudioPermissions)", UnityMsgReceiver.Calls);
        }

        [Fact]
        public void TeachModeRunsThroughItsStepsAndStartsTheSong()
        {
            MusicController mc = Load(Song + "#songDiff#1#TeachModel#true");
            Until(() => TestHost.Find<TeachControl>() != null, 0.1f, 6f);
            Action click = () =>
            {
                Input.SetMouse(new Vector3(480, 320, 0), true);
                Engine.Step(0.05f);
                Input.SetMouse(new Vector3(480, 320, 0), false);
                Engine.Step(0.05f);
            };
            const string panel = "TeachPanelNoAttr(Clone)/";
            click(); click(); click();
            Until(() => Time.timeScale == 0f, 0.05f, 1f);
            click();
            Until(() => GameObject.Find(panel + "6") != null, 0.05f, 1f);
            click(); click(); click();
            // Step 9: after the countdown four circles come on the nodes; each is pressed when nearly closed.
            Until(() =>
            {
                for (int node = 1; node <= 3; node++)
                {
                    GameObject go = GameObject.Find(panel + "9/" + node);
                    Transform circle = null;
                    for (int i = 0; go != null && circle == null && i < 4; i++)
                        circle = go.transform.FindChild(i.ToString());
                    if (circle != null && circle.GetComponent<TweenScale>().tweenFactor >= 0.9f)
                        Host.Tap(panel + "9/" + node);
                }
                return GameObject.Find(panel + "11") != null;
            }, 0.05f, 12f);
            click();
            Until(() => GameObject.Find(panel + "13") != null, 0.05f, 3f);
            click();
            Until(() => GameObject.Find(panel + "18") != null, 0.05f, 3f);
            click(); click();
            TestHost.Frames(1, 0.05f);

            List<string> steps = log.FindAll(l => l.StartsWith("set teach index:"));
            Assert.Equal("1 2 3 4 5 6 7 8 9 10 11 12 13 14 15 18 19", string.Join(" ", steps.ConvertAll(l => l.Substring(16))));
            Assert.Null(TestHost.Find<TeachControl>());
            Assert.NotNull(mc.scoreProcesser);
            Until(() => mc.audioSource.isPlaying, 0.1f, 15f);
        }

        // Easy marks the climax sections on the song's progress bar: 4.5 s of 11 s on a bar 400 wide.
        [Fact]
        public void EasyMarksTheClimaxOnTheProgressBar()
        {
            MusicController mc = Load(Song + "#songDiff#0#props#");
            Until(() => mc.scoreProcesser != null, 0.1f, 6f);
            GameObject mark = GameObject.Find("PointClimax(Clone)");
            Assert.Equal(4.5f / 11f * 400f - 200f, mark.transform.localPosition.x, 3);
            Assert.False(mc.hpSlider.gameObject.activeSelf);
        }

        // The combo pop: number and tag grow to 1.6x in 0.05 s, then both wait 0.1 s before they shrink back.
        [Fact]
        public void TheComboTagWaitsWithTheNumberBeforeItShrinks()
        {
            UIMainGameInfo info = Load(Song + "#songDiff#1#props#").uiInfoPanel;
            info.SetCombosNum(2);
            TestHost.Frames(7, 0.02f);
            Assert.Equal(1.6f, info.uilabelCombosNum.transform.localScale.x, 3);
            Assert.True(info.uispriteCombosTag.transform.localScale.x > 1.4f, "the tag shrank at once");
            TestHost.Frames(25, 0.02f);
            Assert.Equal(1f, info.uilabelCombosNum.transform.localScale.x, 3);
            Assert.Equal(1f, info.uispriteCombosTag.transform.localScale.x, 3);
        }

        // A slider too short for ten slices of its line still gets its whole line and end point.
        [Fact]
        public void AShortSliderDrawsItsWholeLine()
        {
            MusicController mc = Load(Song + "#songDiff#1#props#");
            MoveNode template = mc.transform.FindChild("MoveNodes").GetChild(0).GetComponent<MoveNode>();
            ContentHitObjects slider = new ContentHitObjects();
            slider.ProcessText("256,192,1000,2,0,L|266:192,1,10");
            Vector3[] points = slider.mHitObjectsValues.mArrayMakePoints;
            Assert.InRange(points.Length, 2, 9);
            GameObject go = template.DrawLine(slider.mHitObjectsValues, Vector3.zero);
            TestHost.Frames(12, 0.02f);
            Assert.Equal(points.Length, go.GetComponent<LineRenderer>().points.Length);
            TestHost.Near(points[points.Length - 1], go.transform.FindChild("endPoint").position, 0.01f);
            Assert.DoesNotContain(log, l => l.Contains("Exception"));
        }

        // ---- the rules ----

        static Music MusicOf(int stars, SongDiff diff)
        {
            Music music = new Music(new NotesParser());
            music.AttrValues = new[] { 1, 1, 1 };
            music.ScoreLevels = new[] { 0, 100, 200, 300, 400 };
            music.SongStar = stars;
            music.songDiff = diff;
            return music;
        }

        // Base 100/80/50 plus 10 for every 50 combo, times stars/2, times 1.5 with applause (outside attribute mode).
        [Theory]
        [InlineData(DanceResult.good, 50, 2, false, 60)]
        [InlineData(DanceResult.fantastic, 100, 3, false, 180)]
        [InlineData(DanceResult.perfect, 1, 1, true, 60)]
        [InlineData(DanceResult.good, 1, 3, true, 112)]
        public void HitScoreFollowsComboStarsAndApplause(DanceResult result, int combo, int stars, bool applause, int score)
        {
            MusicController.useAttribute = false;
            ScoreProcesser s = new ScoreProcesser(MusicOf(stars, SongDiff.Diff_Hard));
            int got = result == DanceResult.fantastic ? s.GetScoreFantastic(combo, true, applause)
                : result == DanceResult.perfect ? s.GetScorePerfect(combo, true, applause) : s.GetScoreGood(combo, true, applause);
            Assert.Equal(score, got);
            Assert.Equal(score, s.mTotalScoreTechn.SafeValue);
            Assert.Equal(combo, s.maxCombos.SafeValue);
        }

        // HP from 500 (of 1000) after one judgement; only Normal and Hard change it.
        [Theory]
        [InlineData(SongDiff.Diff_Hard, DanceResult.fantastic, 570)]
        [InlineData(SongDiff.Diff_Hard, DanceResult.miss, 380)]
        [InlineData(SongDiff.Diff_Normal, DanceResult.good, 535)]
        [InlineData(SongDiff.Diff_Normal, DanceResult.miss, 400)]
        [InlineData(SongDiff.Diff_Easy, DanceResult.fantastic, 500)]
        [InlineData(SongDiff.Diff_Easy, DanceResult.miss, 500)]
        public void HpFollowsTheJudgementAndDifficulty(SongDiff diff, DanceResult result, float hp)
        {
            MusicController.useAttribute = false;
            ScoreProcesser s = new ScoreProcesser(MusicOf(2, diff));
            s.hp = 500;
            if (result == DanceResult.miss) s.MissLoseHp(AbilityType.Sing);
            else s.AddHp(AbilityType.Sing, result);
            Assert.Equal(hp, s.hp);
        }

        // The drain: one step per call once more than 1/20 s has passed, none in a break; true once HP is 0.
        [Theory]
        [InlineData(SongDiff.Diff_Hard, 4)]
        [InlineData(SongDiff.Diff_Normal, 3)]
        [InlineData(SongDiff.Diff_Easy, 0)]
        public void HpDrainsOutsideBreaksUntilTheGameIsLost(SongDiff diff, int step)
        {
            ScoreProcesser s = new ScoreProcesser(MusicOf(2, diff));
            UISlider slider = new GameObject("Hp").AddComponent<UISlider>();
            slider.thumb = new GameObject("Thumb").transform;
            s.hp = 8;
            Engine.Step(0.06f);
            Assert.False(s.PerSecondLoseHpAndCheckLose(slider, true));
            Assert.Equal(8f, s.hp);
            Assert.False(s.PerSecondLoseHpAndCheckLose(slider, false));
            Assert.Equal(step == 4, s.PerSecondLoseHpAndCheckLose(slider, false));
            Assert.Equal(8f - 2 * step, s.hp);
            Assert.Equal(s.hp / 1000f, slider.sliderValue);
            s.hp = 2000;
            Assert.Equal(1000f, s.hp);
        }

        // Lines 100/200/300/400 on technique plus charm; S needs no miss; the progress is the way across the grade.
        [Theory]
        [InlineData(50, 0, 0, ScoreLevel.Level_D, 0.5f)]
        [InlineData(150, 0, 0, ScoreLevel.Level_C, 0.5f)]
        [InlineData(200, 50, 0, ScoreLevel.Level_B, 0.5f)]
        [InlineData(350, 0, 1, ScoreLevel.Level_A, 0.5f)]
        [InlineData(350, 0, 0, ScoreLevel.Level_S, 0f)]
        public void GradeFollowsTheScoreLines(int technique, int charm, int misses, ScoreLevel level, float progress)
        {
            MusicController.useAttribute = false;
            ScoreProcesser s = new ScoreProcesser(MusicOf(2, SongDiff.Diff_Hard));
            s.mTotalScoreTechn.SafeValue = technique;
            s.mtotalScoreCharm.SafeValue = charm;
            s.AppendMissCount(misses);
            Assert.Equal(level, s.GetScoreLevel());
            Assert.Equal(progress, s.GetLevelProgress(), 3);
        }

        // A new play after Reset gets its charm from its own technique score (middle charm 5940: factor 1).
        [Fact]
        public void CharmIsComputedAgainAfterReset()
        {
            LoadManager.charm = new[] { 0, 5940, 0 };
            ScoreProcesser s = new ScoreProcesser(MusicOf(2, SongDiff.Diff_Hard));
            s.mTotalScoreTechn.SafeValue = 100;
            s.GetCharmScore();
            s.Reset();
            s.mTotalScoreTechn.SafeValue = 300;
            s.GetCharmScore();
            Assert.Equal(300, s.mtotalScoreCharm.SafeValue);
        }

        [Fact]
        public void ApplauseLastsTwentyHitsThenItsIconGoes()
        {
            Transform used = new GameObject("PropsUsed").transform;
            GameProps props = new GameProps(new[] { "Applause", "" }, used, null);
            Assert.Equal(new[] { "Applause" }, props.props.ToArray());
            props.UseProps(null, "Applause");
            Assert.Equal("Applause", used.GetChild(0).name);
            for (int i = 0; i < 20; i++)
                Assert.True(props.applause.UseProp(Vector3.zero, used));
            Assert.False(props.applause.UseProp(Vector3.zero, used));
            TestHost.Frames(12, 0.1f);
            Assert.Equal(0, used.childCount);
        }

        // ---- the chart ----

        string Temp(string text)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, text);
            files.Add(file);
            return file;
        }

        // Parsed as on Android: the native app's GetSongTxt reads the chart and the info file.
        Music Parse(string chart, string info)
        {
            UICamera.currentCamera = new GameObject("UICamera").AddComponent<Camera>();
            UICamera.currentCamera.orthographic = true;
            Music music = new Music(new NotesParser());
            IEnumerator load = music.LoadConfigFile(Temp(chart), Temp(info));
            while (load.MoveNext()) { }
            return music;
        }

        static string Chart(string hitObjects, string timing = "0,500,4,1,0,70,1,0", string skip = "")
        {
            string text = "osu file format v7\n";
            string[,] sections = {
                { "General", "AudioFilename: song.mp3\nSampleSet: Soft" },
                { "Difficulty", "SliderMultiplier: 1.4\nSliderTickRate: 1" },
                { "Events", "0,0,\"bg.png\",0,0\n2,9500,12000\n2,x,1" },
                { "TimingPoints", timing },
                { "HitObjects", hitObjects },
                { "ClimaxMode", "4000,8000\n1,2,3" } };
            for (int i = 0; i < sections.GetLength(0); i++)
                if (sections[i, 0] != skip)
                    text += "\n[" + sections[i, 0] + "]\n" + sections[i, 1] + "\n";
            return text;
        }

        const string Info = "[General]\nTitleImage: t.png\nDancerAnimationIDs: a,,c\n";

        [Fact]
        public void TheChartGivesTapsSlidersBreaksAndClimaxes()
        {
            Music music = Parse(Chart("96,96,1000,1,2\n0,0,2000,2,0,L|140:0,1,140\n0,0,3000,6,0,P|50:50|100:0,1,140\n"
                + "0,0,4000,2,0,B|30:90|60:90|90:0,1,140\n0,0,5000,2,0,C|40:40|80:0,1,140\n256,192,6000,12,0,7000"), Info);
            Assert.Equal(7, music.Version);
            Assert.Equal("song.mp3", music.AudioFileName);
            Assert.Equal("Soft", music.SampleSet);
            Assert.Equal("t.png", music.TitleImage);
            Assert.Equal(new[] { "a", "", "c" }, music.DancerAnimationIDs);
            Assert.Equal(0.7f, music.SoundEffectValue, 3);
            List<HitObjectsValues> notes = music.HitObjectsValues;
            Assert.Equal(new[] { HitObjectsValues.HitObjectType.HitObjectType_Circle, HitObjectsValues.HitObjectType.HitObjectType_Slider,
                HitObjectsValues.HitObjectType.HitObjectType_Slider, HitObjectsValues.HitObjectType.HitObjectType_Slider,
                HitObjectsValues.HitObjectType.HitObjectType_Slider, HitObjectsValues.HitObjectType.HitObjectType_Arc },
                notes.ConvertAll(n => n.mType).ToArray());
            Assert.Equal(new[] { HitObjectsValues.LineType.LineType_L, HitObjectsValues.LineType.LineType_P,
                HitObjectsValues.LineType.LineType_B, HitObjectsValues.LineType.LineType_C },
                notes.GetRange(1, 4).ConvertAll(n => n.mLineType).ToArray());
            Assert.Equal(2, notes[0].mAudioValue);
            Assert.Equal(6, notes[2].mTypeValue);
            Assert.Equal(7000, notes[5].mEndTime);
            Vector3[] line = notes[1].mArrayMakePoints;
            Assert.True(Vector3.Distance(notes[1].mListOrigPoints[0], line[0]) < 0.01f);
            Assert.True(Vector3.Distance(notes[1].mListOrigPoints[1], line[line.Length - 1]) < 0.05f);
            Assert.Single(music.BreakPeriods);
            Assert.Equal(new long[] { 9500, 12000 }, new[] { music.BreakPeriods[0].mStartTime, music.BreakPeriods[0].mEndTime });
            Assert.Single(music.ClimaxValues);
            Assert.Equal(8000, music.ClimaxValues[0].mValues2);
        }

        // The chart's [Colours] keep bytes, as osu! charts do: 255,128,0 is orange.
        [Fact]
        public void ChartColoursAreReadAsBytes()
        {
            NotesParser parser = new NotesParser();
            parser.LoadConfigFile(Temp("osu file format v7\n\n[Colours]\nCombo1 : 255,128,0\n"), "");
            Assert.Equal(new Color(1f, 128f / 255f, 0f), parser.GetNodeContent("Colours").GetColorValueByKey("Combo1"));
        }

        // A slider's path keeps within the box of its points: a bezier with two control points is no arc, three points on
        // an upright line are a line, and a bezier of fifteen points keeps its weights.
        [Theory]
        [InlineData("0,0,1000,2,0,B|0:100|100:100,1,140", HitObjectsValues.LineType.LineType_B)]
        [InlineData("0,0,1000,2,0,P|0:50|0:100,1,100", HitObjectsValues.LineType.LineType_L)]
        [InlineData("0,100,1000,2,0,B|10:100|20:100|30:100|40:100|50:100|60:100|70:100|80:100|90:100|100:100|110:100|120:100|130:100|140:100,1,140",
            HitObjectsValues.LineType.LineType_B)]
        public void ASliderPathKeepsWithinItsPoints(string hitObject, HitObjectsValues.LineType type)
        {
            HitObjectsValues slider = Parse(Chart(hitObject), Info).HitObjectsValues[0];
            Assert.Equal(type, slider.mLineType);
            Vector3 min = slider.mListOrigPoints[0], max = min;
            foreach (Vector3 p in slider.mListOrigPoints) { min = Vector3.Min(min, p); max = Vector3.Max(max, p); }
            foreach (Vector3 p in slider.mArrayMakePoints)
                Assert.True(p.x >= min.x - 1e-3f && p.x <= max.x + 1e-3f && p.y >= min.y - 1e-3f && p.y <= max.y + 1e-3f, p + " is off " + min + "-" + max);
        }

        // A slider's time: its length at the beat of the red point before it, scaled by a green point after that; the tick
        // period is one beat whatever the repeats.
        [Fact]
        public void SliderTimesFollowTheTimingPointsBeforeThem()
        {
            string timing = "0,500,4,1,0,70,1,0\n1000,-50,4,1,0,70,0,0\n3000,400,4,1,0,70,1,0";
            Music music = Parse(Chart("0,0,500,2,0,L|140:0,2,140\n0,0,1500,2,0,L|140:0,1,140\n0,0,3500,2,0,L|140:0,1,140", timing), Info);
            Assert.Equal(new long[] { 1000, 250, 400 }, music.HitObjectsValues.ConvertAll(n => n.mMoveTime).ToArray());
            Assert.Equal(new[] { 0.5f, 0.25f, 0.4f }, music.HitObjectsValues.ConvertAll(n => (float)Math.Round(n.mTickTime, 3)).ToArray());
        }

        // On a comma-decimal locale the chart's decimals keep their meaning: beat 437.5, length 140.0 and multiplier 1.4.
        [Fact]
        public void SliderTimesDoNotFollowTheLocale()
        {
            using (TestHost.Locale("de-DE"))
            {
                Music music = Parse(Chart("0,0,500,2,0,L|140:0,1,140.0", "0,437.5,4,1,0,70,1,0"), Info);
                Assert.Equal(437, music.HitObjectsValues[0].mMoveTime);
            }
        }

        // The drawing helpers that no chart uses: a step longer than a line or a polyline's segment adds no vertex past
        // its end, the four-point bezier ends on its end point, and an arc's length is radius times angle.
        [Fact]
        public void TheDrawingHelpersKeepToTheirPoints()
        {
            LineRenderer line = new GameObject("Line").AddComponent<LineRenderer>();
            DrawGraphics.DrawLine(line, Vector3.zero, Vector3.right, 0.1f, 0.1f, 2f);
            Assert.Equal(new[] { 0f, 1f }, Array.ConvertAll(line.points, p => p.x));
            DrawGraphics.DrawPolyLine(line, new[] { Vector3.zero, Vector3.right * 4, Vector3.right * 5 }, 0.1f, 0.1f, 2f);
            Assert.Equal(new[] { 0f, 2f, 4f, 5f }, Array.ConvertAll(line.points, p => p.x));
            Vector3[] curve = DrawGraphics.DrawBezier(Vector3.zero, Vector3.up, Vector3.right * 3, Vector3.right * 3 + Vector3.up, 10);
            TestHost.Near(Vector3.right * 3, curve[10]);
            DrawGraphics.Circle circle = new DrawGraphics.Circle { mRadius = 2f };
            Assert.Equal(2f * Mathf.PI, DrawGraphics.GetArcLength(circle, Mathf.PI), 4);
            Assert.Equal(2f * Mathf.PI / 3f, DrawGraphics.GetArcLength(circle, Vector2.zero, new Vector2(2f, 0f)), 4);
        }

        // A song whose audio bundle is missing: the error is logged and its images are still looked for.
        [Fact]
        public void ASongWithoutItsAudioBundleLoadsWithoutIt()
        {
            string data = Path.Combine(Path.GetTempPath(), "dance-" + Guid.NewGuid().ToString("N"));
            string song = Path.Combine(data, "StreamingAssets", "Song2", "quiet");
            Directory.CreateDirectory(song);
            File.WriteAllText(Path.Combine(song, "quiet.txt"), Chart("96,96,1000,1,2"));
            File.WriteAllText(Path.Combine(song, "quiet_info.txt"), Info);
            Application.dataPath = data;
            try
            {
                UICamera.currentCamera = new GameObject("UICamera").AddComponent<Camera>();
                Music music = new Music(new NotesParser());
                MonoBehaviour mono = new GameObject("Loader").AddComponent<BaseLine>();
                mono.StartCoroutine(new LoadSong(mono, music).LoadSongBase("quiet", null, null, SongDiff.Diff_Normal, default(SongAttr), 2));
                TestHost.Frames(5);
                Assert.Null(music.audioMusic);
                Assert.Contains(log, l => l.Contains("quiet/t@2x.png"));
                Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
            }
            finally { Directory.Delete(data, true); }
        }

        // A chart without one of its sections: [Difficulty], [Events] and [ClimaxMode] may be left out, the others are needed.
        [Theory]
        [InlineData("Difficulty", false)]
        [InlineData("Events", false)]
        [InlineData("TimingPoints", true)]
        [InlineData("General", true)]
        [InlineData("ClimaxMode", false)]
        public void AChartWithoutASection(string section, bool fails)
        {
            string chart = Chart("0,0,2000,2,0,L|140:0,1,140", skip: section);
            if (fails)
            {
                Assert.Throws<NullReferenceException>(() => Parse(chart, ""));
                return;
            }
            Music music = Parse(chart, "");
            Assert.Equal(section == "Difficulty" ? 0 : 500, music.HitObjectsValues[0].mMoveTime);
            Assert.Equal(section == "Events" ? 0 : 1, music.BreakPeriods.Count);
            Assert.Equal(section == "ClimaxMode" ? 0 : 1, music.ClimaxValues.Count);
        }
    }
}
