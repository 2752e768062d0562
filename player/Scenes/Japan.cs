// The start: the city view "sce_japan" (JapanSceneController and its stage, three ClickableBuildings with their BuildingTagCtrl tags, InputController and CameraMoveByFinger on the camera, AnimationStartCamPlay, UIkitLocationController, BuildingSignCtrl).
using UnityEngine;
using static Player.Scenes;

namespace Player
{
    /// <summary>
    /// Each method marked with Scene builds the objects of the scene the attribute names; Tag is a
    /// helper that the Japan method calls once per building.
    /// </summary>
    static class JapanScene
    {
        [Scene("sce_japan")]
        static void Japan()
        {
            // The intro fly-through rig; the camera looks back at the town centre (yaw 180).
            GameObject camPlay = Obj("StartCamPlay");
            // The Animation component goes on before AnimationStartCamPlay, so the rig already has
            // one when that script is added.
            Add<Animation>(camPlay);
            Add<AnimationStartCamPlay>(camPlay);
            GameObject center = Obj("TownCenter");
            GameObject cam = MainCamera();
            // The camera starts 10 units along z from the row of buildings, which all stand on z =
            // 0.
            cam.transform.position = new Vector3(0f, 0f, 10f);
            Add<InputController>(cam);
            CameraMoveByFinger move = Add<CameraMoveByFinger>(cam);
            move.lookAtTarget = center.transform;
            // The finger limits keep z within 3 units either side of zero and the yaw within 30
            // degrees either side of 180, so a drag can only swing a 60-degree arc around the town
            // centre.
            move.minPositionZ = -3f;
            move.maxPositionZ = 3f;
            move.minRotationY = 150f;
            move.maxRotationY = 210f;

            GameObject scripts = Obj("Scripts");
            JapanSceneController japan = Add<JapanSceneController>(scripts);
            japan.sceneLoader = Add<SceneLoader>(scripts);
            // The loader is given the name of the scene being built.
            japan.sceneLoader.SceneName = "sce_japan";

            // Building n stands at x = 4 - 4n: seen from behind, building 1 is in the middle of the screen, 0 on the left.
            japan.buildings = new ClickableBuilding[3];
            for (int n = 0; n < 3; n++)
            {
                GameObject b = Obj("Building" + n);
                b.transform.position = new Vector3(4f - 4f * n, 0f, 0f);
                // A 2 × 2 × 2 box collider gives each building something a click ray can hit.
                Add<BoxCollider>(b).size = new Vector3(2f, 2f, 2f);
                ClickableBuilding building = Add<ClickableBuilding>(b);
                // buildingType is the building's index, so it matches its slot in japan.buildings
                // and its place in the row.
                building.buildingType = n;
                building.highlightSprite = Obj("Highlight", b);
                // Every building gets the same tag layout through Tag.
                Tag(Obj("Tag", b));
                japan.buildings[n] = building;
            }
            // The location popup goes only on building 2, and its objectID equals that index; it
            // sits 1.5 units above the building.
            UIkitLocationController pop = Add<UIkitLocationController>(japan.buildings[2].gameObject);
            pop.objectID = 2;
            pop.offsetPos = new Vector3(0f, 1.5f, 0f);

            // The sign, with its label, check and working parts, is made for building 0 only.
            GameObject sign = Obj("Sign", japan.buildings[0].gameObject);
            BuildingSignCtrl signCtrl = Add<BuildingSignCtrl>(sign);
            signCtrl.label = Obj("Label", sign);
            signCtrl.check = Obj("Check", sign);
            signCtrl.working = Obj("Working", sign);
        }

        /// <summary>
        /// Fills a BuildingTagCtrl with three groups: the label with its two sign sprites, the
        /// progress group with a power label and slider bar, and the status group with a sign
        /// sprite and a TextMesh; the arrow sprite sits beside them.
        /// </summary>
        static void Tag(GameObject go)
        {
            BuildingTagCtrl tag = Add<BuildingTagCtrl>(go);
            tag.labelSprite = Obj("Label", go);
            tag.sprSign1 = Add<UISprite>(Obj("Sign1", tag.labelSprite));
            tag.sprSignOnLabel = Add<UISprite>(Obj("SignOnLabel", tag.labelSprite));
            tag.sprArrow = Add<UISprite>(Obj("Arrow", go));
            tag.progressSprite = Obj("Progress", go);
            tag.labPower = Add<UILabel>(Obj("Power", tag.progressSprite));
            tag.sliderProgress = Add<UISlider>(Obj("Bar", tag.progressSprite));
            tag.statusSprite = Obj("Status", go);
            tag.sprSign2 = Add<UISprite>(Obj("Sign2", tag.statusSprite));
            tag.labStatus = Add<TextMesh>(Obj("StatusText", tag.statusSprite));
        }
    }
}
