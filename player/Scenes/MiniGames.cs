// The start: the mini games' scenes: "PianoMiniGame" (PianoMiniGameController), "QuestionGame" (QuestionGameController) and "SphereLinkGame" (MainTriggerController on the main camera).
using UnityEngine;
using static Player.Scenes;

namespace Player
{
    /// <summary>
    /// The code names no scene for the mini games (the native app loads them by name): the scene names
    /// here follow their scene scripts. Buttons are NGUI buttons: a collider, and a UIButtonMessage that
    /// sends the scene script's method by name.
    /// </summary>
    public static class MiniGameScenes
    {
        /// <summary>
        /// SphereLinkGame's camera masks this layer out, and SetLayer moves the UI root and the
        /// panel prefabs onto it, so the main camera draws none of them.
        /// </summary>
        const int UILayer = 8;

        [Scene("PianoMiniGame")]
        static void Piano()
        {
            GameObject ui = Obj("UI Root (2D)");
            GameObject game = Obj("PianoGame", ui);
            PianoMiniGameController piano = Add<PianoMiniGameController>(game);
            // The background sound gets a named clip from Clip, like the notes.
            Add<PGameBackgroundSound>(game).clip = Clip("PGameBackground");
            // Each note plays one of 32 clips picked at random.
            piano.pianoClips = new AudioClip[32];
            // The clips are named piano0 to piano31; Clip makes an empty AudioClip that carries
            // only that name.
            for (int i = 0; i < piano.pianoClips.Length; i++)
                piano.pianoClips[i] = Clip("piano" + i);

            // The keys: the last character of a key's name is its index.
            GameObject keys = Obj("Keys", ui);
            GameObject thumbnails = Obj("Thumbnails", ui);
            piano.buttons = new PGameButton[4];
            piano.thumbnailSprites = new UISprite[4];
            // Four keys, each with a thumbnail of the same index in thumbnailSprites.
            for (int i = 0; i < 4; i++)
            {
                GameObject key = Obj("Key" + i, keys);
                // Keys stand 200 apart around x = 0: i = 0 gives −300, then −100, 100 and 300, all
                // at y = −200.
                key.transform.localPosition = new Vector3(-300 + 200 * i, -200, 0);
                PGameButton button = Add<PGameButton>(key);
                button.background = Sprite("Background", key);
                button.scalingSprite = Sprite("ScalingSprite", key);
                button.checkSprite = Sprite("CheckSprite", key);
                // The check sprite's colour tween is left disabled, so it does not play until
                // enabled.
                Add<TweenColor>(button.checkSprite.gameObject).enabled = false;
                // The key is its own message target, so OnButtonPressed goes to its PGameButton
                // rather than to the game controller.
                Button(key, key, "OnButtonPressed");
                piano.buttons[i] = button;
                piano.thumbnailSprites[i] = Sprite("Thumbnail" + i, thumbnails);
                // Thumbnails start hidden.
                piano.thumbnailSprites[i].enabled = false;
            }

            piano.timer = CountDown(ui);
            piano.timeProgress = Slider(ui);
            piano.levelLabel = Sprite("LevelLabel", ui);
            // The level label starts on the level-one sprite and gets a TweenScale for its
            // entrance.
            piano.levelLabel.spriteName = "little game_level1_hd";
            Add<TweenScale>(piano.levelLabel.gameObject);
            piano.pauseButton = Button(Obj("PauseButton", ui), game, "PauseGame");
            // The piano's pause panel sends BackToHome and ResumeGame to the game object; the quiz
            // passes its own method names to the same helper.
            piano.pausePrefab = PausePanel(ui, game, "BackToHome", "ResumeGame");
            piano.gameFinishedPrefab = Congratulation(Obj("CongratulationPanel", ui));
            piano.lifeSprite = Lives(ui);
        }

