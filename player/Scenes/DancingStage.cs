// The start: the scene "DancingStage", the second dance mode (MainGameSceneController and MusicTimeLineController, the DanceWidget notes, ScoreRecorder, the pause popup and the result panel).
using UnityEngine;
using static Player.Scenes;

namespace Player
{
    /// <summary>
    /// The song is &lt;songPath&gt; under data/StreamingAssets/Songs (UIKitAdapter.loadSong sets it; Demo/DancingDemo is
    /// shipped), the stage is the SceneLoader's "DancingStageHall" bundles, and the dancers are the avatar bundles.
    /// Taps: the lanes Lane0..2 in normal mode (only the lane with a ring judges), ClimaxTap(Clone) and
    /// ClimaxHold(Clone) in climax mode; the drag follows a touch; PauseButton, Resume, ButtonReplay, ButtonHome.
    /// </summary>
    static class DancingStageScene
    {
        [Scene("DancingStage")]
        static void DancingStage()
        {
            // MainGameSceneController looks for the SceneLoader on its parent and waits for the stage.
            GameObject stage = Obj("Stage");
            Add<SceneLoader>(stage).SceneName = "DancingStageHall";
            GameObject main = Obj("MainScript", stage);
            main.tag = "MainScript";
            Add<AudioSource>(main);
            MainGameSceneController scene = Add<MainGameSceneController>(main);

            GameObject mainCamera = MainCamera();
            GameObject timeLine = Obj("MusicTimeLine", mainCamera);
            Add<AudioSource>(timeLine);
            MusicTimeLineController music = Add<MusicTimeLineController>(timeLine);
            music.audioMiss = (AudioClip)Resources.Load("Audio/General/miss", typeof(AudioClip));
            music.audioSuccess = (AudioClip)Resources.Load("Audio/General/hit", typeof(AudioClip));

            GameObject preview = Obj("PreviewCamera");
            Animation previewAnimation = Add<Animation>(preview);
            for (int i = 1; i <= 3; i++)
                previewAnimation.clips.Add(new AnimationClip { name = "Preview_0" + i, length = 3f });
            scene.previewCameraGameObject = preview;

            GameObject dancers = Obj("Dancers");
            scene.danceCharactersGenerators = new Player3DModelGenareator[3];
            for (int i = 0; i < 3; i++)
                scene.danceCharactersGenerators[i] = Add<Player3DModelGenareator>(Obj("Dancer" + i, dancers));

            GameObject ui = Obj("UI Root");
            Camera uiCamera = Add<Camera>(Obj("UICamera", ui));
            uiCamera.orthographic = true;
            scene.uiCamera = uiCamera;

            // The notes: three lanes for normal mode, and in climax mode three widgets of each kind (tap, hold, drag),
            // cloned for each note.
            GameObject game = Obj("GamePanel", ui);
            scene.gamePanel = music.gamePanel = Add<UIPanel>(game);
            music.normalModeDanceNode = new DWNormalNode[3];
            music.danceWidgets = new DanceWidget[9];
            for (int i = 0; i < 3; i++)
            {
                DWNormalNode lane = Node<DWNormalNode>("Lane" + i, game);
                Tap(lane.gameObject, "danceFired", UIButtonMessage.Trigger.OnPress);
                lane.progressSprite = Add<UIFilledSprite>(Obj("Mood", lane.gameObject));
                lane.burnEffect = Obj("Burn", lane.gameObject);
                music.normalModeDanceNode[i] = lane;

                DWNormalNode tap = Node<DWNormalNode>("ClimaxTap", game);
                Tap(tap.gameObject, "danceFired", UIButtonMessage.Trigger.OnPress);
                music.danceWidgets[i] = tap;

                DWLongPressNode hold = Node<DWLongPressNode>("ClimaxHold", game);
                Tap(hold.gameObject, "dancePressed", UIButtonMessage.Trigger.OnPress);
                Tap(hold.gameObject, "danceReleased", UIButtonMessage.Trigger.OnRelease);
                hold.cooldownPlane = Obj("Cooldown", hold.gameObject);
                Add<MeshRenderer>(hold.cooldownPlane).material = new Material(Shader.Find("Transparent/Cutout/Diffuse"));
                hold.rotatePlane = Obj("Rotate", hold.gameObject);
                music.danceWidgets[3 + i] = hold;

                music.danceWidgets[6 + i] = Drag(game, uiCamera);
                // Placed once their parts are made (a child keeps its world position when parented).
                lane.transform.localPosition = new Vector3(-200 + 200 * i, -150, 0);
                for (int kind = 0; kind < 3; kind++)
                    music.danceWidgets[3 * kind + i].transform.localPosition = new Vector3(-200 + 200 * i, -50 + 100 * kind, 0);
            }
            // The mood bar's climax marks: copies of these two sprites are laid along the song.
            GameObject progress = Obj("MusicProgress", game);
            scene.musicProgressBar = Add<UISlider>(progress);
            music.climaxProgressSprite = Add<UISprite>(Obj("ClimaxMark", progress));
            music.sIconSprite = Add<UISprite>(Obj("ClimaxIcon", progress));
            scene.pauseButton = Obj("PauseButton", game);
            Tap(scene.pauseButton, "OnPause", UIButtonMessage.Trigger.OnClick).target = main;
            scene.scoreRecoder = Score(game);

            // What a judged note clones: its result sprite and the rising score, whose two tweens DanceWidget tells apart
            // by the receiver (the second carries the score on after the first).
            foreach (string result in new[] { "good", "perfect", "miss" })
                Add<UISprite>(Obj("Result_" + result, ui)).gameObject.tag = "result_" + result;
            GameObject scoreGroup = Obj("ScoreGroup", ui);
            scoreGroup.tag = "ScoreGroup";
            Add<TweenPosition>(scoreGroup).enabled = false;
            TweenPosition rise = Add<TweenPosition>(scoreGroup);
            rise.eventReceiver = scoreGroup;
            rise.delay = 1f;
            rise.enabled = false;
            Add<UISprite>(Obj("Judgement", scoreGroup));
            Add<UILabel>(Obj("Points", scoreGroup));

            GameObject cover = Obj("Cover", ui);
            Add<UITexture>(cover);
            TweenColor fade = Add<TweenColor>(cover);
            fade.from = Color.clear;
            music.musicCover = cover;

            GameObject loading = Obj("Loading", ui);
            scene.loadingPanel = Add<UIPanel>(loading);
            Add<UILabel>(Obj("Percent", loading));
            Add<UISlider>(Obj("Bar", loading)).sliderValue = 0f;
            scene.effectPanel = Obj("ClimaxEffects", ui);

            GameObject countDown = Obj("CountDown", ui);
            CountDownTimer timer = Add<CountDownTimer>(countDown);
            timer.label = Add<UISprite>(Obj("Number", countDown));
            Add<TweenScale>(timer.label.gameObject);
            Add<TweenColor>(timer.label.gameObject);
            timer.background = Add<UISprite>(Obj("Ring", countDown));
            scene.countDownTimer = timer;

            GameObject pause = Obj("PausePopup", ui);
            UIPauseController popup = Add<UIPauseController>(pause);
            popup.popupSprite = Obj("Popup", pause);
            Add<TweenScale>(popup.popupSprite).from = new Vector3(0.1f, 0.1f, 1f);
            popup.resumeButton = Obj("Resume", pause);
            Add<TweenPosition>(popup.resumeButton).from = new Vector3(0, -300, 0);
            Tap(popup.resumeButton, "gameResume", UIButtonMessage.Trigger.OnClick).target = main;
            popup.exitButton = Obj("Exit", pause);
            Add<TweenPosition>(popup.exitButton).from = new Vector3(0, -400, 0);
            Tap(popup.exitButton, "ReturnHome", UIButtonMessage.Trigger.OnClick).target = main;
            pause.SetActive(false);
            scene.pauseController = popup;

            scene.scoreRecoder.spac2 = Result(ui, main);
        }

