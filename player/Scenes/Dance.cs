// The start: the main dance game's scene "Dance" (LoadManager, MusicController with its notes, the HUD, the pause menu and the DanceTest panel).
using UnityEngine;
using static Player.Scenes;

namespace Player
{
    /// <summary>
    /// The MusicController tree built here is shared: Dance uses it as is, and CoupleGame adds its
    /// HUD on top.
    /// </summary>
    public static class DanceScene
    {
        [Scene("Dance")]
        static void Dance()
        {
            // The returned MusicController is not needed here.
            Build();
        }

        /// <summary>The scene's objects; returns the MusicController (CoupleGame runs the same one).</summary>
        public static MusicController Build()
        {
            // The main camera is created first and sits at the root, apart from the NGUI tree
            // below.
            MainCamera();

            // NGUI's camera: the loading panel goes under its first child.
            GameObject uiCamera = Obj("UICamera", Obj("UI Root (2D)"));
            // An orthographic UI camera with size 1, carrying NGUI's UICamera on the same object.
            Camera ui = Add<Camera>(uiCamera);
            ui.orthographic = true;
            ui.orthographicSize = 1f;
            Add<UICamera>(uiCamera);
            // UI Root, UICamera, Anchor, Panel: every HUD object below sits under this panel.
            GameObject panel = Obj("Panel", Obj("Anchor", uiCamera));
            Add<UIPanel>(panel);

            // The AudioSource is added before the MusicController, on the same object.
            GameObject mcGo = Obj("MusicController", panel);
            Add<AudioSource>(mcGo);
            MusicController mc = Add<MusicController>(mcGo);
            mc.myCamera = ui;

            // The tap notes (one per colour and ability) and the slide notes of the same colours.
            GameObject baseNodes = Obj("BaseNodes", mcGo);
            GameObject moveNodes = Obj("MoveNodes", mcGo);
            // The colour index also sets abilityType: (AbilityType)0, 1 and 2 follow the order
            // Red, Blue, Yellow.
            string[] colours = { "Red", "Blue", "Yellow" };
            for (int i = 0; i < colours.Length; i++)
            {
                GameObject node = Obj("Node" + colours[i], baseNodes);
                // Tap notes sit at x = -300, 0 and 300 for i = 0, 1, 2, all at y = -200.
                node.transform.localPosition = new Vector3(-300 + 300 * i, -200, 0);
                Add<UISprite>(node);
                Add<BoxCollider>(node);
                NormalNode normal = Add<NormalNode>(node);
                normal.musicController = mc;
                normal.abilityType = (AbilityType)i;
                Circle(node);
                Add<UIFilledSprite>(Obj("full", node));
                Add<UISprite>(Obj("fire", node));
                // The text label sits two levels down, as Label/Label under the note.
                Add<UILabel>(Obj("Label", Obj("Label", node)));

                GameObject move = Obj("MoveNode" + colours[i], moveNodes);
                Add<AudioSource>(move);
                Add<LineRenderer>(move);
                MoveNode moveNode = Add<MoveNode>(move);
                moveNode.musicController = mc;
                moveNode.abilityType = (AbilityType)i;
                GameObject movePoint = Obj("movePoint", move);
                Add<BoxCollider>(movePoint);
                // Pressing the movePoint sends MovePress to the slide note on press, not on click.
                UIButtonMessage press = Add<UIButtonMessage>(movePoint);
                press.target = move;
                press.functionName = "MovePress";
                press.trigger = UIButtonMessage.Trigger.OnPress;
                TweenScale circle = Circle(movePoint);
                // When the movePoint ring's tween finishes, it calls CircleTweensMoveEvent on the
                // slide note.
                circle.eventReceiver = move;
                circle.callWhenFinished = "CircleTweensMoveEvent";
                // The start and end points get their own rings, which report to no receiver.
                Circle(Obj("startPoint", move));
                Circle(Obj("endPoint", move));
                Add<UISprite>(Obj("arrow", move));
            }
            Obj("StatePanel", mcGo);

            GameObject hp = Obj("HpSlider", panel);
            // The HP slider's foreground is a sprite, and its thumb holds an Arrow sprite.
            mc.hpSlider = Add<UISlider>(hp);
            mc.hpSlider.foreground = Sprite("Foreground", hp).transform;
            mc.hpSlider.thumb = Obj("Thumb", hp).transform;
            Sprite("Arrow", mc.hpSlider.thumb.gameObject);
            mc.propsUsedTr = Obj("PropsUsed", panel).transform;

            UIMainGameInfo info = Add<UIMainGameInfo>(Obj("UIMainGameInfo", panel));
            GameObject infoGo = info.gameObject;
            mc.uiInfoPanel = info;
            info.musicController = mc;
            info.uilabelCombosNum = Add<UILabel>(Obj("CombosNum", infoGo));
            // These tweens are added disabled so they do not play when the scene starts.
            Add<TweenScale>(info.uilabelCombosNum.gameObject).enabled = false;
            info.uispriteCombosTag = Sprite("CombosTag", infoGo);
            Add<TweenScale>(info.uispriteCombosTag.gameObject).enabled = false;
            info.highScoreInfo = Obj("HighScore", infoGo);
            info.uilabelHighScore = Add<UILabel>(Obj("HighScoreLabel", info.highScoreInfo));
            info.uilabelTotalScore = Add<UILabel>(Obj("TotalScore", infoGo));
            GameObject levels = Obj("ScoreLevels", infoGo);
            // Four progress sliders and five level-point sprites, all under ScoreLevels.
            info.sliderLevelProgress = new UISlider[4];
            for (int i = 0; i < 4; i++)
                info.sliderLevelProgress[i] = Add<UISlider>(Obj("LevelProgress" + i, levels));
            info.spriteLevelPointss = new UISprite[5];
            for (int i = 0; i < 5; i++)
                info.spriteLevelPointss[i] = Sprite("LevelPoint" + i, levels);
            GameObject songBar = Obj("SongProgressBar", infoGo);
            info.sliderSongProgressBar = Add<UISlider>(songBar);
            GameObject foreground = Sprite("Foreground", songBar).gameObject;
            // The song bar's foreground is scaled to 400 by 8.
            foreground.transform.localScale = new Vector3(400, 8, 1);
            info.sliderSongProgressBar.foreground = foreground.transform;
            // The climax point sprite is made but starts hidden.
            Sprite("PointClimax", songBar).enabled = false;
            // The pause button sends OnClickPause to the info object, which also holds the
            // uiGamePause reference set below.
            info.buttonPause = Button(Sprite("ButtonPause", infoGo).gameObject, infoGo, "OnClickPause");

            GameObject pauseGo = Obj("UIGamePause", panel);
            UIGamePause pause = Add<UIGamePause>(pauseGo);
            info.uiGamePause = pause;
            pause.musicController = mc;
            pause.uiGameInfo = info;
            pause.spritePauseBg = Sprite("PauseBg", pauseGo);
            Add<TweenScale>(pause.spritePauseBg.gameObject).enabled = false;
            // Each pause button is a sprite with a collider and a message to UIGamePause, plus a
            // disabled TweenPosition.
            pause.objContiune = PauseButton("Continue", pauseGo, "OnContiuneGame");
            pause.objExit = PauseButton("Exit", pauseGo, "OnExitGame");
            pause.tryAgain = PauseButton("TryAgain", pauseGo, "OnTryAgain");

            // LoadManager sits at the root, outside the UI tree. The debug popups and the
            // switch-song button send their messages to it.
            GameObject loadGo = Obj("LoadManager");
            Add<LoadManager>(loadGo);

            // The debug panel: its button shows the popups, the autoplay checkbox and the sliders.
            GameObject testGo = Obj("DanceTest", panel);
            DanceTest test = Add<DanceTest>(testGo);
            test.mainGameInfo = info;
            // Each popup sends its function to LoadManager and offers the items listed after the
            // function name.
            test.popupListDiff = Popup("PopupDiff", testGo, loadGo, "SetSongDiff", "easy", "normal", "hard");
            test.popupListSong = Popup("PopupSong", testGo, loadGo, "SetSongName", "song_16");
            test.popupListScene = Popup("PopupScene", testGo, loadGo, "SetLoadScene", "DancingStageJConcert");
            test.popupListAttr = Popup("PopupAttr", testGo, loadGo, "SetPerfreAttr", "sing", "dance", "show");
            test.checkBox = Add<UICheckbox>(Obj("AutoPlay", testGo));
            // The autoplay checkbox and the speed slider report to the DanceTest object. The music
            // slider reports to the MusicController through OnChangeProgress.
            test.checkBox.eventReceiver = testGo;
            test.sliderSpeedRate = Add<UISlider>(Obj("SpeedRate", testGo));
            test.sliderSpeedRate.eventReceiver = testGo;
            test.sliderSpeedRate.foreground = Sprite("Foreground", test.sliderSpeedRate.gameObject).transform;
            // The speed slider's foreground is scaled to 200 by 8.
            test.sliderSpeedRate.foreground.localScale = new Vector3(200, 8, 1);
            test.labelSpeedRate = Add<UILabel>(Obj("SpeedRateLabel", testGo));
            test.sliderMusic = Add<UISlider>(Obj("MusicProgress", testGo));
            test.sliderMusic.eventReceiver = mcGo;
            test.sliderMusic.functionName = "OnChangeProgress";
            test.btnSwitchSong = Button(Sprite("SwitchSong", testGo).gameObject, loadGo, "ReloadDance");
            // The debug button sends OnPanelVisibile to DanceTest; it is the only button that
            // targets that object.
            Button(Sprite("DebugButton", testGo).gameObject, testGo, "OnPanelVisibile");
            return mc;
        }

        // The shrinking ring of a note; its duration is set by MusicController.
        static TweenScale Circle(GameObject parent)
        {
            // The ring tweens from three times its size down to 1.
            GameObject circle = Obj("Circle", parent);
            Add<UISprite>(circle);
            TweenScale scale = Add<TweenScale>(circle);
            scale.from = new Vector3(3, 3, 1);
            scale.to = Vector3.one;
            return scale;
        }

        static GameObject PauseButton(string name, GameObject pause, string function)
        {
            GameObject go = Button(Sprite(name, pause).gameObject, pause, function);
            // The TweenPosition starts disabled, so the button does not move until UIGamePause
            // starts the tween.
            Add<TweenPosition>(go).enabled = false;
            return go;
        }

        static UIPopupList Popup(string name, GameObject parent, GameObject receiver, string function, params string[] items)
        {
            UIPopupList popup = Add<UIPopupList>(Obj(name, parent));
            // Items are appended to the list the UIPopupList already holds.
            popup.items.AddRange(items);
            popup.eventReceiver = receiver;
            popup.functionName = function;
            return popup;
        }
    }
}