        [Scene("QuestionGame")]
        static void Question()
        {
            GameObject ui = Obj("UI Root (2D)");
            GameObject game = Obj("QuestionGame", ui);
            QuestionGameController quiz = Add<QuestionGameController>(game);
            quiz.labelQuestContent = Add<TextMesh>(Obj("QuestionText", ui));
            quiz.levelLabel = Sprite("LevelLabel", ui);
            quiz.levelLabel.spriteName = "little game question_level1_hd";
            Add<TweenScale>(quiz.levelLabel.gameObject);
            quiz.scoreLabel = Add<UILabel>(Obj("RemainLabel", ui));
            quiz.quesIdLabel = Add<UILabel>(Obj("QuestionNumber", ui));
            quiz.timerCountDown = CountDown(ui);
            // Index 0 is Yes and index 1 is No; each button sends its action method to the quiz
            // object.
            quiz.buttons = new[] { Answer(ui, game, "YesButton", "ActionBtnYes"), Answer(ui, game, "NoButton", "ActionBtnNo") };
            quiz.pauseButton = Button(Obj("PauseButton", ui), game, "ActionBtnPauseGame");
            quiz.lifeSprite = Lives(ui);
            // The right and wrong marks: when their tween ends the next question comes.
            quiz.sprAniResult = new UISprite[2];
            // Index 0 of sprAniResult is the right mark and index 1 the wrong one.
            string[] results = { "RightSprite", "WrongSprite" };
            for (int i = 0; i < 2; i++)
            {
                quiz.sprAniResult[i] = Sprite(results[i], ui);
                TweenScale pop = Add<TweenScale>(quiz.sprAniResult[i].gameObject);
                // Each mark grows from nothing to full size in 0.8 seconds.
                pop.from = Vector3.zero;
                pop.to = Vector3.one;
                pop.duration = 0.8f;
                pop.eventReceiver = game;
                pop.callWhenFinished = "nextQuestion";
            }
            quiz.timeProgress = Slider(ui);
            quiz.pausePrefab = PausePanel(ui, game, "ActionExitGame", "ActionResumeGame");
            quiz.gameFinishedPrefab = Congratulation(Obj("CongratulationPanel", ui));
        }