        static UIButtonMessage Tap(GameObject go, string function, UIButtonMessage.Trigger trigger)
        {
            UIButtonMessage message = Add<UIButtonMessage>(go);
            message.functionName = function;
            message.trigger = trigger;
            return message;
        }

        /// <summary>A tap or hold note: the centre, the ring that shrinks onto it (its tween reports to the node), the burst.</summary>
        static T Node<T>(string name, GameObject parent) where T : DWNormalNode
        {
            GameObject go = Obj(name, parent);
            Add<BoxCollider>(go);
            T node = Add<T>(go);
            node.centra = Add<UISprite>(Obj("Centre", go));
            node.originalScalingSprite = Obj("Ring", go);
            Add<UISprite>(node.originalScalingSprite);
            TweenScale shrink = Add<TweenScale>(node.originalScalingSprite);
            shrink.eventReceiver = go;
            shrink.enabled = false;
            node.explodeEffect = Obj("Burst", go);
            Add<UISprite>(node.explodeEffect);
            Add<UISpriteAnimation>(node.explodeEffect);
            return node;
        }

        /// <summary>A drag note: the two ends with their approach rings, the turn arrow, the sprite that travels the path
        /// and its hold ring.</summary>
        static DWMoveableNode Drag(GameObject parent, Camera uiCamera)
        {
            GameObject go = Obj("ClimaxDrag", parent);
            DWMoveableNode drag = Add<DWMoveableNode>(go);
            drag.frontPointSprite = Obj("Front", go);
            drag.frontScalingSprite = Obj("FrontRing", go);
            drag.endPointSprite = Obj("End", go);
            drag.endScalingSprite = Obj("EndRing", go);
            drag.revertSprite = Obj("Turn", go);
            foreach (GameObject sprite in new[] { drag.frontPointSprite, drag.frontScalingSprite, drag.endPointSprite, drag.endScalingSprite, drag.revertSprite })
                Add<UISprite>(sprite);
            drag.movingSprite = Obj("Moving", go);
            drag.tweenScale = Add<TweenScale>(Obj("HoldRing", go));
            drag.tweenScale.to = new Vector3(1.5f, 1.5f, 1f);
            drag.tweenScale.enabled = false;
            drag.uiCamera = uiCamera;
            return drag;
        }

