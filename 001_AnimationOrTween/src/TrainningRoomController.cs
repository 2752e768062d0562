/*
 * Manages three character generators and their selection buttons. Start reports loading to the
 * native UI on mobile and hooks each button's press to onSelectCharacter. It keeps the buttons
 * hidden until all three characters finish, and on desktop loads three fixed configs. Selecting
 * index 1 or 2 hides the others, locks the buttons and tweens the camera and the chosen character
 * to per-index poses. returnPlayers undoes this, with selectedIndex as the shared state, and the
 * memory handlers clear and rebuild the bundle cache.
 */
using UnityEngine;

public class TrainningRoomController : MonoBehaviour {

    public Player3DModelGenareator[] playerGenerators;
    public UIImageButton[] selectionButtons;
    public UIPanel playerPropertiesPanel;
    public UIPanel npcPropertiesPanel;
    /// <summary>
    /// 0 means no selection. Select calls with 0 and returnPlayers at 0 return early, so entry 0 of
    /// cameraPositions and cameraRotations goes unused; characterRotations[0] still applies when a
    /// character finishes loading with nothing selected.
    /// </summary>
    private int selectedIndex = 0;

    private Vector3[] cameraPositions = new Vector3[3] {
        Vector3.zero,
        new Vector3(0.35f, 1f, 1.4f),
        new Vector3(0.06f, 1f, -0.6f)
    };

    private Vector3[] cameraRotations = new Vector3[3] {
        Vector3.zero,
        new Vector3(0f,100f,0f),
        new Vector3(0f,255f,0f)  
    };

    private Vector3[] characterRotations = new Vector3[3] {
        Vector3.zero,
        new Vector3(0f,300f,0f),
        new Vector3(0f,85f,0f) 
    };

    /// <summary>
    /// The camera pose that returnPlayers tweens back to.
    /// </summary>
    private Vector3 cameraOriginalPosition = new Vector3(0f,1f,4f);
    private Vector3 cameraOriginalRotation = new Vector3(0f,180f,0f);

    private Vector3 npcStandPosition = new Vector3(-200, 61f, 0);

    /// <summary>
    /// Clears the bundle cache, lets each of the first three generators that holds a character
    /// refresh its cached bundles, then unloads unused bundles, in that order.
    /// </summary>
    void OnMemoryWarning() {
        Debug.Log("on memory warning!");
        CharacterGenerator.ClearBundleCache();

        for (int i = 0; i < 3; i++) {
            if (playerGenerators[i].Character != null) {
                playerGenerators[i].updateCachedBundles();
            }
        }
        CharacterGenerator.UnloadUnusedBundles();
    }

    /// <summary>
    /// Deactivates every character except index 0. Only generator 0 refreshes its cached bundles
    /// before unused bundles and the generator's static objects are unloaded.
    /// </summary>
    void DoMemoryClean() {
        Debug.Log("Do Memory clean!");
        for (int i = 1; i < playerGenerators.Length; i++) {
            if (playerGenerators[i].Character != null) {
                playerGenerators[i].Character.SetActiveRecursively(false);
            }
        }
        CharacterGenerator.ClearBundleCache();

        
        for (int i = 0; i < 1; i++) {
            if (playerGenerators[i].Character != null) {
                playerGenerators[i].updateCachedBundles();
            }
        }
        CharacterGenerator.UnloadUnusedBundles();
        Player3DModelGenareator.UnloadStaticObjects();
    }



