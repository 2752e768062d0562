/*
 * Builds and shows avatars in a Unity scene on two fixed slots, DefaultBoy and DefaultGirl, and
 * moves, animates, recolors and hides them. initAvatar splits a '#'-separated avatar string, picks
 * single or couple mode, and hands each part to the Player3DModelGenareator on a slot. That
 * generator's finish events call back into the dealWithFinish handlers, which set curAvatar, place
 * the slots and start animations. Start chooses between loading a dressing-room stage through a
 * SceneLoader and reporting loading done at once. Most show, hide, color and element methods act
 * on curAvatar and return early while it is null.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Collections;
using AvatarSystem;

public class AvataBuildingCtrl : MonoBehaviour {

	/// <summary>
	/// Seeds last_color with "1.0" so change_avata_node_name has a grayscale value to replay before
	/// any change_color call arrives.
	/// </summary>
	void Start() {
		last_color = "1.0";
		
		// A pending environment name means a dressing-room stage is coming; it is cleared so a
		// later Start does not load again, and ShowHead stays locked until the stage callback in
		// startLoad unlocks it.
		if (SceneManager.getInstance().envName !=  null)
		{	
			m_lockShowHead = true;
            SceneManager.getInstance().envName = null;
			startLoad();
		}
		else
        {
			m_lockShowHead = false;
            notifyLoadingDone();
        }
	}

    public bool showChar
    {
        get
        {
            return m_showChar;
        }
        // Setting the flag also toggles both slot objects, so hiding affects whichever slot is not
        // current as well.
        set
        {
            DefaultBoy.SetActive(value);
            DefaultGirl.SetActive(value);
            m_showChar = value;
        }
    }

    private bool m_showChar = true;

    public GameObject sexSelObj;

	public GameObject curAvatar       = null;
	
	public GameObject DefaultBoy      = null;
	public GameObject DefaultGirl     = null;
	
	/**
	 * 为验证头像有没有默认而加的一个随机形象
	 */
	public GameObject paaaa           = null;

	public string last_color = null;
	/// <summary>
	/// show_a is cleared by hide_avata and set by show_avata; together with f it makes a second
	/// hide_avata in a row return early.
	/// </summary>
	private bool show_a  = true;
	private bool f  = false;
	
	public Vector3 dressingRoomCameraPos = Vector3.zero;
	public Vector3 dressingRoomCameraRot = Vector3.zero;
	public Vector3 dressingRoomSexObjPos = Vector3.zero;
	public Vector3 dressingRoomSexObjRot = Vector3.zero;
	
	/// <summary>
	/// Set true only once a dressing-room load finishes, in the startLoad callback or
	/// SetDressingRoomProcess.
	/// </summary>
	private bool m_isInDressingRoom = false;
	public GameObject offsetNode = null;
	public GameObject rotateNode = null;
	/// <summary>
	/// Blocks ShowHead while true; Start sets it before startLoad and the stage-loaded callback
	/// clears it.
	/// </summary>
	private bool m_lockShowHead = true;
	
	private bool m_coupleMode = false;

	public bool playWinAnim {
		get {
			return m_playWinAnim;
		}
		set {
			m_playWinAnim = value;
		}
	}

	/// <summary>
	/// One-shot flag read by setCharacterAvatar, which plays "win3" once on the next finished
	/// avatar and then clears it.
	/// </summary>
	private bool m_playWinAnim = false;

	/// <summary>
	/// Puts both slots back at their parent's origin with no rotation, so a boy and girl built off
	/// to the side at x 200.3 meet in the middle; in the dressing room offsetNode is also moved to
	/// x 1.3.
	/// </summary>
	public void EnableCoupleMode () {
		m_coupleMode = true;
		
		if (Application.loadedLevelName == "DressingRoomScene") {
			offsetNode.transform.localPosition = new Vector3(1.3f, 0, 0);
			DefaultBoy.transform.localPosition = Vector3.zero;
			DefaultBoy.transform.localEulerAngles = Vector3.zero;
			DefaultGirl.transform.localPosition = Vector3.zero;
			DefaultGirl.transform.localEulerAngles = Vector3.zero;
		} else {
			DefaultBoy.transform.localPosition = Vector3.zero;
			DefaultBoy.transform.localEulerAngles = Vector3.zero;
			DefaultGirl.transform.localPosition = Vector3.zero;
			DefaultGirl.transform.localEulerAngles = Vector3.zero;
			DefaultBoy.transform.localScale = Vector3.one;
		}
    }
	
	/// <summary>
	/// Gives the same layout as EnableCoupleMode and also resets the boy's scale to one in both
	/// scene branches; callers that want one visible slot then push the other back to x 200.3.
	/// </summary>
	public void DisableCoupleMode ()
	{
		m_coupleMode = false;

		if (Application.loadedLevelName == "DressingRoomScene") {
			offsetNode.transform.localPosition = new Vector3(1.3f, 0, 0);
			DefaultBoy.transform.localPosition = Vector3.zero;
			DefaultBoy.transform.localEulerAngles = Vector3.zero;
			DefaultGirl.transform.localPosition = Vector3.zero;
			DefaultGirl.transform.localEulerAngles = Vector3.zero;
			DefaultBoy.transform.localScale = Vector3.one;
		} else {
			DefaultBoy.transform.localPosition = Vector3.zero;
			DefaultBoy.transform.localEulerAngles = Vector3.zero;
			DefaultGirl.transform.localPosition = Vector3.zero;
			DefaultGirl.transform.localEulerAngles = Vector3.zero;
			DefaultBoy.transform.localScale = Vector3.one;
		}

	}
	
    /// <summary>
    /// Reports loading done only in a player build and only when the current level is not
    /// "sce_skycity".
    /// </summary>
    void notifyLoadingDone()
    {
        if (!Application.isEditor)
        {
            if (Application.loadedLevelName != "sce_skycity")
            {
                MyUIKit.loadingDone(Application.loadedLevelName);
            }
        }
    }
	
	/// <summary>
	/// envName is only logged; on Android and iOS the UI is told loading is done at once and told
	/// again, with the stage name, when the SceneLoader reports the stage finished.
	/// </summary>
	public void SetDressingRoom(String envName) {
		Debug.Log("set dressing room:" + envName);
		
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			MyUIKit.loadingDone(Application.loadedLevelName);
		}
		
		SceneLoader sl = GetComponent<SceneLoader>();
		if (sl != null) {
			Debug.Log("SceneLoader");
			sl.OnStageLoadFinished += ()=>{
				Debug.Log("stage loading done");
				
				if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
					UIKitAdapter.onLoadStageFinished(SceneLoader.current.SceneName);
				}
			};
		}
	} 
	
	/// <summary>
	/// Unlike SetDressingRoom, the stage-finished callback here also moves the main camera and
	/// sexSelObj to the inspector-set dressing-room poses, marks the dressing room active and
	/// unlocks ShowHead.
	/// </summary>
	private void startLoad() {
		
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			MyUIKit.loadingDone(Application.loadedLevelName);
		}
		
		SceneLoader sl = GetComponent<SceneLoader>();
		Debug.Log("startLoad");
		// Without a SceneLoader on this object no callback is added, so m_lockShowHead stays true
		// and ShowHead keeps warning.
		if (sl != null) {
			Debug.Log("SceneLoader");
			sl.OnStageLoadFinished += ()=>{
				Debug.Log("stage loading done");
				
				if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
					UIKitAdapter.onLoadStageFinished(SceneLoader.current.SceneName);
				}
				
				Camera.main.transform.position = dressingRoomCameraPos;
				Camera.main.transform.eulerAngles = dressingRoomCameraRot;
				sexSelObj.transform.position 	= dressingRoomSexObjPos;
				sexSelObj.transform.eulerAngles	= dressingRoomSexObjRot;
				m_isInDressingRoom = true;
				m_lockShowHead = false;
				Debug.Log("notify dressing room loading done!");
			};
		}
	}
	
	/// <summary>
	/// Waits for LoadScenes.LoadDataBase to finish before placing the camera and sexSelObj, then
	/// reports loading done.
	/// </summary>
	private IEnumerator SetDressingRoomProcess(String envName) {
		LoadScenes loadScenes = new LoadScenes(this, envName);
		yield return StartCoroutine(loadScenes.LoadDataBase());
		Camera.main.transform.position = dressingRoomCameraPos;
		Camera.main.transform.eulerAngles = dressingRoomCameraRot;
		sexSelObj.transform.position 	= dressingRoomSexObjPos;
		sexSelObj.transform.eulerAngles	= dressingRoomSexObjRot;
		m_isInDressingRoom = true;
		Debug.Log("notify dressing room loading done!");
		notifyLoadingDone();
	}
	
	private void OnMemoryWarning() {
		Debug.Log("on memory warning");
		DoMemoryClean();
	}
	
	/// <summary>
	/// Clears the generator bundle cache first, has each live generator refresh its cached bundles,
	/// and only then unloads unused bundles; the boy and girl components are null-checked,
	/// curAvatar's is not.
	/// </summary>
	private void DoMemoryClean() {
		Debug.Log("Do Memory clean!");
		CharacterGenerator.ClearBundleCache();
		if (curAvatar) {
			curAvatar.GetComponent<Player3DModelGenareator>().updateCachedBundles();
		}
		if (DefaultBoy) {
			Player3DModelGenareator component = DefaultBoy.GetComponent<Player3DModelGenareator>();
			if (component) {
				component.updateCachedBundles();
			}
		}
		if (DefaultGirl) {
			Player3DModelGenareator component = DefaultGirl.GetComponent<Player3DModelGenareator>();
			if (component) {
				component.updateCachedBundles();
			}
		}
		CharacterGenerator.UnloadUnusedBundles();
	}
	
	/// <summary>
	/// True once a character has been generated on the boy slot; createCharSingleAvatar uses it to
	/// choose between changing and generating.
	/// </summary>
	private bool hasBoy(){
		return DefaultBoy.GetComponent<Player3DModelGenareator>().Character != null;
	}
	
	private bool hasGirl() {
		return DefaultGirl.GetComponent<Player3DModelGenareator>().Character != null;
	}

    private void setbkgColor(String style)
    {	
		// style must parse as an integer; int.Parse throws on anything else.
		DressingRoomBkgCtrl script = this.GetComponent<DressingRoomBkgCtrl>();
        script.SetDressingRoomBkg(int.Parse(style));
	}
	
	/// <summary>
	/// Example: "man...#woman..." has two parts, neither exactly "man" or "woman", so couple mode;
	/// "x#man" takes single mode with "x"; "man#x" takes single mode with "x"; a string with no '#'
	/// is used whole.
	/// </summary>
	public void initAvatar(String str){
		showChar = true;
		
		Player3DModelGenareator script = DefaultBoy.GetComponent<Player3DModelGenareator>();
		Player3DModelGenareator script1 = DefaultGirl.GetComponent<Player3DModelGenareator>();
		// Handlers from an earlier initAvatar are removed so a late finish from that request
		// cannot run this request's callbacks.
		removeFinishHandlers(script);
		removeFinishHandlers(script1);
		
		if (paaaa != null) { 
			paaaa.SetActive(true);
		}
		
		String[] strs = str.Split("#".ToCharArray());
		Debug.Log("init avatar:" + str);
		
		if (strs.Length == 2 && 
			strs[1] != "man" && 
			strs[1] != "woman" &&
			strs[0] != "man" &&
			strs[0] != "woman") {
			EnableCoupleMode();
			
			// A woman part placed first is swapped so the man part goes to the boy slot; for
			// "woman_a#man_b" strs becomes {"man_b","woman_a"}.
			if ( strs[1].StartsWith("man") && strs[0].StartsWith("woman") ) {
				string  tmp = strs[0];
				strs[0] = strs[1];
				strs[1] = tmp;
			}
			
		    // Reset before either part is built; dealWithLoveChar waits for this count to pass 1.
		    coupleCount = 0;
			
			// "$" leaves that slot unbuilt; with one side skipped only one finish arrives, so
			// coupleCount stays at 1 and the lover animations never start.
			if (!strs[0].Equals("$")) {
				createCharCoupleAvatar(strs[0], DefaultBoy);
			} 
			
			if (!strs[1].Equals("$")) {
				createCharCoupleAvatar(strs[1], DefaultGirl);
			}
		} else {
			DisableCoupleMode();
			if (strs.Length == 2) {
				if (strs[1] == "man" || strs[1] == "woman") {
					str = strs[0];
				} else {
					str = strs[1];
				}
			}
			createCharSingleAvatar(str);
		}
	}
	
	/// <summary>
	/// Makes go the current avatar and shows it only if showChar is true.
	/// </summary>
	private void setCharacterAvatar(GameObject go) {
		curAvatar = go; // default
		go.SetActive(this.showChar);
		
		if(playWinAnim){
			// Plays on the generated character under the slot, not on the slot object itself.
			Animation anim = go.GetComponent<Player3DModelGenareator>().Character.animation;
			anim.Stop();
			anim.Play("win3");
			anim.wrapMode = WrapMode.Once;
			Debug.Log("play animation win!");
			playWinAnim = false;
		}
	}

    private int coupleCount=0;

    private bool m_firstAvatar = false;

    /// <summary>
    /// Couple-mode finish for a part starting with "man", whichever slot it was given.
    /// </summary>
    private void dealWithFinishBoy(){
		coupleCount++;
		setCharacterAvatar(DefaultBoy);
		dealWithLoveChar ();
	}
	
	private void dealWithFinishGirl(){
		coupleCount++;
		setCharacterAvatar(DefaultGirl);
		
		dealWithLoveChar ();
	}
	
	private void dealWithLoveChar(){
		// Runs only after both sides have finished: the second finish makes coupleCount 2,
		// EnableCoupleMode brings both slots from x 200.3 back to the origin, and "lover" becomes
		// "lover_l" on the boy and "lover_r" on the girl.
		if (coupleCount >1) {
			EnableCoupleMode();
			OnSexSelCreatedChar(DefaultBoy, "lover");
			OnSexSelCreatedChar(DefaultGirl, "lover");
		}
	}
	

	/// <summary>
	/// Both slots are parked at x 200.3 while building; they return only when dealWithLoveChar
	/// runs. A slot with an existing character is changed and reports through
	/// OnUpdateElementFinished, a fresh one is generated and reports through OnCharacterFinished.
	/// </summary>
	private void createCharCoupleAvatar(string str, GameObject go){
		DefaultBoy.transform.localPosition = new Vector3(200.3f, 0, 0);
		DefaultGirl.transform.localPosition = new Vector3(200.3f, 0, 0);
		
		// A part starting with neither "man" nor "woman" adds no handler, so nothing completes for
		// it.
		if (str.StartsWith("man")) {
			if (go.GetComponent<Player3DModelGenareator>().Character != null) {
				go.GetComponent<Player3DModelGenareator>().ChangeCharacter("man|" + str);
				// initAvatar takes off the handlers of an earlier call, so only this one runs.
				go.GetComponent<Player3DModelGenareator>().OnUpdateElementFinished += dealWithFinishBoy;
			} else {
				go.GetComponent<Player3DModelGenareator>().OnCharacterFinished +=dealWithFinishBoy;
				go.GetComponent<Player3DModelGenareator>().GeneratorCharacter("man|" + str);
			}
		} else if (str.StartsWith("woman")) {
			
			
			if (go.GetComponent<Player3DModelGenareator>().Character != null) {
				go.GetComponent<Player3DModelGenareator>().ChangeCharacter("woman|" + str);
				go.GetComponent<Player3DModelGenareator>().OnUpdateElementFinished += dealWithFinishGirl;
			} else {
				Debug.Log("init character for woman");
				go.GetComponent<Player3DModelGenareator>().OnCharacterFinished +=dealWithFinishGirl;
				go.GetComponent<Player3DModelGenareator>().GeneratorCharacter("woman|" + str);
			}
		} 
	}	


    /// <summary>
    /// Single-mode finish for the boy: DisableCoupleMode zeroes both slots, then the girl is parked
    /// again at x 200.3 so only the boy stays at the origin.
    /// </summary>
    private void dealWithFinishBoy2()
    {
        DisableCoupleMode();

        DefaultGirl.transform.localPosition = new Vector3(200.3f, 0, 0);
		DefaultBoy.SetActiveRecursively (true);
        curAvatar = DefaultBoy;

        DefaultBoy.SetActive(this.showChar);

		on_sex_sel_created_boy ();
		
		// Runs after curAvatar is set to the boy, because setToIdle reads the character through
		// curAvatar.
		setToIdle();
		setCharacterAvatar(DefaultBoy);
	}
	
	private void dealWithFinishGirl2() {
		DisableCoupleMode();
		
		DefaultBoy.transform.localPosition = new Vector3(200.3f, 0, 0);
		DefaultGirl.SetActiveRecursively (true);
		curAvatar = DefaultGirl;

        DefaultGirl.SetActive(this.showChar);
		
		on_sex_sel_created_girl ();
		setToIdle();
		setCharacterAvatar(DefaultGirl);
	}
	
	// Takes this class's finish handlers off a slot, so a new initAvatar runs only its own.
	private void removeFinishHandlers(Player3DModelGenareator g) {
		foreach (System.Action h in new System.Action[] { dealWithFinishBoy, dealWithFinishGirl, dealWithFinishBoy2, dealWithFinishGirl2 }) {
			g.OnCharacterFinished -= h;
			g.OnUpdateElementFinished -= h;
		}
	}
	
	/// <summary>
	/// Both slots are moved off to x 200.3 first; the matching dealWithFinish2 handler brings the
	/// chosen one back. The "man" or "woman" prefix picks the slot, and hasBoy or hasGirl picks
	/// change versus first generation.
	/// </summary>
	private void createCharSingleAvatar(string str){

        Debug.Log("--setCharacterAvatar--");

		DefaultBoy.transform.localPosition = new Vector3(200.3f, 0, 0);
		DefaultGirl.transform.localPosition = new Vector3(200.3f, 0, 0);
		
		if (str.StartsWith("man")) {
			if (hasBoy()) {
				DefaultBoy.SetActiveRecursively(true);
				DefaultBoy.GetComponent<Player3DModelGenareator>().ChangeCharacter("man|" + str);
				DefaultBoy.GetComponent<Player3DModelGenareator>().OnUpdateElementFinished +=dealWithFinishBoy2;
			} else {
				Debug.Log("init character for man");
				DefaultBoy.GetComponent<Player3DModelGenareator>().OnCharacterFinished +=dealWithFinishBoy2;
				DefaultBoy.GetComponent<Player3DModelGenareator>().GeneratorCharacter("man|" + str);
			}
		} else if (str.StartsWith("woman")) {
			if (hasGirl()) {
				DefaultGirl.SetActiveRecursively(true);
				DefaultGirl.GetComponent<Player3DModelGenareator>().ChangeCharacter("woman|" + str);
				DefaultGirl.GetComponent<Player3DModelGenareator>().OnUpdateElementFinished +=dealWithFinishGirl2;
			} else {
				Debug.Log("init character for woman");
				DefaultGirl.GetComponent<Player3DModelGenareator>().OnCharacterFinished +=dealWithFinishGirl2;
				DefaultGirl.GetComponent<Player3DModelGenareator>().GeneratorCharacter("woman|" + str);
			}

		} else {
			// An unmatched string only logs; both slots stay at x 200.3 and no handler is added.
			Debug.Log("avatar string must start with \"man\" or \"woman\"");
		}
	}

	private void setToIdle() {

		// curAvatar is tested first because the curChar getter reads through it. The slot's parent
		// and the slot are zeroed before the looping idle clip is queued.
		if (curAvatar != null && curChar != null) {
			curAvatar.transform.parent.localPosition = Vector3.zero;
			curAvatar.transform.localPosition = Vector3.zero;
			curChar.animation.PlayQueued("idle_dd_01");
			curChar.animation.wrapMode = WrapMode.Loop;
		}
	}

	/// <summary>
	/// Coroutine form of setToIdle that first waits the given number of seconds.
	/// </summary>
	private IEnumerator WaitAndIdle(float seconds) {
		yield return new WaitForSeconds(seconds);
		setToIdle();
	}

	
	private void reset_avata_pos() {
	}

    private void on_sex_sel_created_boy()
    {
		Debug.Log("play idle animation.");
        if (paaaa != null)
        {
            paaaa.SetActive(false);
        }
		
		OnSexSelCreatedChar(DefaultBoy, "idle_dd_00");
	}

	private void on_sex_sel_created_girl() {
		Debug.Log("play idle animation.");
		if (paaaa != null) {
			paaaa.SetActive(false);
		}
		
		OnSexSelCreatedChar(DefaultGirl, "idle_dd_00");
	}
	
	/// <summary>
	/// In "LoginStage" the slot is hidden right after creation. Only the slot's first child is
	/// animated, and only when it has one; "lover" is played at once with a side suffix, other
	/// names are queued after the current clip, and both loop.
	/// </summary>
	private void OnSexSelCreatedChar(GameObject go, string anim) {
		if(paaaa != null)paaaa.SetActive(false);
		
		if (Application.loadedLevelName == "LoginStage")
			go.SetActiveRecursively(false);
		
		if(!Application.isEditor)
			UIKitAdapter.onAvataLoaded ();
		
		if(go.transform.childCount != 0){
			if( anim == "lover" ){
				go.transform.GetChild(0).animation.Stop ();
				go.transform.GetChild(0).animation.Play (anim + (go == DefaultBoy ? "_l" : "_r") );
			}else{
				go.transform.GetChild(0).animation.Stop ();
				go.transform.GetChild(0).animation.PlayQueued (anim);	
			}
			go.transform.GetChild(0).animation.wrapMode = WrapMode.Loop;
		}
    }

	/// <summary>
	/// flag "per" plays "select_chr" once on the selected avatar; any other flag hides the other
	/// slot, shows the selected one and zeroes both slots' positions and rotations. Nothing happens
	/// outside "LoginStage" except setting curAvatar.
	/// </summary>
	private void onSelectAvatar(GameObject currentAvatar, GameObject otherAvatar, string flag, bool showSelectCharAnim) {
		curAvatar = currentAvatar;
		
		if (Application.loadedLevelName == "LoginStage") {
			
			Transform t = curAvatar.transform.GetChild(0);
			if (flag == "per") {
				t.animation.Play("select_chr");
				t.animation.wrapMode = WrapMode.Once;
			} else {
				otherAvatar.SetActiveRecursively(false);
				curAvatar.SetActiveRecursively(true);
				
				DefaultBoy.transform.localPosition = Vector3.zero;
				DefaultGirl.transform.localPosition = Vector3.zero;
				
				DefaultBoy.transform.localEulerAngles = Vector3.zero;
				DefaultGirl.transform.localEulerAngles = Vector3.zero;
			}
		}
	}

	
	private void onSelectAvataBoy(string flag) {
		onSelectAvatar(DefaultBoy, DefaultGirl, flag, true);
	}
	
	private void onSelectAvataGirl(string flag) {
		onSelectAvatar(DefaultGirl, DefaultBoy, flag, true);
	}

	private void OnSelectAvataBoyNoAnim(string flag)
	{
		onSelectAvatar(DefaultBoy, DefaultGirl, flag, false);
	}
	
	private void OnSelectAvataGirlNoAnim(string flag)
	{
		onSelectAvatar(DefaultGirl, DefaultBoy, flag, false);
	}

	
	private void hide_avata() {
		if (curAvatar == null) {
			return;
		}
		
		
		// Returns when the avatar is already hidden, that is when show_a and f are both false.
		if (!show_a && !f) return;
		
		curAvatar.SetActiveRecursively(false);
		show_a = false;
		f = false;
	}
	
	private void show_avata() {
		
		if (curAvatar == null) return ;
		
		curAvatar.SetActiveRecursively(true);

		setToIdle();
		
		show_a = true;
	}
	
	/// <summary>
	/// Throws if curAvatar is null, so callers check curAvatar first.
	/// </summary>
	private GameObject curChar
	{
		get {
			return curAvatar.GetComponent<Player3DModelGenareator>().Character;
		}
	}
	
	
	/// <summary>
	/// Renames the character to "Mimi" because change_color finds it by that child name; replaying
	/// last_color here applies the stored grayscale to a newly built character.
	/// </summary>
	private void change_avata_node_name () {
		if (curAvatar == null) {
			return;
		}
		
		if (curChar != null) {
			curChar.name = "Mimi";
		}
		
		if (last_color != null) {
			change_color(last_color);
		}
		
	}
	
	/// <summary>
	/// amount is parsed with the invariant culture, so "0.5" works whatever the device locale; the
	/// value is stored even when no "Mimi" child is found, and change_avata_node_name replays it
	/// later.
	/// </summary>
	private void change_color(string amount) {
		
		if (curAvatar == null) return;
		
		last_color = amount;
		float a = float.Parse(amount, System.Globalization.CultureInfo.InvariantCulture);
		// FindChild searches only curAvatar's direct children.
		Transform tran = curAvatar.transform.FindChild ("Mimi");
		
		if (tran != null) {
			SkinnedMeshRenderer sm = tran.GetComponent<SkinnedMeshRenderer>();
			foreach (Material m in sm.materials) {
				m.SetFloat("_GrayScale", a);	
			}
		}
	}
	
	private int index = 0;
	
	private void updateElement(string element) {
		
		Debug.Log("change element: " + element);
		
		if (curAvatar == null) {
			return;
		}
		// The element change is delegated by message to components on curAvatar.
		curAvatar.SendMessage("ChangeElement", element);

		// A sparkle effect is attached to the "Root_M" bone under the first child and destroyed
		// one second later.
		GameObject effectprefab = (GameObject)Resources.Load("Prefabs/General/Sparkle2");
		GameObject go = (GameObject)Instantiate(effectprefab);
		go.transform.parent = curAvatar.transform.GetChild(0).FindChild("Root_M");
		go.transform.localPosition = Vector3.zero;
		go.transform.localEulerAngles = Vector3.zero;
		
		Destroy(go, 1f);
	}

	private void removeElement(string elementType) {
		Debug.Log("remove element: " + elementType);
		
		if (curAvatar == null) return;
		
		curAvatar.SendMessage("RemoveElement", elementType);
	}

	private void HideSexSelAvata() {
		DefaultBoy.SetActiveRecursively (false);
		DefaultGirl.SetActiveRecursively (false);
	}
	
	/// <summary>
	/// Hides both slots and the placeholder, and keeps them hidden on later loads because
	/// setCharacterAvatar and the finish handlers read showChar.
	/// </summary>
	public void SetHideWhenLoaded() {
		SetCharState(false);
	}

    private void SetCharState(bool state)
    {
        if (paaaa != null)
        {
            paaaa.SetActive(state);
        }
        showChar = state;
    }

	/// <summary>
	/// Sets the two-character selection layout: rotation node reset, offsetNode at the login
	/// placement turned 286 degrees, boy at x -0.2 and girl at x -2.3, both looping "idle_dd_00" on
	/// their first child.
	/// </summary>
	private void ShowSexSelAvata() {

		DefaultBoy.SetActiveRecursively (true);
		DefaultGirl.SetActiveRecursively (true);

		reset_avata_pos ();
		
		rotateNode.transform.localPosition = new Vector3(0, 0 ,0);
		rotateNode.transform.localEulerAngles = new Vector3(0, 0 ,0);
		offsetNode.transform.localPosition = new Vector3(-47.5f, -3.5f, 25.2f);
		offsetNode.transform.localEulerAngles = new Vector3(0, 286f, 0);
		DefaultBoy.transform.localPosition = new Vector3(-0.2f, 0, 0);
		DefaultGirl.transform.localPosition = new Vector3(-2.3f, 0, 0);
		
		Transform boyTran = DefaultBoy.transform.GetChild(0);
		boyTran.animation.Stop();
		boyTran.animation.PlayQueued("idle_dd_00");
		boyTran.animation.wrapMode = WrapMode.Loop;
		
		Transform girlTran = DefaultGirl.transform.GetChild(0);		
		girlTran.animation.Stop();
		girlTran.animation.PlayQueued("idle_dd_00");
		girlTran.animation.wrapMode = WrapMode.Loop;
	}


	/*展示头部*/
	private void ShowHead() {
		
		Debug.Log("current loaded level:" + Application.loadedLevelName);
		
		// Logs the warning both when offsetNode is missing and when the head view is still locked
		// by a pending dressing-room load.
		if (!m_lockShowHead && offsetNode != null) {
			if (Application.loadedLevelName == "LoginStage") {
				offsetNode.transform.localPosition = new Vector3(-48.7f, -4f, 25.35f);
				offsetNode.transform.localEulerAngles = new Vector3(0, 270f, 0);
			} else if (Application.loadedLevelName == "DressingRoomScene") {
				// 换装界面里的特殊显示处理
				offsetNode.transform.localPosition = new Vector3(0.65f, -0.11f, 1.42f);
				offsetNode.transform.localEulerAngles = new Vector3(0, -50f, 0f);
			} else {
				offsetNode.transform.localPosition = new Vector3(0.65f, -0.11f, 1.42f);
			}
		} else {
			Debug.LogWarning("no avatar loaded!");
		}
		
		
	}
	
	/*展示身体*/
	private void ShowBody() {
		
		if (offsetNode != null) {
			if (Application.loadedLevelName == "LoginStage") {
				offsetNode.transform.localPosition = new Vector3(-47.5f, -3.5f, 25.2f);
			} else if (Application.loadedLevelName == "DressingRoomScene") {
				// 换装界面里的特殊显示处理
				offsetNode.transform.localPosition = new Vector3(1.3f, 0f, 0f);
				offsetNode.transform.localEulerAngles = new Vector3(0, -50f, 0f);
			} else {
				offsetNode.transform.localPosition = new Vector3(1.3f, 0, 0);
			}
		} else {
			Debug.LogWarning("no avatar loaded!");
		}
	}
	
	public void rotateAvatar(string amount)
	{
		rotateAvatar (amount, false);
	}

	public void rotateAvatar(string amount, bool minus)
	{
		// The angle is amount divided by 150, negated unless minus is true; "300" gives -2, or 2
		// with minus. Parsing uses the current culture.
		rotateNode.transform.RotateAroundLocal(new Vector3(0, 1, 0), minus?float.Parse(amount)/150:-float.Parse(amount)/150);
	}
	
	void OnDestroy () {
    }

    /// <summary>
    /// Keyboard shortcuts that call the selection, initAvatar, head, body and sex-select methods
    /// directly with fixed avatar strings.
    /// </summary>
    void Update()
    {
	    #region switch avata
        if (Input.GetKeyDown(KeyCode.A))
        {
			onSelectAvataGirl("ss");
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
			initAvatar("man|10087_man_hair-0|10020_man_coat-1|10089_man_pant-0|10090_man_shoes-0|30004_man_face-0");
        }
		
		if (Input.GetKeyDown(KeyCode.D)) {
			// Both parts start with "man", so couple mode is used and both finishes run
			// dealWithFinishBoy, even the one built on the girl slot.
			initAvatar("man|10087_man_hair-2|10262_man_coat|10089_man_pant-2|10090_man_shoes-2|30004_man_face-0#man|10087_man_hair-0|10020_man_coat-1|10089_man_pant-0|10090_man_shoes-0|30004_man_face-0");
		}
		
		if (Input.GetKeyDown(KeyCode.F)) {
			ShowHead();
			show_avata();
		}
		
		if (Input.GetKeyDown(KeyCode.G))
		{
			ShowBody();
		}
		
		if (Input.GetKeyDown(KeyCode.H))
		{
			ShowSexSelAvata();
		}

	    if (Input.GetKeyDown(KeyCode.M)) {
			initAvatar("man|10087_man_hair-2|10262_man_coat|10089_man_pant-2|10090_man_shoes-2|30004_man_face-0#woman|10211_woman_hair|10238_woman_coat|10199_woman_pant|10161_woman_shoes-1|30001_woman_face-0");
        }
		
		// Selects the girl with a flag other than "per", so in "LoginStage" the boy is hidden,
		// then the head view is applied and the avatar shown.
		if (Input.GetKeyDown(KeyCode.N)) {
			onSelectAvataGirl("fin");
			ShowHead();
			show_avata();
		}
        
        #endregion	//switch avata    
    }

}
