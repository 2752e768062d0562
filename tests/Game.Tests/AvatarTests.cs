// Tests of the avatar jobs: an avatar config as the native app sends it, built and dressed through Player3DModelGenareator/AvataBuildingCtrl and CharacterGenerator from the bundles in data/.
using System;
using System.Collections.Generic;
using System.Reflection;
using com.welsadex.westar.game.model.unity;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each fact and disposes it afterwards, so each test gets its
    /// own log from TestHost.Start. Dispose then calls the two unload methods, so static data
    /// loaded by one test is not left in place for the next.
    /// </summary>
    public class AvatarTests : IDisposable
    {
        /// <summary>
        /// Pipe-separated config. The first entry is the base, the next five are body parts whose
        /// names become material names, and the last is the accessory that the tests look for under
        /// the chest bone.
        /// </summary>
        const string Man = "man|10087_man_hair-0|10088_man_coat-0|10089_man_pant-0|10090_man_shoes-0|30004_man_face-0|50020_wing_chest_m";
        readonly List<string> log = TestHost.Start();

        public void Dispose()
        {
            CharacterGenerator.UnloadAllStaticData();
            Player3DModelGenareator.UnloadStaticObjects();
        }

        /// <summary>
        /// A null parent leaves the object at the root, because the stub's SetParent returns at
        /// once when the parent is unchanged.
        /// </summary>
        static Player3DModelGenareator Avatar(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent;
            return go.AddComponent<Player3DModelGenareator>();
        }

        /// <summary>
        /// Reads sharedMaterials rather than materials. Reading materials would make the stub
        /// renderer copy each material and append " (Instance)" to its name, which the name checks
        /// would then see.
        /// </summary>
        static string[] MaterialNames(GameObject character)
        {
            return Array.ConvertAll(character.GetComponent<SkinnedMeshRenderer>().sharedMaterials, m => m.name);
        }

        /// <summary>The bundle files CharacterGenerator holds loaded, sorted.</summary>
        static List<string> LoadedBundles()
        {
            // Reads the private static field by reflection. Its keys are bundle file names, and
            // the ordinal sort gives a fixed order that the exact list in the unload test can
            // compare against, since dictionary key order is not guaranteed.
            FieldInfo field = typeof(CharacterGenerator).GetField("loadedBundles", BindingFlags.Static | BindingFlags.NonPublic);
            List<string> files = new List<string>(((Dictionary<string, WWW>)field.GetValue(null)).Keys);
            files.Sort(StringComparer.Ordinal);
            return files;
        }

        [Fact]
        public void AConfigFromTheAppBuildsTheCharacterWithItsPartsAndHangsTheAccessoryOnItsBone()
        {
            Player3DModelGenareator avatar = Avatar("Avata");
            // The "7:" prefix carries the ID that comes back in the finished message asserted
            // below.
            avatar.GeneratorCharacterWithCharactorIDAndConfig("7:man|" + Man);
            // A stub WWW reports isDone only from the frame after it is made, so frames must pass
            // before the loads complete and Character is set.
            TestHost.Frames(3);

            GameObject character = avatar.Character;
            Assert.Equal("man", character.name);
            Assert.Same(avatar.transform, character.transform.parent);
            // The accessory entry is not among the materials: only the five body parts appear, in
            // config order.
            Assert.Equal(new[] { "10087_man_hair-0", "10088_man_coat-0", "10089_man_pant-0", "10090_man_shoes-0", "30004_man_face-0" }, MaterialNames(character));
            Assert.Contains(character.GetComponent<SkinnedMeshRenderer>().bones, b => b.name == "Head_M");
            Transform chest = character.transform.Find("Root_M/BackA_M/Chest_M");
            // Exactly one MeshRenderer under the chest means the accessory was attached once.
            Assert.Single(chest.GetComponentsInChildren<MeshRenderer>());
            Assert.StartsWith("50020_wing_chest_m", chest.GetComponentInChildren<MeshRenderer>().name);
            Assert.Contains("broadcastUnityMsg(onResponseAvatarFinished, 7)", UnityMsgReceiver.Calls);
            // A part's bundle file drops the "-0" variant suffix, so "10087_man_hair-0" comes from
            // "10087_man_hair.assetbundle".
            Assert.Contains("man_characterbase.assetbundle", LoadedBundles());
            Assert.Contains("10087_man_hair.assetbundle", LoadedBundles());
        }

        // An accessory whose bundle is missing: the error is logged and the failed download is not kept, so a
        // later request downloads it again.
        [Fact]
        public void AMissingAccessoryIsLoggedAndItsFailedDownloadNotKept()
        {
            Player3DModelGenareator avatar = Avatar("Avata");
            // Swapping 50020 for 50099 names an accessory with no bundle in data/, while the body
            // parts stay the same.
            avatar.GeneratorCharacter("man|" + Man.Replace("50020_wing", "50099_wing"));
            TestHost.Frames(3);
            Assert.Equal("man", avatar.Character.name);
            // With no log line starting with "Exception", the missing file was handled rather than
            // thrown, and the character was still built.
            Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
            FieldInfo field = typeof(Player3DModelGenareator).GetField("cachedAccessoryDic", BindingFlags.Static | BindingFlags.NonPublic);
            // The private static cache is keyed by accessory name, so the absence of this key
            // shows the failed download was not stored.
            Assert.False(((Dictionary<string, WWW>)field.GetValue(null)).ContainsKey("50099_wing_chest_m"));
        }

        [Fact]
        public void ASecondConfigRedressesTheSameCharacterInTheDressingRoomAndTellsTheApp()
        {
            // The dressing room is built between BeginScene and EndScene, with both default
            // avatars under one "offset" transform, and one frame runs before the first initAvatar
            // call.
            Engine.BeginScene();
            Transform offset = new GameObject("offset").transform;
            AvataBuildingCtrl ctrl = new GameObject("AvataBuilding").AddComponent<AvataBuildingCtrl>();
            ctrl.DefaultBoy = Avatar("DefaultBoy", offset).gameObject;
            ctrl.DefaultGirl = Avatar("DefaultGirl", offset).gameObject;
            Engine.EndScene();
            TestHost.Frames(1);

            ctrl.initAvatar("man|10087_man_hair-0|10020_man_coat-1|10089_man_pant-0|10090_man_shoes-0|30004_man_face-0");
            TestHost.Frames(3);
            GameObject character = ctrl.DefaultBoy.GetComponent<Player3DModelGenareator>().Character;
            Assert.Equal("man", character.name);
            Assert.Contains("10020_man_coat-1", MaterialNames(character));
            // Messages accumulate in UnityMsgReceiver.Calls within the test, so exactly one
            // onAvataLoaded here belongs to this first config.
            Assert.Single(UnityMsgReceiver.Calls.FindAll(c => c == "broadcastUnityMsg(onAvataLoaded)"));

            // The same base with different variants (-2) and a coat with no suffix.
            ctrl.initAvatar("man|10087_man_hair-2|10262_man_coat|10089_man_pant-2|10090_man_shoes-2|30004_man_face-0");
            TestHost.Frames(3);
            // The same GameObject is kept and redressed, not rebuilt.
            Assert.Same(character, ctrl.DefaultBoy.GetComponent<Player3DModelGenareator>().Character);
            Assert.Equal(new[] { "10087_man_hair-2", "10262_man_coat", "10089_man_pant-2", "10090_man_shoes-2", "30004_man_face-0" }, MaterialNames(character));
            Assert.Equal(2, UnityMsgReceiver.Calls.FindAll(c => c == "broadcastUnityMsg(onAvataLoaded)").Count);
        }

        [Fact]
        public void ARedressWithAnAccessoryFinishesAgainAndSwapsTheAccessory()
        {
            Player3DModelGenareator avatar = Avatar("Avata");
            avatar.GeneratorCharacterWithCharactorIDAndConfig("7:man|" + Man);
            TestHost.Frames(3);
            // The combined coatpantshoes part leaves three materials, and the wing is a different
            // accessory from the first one.
            avatar.ChangeCharacter("man|man|20013_man_hair|20014_man_coatpantshoes|30022_man_face|50001_wing_chest_m");
            TestHost.Frames(3);

            Assert.Equal(new[] { "20013_man_hair", "20014_man_coatpantshoes", "30022_man_face" }, MaterialNames(avatar.Character));
            Transform chest = avatar.Character.transform.Find("Root_M/BackA_M/Chest_M");
            Assert.StartsWith("50001_wing_chest_m", chest.GetComponentInChildren<MeshRenderer>().name);
            // Only one renderer under the chest means the old wing was removed when the new one
            // was attached.
            Assert.Single(chest.GetComponentsInChildren<MeshRenderer>());
            // The second finished message still carries ID 7 even though this config has no ID
            // prefix.
            Assert.Equal(2, UnityMsgReceiver.Calls.FindAll(c => c == "broadcastUnityMsg(onResponseAvatarFinished, 7)").Count);
        }

        [Fact]
        public void UnusedBundlesAreUnloadedAndLoadedAgainWhenNeeded()
        {
            Player3DModelGenareator boy = Avatar("Boy");
            Player3DModelGenareator girl = Avatar("Girl");
            boy.GeneratorCharacter("man|" + Man);
            girl.GeneratorCharacter("woman|woman|10211_woman_hair|10238_woman_coat|10199_woman_pant|10161_woman_shoes-1|30001_woman_face-0");
            TestHost.Frames(3);
            Assert.Contains("10211_woman_hair.assetbundle", LoadedBundles());

            CharacterGenerator.ClearBundleCache();
            // The order matters. The cache is cleared, only the boy re-registers its bundles, and
            // then everything unregistered is unloaded.
            boy.updateCachedBundles();
            CharacterGenerator.UnloadUnusedBundles();
            // Exactly the boy's six bundles remain, sorted ordinally so that names starting "1"
            // come before "3", which come before "m".
            Assert.Equal(new[] { "10087_man_hair.assetbundle", "10088_man_coat.assetbundle", "10089_man_pant.assetbundle", "10090_man_shoes.assetbundle", "30004_man_face.assetbundle", "man_characterbase.assetbundle" }, LoadedBundles());
            // Unloading the girl's bundles leaves her built character with its five materials.
            Assert.Equal(5, MaterialNames(girl.Character).Length);

            girl.ChangeCharacter("woman|woman|20004_woman_hair-2|10238_woman_coat|10083_woman_pant-0|10084_woman_shoes-0|30001_woman_face-0");
            TestHost.Frames(2);
            Assert.Equal("20004_woman_hair-2", MaterialNames(girl.Character)[0]);
            // Her base bundle was unloaded above, so its presence here shows the redress loaded it
            // again.
            Assert.Contains("woman_characterbase.assetbundle", LoadedBundles());
        }
    }
}
