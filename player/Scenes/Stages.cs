// The start: the stages with dancers: "Screen", the pose showcase (LoadManagerScreen), and "MainGameScene", the stage the native app drives (MainGameController and its stage).
using UnityEngine;
using static Player.Scenes;

namespace Player
{
    static class StageScenes
    {
        [Scene("Screen")]
        static void Screen()
        {
            // Screen needs only the camera and LoadManagerScreen; no field is wired here.
            MainCamera();
            Add<LoadManagerScreen>(Obj("LoadManager"));
        }

        [Scene("MainGameScene")]
        static void MainGameScene()
        {
            MainCamera();
            GameObject preview = Obj("PreviewCamera");
            Add<Animation>(preview);

            GameObject scripts = Obj("Scripts");
            SceneLoader loader = Add<SceneLoader>(scripts);
            loader.SceneName = "MainGameScene";
            // Only this scene sets useOriginalCameraSettings; it also skips RoomCamera and leaves
            // Scripts untagged.
            loader.useOriginalCameraSettings = true;
            MainGameController game = Add<MainGameController>(scripts);
            game.previewCameraGameObject = preview;
            game.danceCharactersGenerators = new Player3DModelGenareator[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject dancer = Obj("Dancer" + i);
                // The dancers use the same spacing as the room characters: x = -1.5, 0, 1.5.
                dancer.transform.position = new Vector3(1.5f * (i - 1), 0f, 0f);
                game.danceCharactersGenerators[i] = Add<Player3DModelGenareator>(dancer);
                // No parent is passed, so each dancer's MissPlane sits at the root: three objects
                // with the same name, each switched off.
                game.danceCharactersGenerators[i].missPlane = Obj("MissPlane");
                game.danceCharactersGenerators[i].missPlane.active = false;
            }
            // The avatar is separate from the dancers and gets no position or miss plane.
            game.avatarCharaceterGenerator = Add<Player3DModelGenareator>(Obj("Avatar"));
        }
    }
}