        [Scene("SphereLinkGame")]
        static void SphereLink()
        {
            // The main camera looks along +z at the spheres' plane (z = 18); the UI's layer is not in its mask.
            GameObject cameraGo = MainCamera();
            cameraGo.transform.position = new Vector3(0, -2, 0);
            // 1 << 8 is 256, so the mask has every layer set except layer 8, the UI layer.
            cameraGo.GetComponent<Camera>().cullingMask = ~(1 << UILayer);
            MainTriggerController game = Add<MainTriggerController>(cameraGo);

            GameObject ui = Obj("UI Root (2D)");
            GameObject panel = Obj("Panel", ui);
            game.rootPanel = Add<UIPanel>(panel);
            game.additionSprite = Sprite("AdditionSprite", panel);
            game.levelLabel = Add<UILabel>(Obj("LevelLabel", panel));
            game.scoreLabel = Add<UILabel>(Obj("ScoreLabel", panel));
            game.timeLabel = Add<UILabel>(Obj("TimeLabel", panel));
            // Red and white by turns while ten seconds or less are left.
            TweenColor flash = Add<TweenColor>(game.timeLabel.gameObject);
            flash.to = Color.red;
            flash.duration = 0.5f;
            flash.style = UITweener.Style.PingPong;
            // The flash is added paused and only runs once something unpauses it.
            flash.Pause = true;
            game.pauseButton = Obj("PauseButton", panel);
            Add<UISlicedSprite>(Obj("Background", game.pauseButton)).spriteName = "PauseSprite";
            // The pause button sends PauseGame to the camera, which holds MainTriggerController.
            Button(game.pauseButton, cameraGo, "PauseGame");

            string[] colours = { "yellow", "green", "blue", "red", "orange" };
            Texture[] textures = new Texture[colours.Length * 2];
            for (int i = 0; i < textures.Length; i++)
                textures[i] = new Texture2D { name = (i % 2 == 0 ? "" : "b") + colours[i / 2] };
            // The pairs are read back in the same order: plain at 2k, "b" at 2k + 1, for colour k
            // of the list.
            game.yellowTexture = textures[0]; game.bYellowTexture = textures[1];
            game.greenTexture = textures[2]; game.bGreenTexture = textures[3];
            game.blueTexture = textures[4]; game.bBlueTexture = textures[5];
            game.redTexture = textures[6]; game.bRedTexture = textures[7];
            game.orangeTexture = textures[8]; game.bOrangeTexture = textures[9];
            game.starTexture = new Texture2D { name = "star" };

            // A sphere: two planes facing the camera; the base plane's collider is as wide as the sphere.
            GameObject sphere = Engine.CreatePrefab("BaseSphere");
            Add<BaseSphere>(sphere);
            foreach (string plane in new[] { "BaseCirclePlane", "LinkedCirclePlane" })
                Add<MeshRenderer>(Obj(plane, sphere)).sharedMaterial = new Material(Shader.Find("Unlit/Transparent")) { name = plane };
            // Find works here because Obj put the plane under the sphere; the collider is flat,
            // 0.1 by 0.1 with no height.
            Add<BoxCollider>(sphere.transform.Find("BaseCirclePlane").gameObject).size = new Vector3(0.1f, 0, 0.1f);
            // Turning the prefab −90 degrees about x stands the planes up to face the camera.
            sphere.transform.localRotation = Quaternion.Euler(-90, 0, 0);
            game.baseSpherePref = sphere;
            game.baseLinePref = Engine.CreatePrefab("BaseLine");
            Add<LineRenderer>(game.baseLinePref);
            game.sphereExplosion_particlePref = Engine.CreatePrefab("SphereExplosion");
            Add<ParticleAnimator>(game.sphereExplosion_particlePref);
            // Each tip prefab carries a GUIText with a TipsLabel beside it.
            game.tipsLabelPref = Add<GUIText>(Engine.CreatePrefab("TipsLabel"));
            Add<TipsLabel>(game.tipsLabelPref.gameObject);

            // The score tips fly to the score label and add to it when they get there.
            game.labelPrefab = Add<UILabel>(Engine.CreatePrefab("ScoreTip"));
            // The score tip and the combo sprite share one target, (−400, 280), the score corner.
            Fly(game.labelPrefab.gameObject, new Vector3(-400, 280, 0));
            game.combosSpritePrefab = Add<UISprite>(Engine.CreatePrefab("CombosSprite"));
            Fly(game.combosSpritePrefab.gameObject, new Vector3(-400, 280, 0));
            // The level and praise words slide in from the right (AnimationReceiveEventHelper takes them on).
            game.levelSpritePref = Add<UISprite>(Engine.CreatePrefab("LevelSprite"));
            TweenPosition slide = Add<TweenPosition>(game.levelSpritePref.gameObject);
            // The level sprite slides from x = 750 to x = −120 in 0.2 seconds and then reports to
            // itself.
            slide.from = new Vector3(750, 0, 0);
            slide.to = new Vector3(-120, 0, 0);
            slide.duration = 0.2f;
            slide.eventReceiver = game.levelSpritePref.gameObject;
            slide.callWhenFinished = "SpriteTweenPositionDidAnmationFinished";
            Add<AnimationReceiveEventHelper>(game.levelSpritePref.gameObject);

            // Congratulation returns the controller, so .gameObject turns it back into the panel
            // prefab.
            game.congratulationPref = Congratulation(Engine.CreatePrefab("CongratulationPanel")).gameObject;
            game.failedPanelPref = Engine.CreatePrefab("FailedPanel");
            Add<UISprite>(game.failedPanelPref).spriteName = "FailedPanel";
            game.pauseAndResumePref = Engine.CreatePrefab("PauseAndResumePanel");
            // The game points the buttons' target at itself.
            Button(Obj("ExitButton", game.pauseAndResumePref), null, "BackToHome");
            Button(Obj("ResumeButton", game.pauseAndResumePref), null, "ResumeGame");
            // The three panel prefabs and the whole UI tree, down to every descendant, are moved
            // onto the UI layer.
            SetLayer(game.congratulationPref.transform);
            SetLayer(game.failedPanelPref.transform);
            SetLayer(game.pauseAndResumePref.transform);
            SetLayer(ui.transform);
        }

        /// <summary>
        /// Makes an empty clip that has only a name.
        /// </summary>
        static AudioClip Clip(string name)
        {
            return new AudioClip { name = name };
        }

