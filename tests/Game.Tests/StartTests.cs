// Tests of the start jobs: the native app's messages through MyUIKit/UIKitAdapter, and the scene hops (empty + NextLevel, SceneManager + the loading scene).
using System;
using System.Collections.Generic;
using com.welsadex.westar.game.model.unity;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test gets fresh fields, so every test starts the player again and puts back the statics
    /// and the environment name it may change.
    /// </summary>
    public class StartTests : IDisposable
    {
        /// <summary>
        /// Saves the static fields of these classes, with arrays copied, so values the messages
        /// write, such as songName, headPath or the error times, are restored when Dispose runs.
        /// </summary>
        readonly IDisposable statics = TestHost.KeepStatics(typeof(LoadManager), typeof(MusicController), typeof(ScoreProcesser),
            typeof(BaseNode), typeof(MoveNode), typeof(NextLevel), typeof(LoadingSceneController), typeof(AssetsDirectory),
            typeof(UIMainGameInfo), typeof(MainGameSceneController), typeof(SceneLoader));
        readonly SceneManager sceneManager = SceneManager.getInstance();
        /// <summary>
        /// envName lives on the SceneManager instance, not in a kept static, so it is captured here
        /// and written back in Dispose; the loadLevel test sets it to "night".
        /// </summary>
        readonly string envName = SceneManager.getInstance().envName;
        /// <summary>
        /// Collects every line the engine logs, so a test can look for a rejection such as "format
        /// error".
        /// </summary>
        readonly List<string> log = TestHost.Start();

        public void Dispose()
        {
            statics.Dispose();
            sceneManager.envName = envName;
        }

        [Fact]
        public void SetSongInfoSetsTheSongValuesAndRefusesAnOddMessage()
        {
            // The payload is name#value pairs; errorTime's four comma values fill fantastic,
            // perfect, goodfect and releaseErrorTime in that order, and props is a comma list.
            Host.Send("MyUIKit.SetSongInfo(songName#song_3#songDiff#2#errorTime#0.98,0.9,0.8,0.2#highScore#1200#props#Applause,PerfectShow)");
            Assert.Equal("song_3", LoadManager.songName);
            Assert.Equal((SongDiff)2, LoadManager.songDiff);
            Assert.Equal(new[] { 0.98f, 0.9f, 0.8f, 0.2f }, new[] { BaseNode.fantastic, BaseNode.perfect, BaseNode.goodfect, MoveNode.releaseErrorTime });
            Assert.Equal(1200, ScoreProcesser.highScore.SafeValue);
            Assert.Equal(new[] { "Applause", "PerfectShow" }, MusicController.props);

            Host.Send("MyUIKit.SetSongInfo(songName#song_9#songDiff)");
            Assert.Contains("format error", log);
            Assert.Equal("song_3", LoadManager.songName);
        }

        // The app's dot decimals read the same on a device whose locale writes a decimal comma.
        [Fact]
        public void SetSongInfoReadsTheErrorTimesTheSameOnACommaLocale()
        {
            // The culture goes back when the using block ends, even if an assert fails.
            using (TestHost.Locale("de-DE"))
            {
                // Only some keys are sent, and charmPower takes three values where errorTime takes
                // four.
                Host.Send("MyUIKit.SetSongInfo(songName#song_3#errorTime#0.98,0.9,0.8,0.2#charmPower#0.5,1.5,2)");
                Assert.Equal(new[] { 0.98f, 0.9f, 0.8f, 0.2f }, new[] { BaseNode.fantastic, BaseNode.perfect, BaseNode.goodfect, MoveNode.releaseErrorTime });
                Assert.Equal(new[] { 0.5f, 1.5f, 2f }, ScoreProcesser.charmPower);
            }
        }

        [Fact]
        public void LoadLevelHopsThroughEmptyAndLoadLevelThroughTheLoadingScene()
        {
            List<string> built = new List<string>();
            // Records each scene name as it is built, then builds it as usual, so the hop order
            // can be checked.
            Engine.SceneBuilder = name => { built.Add(name); Scenes.Build(name); };

            // Three frames are enough to build "empty" first and then the named scene.
            Host.Send("MyUIKit.LoadLevel(sce_japan)");
            TestHost.Frames(3);
            Assert.Equal(new[] { "empty", "sce_japan" }, built);
            Assert.Equal("sce_japan", Application.loadedLevelName);
            Assert.Contains("broadcastUnityMsg(loadingDone, empty)", UnityMsgReceiver.Calls);

            built.Clear();
            // The text before @ names the scene and the text after it sets the environment name.
            Host.Send("UIKitAdapter.loadLevel(DressingRoomScene@night)");
            TestHost.Frames(2);
            // After two frames only the loading scene is built; the target scene is not built yet.
            Assert.Equal("LoadingScene", Engine.SceneNames[1]);
            Assert.Equal(new[] { "LoadingScene" }, built);
            Assert.Equal("night", SceneManager.getInstance().envName);
            LoadingSceneController loading = TestHost.Find<LoadingSceneController>();
            // The bar is already full and the label reads 100 before the target scene is built.
            Assert.Equal(1f, loading.loadingProgressSlider.sliderValue);
            Assert.Equal("100", loading.progressLabel.text);
            // Two plus five frames; the next test waits the same seven.
            TestHost.Frames(5);
            Assert.Equal(new[] { "LoadingScene", "DressingRoomScene" }, built);
            Assert.Equal("DressingRoomScene", Application.loadedLevelName);
            // The adapter object survives the scene change, so later messages still reach it.
            Assert.NotNull(GameObject.Find("UIKitAdapter"));
        }

        [Fact]
        public void TheLoadingSceneLoadsTheSceneNamedByATag()
        {
            sceneManager.loadSceneByLoading(SceneTag.DressingRoomScene);
            TestHost.Frames(7);
            Assert.Equal("DressingRoomScene", Application.loadedLevelName);
        }

        [Fact]
        public void PathsAndReplayMessagesLandWhereTheyAreRead()
        {
            Host.Send("MyUIKit.SetHeadPath(2,file:///sdcard/head2.png)");
            Host.Send("UIKitAdapter.SetHeadPath(1,file:///sdcard/head1.png)");
            Assert.Equal("file:///sdcard/head2.png", LoadManager.headPath[2]);
            Assert.Equal("file:///sdcard/head1.png", LoadManager.headPath[1]);
            // mainCharPath matches the slot 1 path, the one sent last.
            Assert.Equal("file:///sdcard/head1.png", UIMainGameInfo.mainCharPath);

            Host.Send("MyUIKit.SetBaseURL(http://cdn.example)");
            // GetPath adds a folder after the base URL that depends on the load type: Songs2 for
            // Song, assetbundles2/stage for States.
            Assert.Equal("http://cdn.example/Songs2/song_3.osu", AssetsDirectory.GetPath("song_3.osu", LoadType.Song));
            Assert.Equal("http://cdn.example/assetbundles2/stage/Club.assetbundle", AssetsDirectory.GetPath("Club.assetbundle", LoadType.States));

            // A scene holding a SceneLoader is built first, so SceneLoader.current exists when the
            // replay message arrives.
            Engine.BeginScene();
            new GameObject("Stage").AddComponent<SceneLoader>();
            Engine.EndScene();
            // The four & fields are the scene name, song path, dressing info and replay info, in
            // that order.
            Host.Send("UIKitAdapter.setReplayData(Club&Begginer/song_1&man|a;man|b&0,1,m)");
            Assert.Equal("Club", SceneLoader.current.SceneName);
            Assert.Equal("Begginer/song_1", MainGameSceneController.songPath);
            Assert.Equal("man|a;man|b", MainGameSceneController.charactersDressingInfo);
            Assert.Equal("0,1,m", MainGameSceneController.replayInfo);
            // Each of these messages replaces one value on its own.
            Host.Send("UIKitAdapter.loadSong(Expert/song_2)");
            Host.Send("UIKitAdapter.threeAvata(woman|c)");
            Assert.Equal("Expert/song_2", MainGameSceneController.songPath);
            Assert.Equal("woman|c", MainGameSceneController.charactersDressingInfo);
        }
    }
}
