// The start: the scenes that switch scenes: "empty" (the hop of MyUIKit.LoadLevel) and the loading scene (build index 1, SceneManager.loadSceneByLoading).
using UnityEngine;
using static Player.Scenes;

namespace Player
{
    static class StartScenes
    {
        [Scene("empty")]
        static void Empty()
        {
            // One object carries both components, and the scene holds nothing else.
            GameObject main = Obj("Main");
            Add<NextLevel>(main);
            Add<EmptySceneController>(main);
        }

        [Scene("LoadingScene")]
        static void Loading()
        {
            GameObject ui = Obj("UI Root");
            GameObject slider = Obj("LoadingSlider", ui);
            GameObject foreground = Obj("Foreground", slider);
            Add<UISprite>(foreground);
            LoadingSceneController loading = Add<LoadingSceneController>(Obj("LoadingScene"));
            // The slider is added only after its Foreground child exists, so its foreground can
            // point at that child's transform, which carries the UISprite.
            loading.loadingProgressSlider = Add<UISlider>(slider);
            loading.loadingProgressSlider.foreground = foreground.transform;
            loading.progressLabel = Add<UILabel>(Obj("ProgressLabel", ui));
        }
    }
}
