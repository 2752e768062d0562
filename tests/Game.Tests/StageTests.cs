// Tests of the stage and avatar scenes: login, dressing room, city, training room, studio, pose showcase, the app-driven stage and the update/loading UI, run from the player's builders with the native app's messages; then the stage database lines, UpdateBuildingState's states and the avatar config strings.
using System;
using System.Collections.Generic;
using com.welsadex.westar.game.model.unity;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so these field initializers run before each test
    /// and Dispose after it; each test starts from a freshly started host and ends by restoring
    /// what it changed.
    /// </summary>
    public class StageTests : IDisposable
    {
        /// <summary>
        /// The man's outfit string: the first field is the gender and picks the slot, each later
        /// field is one element; it is reused by the dressing-room, training-room, dancer and
        /// avatar-string tests.
        /// </summary>
        const string Man = "man|10087_man_hair-0|10020_man_coat-1|10089_man_pant-0|10090_man_shoes-0|30004_man_face-0";
        const string Woman = "woman|10211_woman_hair|10238_woman_coat|10199_woman_pant|10161_woman_shoes-1|30001_woman_face-0";
        /// <summary>
        /// Tests below write statics of several listed types (LoadPlayerModel.elementNeedSkin,
        /// AssetsDirectory.BaseURL, UICamera.currentCamera, RenderSettings and LightmapSettings
        /// through the loaders); this handle is disposed first in Dispose.
        /// </summary>
        readonly IDisposable statics = TestHost.KeepStatics(typeof(SceneLoader), typeof(AnimationStartCamPlay), typeof(InputController),
            typeof(CameraMoveByFinger), typeof(LoadPlayerModel), typeof(RenderSettings), typeof(LightmapSettings), typeof(UICamera), typeof(AssetsDirectory));
        /// <summary>
        /// Captured before the test runs because loading "DressingRoomScene@night" leaves
        /// SceneManager's envName null; Dispose writes the captured value back.
        /// </summary>
        readonly string envName = SceneManager.getInstance().envName;
        /// <summary>
        /// The host's log lines; tests look in it for "user touched", for lines starting with
        /// "Exception" and for the name of a missing bundle.
        /// </summary>
        readonly List<string> log = TestHost.Start();

        /// <summary>
        /// Runs after every test, pass or fail.
        /// </summary>
        public void Dispose()
        {
            statics.Dispose();
            SceneManager.getInstance().envName = envName;
            // Both generators' static data is unloaded here, so the next test does not begin with
            // what this one built.
            CharacterGenerator.UnloadAllStaticData();
            Player3DModelGenareator.UnloadStaticObjects();
        }

        /// <summary>
        /// Every message the scenes sent to the native app, in order, as "name(args)"; some tests
        /// index it (Calls[0], the last entry), so its order matters.
        /// </summary>
        static List<string> Calls { get { return UnityMsgReceiver.Calls; } }

        /// <summary>
        /// Sets a single touch and then advances one frame, so each phase is seen by the
        /// controllers in its own frame; dx and dy only matter where a controller reads
        /// deltaPosition, as the studio drag does.
        /// </summary>
        static void Touch(float x, float y, TouchPhase phase, float dx = 0f, float dy = 0f)
        {
            Input.SetTouches(new Touch { position = new Vector2(x, y), deltaPosition = new Vector2(dx, dy), phase = phase });
            TestHost.Frames(1);
        }

        [Fact]
        public void LoginStartTapPlaysTheStartSequenceOpensTheStageAndAsksTheAppForItsLoginUI()
        {
            // The very first message reports "FirstBlood" as loaded, before any Stage object
            // exists.
            TestHost.Load("LoginStage");
            Assert.Equal("broadcastUnityMsg(loadingDone, FirstBlood)", Calls[0]);
            Assert.Null(GameObject.Find("Stage"));
            Animation rig = GameObject.Find("CameraRig").animation;
            Assert.True(rig.IsPlaying("Prepare_Seq_01"));

            // On Android the app asks for the stage; until it is there a start tap is refused.
            Host.Send("LoginScene.onConnectTried()");
            // Sent before the stage is loaded, so no "user touched" line may appear yet.
            Host.Send("LoginScene.onUserClickStart()");
            Assert.DoesNotContain("user touched", log);
            Host.Send("SceneLoader.loadScene(LoginStage)");
            // A WWW is done on the frame after it is made: the stage's database, then its objects.
            TestHost.Frames(2);
            // The stage is reported last, after its database and objects are in.
            Assert.Equal("broadcastUnityMsg(loadingDone, LoginStage)", Calls[Calls.Count - 1]);
            GameObject stars = GameObject.Find("Stage").transform.Find("Stars").gameObject;
            // The stars stay hidden until the start sequence turns them on.
            Assert.False(stars.active);

            // The same click, now with the stage present, is accepted and starts Start_Seq_01 in
            // place of the prepare sequence.
            Host.Send("LoginScene.onUserClickStart()");
            Assert.Contains("user touched", log);
            Assert.Null(GameObject.Find("Stage/ruready"));
            Assert.True(rig.IsPlaying("Start_Seq_01"));
            // 30 frames of 0.1 s make 3 s: the stars are on, but the login UI has not been asked
            // for yet; after 25 more frames, 5.5 s in all, it has, so the request falls between 3
            // s and 5.5 s after the tap.
            TestHost.Frames(30, 0.1f);
            Assert.True(stars.active);
            Assert.Equal(0f, GameObject.Find("LoginStage_FX/Particle").transform.localPosition.x);
            Assert.DoesNotContain("broadcastUnityMsg(showLoginUI)", Calls);
            TestHost.Frames(25, 0.1f);
            Assert.Contains("broadcastUnityMsg(showLoginUI)", Calls);
            Assert.Same(TestHost.Find<LoginSceneController>().backgroundClip, Camera.main.audio.clip);
        }

        [Fact]
        public void TheDressingRoomLoadsItsStageForAnEnvAndDressesTheAvatarsTheAppSends()
        {
            // Only the part before "@" names the level that loads, and envName ends up null even
            // though "@night" is given.
            Host.Send("UIKitAdapter.loadLevel(DressingRoomScene@night)");
            TestHost.Frames(10);
            Assert.Equal("DressingRoomScene", Application.loadedLevelName);
            Assert.Contains("broadcastUnityMsg(onLoadStageFinished, DressingRoomScene)", Calls);
            AvataBuildingCtrl ctrl = TestHost.Find<AvataBuildingCtrl>();
            TestHost.Near(ctrl.dressingRoomCameraPos, Camera.main.transform.position, 0.01f);
            Assert.Null(SceneManager.getInstance().envName);

            // A single outfit whose first field is "man" fills DefaultBoy, which becomes the
            // current avatar.
            Host.Send("AvataBuilding.initAvatar(" + Man + ")");
            TestHost.Frames(2);
            Assert.Same(ctrl.DefaultBoy, ctrl.curAvatar);
            // The wing element puts a mesh under the chest bone and a Sparkle2 clone under Root_M;
            // removeElement names the kind, "wing", not the id, and takes the mesh away again.
            Host.Send("AvataBuilding.updateElement(50020_wing_chest_m)");
            TestHost.Frames(2);
            GameObject boy = ctrl.DefaultBoy.GetComponent<Player3DModelGenareator>().Character;
            Assert.NotNull(boy.transform.Find("Root_M/BackA_M/Chest_M").GetComponentInChildren<MeshRenderer>());
            Assert.NotNull(boy.transform.Find("Root_M/Sparkle2(Clone)"));
            Host.Send("AvataBuilding.removeElement(wing)");
            TestHost.Frames(1);
            Assert.Null(boy.transform.Find("Root_M/BackA_M/Chest_M").GetComponentInChildren<MeshRenderer>());

            // Background colour 2 is the controller's loverColor.
            Host.Send("AvataBuilding.setbkgColor(2)");
            Assert.Equal(TestHost.Find<DressingRoomBkgCtrl>().loverColor, TestHost.Find<DressingRoomBkgCtrl>().bkgSprite.color);
            // The expected angle is 360 - 2 * 57.2958 ≈ 245.41 degrees, that is a turn of -2
            // radians as Unity reports it in 0 to 360, compared to two decimals.
            Host.Send("AvataBuilding.rotateAvatar(300)");
            Assert.Equal(360f - 2f * Mathf.Rad2Deg, ctrl.rotateNode.transform.localEulerAngles.y, 2);

            // "A#B" dresses the couple; both slots then play the paired lover animations, left for
            // the boy and right for the girl.
            Host.Send("AvataBuilding.initAvatar(" + Man + "#" + Woman + ")");
            TestHost.Frames(3);
            GameObject girl = ctrl.DefaultGirl.GetComponent<Player3DModelGenareator>().Character;
            Assert.True(boy.animation.IsPlaying("lover_l"));
            Assert.True(girl.animation.IsPlaying("lover_r"));
        }

        [Fact]
        public void OnceTheDressingRoomsStageIsLoadedTheHeadViewFramesTheHead()
        {
            Host.Send("UIKitAdapter.loadLevel(DressingRoomScene@night)");
            TestHost.Frames(10);
            Host.Send("AvataBuilding.ShowHead()");
            // The head view moves the offset node, not the camera, to this local position.
            TestHost.Near(new Vector3(0.65f, -0.11f, 1.42f), TestHost.Find<AvataBuildingCtrl>().offsetNode.transform.localPosition);
        }

        [Fact]
        public void TheGreyScaleReadsTheSameOnADeviceWithADecimalComma()
        {
            // German writes decimals with a comma, so a culture-dependent parse of the grey scale
            // would not give 1.
            using (TestHost.Locale("de-DE"))
            {
                TestHost.Load("DressingRoomScene");
                Host.Send("AvataBuilding.initAvatar(" + Man + ")");
                TestHost.Frames(3);
                Host.Send("AvataBuilding.change_avata_node_name()");
                Material skin = TestHost.Find<AvataBuildingCtrl>().DefaultBoy.transform.Find("Mimi").GetComponent<SkinnedMeshRenderer>().sharedMaterials[0];
                // The material's float table is private to the material, so the test reads it
                // through TestHost.Field.
                Assert.Equal(1f, TestHost.Field<Dictionary<string, float>>(skin, "floats")["_GrayScale"]);
            }
        }

        [Fact]
        public void ACityTapTellsTheAppTheBuildingTheWorkBarFillsAndADragMovesTheCameraWithinItsLimits()
        {
            TestHost.Load("sce_japan");
            TestHost.Frames(2);
            Assert.Contains("broadcastUnityMsg(loadingDone, sce_japan)", Calls);
            // Only the prefix is matched, so the arrow point's coordinates after "2, " are not
            // pinned down.
            Assert.Contains(Calls, c => c.StartsWith("onChangedPopArrowPoint(onChangedPopArrowPoint, 2, "));
            GameObject highlight = GameObject.Find("Building1").transform.Find("Highlight").gameObject;
            // Began then Stationary over building 1 lights its highlight; Ended plus clearing the
            // touches turns it off and reports the click with the building's index.
            Touch(480, 320, TouchPhase.Began);
            Touch(480, 320, TouchPhase.Stationary);
            Assert.True(highlight.active);
            Touch(480, 320, TouchPhase.Ended);
            Input.SetTouches();
            Assert.False(highlight.active);
            Assert.Contains("broadcastUnityMsg(onBuildingClick, 1)", Calls);

            BuildingTagCtrl tag = GameObject.Find("Building1/Tag").GetComponent<BuildingTagCtrl>();
            // Building 1, status 0, then arguments 3, 4, 2, 50: the bar shows 3 / 4 = 0.75, the
            // power label "50" and the sign sprite number 2.
            Host.Send("Scripts.UpdateBuildingState(1_0_3_4_2_50)");
            Assert.Equal(0.75f, tag.sliderProgress.sliderValue);
            Assert.Equal("50", tag.labPower.text);
            Assert.Equal("UI_building_2@2x", tag.sprSign1.spriteName);
            // With status 3 and 4 of 4, the bar fills to 1 over the next second (10 frames of 0.1
            // s), and only then is the completed progress reported.
            Host.Send("Scripts.UpdateBuildingState(1_3_4_4)");
            TestHost.Frames(10, 0.1f);
            Assert.Equal(1f, tag.sliderProgress.sliderValue);
            Assert.Contains("broadcastUnityMsg(onBuildingCompleteProgress, 1)", Calls);

            // A drag that starts on building 0 is no tap; it turns the camera round the town and moves it along x up to 3.
            Transform cam = Camera.main.transform;
            // No deltaPosition is given here, so the camera follows the change in the touch's
            // position: a 20 by 30 pixel move puts x between 1 and 2, and a further 300 pixels up
            // pins it at the limit of 3.
            Touch(300, 320, TouchPhase.Began);
            Touch(320, 350, TouchPhase.Moved);
            Assert.True(cam.position.x > 1f && cam.position.x < 2f, "x " + cam.position.x);
            Touch(320, 650, TouchPhase.Moved);
            Assert.Equal(3f, cam.position.x, 3);
            Touch(320, 650, TouchPhase.Ended);
            // Ending a drag that began on building 0 must not report a click on it.
            Assert.DoesNotContain("broadcastUnityMsg(onBuildingClick, 0)", Calls);
        }

        [Fact]
        public void AMouseReleaseOverAnotherBuildingReleasesThePressedOne()
        {
            // On the editor platform the buildings read the mouse in place of touches.
            Application.platform = RuntimePlatform.WindowsEditor;
            TestHost.Load("sce_japan");
            // The camera's own drag would release the building on the next frame.
            TestHost.Find<CameraMoveByFinger>().enabled = false;
            GameObject highlight = GameObject.Find("Building1").transform.Find("Highlight").gameObject;
            // Pressed over building 1, released at the point the city test uses for building 0;
            // the pressed building must still drop its highlight.
            Input.SetMouse(new Vector3(480, 320), true);
            TestHost.Frames(1);
            Assert.True(highlight.active);
            Input.SetMouse(new Vector3(300, 320), false);
            TestHost.Frames(1);
            Assert.False(highlight.active);
        }

        [Fact]
        public void ABuildingResetWithoutTheNativeAppDoesNothing()
        {
            // Restarts the host on the editor platform, where there is no native app to answer.
            TestHost.Start(RuntimePlatform.WindowsEditor);
            // Record.Exception returns null when the call throws nothing, so this asserts the
            // reset runs without an error.
            Assert.Null(Record.Exception(UIKitAdapter.onResetBuilding));
        }

        [Fact]
        public void TheTrainingRoomShowsTheSelectedCharacterAndReturnsToAll()
        {
            TestHost.Load("TrainningRoom");
            TestHost.Frames(2);
            Assert.Contains("broadcastUnityMsg(onLoadStageFinished, TrainningRoom)", Calls);
            // No selection buttons exist until characters are set up.
            Assert.Null(GameObject.Find("Button0"));
            // The leading digit is the slot index; a button per slot appears, so the third setup
            // yields Button2, and slot 2's character takes its name from the woman's gender field.
            Host.Send("Scripts.SetupCharacter(0man|" + Man + ")");
            Host.Send("Scripts.SetupCharacter(1man|" + Man + ")");
            Host.Send("Scripts.SetupCharacter(2woman|" + Woman + ")");
            TestHost.Frames(3);
            Assert.NotNull(GameObject.Find("Button2"));
            TrainningRoomController room = TestHost.Find<TrainningRoomController>();
            Assert.Equal("woman", room.playerGenerators[2].Character.name);

            // A button press is the editor's way; on Android the app sends the index.
            Host.Tap("Button1");
            TestHost.Frames(1);
            // The editor button path must not send the selection to the app.
            Assert.DoesNotContain(Calls, c => c.StartsWith("broadcastUnityMsg(onTrainningRoomSelectPlayer"));
            // Selecting slot 2 reports it, deactivates slot 0's character and marks slot 1 to be
            // hidden when it loads; after 1.5 s the camera has reached the close-up position.
            Host.Send("Scripts.onSelectCharacter(2)");
            Assert.Contains("broadcastUnityMsg(onTrainningRoomSelectPlayer, 2)", Calls);
            Assert.False(room.playerGenerators[0].Character.active);
            Assert.True(room.playerGenerators[1].hideOnLoad);
            TestHost.Frames(15, 0.1f);
            TestHost.Near(new Vector3(0.06f, 1f, -0.6f), Camera.main.transform.position, 0.01f);

            // Returning moves the camera back out within 1.5 s and brings the other characters
            // back.
            Host.Send("Scripts.returnPlayers()");
            TestHost.Frames(15, 0.1f);
            TestHost.Near(new Vector3(0f, 1f, 4f), Camera.main.transform.position, 0.01f);
            Assert.True(room.playerGenerators[0].Character.active);
            Assert.False(room.playerGenerators[1].hideOnLoad);
        }

        [Fact]
        public void TheStudioCameraFollowsTheDragAPartyPlaysTenSecondsEachTimeAndACardSlidesToTheMiddle()
        {
            TestHost.Load("Studio");
            TestHost.Frames(2);
            Assert.Contains("broadcastUnityMsg(onLoadStageFinished, Studio)", Calls);
            Transform cam = Camera.main.transform;
            // A 100 by 100 pixel drag moves the camera to (1, 1, 5); the next drag of 400 by 500
            // adds only one unit on x and z, far less than the first drag's rate would give, so
            // the position is bounded.
            Touch(480, 320, TouchPhase.Began);
            Touch(580, 420, TouchPhase.Moved, 100f, 100f);
            TestHost.Near(new Vector3(1f, 1f, 5f), cam.localPosition, 0.01f);
            Touch(980, 920, TouchPhase.Moved, 400f, 500f);
            TestHost.Near(new Vector3(2f, 1f, 6f), cam.localPosition, 0.01f);
            Input.SetTouches();

            GameObject party = TestHost.Find<StudioController>().partyParticle;
            // After 105 frames of 0.1 s, 10.5 s, the first party is over.
            Host.Send("UIKitAdapter.StartPartying()");
            TestHost.Frames(105, 0.1f);
            Assert.False(party.active);
            // A second start plays again: 5 s later the particles are still on, so each call gives
            // its own ten seconds.
            Host.Send("UIKitAdapter.StartPartying()");
            TestHost.Frames(50, 0.1f);
            Assert.True(party.active);

            WorkingStudioController working = TestHost.Find<WorkingStudioController>();
            Assert.Equal("woman", working.playerGenerators[0].Character.name);
            Host.Tap("Button1");
            TestHost.Frames(10, 0.1f);
            // GameObject.Find skips inactive objects, so the hidden Card0 is reached through UI
            // Root's transform.
            Assert.False(GameObject.Find("UI Root").transform.Find("Card0").gameObject.active);
            // Card1 slides to its left-hand place and the NPC panel opens; ButtonReturn brings
            // Card0 back, puts Card1 at (0, -200, 0) and closes the panel.
            TestHost.Near(new Vector3(-200f, 61f, 0f), GameObject.Find("Card1").transform.localPosition, 0.01f);
            Assert.True(working.npcPropertiesPanel.enabled);
            Host.Tap("ButtonReturn");
            TestHost.Frames(10, 0.1f);
            Assert.True(GameObject.Find("Card0").active);
            TestHost.Near(new Vector3(0f, -200f, 0f), GameObject.Find("Card1").transform.localPosition, 0.01f);
            Assert.False(working.npcPropertiesPanel.enabled);
        }

        [Fact]
        public void ThePoseShowcaseShowsTheMiddleDancerChangesPoseAndStageAndTheCameraOrbitsIt()
        {
            TestHost.Load("Screen");
            TestHost.Frames(30);
            Assert.Contains("broadcastUnityMsg(loadingDone, Screen)", Calls);
            GameObject dancer = GameObject.Find("PlayerBase1");
            // PlayerBase1 is the middle dancer, the one the camera looks at through its chest
            // bone.
            Assert.True(dancer.animation.IsPlaying("showpose_single1"));
            Assert.Equal("Chest_M", Camera.main.GetComponent<CameraMoveByFinger>().lookAtTarget.name);
            Assert.NotNull(GameObject.Find("Camera_Anim"));

            // W is held for a single frame; the dancer moves to pose 10 and gains a Sparkle clone
            // under Root_M.
            Input.SetKey(KeyCode.W, true);
            TestHost.Frames(1);
            Input.SetKey(KeyCode.W, false);
            Assert.True(dancer.animation.IsPlaying("showpose_single10"));
            Assert.NotNull(dancer.transform.Find("Root_M/Sparkle(Clone)"));

            // Changing stage reports "ChangeScenesOver" as loaded, and the new stage's
            // CameraAnimation replaces the old Camera_Anim.
            Host.Send("LoadManager.ChangeScenes(DancingStageHall)");
            TestHost.Frames(3);
            Assert.Contains("broadcastUnityMsg(loadingDone, ChangeScenesOver)", Calls);
            Assert.Null(GameObject.Find("Camera_Anim"));
            Assert.NotNull(GameObject.Find("Stage/CameraAnimation"));

            // Up the screen the camera backs off, no further than z = 7.
            Touch(480, 100, TouchPhase.Began);
            // A 600 pixel move up the screen runs the camera into its z limit of 7.
            Touch(480, 700, TouchPhase.Moved);
            Assert.Equal(7f, Camera.main.transform.position.z, 3);
        }

        // The dancers' bundles fail to download: the element database is tried again by the next load, a dancer
        // whose base fails is left out and one whose dance fails keeps no dance clips.
        [Fact]
        public void DancersWhoseBundlesFailAreLeftOutAndTheElementDatabaseIsLoadedNextTime()
        {
            // BaseLine only hosts the loaders' coroutines.
            MonoBehaviour mono = new GameObject("Loader").AddComponent<BaseLine>();
            // Cleared first, so the assertion below shows whether this load set it.
            LoadPlayerModel.elementNeedSkin = null;
            // No network here: every download from a server fails.
            AssetsDirectory.BaseURL = "http://cdn.example";
            // Passing null gives no dances; after 3 frames of failed downloads elementNeedSkin is
            // still null, which is why the next load tries the database again.
            mono.StartCoroutine(new LoadPlayerModel(mono, new[] { Man }).InstantiatePlayer(null));
            TestHost.Frames(3);
            Assert.Null(LoadPlayerModel.elementNeedSkin);

            // With BaseURL empty the same bundles are found and this load fills elementNeedSkin.
            AssetsDirectory.BaseURL = string.Empty;
            // Dances are matched to dancers by index: "nobody" has no base and leaves slot 0 null,
            // "nodance" leaves slot 1 with no idleDance clip, and slot 2 gets its dance.
            LoadPlayerModel dancers = new LoadPlayerModel(mono, new[] { "nobody|10087_man_hair-0", Man, Man });
            mono.StartCoroutine(dancers.InstantiatePlayer(new[] { "animationskeleton_dance03_feng_chr01_2-55", "nodance", "animationskeleton_dance03_feng_chr03_2-55" }));
            TestHost.Frames(30);
            Assert.NotNull(LoadPlayerModel.elementNeedSkin);
            Assert.Null(dancers.allPlayersBase[0]);
            Assert.Null(dancers.allPlayersBase[1].animation.GetClip("idleDance"));
            Assert.True(dancers.allPlayersBase[2].animation.IsPlaying("idleDance"));
            Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void TheAppDrivenStageBuildsTheDancersStartsPausesAndEndsThem()
        {
            // Dancers are separated by ";"; each starts with its dance clip and goes on with an
            // avatar string of the usual form.
            const string config = "animationskeleton_dance03_feng_chr01_2-55|woman|20010_woman_hair-0|20011_woman_coatpant-0|20012_woman_shoes-0|30001_woman_face-0|50001_wing_chest_m;"
                + "animationskeleton_dance03_feng_chr02_2-55|man|20013_man_hair|20014_man_coatpantshoes|30022_man_face|50001_wing_chest_m;"
                + "animationskeleton_dance03_feng_chr03_2-55|man|20007_man_hair-0|20008_man_coat|20009_man_pantshoes|30004_man_face-0|50003_mask_head_m";
            TestHost.Load("MainGameScene");
            TestHost.Frames(2);
            GameObject climax = GameObject.FindWithTag("FX_Climax");
            GameObject normal = GameObject.FindWithTag("FX_Normal");
            Assert.Equal("PreviewCamera", Camera.main.transform.parent.name);
            // FindWithTag finds only active objects, so the climax effects are inactive while the
            // normal ones show.
            Assert.True(climax == null && normal.active);

            // Once the characters are built the app is told, the preview camera animates and the
            // player's own avatar stays hidden.
            Host.Send("Scripts.GenerateCharacters(" + config + ")");
            TestHost.Frames(3);
            Assert.Contains("broadcastUnityMsg(onLoadCharacterFinished)", Calls);
            MainGameController game = TestHost.Find<MainGameController>();
            Assert.True(game.previewCameraGameObject.animation.isPlaying);
            Assert.False(game.avatarCharaceterGenerator.Character.active);

            // MusicReady must come before MusicStart; the start sets the dancers going and moves
            // the main camera under the stage's CameraAnimation.
            Host.Send("Scripts.MusicReady()");
            Host.Send("Scripts.MusicStart()");
            Animation dance = game.danceCharactersGenerators[2].Character.animation;
            Assert.True(dance.IsPlaying("startDance"));
            Assert.Equal("CameraAnimation", Camera.main.transform.parent.name);
            // Pausing sets the dance state's speed to 0 and resuming puts it back to 1.
            Host.Send("Scripts.PauseGame(1)");
            Assert.Equal(0f, dance["startDance"].speed);
            Host.Send("Scripts.PauseGame(0)");
            Assert.Equal(1f, dance["startDance"].speed);

            // A miss shows dancer 0's miss plane, parented to its head bone.
            Host.Send("Scripts.OnMiss()");
            Assert.Equal("Head_M", game.danceCharactersGenerators[0].missPlane.transform.parent.name);
            Assert.True(game.danceCharactersGenerators[0].missPlane.active);
            // Climax mode swaps the effects: normal off, climax now active and so found by tag.
            Host.Send("Scripts.ClimaxModeChanged(1)");
            Assert.False(normal.active);
            Assert.True(GameObject.FindWithTag("FX_Climax").active);

            // Exit shows dancer 0, hides dancer 1 and unparents the camera.
            Host.Send("Scripts.GameExit()");
            Assert.True(game.danceCharactersGenerators[0].Character.active);
            Assert.False(game.danceCharactersGenerators[1].Character.active);
            Assert.Null(Camera.main.transform.parent);
        }

        [Fact]
        public void TheFirstSceneShowsTheUpdateProgressAndTheLoadingOverlayWhileTheLoginStageLoads()
        {
            // UICamera.currentCamera starts null for this scene.
            UICamera.currentCamera = null;
            Application.LoadLevel("LoginScene");
            TestHost.Frames(1);
            // One frame after the level loads, the loading overlay sits under LoadManager.
            GameObject overlay = GameObject.Find("LoadManager/UIGameLoading(Clone)");
            Assert.NotNull(overlay);
            // Start, the database's WWW, the stage object's WWW, then its request.
            TestHost.Frames(4);
            // After the stage is in, LoadManager is gone together with its overlay.
            Assert.Null(GameObject.Find("LoadManager"));
            Assert.NotNull(GameObject.Find("Stage/Stars/we_star_Grow"));

            Host.Send("CheckUpdate.SetLabelTipText(Checking)");
            // The value arrives as text and is read as 0.45.
            Host.Send("CheckUpdate.SetProgressBarValue(0.45)");
            CheckUpdate check = TestHost.Find<CheckUpdate>();
            Assert.Equal("Checking", check.objectLabelTip.GetComponent<UILabel>().text);
            Assert.Equal(0.45f, check.objectProgressBar.GetComponent<UISlider>().sliderValue);
            // Both hide messages deactivate their objects.
            Host.Send("CheckUpdate.SetHideProgressBar()");
            Host.Send("CheckUpdate.SetHideLabelTipText()");
            Assert.False(check.objectProgressBar.active || check.objectLabelTip.active);

            UISprite letter = GameObject.Find("Loading/LetterO").GetComponent<UISprite>();
            // The letter stays fully transparent with its tween off.
            Assert.Equal(0f, letter.color.a);
            Assert.False(letter.GetComponent<TweenColor>().enabled);

            // The overlay's loop shows one element at a time, the next as each one's tween ends.
            GameObject loading = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/General/UIGameLoading"));
            TestHost.Frames(1);
            Transform loop = loading.transform.Find("Loop");
            Assert.True(loop.Find("Element0").gameObject.active && !loop.Find("Element1").gameObject.active);
            Assert.False(loading.transform.Find("Once").gameObject.active);
            // 0.6 s later Element0 is off and Element1 on, so the first element's tween ended
            // within that time.
            TestHost.Frames(6, 0.1f);
            Assert.True(!loop.Find("Element0").gameObject.active && loop.Find("Element1").gameObject.active);
        }

        // The database's decimals read the same on a device whose locale writes a decimal comma.
        [Theory]
        [InlineData(true, "de-DE")]
        [InlineData(false, "")]
        public void AStageDatabaseSetsTheLightAndOnlyWhenAskedTheCameraAndNamesEachObjectAfterTheStage(bool original, string locale)
        {
            using IDisposable culture = TestHost.Locale(locale);
            // Tagged MainCamera so that Camera.main finds it.
            GameObject cam = new GameObject("Main Camera");
            cam.tag = "MainCamera";
            Camera camera = cam.AddComponent<Camera>();
            // SceneName is set right after AddComponent, in time, since Start only runs on the
            // next frame.
            SceneLoader loader = new GameObject("Loader").AddComponent<SceneLoader>();
            bool finished = false;
            loader.OnStageLoadFinished += () => finished = true;
            loader.useOriginalCameraSettings = original;
            loader.SceneName = "MainGameScene";
            // Start, then the database's WWW, then the objects' WWWs.
            TestHost.Frames(3);

            Assert.True(finished && loader.loadFinished);
            // The ambient light comes from the database whatever the flag.
            Assert.Equal(new Color(0.3f, 0.3f, 0.4f), RenderSettings.ambientLight);
            Assert.NotNull(GameObject.Find("Stage/FX_Normal"));
            // Only with useOriginalCameraSettings does the camera take the stage's field of view,
            // far plane, position and background; without it each keeps the value AddComponent
            // gave it, since nothing else here sets them.
            Assert.Equal(original ? 45f : 60f, camera.fieldOfView);
            Assert.Equal(original ? 200f : 1000f, camera.farClipPlane);
            Assert.Equal(original ? new Vector3(0f, 1.5f, 6f) : Vector3.zero, cam.transform.position);
            Assert.Equal(original ? new Color(0.1f, 0.1f, 0.2f, 1f) : new Color(0.19f, 0.3f, 0.47f, 0f), camera.backgroundColor);
        }

        [Fact]
        public void TheLoadManagersStageReaderPairsFarAndNearLightmapsRidesTheCameraAnimationAndSkipsAMissingStage()
        {
            Camera camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            MonoBehaviour mono = new GameObject("Loader").AddComponent<BaseLine>();
            // Three loaders start in the same frame; each works on its own, so the missing stage
            // does not stop the other two.
            mono.StartCoroutine(new LoadScenes(mono, "sce_japan").LoadDataBase());
            mono.StartCoroutine(new LoadScenes(mono, "DancingStageJConcert").LoadDataBase());
            mono.StartCoroutine(new LoadScenes(mono, "NoSuchStage").LoadDataBase());
            // The concert's database's WWW, then two objects one after the other, each a WWW and a request.
            TestHost.Frames(5);

            Assert.Equal(LightmapsMode.Dual, LightmapSettings.lightmapsMode);
            // Far and near lightmaps are paired by index, far0 with near0 and far1 with near1, in
            // dual mode.
            Assert.Equal(new[] { "sce_japan_far0/sce_japan_near0", "sce_japan_far1/sce_japan_near1" },
                Array.ConvertAll(LightmapSettings.lightmaps, m => m.lightmapFar.name + "/" + m.lightmapNear.name));
            Assert.NotNull(GameObject.Find("City"));
            // The camera rides Camera_Anim, turned to 270 degrees about y.
            Assert.Equal("Camera_Anim", camera.transform.parent.name);
            Assert.Equal(270f, camera.transform.localEulerAngles.y, 2);
            // The missing stage is only logged, by its database bundle's name.
            Assert.Contains(log, l => l.Contains("NoSuchStage_database.assetbundle"));
        }

        // A stage whose lightmaps and object bundles are missing, and one with no database: each loader logs and
        // skips what failed and goes on with the rest.
        [Fact]
        public void StageLoadersSkipTheBundlesThatFailToDownload()
        {
            // A unique temporary folder stands in for the data path, so nothing outside it is
            // touched; finally deletes it.
            string data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "stage-" + Guid.NewGuid().ToString("N"));
            string stage = System.IO.Path.Combine(data, "StreamingAssets", "assetbundles2", "stage");
            System.IO.Directory.CreateDirectory(stage);
            // The database asks for 2 lightmaps and a Broken_Stage object, neither of which has a
            // bundle, and sets the ambient light from "ambientLight_0.1_0.2_0.3", read as red,
            // green and blue.
            System.IO.File.WriteAllText(System.IO.Path.Combine(stage, "Broken_database.assetbundle"), "{ \"mainAsset\": \"Broken_database\", \"assets\": [ "
                + "{\"name\": \"Broken_database\", \"type\": \"DictionaryHolder\", \"fields\": {\"content\": [\"lightmaps_2\", \"Broken_Stage\", \"ambientLight_0.1_0.2_0.3\"]}} ] }");
            // The loaders look for bundles under this data path.
            Application.dataPath = data;
            try
            {
                MonoBehaviour mono = new GameObject("Loader").AddComponent<BaseLine>();
                // The database reader, a scene loader for the same stage, one for a stage with no
                // database and the effect loader run side by side.
                mono.StartCoroutine(new LoadScenes(mono, "Broken").LoadDataBase());
                new GameObject("Stage").AddComponent<SceneLoader>().SceneName = "Broken";
                new GameObject("NoStage").AddComponent<SceneLoader>().SceneName = "NoSuchStage";
                new GameObject("FX").AddComponent<StageFXLoader>();
                TestHost.Frames(5);
                // The ambient line still applies although the lightmaps and the stage object fail.
                Assert.Equal(new Color(0.1f, 0.2f, 0.3f), RenderSettings.ambientLight);
                Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
            }
            finally { System.IO.Directory.Delete(data, true); }
        }

        /// <summary>
        /// Builds one tag's state for the theory below: "H" when the tag is hidden, else letters in
        /// the fixed order L, O, P, S, A followed by the sign number; a null sprite name adds
        /// nothing.
        /// </summary>
        static string State(BuildingTagCtrl t)
        {
            if (!t.gameObject.active) return "H";
            string s = (t.labelSprite.active ? "L" : "") + (t.sprSignOnLabel.gameObject.active ? "O" : "") + (t.progressSprite.active ? "P" : "")
                + (t.statusSprite.active ? "S" : "") + (t.sprArrow.gameObject.active ? "A" : "");
            // Stripping the prefix and "@2x" turns "UI_building_6@2x" into "6", so a label with
            // sign 6 reads "LO6".
            return s + (t.sprSign1.spriteName ?? "").Replace("UI_building_", "").Replace("@2x", "");
        }

        /// <summary>Messages "building_status[_args]" in turn; the expected state of the three tags: L label, O sign on the label,
        /// P work bar, S status, A arrow, then the sign number; H hidden.</summary>
        [Theory]
        [InlineData("1_4_3", "L,S3,L")]
        [InlineData("1_4_3|1_5_6", "L,LO6,L")]
        [InlineData("1_0_1_2_3_9", "L,P3,L")]
        [InlineData("1_0_1_2_3_9|0_2", "L,LO3,L")]
        [InlineData("2_6|1_6", "L,LA,L")]
        [InlineData("1_6|1_8", "L,L,L")]
        [InlineData("1_7_0|1_4_3", "L,H,L")]
        [InlineData("1_7_0|1_7_1", "L,L,L")]
        // The hidden building 1 is skipped, and the loop goes on: building 2's arrow is cleared too.
        [InlineData("2_6|1_7_0|1_6", "L,H,L")]
        public void UpdateBuildingStateSetsTheNamedBuildingsTagAndSkipsAHiddenOne(string messages, string expected)
        {
            // Cases compare with the city test: in "1_0_1_2_3_9" the bar shows 1 of 2, the sign is
            // 3 and the power 9; "1_7_0" hides building 1 and a later "1_4_3" leaves it hidden,
            // while "1_7_1" shows it again.
            TestHost.Load("sce_japan");
            // Messages are sent in order, so each case checks the state the last ones leave.
            foreach (string m in messages.Split('|'))
                Host.Send("Scripts.UpdateBuildingState(" + m + ")");
            ClickableBuilding[] buildings = TestHost.Find<JapanSceneController>().buildings;
            // The three tags are read in the controller's building order, matching the expected
            // string's order.
            Assert.Equal(expected, string.Join(",", Array.ConvertAll(buildings, b => State(b.buildingTag))));
        }

        /// <summary>An avatar string: "A#B" dresses a couple (the man in the boy's slot, "$" an empty slot), "outfit#gender" or "gender#outfit"
        /// one avatar; the outfit's first field picks the slot.</summary>
        [Theory]
        [InlineData(Man, "man,-")]
        [InlineData(Woman + "#" + Man, "man,woman")]
        [InlineData("$#" + Woman, "-,woman")]
        [InlineData(Man + "#woman", "man,-")]
        [InlineData("woman#" + Woman, "-,woman")]
        [InlineData("dog|10087_man_hair-0", "-,-")]
        public void AnAvatarStringDressesTheSlotsItNames(string avatar, string expected)
        {
            // Cases: an outfit alone fills the slot its gender names; "Woman#Man" still puts the
            // man in the boy's slot; "$" leaves a slot empty; a bare gender next to an outfit
            // dresses one avatar; an unknown gender such as "dog" dresses nobody.
            TestHost.Load("DressingRoomScene");
            Host.Send("AvataBuilding.initAvatar(" + avatar + ")");
            TestHost.Frames(3);
            AvataBuildingCtrl ctrl = TestHost.Find<AvataBuildingCtrl>();
            // "-" marks a slot with no character; otherwise the character's name, which is the
            // gender.
            Func<GameObject, string> slot = go => go.GetComponent<Player3DModelGenareator>().Character == null ? "-" : go.GetComponent<Player3DModelGenareator>().Character.name;
            Assert.Equal(expected, slot(ctrl.DefaultBoy) + "," + slot(ctrl.DefaultGirl));
        }

        [Fact]
        public void EachInitAvatarRunsOnlyItsOwnFinish()
        {
            TestHost.Load("DressingRoomScene");
            // Three loads in turn, each given 3 frames to finish.
            for (int i = 0; i < 3; i++)
            {
                Host.Send("AvataBuilding.initAvatar(" + Man + ")");
                TestHost.Frames(3);
            }
            // Exactly three: if every finish also ran the earlier loads' finishes, the count would
            // be 1 + 2 + 3 = 6.
            Assert.Equal(3, Calls.FindAll(c => c == "broadcastUnityMsg(onAvataLoaded)").Count);
        }
    }
}
