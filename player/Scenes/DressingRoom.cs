// The start: the avatar display scenes "DressingRoomScene" (AvataBuildingCtrl, DressingRoomBkgCtrl, its stage) and "sce_skycity" (two skycityAdapter sides), and the avatar rig they and LoginStage share.
using UnityEngine;
using static Player.Scenes;

namespace Player
{
    /// <summary>
    /// AvatarRig is public because LoginScenes.LoginStage builds its SexSelection rig with it,
    /// while the two builders below stay private and are still found by Scenes.Builders, which
    /// searches non-public static methods too.
    /// </summary>
    public static class DressingRooms
    {
        /// <summary>An AvataBuildingCtrl with its offset and rotate nodes and the boy and girl slots under them.</summary>
        public static AvataBuildingCtrl AvatarRig(string name, GameObject parent = null)
        {
            GameObject go = Obj(name, parent);
            AvataBuildingCtrl ctrl = Add<AvataBuildingCtrl>(go);
            // The tree is go, then Offset, then Rotate, then DefaultBoy and DefaultGirl; since
            // sexSelObj is the Offset node itself, anything that moves sexSelObj carries the
            // rotate node and both slots with it.
            ctrl.offsetNode = Obj("Offset", go);
            ctrl.rotateNode = Obj("Rotate", ctrl.offsetNode);
            ctrl.sexSelObj = ctrl.offsetNode;
            ctrl.DefaultBoy = Obj("DefaultBoy", ctrl.rotateNode);
            Add<Player3DModelGenareator>(ctrl.DefaultBoy);
            ctrl.DefaultGirl = Obj("DefaultGirl", ctrl.rotateNode);
            Add<Player3DModelGenareator>(ctrl.DefaultGirl);
            return ctrl;
        }

        [Scene("DressingRoomScene")]
        static void DressingRoomScene()
        {
            MainCamera().transform.position = new Vector3(0f, 1f, 5f);
            AvataBuildingCtrl ctrl = AvatarRig("AvataBuilding");
            // The rig's own object is also the scene's MainScript-tagged object, and it carries
            // the SceneLoader and the DressingRoomBkgCtrl as well.
            ctrl.gameObject.tag = "MainScript";
            ctrl.dressingRoomCameraPos = new Vector3(0f, 1.2f, 3.5f);
            ctrl.dressingRoomCameraRot = new Vector3(0f, 180f, 0f);
            ctrl.dressingRoomSexObjPos = new Vector3(0f, 0f, 0.5f);
            ctrl.dressingRoomSexObjRot = new Vector3(0f, 160f, 0f);
            // The SceneLoader is given this same scene's name.
            Add<SceneLoader>(ctrl.gameObject).SceneName = "DressingRoomScene";
            DressingRoomBkgCtrl bkg = Add<DressingRoomBkgCtrl>(ctrl.gameObject);
            bkg.bkgSprite = Add<UISprite>(Obj("Background", Obj("UI Root")));
            bkg.vipColor = new Color(1f, 0.8f, 0.2f);
            bkg.starShopColor = new Color(0.4f, 0.6f, 1f);
            bkg.loverColor = new Color(1f, 0.4f, 0.6f);
            bkg.discountColor = new Color(0.4f, 1f, 0.4f);
            bkg.friendsColor = new Color(0.8f, 0.5f, 1f);
        }

        [Scene("sce_skycity")]
        static void SkyCity()
        {
            MainCamera().transform.position = new Vector3(0f, 1f, 5f);
            // "Avata" is the left side, any other name the right.
            foreach (string side in new[] { "Avata", "OtherAvata" })
            {
                // Each side gets its own rig, both named AvataBuilding, so the two rigs differ
                // only by the side object they sit under.
                GameObject go = Obj(side);
                skycityAdapter adapter = Add<skycityAdapter>(go);
                adapter.avatarCtrl = AvatarRig("AvataBuilding", go);
                // The adapter's offset node is the rig's Offset node, the same object AvatarRig
                // set as sexSelObj.
                adapter.offsetNode = adapter.avatarCtrl.offsetNode;
                adapter.loadingPlane = Obj("LoadingPlane", go);
            }
        }
    }
}
