// The start: the rooms with three characters: "TrainningRoom" (TrainningRoomController) and "Studio" (StudioController with its party effect, WorkingStudioController), each with its stage.
using UnityEngine;
using static Player.Scenes;

namespace Player
{
    /// <summary>
    /// Methods marked with Scene build their scene's objects in code and fill the controllers'
    /// public fields; the other three methods are shared helpers.
    /// </summary>
    static class Rooms
    {
        static void RoomCamera()
        {
            GameObject cam = MainCamera();
            // The camera sits at (0, 1, 4), turned 180° about y so that it faces toward -z and
            // looks back at the characters standing along z = 0.
            cam.transform.position = new Vector3(0f, 1f, 4f);
            cam.transform.eulerAngles = new Vector3(0f, 180f, 0f);
        }

        /// <summary>Three characters under "Characters", each with a loading sprite.</summary>
        static Player3DModelGenareator[] Characters()
        {
            GameObject characters = Obj("Characters");
            // The count is fixed at three: each room scene hands this array to a controller as its
            // playerGenerators.
            Player3DModelGenareator[] players = new Player3DModelGenareator[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject go = Obj("Player" + i, characters);
                // The characters are spaced 1.5 apart around x = 0: i = 0, 1, 2 gives x = -1.5, 0,
                // 1.5.
                go.transform.position = new Vector3(1.5f * (i - 1), 0f, 0f);
                players[i] = Add<Player3DModelGenareator>(go);
                players[i].loadingSprite = Obj("Loading", go);
            }
            return players;
        }

        /// <summary>Three buttons named Button0..2 (the index is the name's last character), each on its own card.</summary>
        static UIImageButton[] Buttons(GameObject ui)
        {
            UIImageButton[] buttons = new UIImageButton[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject card = Obj("Card" + i, ui);
                // The cards are 200 apart in the UI root's local space and 200 below its centre: i
                // = 0, 1, 2 gives (-200, -200), (0, -200), (200, -200).
                card.transform.localPosition = new Vector3(200f * (i - 1), -200f, 0f);
                // The button goes on a child of the card, not on the card itself.
                buttons[i] = Add<UIImageButton>(Obj("Button" + i, card));
            }
            return buttons;
        }

        [Scene("TrainningRoom")]
        static void TrainningRoom()
        {
            RoomCamera();
            GameObject scripts = Obj("Scripts");
            scripts.tag = "MainScript";
            Add<SceneLoader>(scripts).SceneName = "TrainningRoom";
            TrainningRoomController room = Add<TrainningRoomController>(scripts);
            room.playerGenerators = Characters();
            GameObject ui = Obj("UI Root");
            room.selectionButtons = Buttons(ui);
            room.playerPropertiesPanel = Add<UIPanel>(Obj("PlayerProperties", ui));
            room.npcPropertiesPanel = Add<UIPanel>(Obj("NpcProperties", ui));
        }

        [Scene("Studio")]
        static void Studio()
        {
            RoomCamera();
            GameObject scripts = Obj("Scripts");
            scripts.tag = "MainScript";
            Add<SceneLoader>(scripts).SceneName = "Studio";
            StudioController studio = Add<StudioController>(scripts);
            // These are limits handed to StudioController: x from -2 to 2, z from 2 to 6.
            studio.maxOffsetX = 2f;
            studio.minOffsetX = -2f;
            studio.maxOffsetZ = 6f;
            studio.minOffsetZ = 2f;
            studio.partyParticle = Obj("PartyParticle");
            Add<PartyParticleController>(studio.partyParticle);
            // The particle object is created with its controller attached, then switched off so
            // the scene starts with it hidden.
            studio.partyParticle.active = false;

            WorkingStudioController working = Add<WorkingStudioController>(Obj("WorkingStudio"));
            // The characters belong to WorkingStudioController; StudioController only gets
            // references to them below.
            working.playerGenerators = Characters();
            // Each character was created under the Characters object, so the first one's parent is
            // that whole group.
            studio.characters = working.playerGenerators[0].transform.parent.gameObject;
            studio.savePlayerGenerator = working.playerGenerators[0];
            GameObject ui = Obj("UI Root");
            working.selectionButtons = Buttons(ui);
            working.playerPropertiesPanel = Add<UIPanel>(Obj("PlayerProperties", ui));
            working.npcPropertiesPanel = Add<UIPanel>(Obj("NpcProperties", ui));
            // Unlike in TrainningRoom, the NPC panel starts disabled here.
            working.npcPropertiesPanel.enabled = false;
            // A click sends returnPlayers to the WorkingStudio object, passing the button's
            // object, and needs no receiver there.
            UIButtonMessage back = Add<UIButtonMessage>(Obj("ButtonReturn", ui));
            back.target = working.gameObject;
            back.functionName = "returnPlayers";
        }
    }
}