        /// <summary>Combo, score and the bonus popup that fades.</summary>
        static ScoreRecorder Score(GameObject parent)
        {
            GameObject go = Obj("Score", parent);
            ScoreRecorder score = Add<ScoreRecorder>(go);
            score.countLabel = Add<UILabel>(Obj("ComboCount", go));
            score.comboLabel = Add<UISprite>(Obj("Combo", go));
            score.scoreLabel = Add<UILabel>(Obj("ScoreValue", go));
            score.bonusBg = Add<UISprite>(Obj("BonusBg", go));
            score.bonusLabel = Add<UILabel>(Obj("Bonus", go));
            foreach (UIWidget bonus in new UIWidget[] { score.bonusBg, score.bonusLabel })
            {
                TweenColor fadeOut = Add<TweenColor>(bonus.gameObject);
                fadeOut.to = Color.clear;
                fadeOut.enabled = false;
            }
            return score;
        }

        /// <summary>The result panel: the background's tween runs ShowAnim2, the rows (perfect, good, miss, max combo),
        /// the grade, the counting total and the buttons.</summary>
        static ScorePanelAnimationController2 Result(GameObject parent, GameObject main)
        {
            GameObject go = Obj("Result", parent);
            Add<UIPanel>(go).enabled = false;
            ScorePanelAnimationController2 result = Add<ScorePanelAnimationController2>(go);
            result.background = Add<TweenScale>(Obj("Background", go));
            result.background.from = new Vector3(0.1f, 0.1f, 1f);
            result.background.eventReceiver = go;
            result.background.callWhenFinished = "ShowAnim2";
            result.backgroundGroup = Obj("Board", go);
            GameObject rows = Obj("Rows", go);
            string[] names = { "Perfect", "Good", "Miss", "MaxCombo" };
            result.scoreGroups = new GameObject[names.Length];
            result.scoreLabels = new UILabel[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                result.scoreGroups[i] = Obj(names[i], rows);
                Add<UISprite>(result.scoreGroups[i]);
                result.scoreLabels[i] = Add<UILabel>(Obj("Value", result.scoreGroups[i]));
            }
            result.finalScoreLabels = new UILabel[0];
            result.finalCommentLabel = Obj("Grade", go);
            Add<UISprite>(result.finalCommentLabel);
            Add<TweenColor>(result.finalCommentLabel).from = Color.clear;
            Add<TweenScale>(result.finalCommentLabel);
            GameObject total = Obj("Total", go);
            Add<UILabel>(total);
            result.finalScoreLabel = Add<FastChangedNumber>(total);
            result.cdCoverTexture = Add<UITexture>(Obj("CdCover", go));
            result.cdTitleTexture = Add<UITexture>(Obj("CdTitle", go));
            result.buttonGroups = Obj("Buttons", go);
            Tap(Obj("ButtonReplay", result.buttonGroups), "ShowReplay", UIButtonMessage.Trigger.OnClick).target = main;
            Tap(Obj("ButtonHome", result.buttonGroups), "ReturnHome", UIButtonMessage.Trigger.OnClick).target = main;
            return result;
        }
    }
}
