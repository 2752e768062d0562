// The start: the couple (versus) game's scenes, "CoupleGame" (the Dance scene with the couple HUD) and "CoupleStage" (the two avatars).
using UnityEngine;
using static Player.Scenes;

namespace Player
{
    /// <summary>
    /// CoupleStage: the native app sends CoupleStageCtrl.ChangeSceneEnv(stage), ChangeMainCharModel /
    /// ChangeOpponentCharModel(avatar string), PlayMainCharAnim / PlayOpponentCharAnim(sayhi|cry|flower|happy).
    /// </summary>
    static class CoupleScenes
    {
        /// <summary>The Dance scene with the couple HUD: both players' scores and heads, and the fever bars.</summary>
        [Scene("CoupleGame")]
        static void CoupleGame()
        {
            // Builds the whole Dance scene first, then adds the couple HUD under the
            // UIMainGameInfo that it created.
            MusicController mc = DanceScene.Build();
            UIMainGameInfo info = mc.uiInfoPanel;
            GameObject infoGo = info.gameObject;
            // Each player gets an info group holding a score label and a head texture. Main and
            // opponent are built the same way, under different names.
            info.mainCharInfo = Obj("MainCharInfo", infoGo);
            info.mainCharScoreLabel = Add<UILabel>(Obj("MainCharScore", info.mainCharInfo));
            info.mainCharAvatar = Head("MainCharHead", info.mainCharInfo);
            info.opponentCharInfo = Obj("OpponentCharInfo", infoGo);
            info.opponentCharScoreLabel = Add<UILabel>(Obj("OpponentCharScore", info.opponentCharInfo));
            info.opponentCharAvatar = Head("OpponentCharHead", info.opponentCharInfo);
            // The combo fever parent and the fever bars hang directly under the info object,
            // beside the two player groups.
            info.feverParent = Obj("ComboFever", infoGo);

            GameObject feverGo = Obj("Fever", infoGo);
            FeverCtrl fever = Add<FeverCtrl>(feverGo);
            // UIMainGameInfo and FeverCtrl reference each other through info.feverCtrl and
            // fever.musicCtrl, which is the same MusicController the info panel uses.
            info.feverCtrl = fever;
            fever.musicCtrl = mc;
            fever.feverParent = Obj("FeverEffect", feverGo);
            fever.mainSlider = FeverBar("MainFever", feverGo);
            fever.opponentSlider = FeverBar("OpponentFever", feverGo);
            // The bars are cross-linked: each FeverSlider gets the other bar's UISlider as
            // otherSlider.
            fever.mainSlider.otherSlider = fever.opponentSlider.slider;
            fever.opponentSlider.otherSlider = fever.mainSlider.slider;
        }

        static UITexture Head(string name, GameObject parent)
        {
            UITexture head = Add<UITexture>(Obj(name, parent));
            // Each head gets its own new Material, made from the shader Shader.Find returns for
            // that name.
            head.material = new Material(Shader.Find("Unlit/Transparent Colored"));
            return head;
        }

        static FeverSlider FeverBar(string name, GameObject parent)
        {
            GameObject go = Obj(name, parent);
            // The FeverSlider and its UISlider sit on the same object. Foregrounds, backgrounds
            // and the thumb are separate children.
            FeverSlider bar = Add<FeverSlider>(go);
            bar.slider = Add<UISlider>(go);
            bar.forground_a = Add<UISprite>(Obj("Foreground_a", go));
            bar.forground_b = Add<UISprite>(Obj("Foreground_b", go));
            bar.forgroundBkg_a = Add<UISprite>(Obj("ForegroundBkg_a", go));
            bar.forgroundBkg_b = Add<UISprite>(Obj("ForegroundBkg_b", go));
            bar.m_thumbObj = Obj("Thumb", go);
            return bar;
        }

        [Scene("CoupleStage")]
        static void CoupleStage()
        {
            // The stage has its own camera with no parent, since CoupleStage does not build on the
            // Dance scene.
            MainCamera();

            GameObject stage = Obj("Stage");
            GameObject main = Avatar("MainChar", stage);
            GameObject friend = Avatar("FriendChar", stage);
            // The friend stands one unit to the right of the main avatar; both are children of
            // Stage.
            friend.transform.localPosition = new Vector3(1, 0, 0);

            // The stage script also takes the avatar messages (CoupleGameAvatarInterface) sent to it.
            GameObject ctrlGo = Obj("CoupleStageCtrl");
            CoupleStageCtrl ctrl = Add<CoupleStageCtrl>(ctrlGo);
            // objs holds the stage and both avatars, in that order.
            ctrl.objs = new[] { stage, main, friend };
            // GetComponent finds the generators because Avatar added one to each avatar object.
            ctrl.mainChar = main.GetComponent<Player3DModelGenareator>();
            ctrl.opponentChar = friend.GetComponent<Player3DModelGenareator>();
            ctrl.manCharExpression = Expression("MainCharExpression", main);
            ctrl.opponenetCharExpression = Expression("FriendCharExpression", friend);
            CoupleGameAvatarInterface relay = Add<CoupleGameAvatarInterface>(ctrlGo);
            // curAvatar is the main avatar and otherAvatar is the friend, the same two objects the
            // stage controller holds.
            relay.curAvatar = main;
            relay.otherAvatar = friend;
        }

        static GameObject Avatar(string name, GameObject parent)
        {
            // Each avatar gets a model generator and an idle animation script on the same object.
            GameObject go = Obj(name, parent);
            Add<Player3DModelGenareator>(go);
            Add<PlayIdleAnimation>(go);
            return go;
        }

        // The faces shown with a gesture: one object per ExpressionCtrl method.
        static ExpressionCtrl Expression(string name, GameObject parent)
        {
            GameObject go = Obj(name, parent);
            ExpressionCtrl expression = Add<ExpressionCtrl>(go);
            // Each face is a child named after its gesture, matching the sayhi, cry, flower and
            // happy arguments of the anim messages.
            expression.m_sayhi = Obj("sayhi", go);
            expression.m_cry = Obj("cry", go);
            expression.m_flower = Obj("flower", go);
            expression.m_happy = Obj("happy", go);
            return expression;
        }
    }
}