        /// <summary>
        /// Makes a button that sends function to game, then adds a UIImageButton whose target is
        /// the first UISprite on the button or below it.
        /// </summary>
        static UIImageButton Answer(GameObject ui, GameObject game, string name, string function)
        {
            GameObject go = Button(Obj(name, ui), game, function);
            UIImageButton button = Add<UIImageButton>(go);
            button.target = go.GetComponentInChildren<UISprite>();
            return button;
        }

        /// <summary>The 3-2-1 countdown: its label scales and fades, its background turns.</summary>
        static CountDownTimer CountDown(GameObject ui)
        {
            GameObject go = Obj("CountDown", ui);
            CountDownTimer timer = Add<CountDownTimer>(go);
            timer.label = Sprite("Label", go);
            timer.label.spriteName = "Game_start_3@2x";
            Add<TweenScale>(timer.label.gameObject);
            Add<TweenColor>(timer.label.gameObject).enabled = false;
            timer.background = Sprite("Background", go);
            return timer;
        }

        /// <summary>
        /// Makes the TimeProgress slider and gives its foreground a 400 by 20 scale.
        /// </summary>
        static UISlider Slider(GameObject ui)
        {
            GameObject go = Obj("TimeProgress", ui);
            UISlider slider = Add<UISlider>(go);
            slider.foreground = Sprite("Foreground", go).transform;
            slider.foreground.localScale = new Vector3(400, 20, 1);
            return slider;
        }

        /// <summary>
        /// Returns the three life sprites in order, Life1 at index 0.
        /// </summary>
        static UISprite[] Lives(GameObject ui)
        {
            GameObject lives = Obj("Lives", ui);
            return new[] { Sprite("Life1", lives), Sprite("Life2", lives), Sprite("Life3", lives) };
        }

        /// <summary>The pause popup, hidden until the pause button shows it.</summary>
        static UIPauseController PausePanel(GameObject ui, GameObject game, string exit, string resume)
        {
            GameObject go = Obj("PausePanel", ui);
            UIPauseController pause = Add<UIPauseController>(go);
            pause.exitButton = Button(Obj("ExitButton", go), game, exit);
            Add<TweenPosition>(pause.exitButton).from = new Vector3(-150, -400, 0);
            pause.resumeButton = Button(Obj("ResumeButton", go), game, resume);
            Add<TweenPosition>(pause.resumeButton).from = new Vector3(150, -400, 0);
            pause.popupSprite = Sprite("Popup", go).gameObject;
            Add<TweenScale>(pause.popupSprite).from = new Vector3(0.1f, 0.1f, 1);
            pause.maskSprite = Sprite("Mask", go).gameObject;
            go.SetActiveRecursively(false);
            return pause;
        }

        /// <summary>The end panel: five gray stars whose paused turn ShowOutbreakStar starts; a turned star lights up.</summary>
        static CongratulationController Congratulation(GameObject go)
        {
            CongratulationController congratulation = Add<CongratulationController>(go);
            for (int i = 1; i <= 5; i++)
            {
                GameObject star = Sprite("GrayStarSprite" + i, go).gameObject;
                TweenRotation turn = Add<TweenRotation>(star);
                turn.to = new Vector3(0, 0, -360);
                turn.duration = 0.5f + 0.2f * i;
                turn.Pause = true;
                turn.eventReceiver = star;
                turn.callWhenFinished = "StarDidFinishedRotationAnimation";
                Add<CongratulationStar>(star);
            }
            return congratulation;
        }

        /// <summary>A tip that flies to the score corner and is then gone (LabelAddScoreHelper.DestroyTipsLabel).</summary>
        static void Fly(GameObject go, Vector3 to)
        {
            TweenPosition fly = Add<TweenPosition>(go);
            fly.to = to;
            fly.delay = 0.5f;
            fly.duration = 0.5f;
            fly.eventReceiver = go;
            fly.callWhenFinished = "DestroyTipsLabel";
            Add<LabelAddScoreHelper>(go);
        }

        /// <summary>
        /// Sets the layer on t first, then recurses depth-first into each child.
        /// </summary>
        static void SetLayer(Transform t)
        {
            t.gameObject.layer = UILayer;
            for (int i = 0; i < t.childCount; i++)
                SetLayer(t.GetChild(i));
        }
    }
}
