// Tests of the DancingStage dance game (MainGameSceneController, MusicTimeLineController, the DanceWidget notes, ScoreRecorder): a played run, its replay, ShowReplay, pause; then SongParser's, Song's and ScoreRecorder's rules.
using System;
using System.Collections.Generic;
using com.welsadex.westar.game.model.unity;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DancingStageTests : IDisposable
    {
        /// <summary>
        /// Three dressings separated by ';', each a '|' list. The first test sends it through
        /// threeAvata and expects it back unchanged in the saved replay message, and the replay
        /// test feeds it in through setReplayData.
        /// </summary>
        const string Dressing = "woman|10081_woman_hair-0|10082_woman_coat-0|10083_woman_pant-0|10084_woman_shoes-0|30001_woman_face;man|10038_man_hair-1|10020_man_coat-1|10015_man_pant-0|10016_man_shoes-0|30046_man_face;woman|10145_woman_hair-0|10146_woman_coatpant-0|10147_woman_shoes-0|30054_woman_face|50020_wing_chest_m";
        // The shipped chart's rows: taps at 2 and 3 (the climax starts), a hold at 4.5, a drag at 6, the tap at 8.5 that
        // ends the climax, two taps at 10, taps at 11 and 12. The run below misses the 10 s pair and the 12 s tap.
        const string Record = "|||||mm||m|";
        readonly IDisposable statics = TestHost.KeepStatics(typeof(MainGameSceneController), typeof(MusicTimeLineController),
            typeof(DanceWidget), typeof(SceneLoader), typeof(NextLevel));
        readonly List<string> log = TestHost.Start();

        /// <summary>
        /// Releases the kept statics first, then unloads the character and model static data.
        /// </summary>
        public void Dispose()
        {
            statics.Dispose();
            CharacterGenerator.UnloadAllStaticData();
            Player3DModelGenareator.UnloadStaticObjects();
        }

        /// <summary>
        /// Looked up on every access rather than cached, so a read after a level load finds the
        /// object that exists then.
        /// </summary>
        static MusicTimeLineController Music { get { return TestHost.Find<MusicTimeLineController>(); } }

        static ScoreRecorder Score { get { return TestHost.Find<ScoreRecorder>(); } }

        /// <summary>
        /// The song is sent before the level loads. The three 0.1 s frames let the scene start.
        /// </summary>
        static void Start(string song = "Demo/DancingDemo")
        {
            Host.Send("UIKitAdapter.loadSong(" + song + ")");
            Application.LoadLevel("DancingStage");
            TestHost.Frames(3, 0.1f);
        }

        /// <summary>Steps 0.1 s frames until the song has played to t seconds.</summary>
        static void PlayTo(float t)
        {
            // The 300-frame cap stops a stalled song after 30 simulated seconds. The 0.05 s slack
            // is half a frame: PlayTo(2f) stops at the first frame whose time reaches 1.95.
            for (int i = 0; i < 300 && !(Music.isPlaying && MusicTimeLineController.playingTime >= t - 0.05f); i++)
                TestHost.Frames(1, 0.1f);
        }

        static void RunToEnd()
        {
            // Waits for the score report that ends the run, capped like PlayTo.
            for (int i = 0; i < 300 && !UnityMsgReceiver.Calls.Exists(c => c.StartsWith("onMiniGameScore")); i++)
                TestHost.Frames(1, 0.1f);
        }

        // A tap on the lane where the row's ring is (the parser picks the lanes at random).
        static void TapRow(int row)
        {
            // Taps the lane of the row's first tune.
            Host.Tap("Lane" + Music.currentSong.tunesLine[row][0].WillPlayAtIndex);
        }

        static string SavedRecord()
        {
            // Takes the last save message and keeps what follows its last '&', minus the closing
            // ')'. For example "...&|||||mm||m|)" gives "|||||mm||m|".
            string call = UnityMsgReceiver.Calls.FindLast(c => c.StartsWith("broadcastUnityMsg(onSaveMainGameReplayData"));
            return call.Substring(call.LastIndexOf('&') + 1).TrimEnd(')');
        }

        [Fact]
        public void APlayedRunJudgesTheTapsAndHandsTheGradeAndTheReplayRecordToTheApp()
        {
            // Sent before the stage loads so the saved record carries this dressing.
            Host.Send("UIKitAdapter.threeAvata(" + Dressing + ")");
            Start();
            PlayTo(2f);
            TapRow(0);
            PlayTo(2.5f);
            // The chart has two normal rows before the climax at 3 s, so one hit fills 1 / (2 x
            // 0.8) = 0.625.
            Assert.Equal(0.625, Score.emotionProgress, 5);
            PlayTo(3.3f);
            TapRow(1);
            Assert.True(Music.ClimaxMode);
            PlayTo(4.5f);
            Host.Tap("ClimaxHold(Clone)");
            PlayTo(6f);
            // A touch that begins for one frame and is then cleared drives the drag note.
            Input.SetTouches(new Touch { position = new Vector2(480, 320), phase = TouchPhase.Began });
            TestHost.Frames(1, 0.1f);
            Input.SetTouches();
            PlayTo(8.5f);
            Host.Tap("ClimaxTap(Clone)");
            Assert.False(Music.ClimaxMode);
            PlayTo(11f);
            TapRow(6);
            PlayTo(11.4f);
            TapRow(7);
            RunToEnd();

            ScoreRecorder score = Score;
            // Perfect: 2, the drag's two passes, 8.5, 11; good: 3.3 (0.3 late) and the hold's release; miss: the untouched
            // pair and 11.4 (0.6 early). Each hit scores 100 + 10 x combo.
            Assert.Equal(new[] { 5, 2, 3, 6, 920 }, new[] { score.perfect, score.good, score.miss, score.maxCombo, score.score });
            // Level 0 pairs with grade C, as in the grade theory.
            Assert.Contains("onMiniGameScore(onMiniGameScore, 920, 0)", UnityMsgReceiver.Calls);
            Assert.Contains("broadcastUnityMsg(onSaveMainGameReplayData, DancingStageHall&Demo/DancingDemo&" + Dressing + "&" + Record + ")", UnityMsgReceiver.Calls);
            // Four simulated seconds let the result screen appear.
            TestHost.Frames(40, 0.1f);
            // (2 x 2 + 3 x 5 - 5 x 3) / 8 = 0.5, below B's 1.375, so the grade is C.
            Assert.Equal("GameScore_assess_C1@2x", GameObject.Find("Grade").GetComponent<UISprite>().spriteName);
            Assert.Equal("920", GameObject.Find("Total").GetComponent<UILabel>().text);
            Assert.NotNull(GameObject.Find("ButtonReplay"));
        }

        [Fact]
        public void TheRecordSentBackThroughSetReplayDataReplaysTheSameMisses()
        {
            Start();
            // Same '&' fields as the saved message: hall, song, dressing, record.
            Host.Send("UIKitAdapter.setReplayData(DancingStageHall&Demo/DancingDemo&" + Dressing + "&" + Record + ")");
            Host.Send("MyUIKit.LoadLevel(DancingStage)");
            TestHost.Frames(2, 0.1f);
            Assert.True(TestHost.Find<MainGameSceneController>().isReplaying);
            RunToEnd();

            // No taps are made here, so the three misses and the re-saved record can only come
            // from the record played back.
            Assert.Equal(3, Score.miss);
            Assert.Equal(Record, SavedRecord());
        }

        [Fact]
        public void ShowReplayPlaysTheRunJustPlayedBackByItself()
        {
            Start();
            PlayTo(2f);
            TapRow(0);
            RunToEnd();
            // Only row 0 is tapped, so every other row carries its misses.
            Assert.Equal("|m|m|m|m|mm|m|m|", SavedRecord());
            TestHost.Frames(40, 0.1f);
            // Cleared so the RunToEnd below waits for the replay's own score report, not the first
            // run's.
            UnityMsgReceiver.Calls.Clear();

            Host.Tap("ButtonReplay");
            RunToEnd();
            // One perfect and 1+1+1+1+2+1+1 = 8 misses, the same as the played run.
            Assert.Equal(new[] { 1, 8 }, new[] { Score.perfect, Score.miss });
            Assert.Equal("|m|m|m|m|mm|m|m|", SavedRecord());
        }

        [Fact]
        public void PauseFreezesTheSongAndTheRingsUntilResume()
        {
            Start();
            PlayTo(2.2f);
            Host.Tap("PauseButton");
            // The row at 2 s is still within the 0.5 s good window when the game is paused at 2.2
            // s.
            float at = MusicTimeLineController.playingTime;
            TestHost.Frames(20, 0.1f);
            Assert.NotNull(GameObject.Find("PausePopup"));
            // Twenty frames later neither the time has moved nor has that row expired.
            Assert.Equal(at, MusicTimeLineController.playingTime);
            Assert.Equal(0, Score.miss);

            Host.Tap("Resume");
            Assert.Null(GameObject.Find("PausePopup"));
            PlayTo(3f);
            TapRow(1);
            // After resuming, the row at 2 s runs out and misses, while the 3 s row is hit
            // perfectly.
            Assert.Equal(new[] { 1, 1 }, new[] { Score.perfect, Score.miss });
        }

        /// <summary>
        /// Writes each tune as "Type@seconds". A long press adds "+hold seconds" and a path adds
        /// "+points x repeats x duration". Tunes in a row are joined by ';' and rows by " | ".
        /// Invariant formatting keeps '.' as the decimal point.
        /// </summary>
        static string Describe(Song song)
        {
            List<string> rows = new List<string>();
            foreach (MusicTune[] row in song.tunesLine)
                rows.Add(string.Join(";", Array.ConvertAll(row, t => t == null ? "null" : FormattableString.Invariant($"{t.Type}@{t.TuneTime}")
                    + (t.Type == MusicTune.TuneType.longPressNode ? FormattableString.Invariant($"+{t.CooldownTime}") : "")
                    + (t.Path != null ? FormattableString.Invariant($"+{t.Path.points.Length}x{t.Path.repeatCount}x{t.Path.duration}") : ""))));
            return string.Join(" | ", rows);
        }

        [Theory]
        [InlineData("0,0,1000,1,0\n0,0,2000,1,0,3500", "normalNode@1 | longPressNode@2+1.5")]
        [InlineData("256,288,6000,1,0,B|160:160|352:160,2,100,7000", "moveableTune@6+3x2x1")]
        [InlineData("0,0,1000,1,0;9,9,1000,1,0\n0,0,1000,1,0;0,0,1000,1,0,L|9:9,1,100,1500", "normalNode@1;normalNode@1 | normalNode@1;moveableTune@1+2x1x0.5")]
        [InlineData("// a comment\n/* one line */\n0,0,1000,1,0\n/* a block\n0,0,2000,1,0\n*/\n0,0,3000,1,0", "normalNode@1 | normalNode@3")]
        [InlineData("0,0,1000,1,0\n\n0,0,2000,1,0", "normalNode@1")]
        public void ParseSongReadsTheRowsOfHitObjects(string rows, string expected)
        {
            // Only the header lines the parser needs come before the rows.
            Song song = SongParser.getInstance().parseSong("AudioFilename: a.mp3\n[HitObjects]\n" + rows);
            Assert.Equal(expected, Describe(song));
        }

        [Fact]
        public void TheShippedChartParsesAfterAChartThatEndedInsideASection()
        {
            // Leaves the shared parser inside an unfinished climax section, so the next parse must
            // start fresh.
            SongParser.getInstance().parseSong("[ClimaxMode]\n1000,2000");
            Song song = SongParser.getInstance().parseSong(System.IO.File.ReadAllText(Host.DataFolder() + "/StreamingAssets/Songs/Demo/DancingDemo.txt"));
            Assert.Equal("DancingDemo.mp3", song.audioFilePath);
            Assert.Equal(new[] { "animationskeleton_dance03_feng_chr01_2-55", "animationskeleton_dance03_feng_chr02_2-55", "animationskeleton_dance03_feng_chr03_2-55" }, song.DancerAnimationIDs);
            Assert.Equal(8, song.nodesCount);
            // The first climax runs from the 3 s row to the 8.5 s row.
            Assert.Equal(new[] { 3f, 8.5f }, song.climaxTimes.Peek());
        }

        [Fact]
        public void AWhitespaceLineEndsTheClimaxSection()
        {
            // The line holds only a space and a tab, yet the section still ends there, so
            // [HitObjects] is read.
            Song song = SongParser.getInstance().parseSong("[ClimaxMode]\n2000,3000\n \t\n[HitObjects]\n0,0,1000,1,0");
            Assert.Single(song.climaxTimes);
            Assert.Equal("normalNode@1", Describe(song));
        }

        // The normal rows before each climax and after the last: a row at a climax's start counts before it, rows inside
        // it count for none.
        [Theory]
        [InlineData("1000;2000;2500;3000;5000;6000", new[] { 2, 2 })]
        [InlineData("1000;2000", new[] { 2, 0 })]
        public void InitCountsTheNormalRowsOfEachPhase(string times, int[] expected)
        {
            // A blank line closes the rows before the climax section. In the first case 1000 and
            // 2000 count before, 2500 and 3000 count for none, and 5000 and 6000 count after.
            string rows = string.Join("\n", Array.ConvertAll(times.Split(';'), t => "0,0," + t + ",1,0"));
            Song song = SongParser.getInstance().parseSong("[HitObjects]\n" + rows + "\n\n[ClimaxMode]\n2000,3000");
            Assert.Equal(expected, song.NormalTunesCount);
        }

        [Theory]
        [InlineData(0.1f, JudgedResult.prefect)]
        [InlineData(0.5f, JudgedResult.good)]
        [InlineData(0.6f, JudgedResult.miss)]
        public void ANoteIsJudgedByItsDistanceFromThePlayTime(float late, JudgedResult expected)
        {
            Start();
            DWNormalNode lane = GameObject.Find("Lane0").GetComponent<DWNormalNode>();
            // The node is given a tune at 2 s and the clock is set directly, so only the distance
            // decides the judgement.
            lane.Play(MusicTune.CreateNormalTune(2f), false);
            MusicTimeLineController.playingTime = 2f + late;
            Assert.Equal(expected, lane.checkByTime());
        }

        // (2 x good + 3 x perfect - 5 x miss) / rows, for the shipped chart's 8 rows.
        [Theory]
        [InlineData(0, 3, 0, "C", 0)]
        [InlineData(1, 3, 0, "B", 1)]
        [InlineData(0, 5, 0, "A", 2)]
        [InlineData(0, 6, 0, "S", 3)]
        [InlineData(1, 6, 0, "SS", 4)]
        public void TheGradeComesFromTheWeightedJudgementsPerRow(int good, int perfect, int miss, string grade, int level)
        {
            // The counts are set directly without any hits, so the reported score is 0. 18 / 8 =
            // 2.25 gives S and 20 / 8 = 2.5 gives SS.
            Start();
            ScoreRecorder score = Score;
            score.good = good;
            score.perfect = perfect;
            score.miss = miss;
            score.ShowFinalResult();
            Assert.Equal("GameScore_assess_" + grade + "1@2x", score.spac2.finalCommentLabel.GetComponent<UISprite>().spriteName);
            Assert.Contains("onMiniGameScore(onMiniGameScore, 0, " + level + ")", UnityMsgReceiver.Calls);
        }

        [Fact]
        public void HitsAddComboScoreAndMoodAndAMissResetsTheComboAndTakesMoodBack()
        {
            Start();
            ScoreRecorder score = Score;
            // Each call returns its points: 110 at combo 1 and 120 at combo 2, then the miss
            // scores 0 and resets the combo, so the next hit is 110 again.
            Assert.Equal(new[] { 110, 120, 0, 110 }, new[] { score.AddCombo(JudgedResult.prefect, false), score.AddCombo(JudgedResult.good, false),
                score.AddCombo(JudgedResult.miss, false), score.AddCombo(JudgedResult.prefect, false) });
            Assert.Equal(new[] { 340, 1, 2 }, new[] { score.score, score.combo, score.maxCombo });
            // Two normal rows before the climax: a hit fills 1 / (2 x 0.8) of the mood bar, a miss takes as much back.
            Assert.Equal(1.25, score.emotionProgress, 5);
            // The bar shows full even though the progress is 1.25.
            Assert.Equal(1f, GameObject.Find("Lane0/Mood").GetComponent<UIFilledSprite>().fillAmount);
        }
    }
}
