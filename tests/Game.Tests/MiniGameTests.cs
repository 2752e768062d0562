// Tests of the mini games (piano, quiz, sphere-link) through their scenes as the player builds them, and of the rules they rest on: song and question files, lives, levels and scores.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.welsadex.westar.game.model.unity;
using Player;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class MiniGameTests : IDisposable
    {
        readonly List<string> log = TestHost.Start();
        readonly IDisposable statics = TestHost.KeepStatics(typeof(PianoMiniGameController), typeof(QuestionGameController));
        string songs;

        public void Dispose()
        {
            statics.Dispose();
            if (songs != null) Directory.Delete(songs, true);
        }

        static void Until(Func<bool> done, int frames = 3000)
        {
            for (int i = 0; i < frames && !done(); i++)
                Engine.Step(1f / 30f);
            Assert.True(done(), "not reached in " + frames + " frames");
        }

        static void TouchAt(Vector2 position, TouchPhase phase)
        {
            Input.SetTouches(new Touch { position = position, phase = phase });
            Engine.Step(1f / 30f);
        }

        static int Lives(UISprite[] lives) { return lives.Count(s => s.enabled); }

        static T Load<T>(string scene) where T : Object
        {
            TestHost.Load(scene);
            return TestHost.Find<T>();
        }

        // ---- piano ----

        // The song has played by itself and the keys are open for the player.
        static void PlayerTurn(PianoMiniGameController piano)
        {
            Until(() => PianoMiniGameController.autoPlaying);
            Until(() => !PianoMiniGameController.autoPlaying && piano.buttons[0].GetComponent<Collider>().enabled);
        }

        // After the countdown the first song plays by itself (one thumbnail per note), then the player
        // repeats it on the keys; a wrong key costs a life and the next song comes all the same, songs 3,
        // 5, 7 and 9 raise the level; with the last life gone the levels cleared go to the native app and
        // a touch leaves the game.
        [Fact]
        public void PianoSongIsRepeatedOnTheKeysAndThreeWrongKeysEndTheGame()
        {
            PianoMiniGameController piano = Load<PianoMiniGameController>("PianoMiniGame");
            PlayerTurn(piano);
            Assert.Equal(3, piano.thumbnailSprites[0].transform.parent.GetComponentsInChildren<UISprite>().Count(s => s.enabled));
            Host.Tap("Key0"); Host.Tap("Key1"); Host.Tap("Key2");
            PlayerTurn(piano);
            Assert.Equal(3, Lives(piano.lifeSprite));
            Host.Tap("Key3");
            PlayerTurn(piano);
            Assert.Equal(2, Lives(piano.lifeSprite));
            Assert.Equal("little game_level2_hd", piano.levelLabel.spriteName);
            Host.Tap("Key3");
            PlayerTurn(piano);
            Assert.Equal(1, Lives(piano.lifeSprite));
            Host.Tap("Key0");
            Assert.Equal(0, Lives(piano.lifeSprite));
            Assert.Equal("onMiniGameScore(onMiniGameScore, -1, 1)", UnityMsgReceiver.Calls.Last());
            Assert.True(piano.gameFinishedPrefab.gameObject.active);
            TestHost.Frames(40);
            TouchAt(Vector2.zero, TouchPhase.Began);
            Assert.Equal("broadcastUnityMsg(onExitGame)", UnityMsgReceiver.Calls.Last());
            Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
        }

        // Once the last note is played the keys are off until the next song: a key pressed then is ignored.
        [Fact]
        public void AKeyPressedAfterTheLastNoteWaitsForTheNextSong()
        {
            PianoMiniGameController piano = Load<PianoMiniGameController>("PianoMiniGame");
            PlayerTurn(piano);
            Host.Tap("Key0"); Host.Tap("Key1"); Host.Tap("Key2");
            Host.Tap("Key0");
            PlayerTurn(piano);
            Assert.Equal(3, Lives(piano.lifeSprite));
            Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
        }

        // A chord needs all its keys: one key alone fails it after half a second; the count of pressed
        // notes then starts again, so the next song (a note, then a chord of two keys) clears.
        [Fact]
        public void AHalfPressedChordCostsALifeAndTheNextSongStillClears()
        {
            PianoSongs("C4 ; E4 ;    ;\n", "C4 ;    ;    ;\n   ; E4 ; G4 ;\n", "C4 ;    ;    ;\n");
            PianoMiniGameController piano = Load<PianoMiniGameController>("PianoMiniGame");
            PlayerTurn(piano);
            Host.Tap("Key0");
            PlayerTurn(piano);
            Assert.Equal(2, Lives(piano.lifeSprite));
            Host.Tap("Key0");
            Host.Tap("Key1"); Host.Tap("Key2");
            PlayerTurn(piano);
            Assert.Equal(2, Lives(piano.lifeSprite));
            Assert.Equal(1, log.Count(l => l == "~ErrorOccured"));
        }

        // A song that ends with a rest is cleared with its last note.
        [Fact]
        public void ASongEndingWithARestClearsWithItsLastNote()
        {
            PianoSongs("C4 ;    ;    ;\nrest\n", "   ; E4 ;    ;\n");
            PianoMiniGameController piano = Load<PianoMiniGameController>("PianoMiniGame");
            PlayerTurn(piano);
            Host.Tap("Key0");
            PlayerTurn(piano);
            Assert.Equal(3, Lives(piano.lifeSprite));
            Assert.DoesNotContain("~ErrorOccured", log);
        }

        // The piano's songs test1, test2, ... in a data folder of the test's own.
        void PianoSongs(params string[] texts)
        {
            songs = Path.Combine(Path.GetTempPath(), "minigames-" + Guid.NewGuid().ToString("N"));
            string dir = Path.Combine(songs, "StreamingAssets", "PianoSongs");
            Directory.CreateDirectory(dir);
            for (int i = 0; i < texts.Length; i++)
                File.WriteAllText(Path.Combine(dir, "test" + (i + 1) + ".txt"), texts[i]);
            Application.dataPath = songs;
        }

        // One step per line, one column per key: a note where a column has text, a chord where several
        // have; a line of five characters or fewer is a rest; blank lines, // lines and /* */ blocks (on
        // one line or several) are skipped; a line without four columns is an empty step.
        [Theory]
        [InlineData("C4 ;    ;    ;\n   ; E4 ;    ;\n   ;    ;    ; C5", "0|1|3")]
        [InlineData("C4 ; E4 ;    ; C5", "013")]
        [InlineData("C4 ;    ;    ;\nrest\n\n   ; E4 ;    ;", "0||1")]
        [InlineData("// intro\nC4 ;    ;    ;\n/* the middle part\n   ; E4 ;    ;\n*/\n   ;    ; G4 ;", "0|2")]
        [InlineData("/* a one-line comment */\nC4 ;    ;    ;\n   ; E4 ;    ;", "0|1")]
        [InlineData("C4 ; E4 ; G4\nC4 ; E4 ; G4 ; C5 ; E5", "|")]
        public void SongLinesGiveStepsOfNotes(string text, string steps)
        {
            List<PianoSongNode[]> song = new PianoSongParser().parseSong(text);
            Assert.Equal(steps, string.Join("|", song.Select(step => string.Concat(step.Where(n => n != null).Select(n => n.index)))));
        }

        // ---- quiz ----

        static Dictionary<string, int> QuestionFile()
        {
            return File.ReadAllLines(Path.Combine(Application.dataPath, "StreamingAssets", "QuestionLibs", "questionLib.txt"))
                .ToDictionary(l => l.Split('#')[0], l => int.Parse(l.Split('#')[1]));
        }

        static string Asked(QuestionGameController quiz)
        {
            Until(() => quiz.buttons[0].GetComponent<Collider>().enabled);
            return quiz.labelQuestContent.text.Replace("\n", "");
        }

        // The questions come from the shipped file in a random order, none twice; four answers make a
        // level and right answers all through level 5 end the game with its 5 levels for the native app.
        [Fact]
        public void QuizAnsweredRightToTheEndSendsFiveLevels()
        {
            Dictionary<string, int> answers = QuestionFile();
            QuestionGameController quiz = Load<QuestionGameController>("QuestionGame");
            HashSet<string> asked = new HashSet<string>();
            for (int q = 0; q < 20; q++)
            {
                string question = Asked(quiz);
                Assert.True(asked.Add(question));
                Host.Tap(answers[question] == 1 ? "YesButton" : "NoButton");
            }
            Until(() => UnityMsgReceiver.Calls.Contains("onMiniGameScore(onMiniGameScore, -1, 5)"));
            Assert.Equal(answers.Count, TestHost.Field<IList>(quiz, "questionLibNodeList").Count);
            Assert.Equal(3, Lives(quiz.lifeSprite));
            Assert.Equal("little game question_level5_hd", quiz.levelLabel.spriteName);
            Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
        }

        // A wrong answer and a question left to its timer (15 s at level 1, 10 s at level 2) each cost a
        // life and still count toward the level; the third ends the game with the levels cleared.
        [Fact]
        public void WrongAnswersAndTimeOutsCostLivesAndTheThirdEndsTheGame()
        {
            Dictionary<string, int> answers = QuestionFile();
            QuestionGameController quiz = Load<QuestionGameController>("QuestionGame");
            Host.Tap(answers[Asked(quiz)] == 1 ? "NoButton" : "YesButton");
            Asked(quiz);
            Assert.Equal(2, Lives(quiz.lifeSprite));
            float shown = Time.time;
            Until(() => quiz.sprAniResult[1].gameObject.active);
            Assert.InRange(Time.time - shown, 14.9f, 15.2f);
            Host.Tap(answers[Asked(quiz)] == 1 ? "YesButton" : "NoButton");
            Assert.Equal(1, Lives(quiz.lifeSprite));
            Host.Tap(answers[Asked(quiz)] == 1 ? "YesButton" : "NoButton");
            Asked(quiz);
            Assert.Equal("little game question_level2_hd", quiz.levelLabel.spriteName);
            shown = Time.time;
            Until(() => quiz.sprAniResult[1].gameObject.active);
            Assert.InRange(Time.time - shown, 9.9f, 10.2f);
            Until(() => UnityMsgReceiver.Calls.Contains("onMiniGameScore(onMiniGameScore, -1, 1)"));
            Assert.Equal(0, Lives(quiz.lifeSprite));
        }

        // One question per line, "text#answer" (1 yes, 0 no); a line without its answer throws.
        [Fact]
        public void QuestionLinesAreTextHashAnswerAndALineWithoutOneThrows()
        {
            List<QuestionLibNode> nodes = new QuestionLibParser().parse("Is ice cold?#1\nIs fire cold?#0\n");
            Assert.Equal(new[] { "0 Is ice cold? 1", "1 Is fire cold? 0" }, nodes.Select(n => n.index + " " + n.content + " " + n.correctIndex));
            Assert.Throws<IndexOutOfRangeException>(() => new QuestionLibParser().parse("Is ice cold?#1\nIs fire cold?"));
        }

        // ---- sphere-link ----

        static CEDataManager Data(MainTriggerController game) { return TestHost.Field<CEDataManager>(game, "_dataManager"); }

        static Vector2 OnScreen(GameObject sphere)
        {
            Vector3 p = Camera.main.WorldToScreenPoint(sphere.transform.position);
            return new Vector2(p.x, p.y);
        }

        // Spheres scroll in from the right; a drag through spheres of one colour scores 100 x level x n x n
        // (x 1.5 in the bonus colour); pause holds the spheres and the timer; when the time is up the
        // score and the level go to the native app, and a touch leaves the game.
        [Fact]
        public void DragThroughOneColourScoresPauseHoldsAndTimeUpReportsTheScore()
        {
            UnityEngine.Random.seed = 2;
            MainTriggerController game = Load<MainTriggerController>("SphereLinkGame");
            CEDataManager dm = Data(game);
            TestHost.Frames(150);
            List<GameObject> chain = dm.producedSpheres.Cast<GameObject>()
                .Where(s => OnScreen(s).x > 40 && OnScreen(s).x < 920 && OnScreen(s).y > 40 && OnScreen(s).y < 600)
                .GroupBy(s => s.GetComponent<BaseSphere>().colorType).OrderByDescending(g => g.Count()).First().Take(4).ToList();
            int n = chain.Count;
            Assert.True(n >= 2);
            float factor = chain[0].GetComponent<BaseSphere>().colorType == dm.additionColorType ? 1.5f : 1f;
            TouchAt(OnScreen(chain[0]), TouchPhase.Began);
            foreach (GameObject sphere in chain.Skip(1))
                TouchAt(OnScreen(sphere), TouchPhase.Moved);
            Assert.Equal(n, dm.lineLinkedSperes.Count);
            TouchAt(OnScreen(chain[n - 1]), TouchPhase.Ended);
            Assert.Equal((int)(100 * factor * n) * n, dm.score);

            Host.Tap("PauseButton");
            GameObject moving = (GameObject)dm.producedSpheres[0];
            Vector3 at = moving.transform.position;
            float time = dm.levelTime;
            TestHost.Frames(60);
            Assert.Equal(at, moving.transform.position);
            Assert.Equal(time, dm.levelTime);
            Host.Tap("ResumeButton");
            TestHost.Frames(30);
            Assert.True(moving.transform.position.x < at.x && dm.levelTime < time);

            Until(() => UnityMsgReceiver.Calls.Any(c => c.StartsWith("onMiniGameScore")));
            Assert.Equal("onMiniGameScore(onMiniGameScore, " + dm.score + ", 1)", UnityMsgReceiver.Calls.Last());
            Assert.NotNull(GameObject.Find("FailedPanel(Clone)"));
            TouchAt(Vector2.zero, TouchPhase.Began);
            Assert.Equal("broadcastUnityMsg(onExitGame)", UnityMsgReceiver.Calls.Last());
            Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
        }

        // A chain of one scores nothing and costs 3 s; a chain adds n x n x 0.08 s; the bonus colour
        // scores half as much again; reaching 10000 raises the level: the next target is the score plus
        // 30000, a third colour comes in, the clock is full again and the level shows.
        [Fact]
        public void ChainScoresTimeAndTheFirstLevelUp()
        {
            MainTriggerController game = Load<MainTriggerController>("SphereLinkGame");
            CEDataManager dm = Data(game);
            int bonus = (int)dm.additionColorType, other = 1 - bonus;
            Func<int, int, int> chain = (colour, count) =>
            {
                dm.linkedColorType = colour;
                for (int i = 0; i < count; i++)
                {
                    GameObject sphere = dm.CreateBatchSphere(game.baseSpherePref);
                    BaseSphere bs = sphere.GetComponent<BaseSphere>();
                    bs.dataManager = dm;
                    bs.colorType = colour;
                    bs.RenderChildrenInSphere(dm.BaseSphereColor(colour), dm.LinkedBaseSphereColor(colour));
                    dm.AddLineLinkedSphere(sphere);
                }
                int before = dm.score;
                dm.DestroyAddLineLinkedSpheres();
                dm.linkedColorType = -1;
                return dm.score - before;
            };
            dm.levelTime = 10f;
            Assert.Equal(0, chain(other, 1));
            Assert.Equal(7f, dm.levelTime, 3);
            Assert.Equal(900, chain(other, 3));
            Assert.Equal(7.72f, dm.levelTime, 3);
            bonus = (int)dm.additionColorType;
            Assert.Equal(1350, chain(bonus, 3));
            Assert.Equal(1, dm.levelModulus);
            chain(1 - (int)dm.additionColorType, 9);
            Assert.Equal(2, dm.levelModulus);
            Assert.Equal(dm.score + 30000, dm.levelUpgradeScore);
            Assert.Equal(3, dm.colorsCount);
            Assert.Equal(20f, dm.levelTime);
            Assert.Equal("2", game.levelLabel.text);
            Assert.Empty(dm.producedSpheres);
        }

        // Two tip labels of one prefab play the wave move clip: each ends once and gives its score once.
        [Fact]
        public void EachWaveTipLabelGivesItsScoreOnce()
        {
            MainTriggerController game = Load<MainTriggerController>("SphereLinkGame");
            game.tipsLabelPref.GetComponent<TipsLabel>()._waveTipsMoveAnimation = new AnimationClip { name = "WaveTipsMove", length = 0.5f };
            List<int> given = new List<int>();
            foreach (int score in new[] { 100, 200 })
            {
                TipsLabel label = ((GUIText)Object.Instantiate(game.tipsLabelPref)).GetComponent<TipsLabel>();
                label.showScore = score;
                label.tipLabelDisAppearDelegate = given.Add;
                label.AnimationMoveToLeft();
            }
            TestHost.Frames(30);
            Assert.Equal(new[] { 100, 200 }, given.OrderBy(s => s));
        }

        // Two spheres that overlap and close in are pushed apart: the left one gets the larger leftward
        // speed, whichever of the two comes first.
        [Fact]
        public void TwoClosingSpheresArePushedApart()
        {
            MainTriggerController game = Load<MainTriggerController>("SphereLinkGame");
            CEDataManager dm = Data(game);
            BaseSphere right = dm.CreateBatchSphere(game.baseSpherePref).GetComponent<BaseSphere>();
            BaseSphere left = dm.CreateBatchSphere(game.baseSpherePref).GetComponent<BaseSphere>();
            right.transform.position = new Vector3(1, -2, 18);
            left.transform.position = new Vector3(0, -2, 18);
            right.speed = -6f;
            left.speed = -4f;
            game.SendMessage("RepulsionInAllSpheres");
            Assert.Equal(-4.75f, right.speed, 3);
            Assert.Equal(-5.25f, left.speed, 3);
        }

        // A pause and a resume in the three seconds between the time's end and the end panel launch no
        // more waves.
        [Fact]
        public void APauseAfterTheTimeIsUpLaunchesNoMoreWaves()
        {
            MainTriggerController game = Load<MainTriggerController>("SphereLinkGame");
            CEDataManager dm = Data(game);
            dm.levelTime = 0.5f;
            Until(() => dm.willGameOver);
            Host.Tap("PauseButton");
            Host.Tap("ResumeButton");
            TestHost.Frames(1);
            Assert.False(game.IsInvoking("LaunchSphere"));
            Assert.Null(GameObject.Find("PauseAndResumePanel(Clone)"));
        }

        // The sphere under the finger is the hit collider's parent, or the hit object itself when it
        // has none (a sphere whose collider sits on itself).
        [Fact]
        public void ASphereWithItsColliderOnItselfIsLinked()
        {
            MainTriggerController game = Load<MainTriggerController>("SphereLinkGame");
            CEDataManager dm = Data(game);
            GameObject lone = new GameObject("Lone");
            foreach (string plane in new[] { "BaseCirclePlane", "LinkedCirclePlane" })
            {
                GameObject go = new GameObject(plane);
                go.transform.parent = lone.transform;
                go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
            }
            lone.AddComponent<BoxCollider>().size = new Vector3(2, 2, 0.1f);
            lone.transform.position = new Vector3(0, -2, 18);
            BaseSphere bs = lone.AddComponent<BaseSphere>();
            bs.InitSphere();
            bs.dataManager = dm;
            bs.RenderChildrenInSphere(dm.BaseSphereColor(0), dm.LinkedBaseSphereColor(0));
            TouchAt(OnScreen(lone), TouchPhase.Began);
            Assert.Contains(lone, dm.lineLinkedSperes.Cast<GameObject>());
        }
    }
}
