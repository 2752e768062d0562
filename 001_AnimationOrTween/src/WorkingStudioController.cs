/*
 * Start hooks each of three buttons' press to onSelectCharacter and makes each generator build a
 * fixed character, posing it when finished. Selecting hides the other buttons' parents, tweens the
 * chosen parent to npcStandPosition, locks all buttons and swaps from the player panel to the NPC
 * panel. returnPlayers reverses each step, relying on the tween positions and selectedIndex stored
 * by the selection.
 */
using UnityEngine;

public class WorkingStudioController : MonoBehaviour {

    public Player3DModelGenareator[] playerGenerators;
    public UIImageButton[] selectionButtons;

    public UIPanel playerPropertiesPanel;
    public UIPanel npcPropertiesPanel;

    private int selectedIndex = 0;

    /// <summary>
    /// The local position that the selected button's parent tweens to.
    /// </summary>
    private Vector3 npcStandPosition = new Vector3(-200, 61f, 0);

    // Use this for initialization
    void Start() {
        for (int i = 0; i < 3; i++) {
            Player3DModelGenareator player = playerGenerators[i];
            UIImageButton button = selectionButtons[i];
            UIButtonMessage message = button.gameObject.AddComponent<UIButtonMessage>();
            message.target = gameObject;
            message.functionName = "onSelectCharacter";
            message.trigger = UIButtonMessage.Trigger.OnPress;

            // Each delegate captures its own player. The finished character starts idle_dd_01 and
            // is placed one unit down, scaled to 0.8 and turned 180 degrees.
            player.OnCharacterFinished += delegate() {
                player.Character.animation.Play("idle_dd_01");
                player.Character.transform.localPosition = new Vector3(0f, -1f, 0f);
                player.Character.transform.localScale = new Vector3(.8f, .8f, .8f);
                player.Character.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
            };

            // Generator 0 builds a woman, and generators 1 and 2 build men from different part
            // lists.
            if (i == 0) {
                player.GeneratorCharacter("woman|woman|10081_woman_hair|10082_woman_coat|10083_woman_pant|10084_woman_shoes|30001_woman_face");
            } else if (i == 1) {
                player.GeneratorCharacter("man|man|20013_man_hair|20014_man_coatpantshoes|30022_man_face|50001_wing_chest_m");
            } else {
                player.GeneratorCharacter("man|man|20007_man_hair|20008_man_coat|20009_man_pantshoes|30004_man_face|50003_mask_head_m");
            }
            
            
        }
    }

    void onSelectCharacter(Object obj) {
        // example button name :”generator(0)
        selectedIndex = int.Parse(string.Empty + obj.name[obj.name.Length - 1]);
        for (int i = 0; i < 3; i++) {
            // hide other players
            if (i != selectedIndex) {
                selectionButtons[i].gameObject.transform.parent.gameObject.SetActiveRecursively(false);
            }
            else {
                // move selected player to middle
                TweenPosition tweenPosition = selectionButtons[i].transform.parent.gameObject.GetComponent<TweenPosition>();
                // An existing TweenPosition is reused; one is added only on the first selection of
                // that button.
                if (tweenPosition == null) {
                    tweenPosition = selectionButtons[i].transform.parent.gameObject.AddComponent<TweenPosition>();
                }
                // from records the parent's current local position, which returnPlayers later uses
                // as its target.
                tweenPosition.from = selectionButtons[i].transform.parent.localPosition;
                tweenPosition.to = npcStandPosition;
                tweenPosition.method = UITweener.Method.EaseOut;
                tweenPosition.duration = 0.5f;
                tweenPosition.enabled = true;
                // Reset restarts the tween from its beginning.
                tweenPosition.Reset();
            }

            // All three buttons are disabled, the selected one too, until returnPlayers runs.
            selectionButtons[i].GetComponent<UIButtonMessage>().enabled = false; 
        }
        playerPropertiesPanel.enabled = false;
        npcPropertiesPanel.enabled = true;
    }

    void returnPlayers(Object obj) {
        for (int i = 0; i < 3; i++) {
            // show other players
            if (i != selectedIndex) {
                selectionButtons[i].gameObject.transform.parent.gameObject.SetActiveRecursively(true);
            }
            else {
                // move selected player back
                TweenPosition tweenPosition = selectionButtons[i].transform.parent.gameObject.GetComponent<TweenPosition>();
                if (tweenPosition == null) {
                    tweenPosition = selectionButtons[i].transform.parent.gameObject.AddComponent<TweenPosition>();
                }
                // to must read from before from is overwritten: a recorded (120, 0, 0) becomes to,
                // and npcStandPosition becomes from.
                tweenPosition.to = tweenPosition.from;
                tweenPosition.from = npcStandPosition;
                tweenPosition.method = UITweener.Method.EaseOut;
                tweenPosition.duration = 0.5f;
                tweenPosition.enabled = true;
                tweenPosition.Reset();
            }
            
            selectionButtons[i].GetComponent<UIButtonMessage>().enabled = true;
        }
        // Restores the panel state that onSelectCharacter swapped.
        playerPropertiesPanel.enabled = true;
        npcPropertiesPanel.enabled = false;

    }

	// Update is called once per frame
	void Update () {
	
	}
}
