// The start: the login stage "LoginStage" (LoginSceneController, LoginAnimationSequenceManager, the sex-selection avatars) and "LoginScene", the first scene (CheckUpdate's update progress, LoadManagerLoginStage with the loading overlay, LoadingEffects' letters).
using UnityEngine;
using static Player.Scenes;

namespace Player
{
    static class LoginScenes
    {
        [Scene("LoginStage")]
        static void LoginStage()
        {
            // The camera's parent carries the intro and start sequences (blank clips).
            GameObject rig = Obj("CameraRig");
            Add<Animation>(rig);
            Add<LoginAnimationSequenceManager>(rig);
            GameObject cam = MainCamera(rig);
            Add<AudioSource>(cam);

            // On Android the SceneLoader leaves LoginStage to the native app, which asks for it with loadScene.
            SceneLoader loader = Add<SceneLoader>(Obj("SceneLoader"));
            loader.SceneName = "LoginStage";

            GameObject ui = Obj("UI Root");
            LoginSceneController login = Add<LoginSceneController>(Obj("LoginScene"));
            login.sceneloader = loader;
            login.connectingLable = Label("Connecting", ui);
            login.toStartLable = Label("ToStart", ui);
            login.toStartLable.active = false;
            login.loginLable = Label("Logining", ui);
            login.loginLable.active = false;
            login.backgroundClip = (AudioClip)Resources.Load("Audio/Login/background", typeof(AudioClip));
            Obj("Particle", Obj("LoginStage_FX")).transform.localPosition = new Vector3(3f, 1f, 0f);

            DressingRooms.AvatarRig("SexSelection");
        }

        [Scene("LoginScene")]
        static void LoginScene()
        {
            GameObject ui = Obj("UI Root");
            CheckUpdate check = Add<CheckUpdate>(Obj("CheckUpdate", ui));
            check.objectLabelTip = Label("LabelTip", ui);
            check.objectLabelTip.active = false;
            check.objectProgressBar = Obj("ProgressBar", ui);
            Add<UISlider>(check.objectProgressBar);
            check.objectProgressBar.active = false;

            // The login stage loads behind the update check, under the loading overlay.
            Add<LoadManagerLoginStage>(Obj("LoadManager"));

            // The letters of "LOADING", each a circle and a letter sprite.
            GameObject loading = Obj("Loading", ui);
            Add<LoadingEffects>(loading);
            foreach (char c in "LOADING")
            {
                Add<UISprite>(Obj("Circle" + c, loading));
                Add<UISprite>(Obj("Letter" + c, loading));
            }
        }
    }
}