    void Start() {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
            MyUIKit.loadingDone(Application.loadedLevelName);
        }
        SceneLoader loader = GetComponent<SceneLoader>();
        if (loader != null) {
            loader.OnStageLoadFinished += () => {
                Debug.Log("stage loading done");
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
                    UIKitAdapter.onLoadStageFinished(SceneLoader.current.SceneName);
                }
            };
        }

        // One counter is shared by all three delegates; each delegate also captures its own
        // player, since that variable is declared inside the loop body.
        int loaded = 0;
        for(int i = 0; i < 3; i++) {
            Player3DModelGenareator player = playerGenerators[i];
            UIImageButton button = selectionButtons[i];
            UIButtonMessage message = button.gameObject.AddComponent<UIButtonMessage>();
            message.target = gameObject;
            message.functionName = "onSelectCharacter";
            message.trigger = UIButtonMessage.Trigger.OnPress;
            // Buttons stay hidden until loaded reaches exactly 3.
            button.gameObject.SetActiveRecursively(false);
            

            player.OnCharacterFinished += delegate() {
                loaded++;
                AnimationClip idleClip = player.Character.animation.GetClip("idle_dd_01");
                if (idleClip != null) {
                    player.Character.animation.clip = idleClip;
                    player.Character.animation.Play();
                }
                else {
                    //animation( idle ) not exist
                    Debug.Log("[Error]animation( idle ) not exist");
                }
                // Uses the selection that is current when loading ends, so with nothing selected
                // the rotation is zero.
                player.Character.transform.rotation = Quaternion.Euler(characterRotations[selectedIndex]);
                if (loaded == 3) {
                    foreach (UIImageButton b in selectionButtons) {
                        b.gameObject.SetActiveRecursively(true);
                    }                   
                }
            };
        }

        // Desktop only; the leading digit of each config picks the generator.
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) {
            SetupCharacter("0man|man|10020_man_coat-1|30004_man_face-0|10090_man_shoes-0|10089_man_pant-0|10087_man_hair-0|50021_wing_chest_m");
            SetupCharacter("1man|man|10020_man_coat-1|30004_man_face-0|10090_man_shoes-0|10089_man_pant-0|10087_man_hair-0|50021_wing_chest_m");
            SetupCharacter("2woman|woman|10145_woman_hair-0|10146_woman_coatpant-0|10147_woman_shoes-0|30054_woman_face|50021_wing_chest_m");
        }
    }

    private void test() {
        DoMemoryClean();
    }

    /// <summary>
    /// The first character must be a digit naming the generator, or int.Parse throws. For
    /// 0man|man|..., generator 0 gets ID 0 and builds from man|man|.... A reload shows that
    /// generator's loadingSprite first.
    /// </summary>
    void SetupCharacter(string config) {
        int index = int.Parse(string.Empty + config[0]);
        if (playerGenerators[index].Character != null) {
            playerGenerators[index].loadingSprite.SetActiveRecursively(true);
        }
        playerGenerators[index].charactorID = string.Empty + config[0];
        playerGenerators[index].GeneratorCharacter(config.Substring(1));

        playerGenerators[index].hideOnLoad = false;
    }

    /// <summary>
    /// Shows all buttons and destroys the character at the given index, if one exists.
    /// </summary>
    void SetupNoCharacter(string index) {
        foreach (UIImageButton b in selectionButtons) {
            b.gameObject.SetActiveRecursively(true);
        }
        Debug.Log("SetupNoCharacter: " + index);
        if (playerGenerators[int.Parse(index)].Character != null) {
            GameObject.Destroy(playerGenerators[int.Parse(index)].Character);
        }
    }

    /// <summary>
    /// Press handler for the buttons; does nothing on Android. The index is the last character of
    /// the pressed object's name, which must be a digit.
    /// </summary>
    void onSelectCharacter(Object obj) {
        if (Application.platform == RuntimePlatform.Android) {
            return;
        }
        // example button name :”generator(0)
        selectedIndex = int.Parse(string.Empty + obj.name[obj.name.Length - 1]);
        // Index 0 leaves the camera and the characters untouched.
        if (selectedIndex == 0) {
            return;
        }

        // Every button's message is disabled, so no further selection fires until returnPlayers
        // re-enables them.
        for (int i = 0; i < 3; i++) {
            selectionButtons[i].GetComponent<UIButtonMessage>().enabled = false;
            if ((selectedIndex != i) && (playerGenerators[i].Character != null)) {
                playerGenerators[i].Character.SetActiveRecursively(false);
            }                  
        }

        //camera move
        iTween.MoveTo(Camera.mainCamera.gameObject, iTween.Hash("position", cameraPositions[selectedIndex], "time", 1.0f));
        // Both camera tweens run for one second, as does the character's turn.
        iTween.RotateTo(Camera.mainCamera.gameObject, iTween.Hash("rotation", cameraRotations[selectedIndex], "time", 1.0f));

        if (playerGenerators[selectedIndex].Character != null) {
            iTween.RotateTo(playerGenerators[selectedIndex].Character.gameObject, iTween.Hash("rotation", characterRotations[selectedIndex], "time", 1.0f));
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
            UIKitAdapter.onTrainningRoomSelectPlayer(selectedIndex);
        }
    }

    /// <summary>
    /// String overload, run on every platform; it also marks each hidden character with
    /// SetHideWhenLoaded.
    /// </summary>
    void onSelectCharacter(string index) {
        selectedIndex = int.Parse(index);
        if (selectedIndex == 0) {
            return;
        }

        for (int i = 0; i < 3; i++) {
            selectionButtons[i].GetComponent<UIButtonMessage>().enabled = false;
            if ((selectedIndex != i) && (playerGenerators[i].Character != null)) {
                playerGenerators[i].Character.SetActiveRecursively(false);
                playerGenerators[i].SetHideWhenLoaded();
            }                  
        }

        //camera move
        iTween.MoveTo(Camera.mainCamera.gameObject, iTween.Hash("position", cameraPositions[selectedIndex], "time", 1.0f));
        iTween.RotateTo(Camera.mainCamera.gameObject, iTween.Hash("rotation", cameraRotations[selectedIndex], "time", 1.0f));

        if (playerGenerators[selectedIndex].Character != null) {
            iTween.RotateTo(playerGenerators[selectedIndex].Character.gameObject, iTween.Hash("rotation", characterRotations[selectedIndex], "time", 1.0f));
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
            UIKitAdapter.onTrainningRoomSelectPlayer(selectedIndex);
        }
    }

    /// <summary>
    /// No-op with nothing selected. Shows the other characters, clears their hideOnLoad, tweens the
    /// camera back and turns the selected character back to zero rotation. selectedIndex resets
    /// last because the rotation step reads it.
    /// </summary>
    void returnPlayers() {
        if (selectedIndex == 0) {
            return;
        }
        for (int i = 0; i < 3; i++) {
            selectionButtons[i].GetComponent<UIButtonMessage>().enabled = true;
            if ((selectedIndex != i) && (playerGenerators[i].Character != null)) {
                playerGenerators[i].Character.SetActiveRecursively(true);
                playerGenerators[i].hideOnLoad = false;
            }                  
        }
        
        //camera move
        iTween.MoveTo(Camera.mainCamera.gameObject, iTween.Hash("position", cameraOriginalPosition, "time", 1.0f));
        iTween.RotateTo(Camera.mainCamera.gameObject, iTween.Hash("rotation", cameraOriginalRotation, "time", 1.0f));

        if (playerGenerators[selectedIndex].Character != null) {
            iTween.RotateTo(playerGenerators[selectedIndex].Character.gameObject, iTween.Hash("rotation", Vector3.zero, "time", 1.0f));
        }


        selectedIndex = 0;
    }
}
