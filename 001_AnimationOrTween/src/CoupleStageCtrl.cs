/*
 * Runs a two-character stage: it saves the starting local position and rotation of each entry in
 * objs, loads a scene environment, builds or updates two avatars, and plays one-shot animations on
 * them. Entry 0 of objs is put back after an environment load, entry 1 is applied to the main
 * character and entry 2 to the opponent when their builds finish, so objs needs at least three
 * entries. Each character has a loading flag. It is set when a build is requested and cleared in
 * that build's OnCharacterFinished callback, and requests made in between are dropped. Each
 * character's animation coroutine is stored so that a new request stops the old one first.
 */
using UnityEngine;
using System.Collections;

public class CoupleStageCtrl:MonoBehaviour {

	public Player3DModelGenareator mainChar;
	public Player3DModelGenareator opponentChar;
	public GameObject[] objs;
	/// <summary>
	/// Saved once in Start, with the same index order as objs, and used to reset those objects
	/// after later loads move them.
	/// </summary>
	private Vector3[] m_pos;
	private Vector3[] m_rot;
	
	public ExpressionCtrl manCharExpression;
	public ExpressionCtrl opponenetCharExpression;
	
	private LoadScenes m_loadScenes;
	/// <summary>
	/// Running PlayCharAnim enumerators, kept so PlayMainCharAnim and PlayOpponentCharAnim can stop
	/// them by reference.
	/// </summary>
	private IEnumerator m_mainCharAnim, m_opponentCharAnim;
	
	void Start () {
	
	Debug.Log("couple stage entered!"+SceneManager.getInstance().envName);
	// offset for avata position adjust
	m_pos = new Vector3[objs.Length];
	m_rot = new Vector3[objs.Length];
	
	for(int i = 0 ; i < objs.Length; ++ i){
		
		m_pos[i] = objs[i].transform.localPosition;
		m_rot[i] = objs[i].transform.localEulerAngles;
	}
	
	if(SceneManager.getInstance().envName != null){
		startLoad();
	}
	
	// In the editor, the stage is filled with two fixed pipe-separated avatar descriptors.
	if(Application.isEditor){
		startLoad();
		
		string mansplits = "man|10375_man_hair|10339_man_coat|10015_man_pant-0|10016_man_shoes-0|30004_man_face-0|50012_wing_chest_m";
		string womansplits = "woman|20004_woman_hair-2|10238_woman_coat|10083_woman_pant-0|10084_woman_shoes-0|30001_woman_face-0";
		// The main character goes through updateAvata, while the opponent goes through
		// GeneratorCharacter, which adds a gender prefix.
		ChangeMainCharModel(mansplits);
		GenerateOpponentPlayerCharModel(womansplits);
		
	}
	
}
	/// <summary>
	/// On Android and iOS, loading is reported as done right away. If a SceneLoader component is
	/// present, a handler is added that reports the stage name and resets objs[0] when
	/// OnStageLoadFinished fires.
	/// </summary>
	private void startLoad(){
		
		if(Application.platform == RuntimePlatform.Android || 
			Application.platform == RuntimePlatform.IPhonePlayer)
		{
	       	MyUIKit.loadingDone(Application.loadedLevelName);
		}
	    SceneLoader sceneLoader = GetComponent<SceneLoader>();
	    if(sceneLoader != null){
 			Debug.Log("SceneLoader");
	        sceneLoader.OnStageLoadFinished +=  delegate()
	        {
	            Debug.Log("stage loading done");
				if(Application.platform == RuntimePlatform.Android || 
					Application.platform == RuntimePlatform.IPhonePlayer)
				{
	       			UIKitAdapter.onLoadStageFinished(SceneLoader.current.SceneName);
				}
				
	            objs[0].transform.localPosition = m_pos[0];
	            objs[0].transform.localEulerAngles = m_rot[0];
			};
		}
	}
	
	
	/// <summary>
	/// Clears the objects of the previous LoadScenes before making a new one, so environments don't
	/// pile up. It waits for LoadDataBase to finish, then notifies and resets objs[0].
	/// </summary>
	private IEnumerator ChangeEnvProcess (string name){
		if (m_loadScenes != null) {
			m_loadScenes.RemoveAllObject ();
			m_loadScenes = null;
		}	
		m_loadScenes = new LoadScenes (this, name);
		yield return StartCoroutine (	m_loadScenes.LoadDataBase ());
		Debug.Log ("unity load scene done.");
		notifyLoadingDone(name);
		objs[0].transform.localPosition = m_pos[0];
		objs[0].transform.localEulerAngles = m_rot[0];
		
	}
	
	private void notifyLoadingDone(string name){
		
		
		// Unlike startLoad, this checks for the editor rather than for a mobile platform.
		if(!Application.isEditor){
			Debug.Log("notify couple stage loading done.");
			
			MyUIKit.loadingDone(Application.loadedLevelName);
			
			UIKitAdapter.onLoadStageFinished(name);
			
		}
	}
	
	
	
	/// <summary>
	/// Plays a clip and sends the clip name to the expression object, then waits for the clip's
	/// length. After that it restarts idle on the character's parent and hides all expressions.
	/// </summary>
	private IEnumerator PlayCharAnim(string name, GameObject charactor, ExpressionCtrl expression){
		Debug.Log("play char animation "+"char name:"+charactor.name+" action:"+name);
		// while cartoon missed
		if(charactor == null){
			Debug.LogWarning("null charactor reference!");
			yield break;
		}
		charactor.animation.Play(name);
	    float time = charactor.animation.GetClip(name).length;
		
		// SendMessage calls the method whose name matches the clip, for example "flower" calls
		// ExpressionCtrl.flower(), so clip names and method names must match.
		expression.SendMessage(name);
		
		if(name == "flower"){ // special operation for flower
			// time1 is the delay before the prop appears: 1.3s for "man", otherwise 2.5s. time2 is
			// how long it stays: 2.2s for "woman", otherwise 2.0s. Example: a 5s clip on "man"
			// waits 1.3s, then 2.0s, then the remaining 1.7s.
			float time1 = (charactor.name == "man")?1.3f:2.5f;
			float time2 = (charactor.name == "woman")?2.2f:2.0f;
			yield return new WaitForSeconds(time1);
			
			// set flower visible true
			Object go = Resources.Load("Prefabs/CoupleGame/flower") as Object;
			GameObject trans = Object.Instantiate(go) as GameObject;
			trans.name = "flower";
			string rightHand = "Root_M/BackA_M/Chest_M/Scapula_R/Shoulder_R/Elbow_R/Wrist_R";
			// The prop is parented to the right wrist bone with a fixed local offset, so it moves
			// with the hand.
			Transform wrist = charactor.transform.Find(rightHand);
			
			trans.transform.parent = wrist;
			trans.transform.localPosition = new Vector3(-0.08f, -0.06f, 0.17f);
			trans.transform.localEulerAngles = new Vector3(0,270,90);
			trans.transform.localScale = Vector3.one;
			yield return new WaitForSeconds(time2);
			// set flower visible false;
			Object.Destroy(trans);
			yield return new WaitForSeconds(time - time1 - time2);
		} else {
			yield return new WaitForSeconds(time);
		}
		
		if(charactor != null)
		{
			// The idle controller is looked up on the character's parent transform.
			charactor.transform.parent.GetComponent<PlayIdleAnimation>().PlayIdleAnim();
		}
		expression.StopAll();
	}
	
	public void ChangeSceneEnv(string envName){
		StartCoroutine(ChangeEnvProcess(envName));
	}
	
	private bool m_isloadingOpponentChar = false;
	private void GenerateOpponentPlayerCharModel(string para){
		
		// Requests made while a build is running are dropped, not queued.
		if(m_isloadingOpponentChar == true)
		{
			return ;
		}
		
		m_isloadingOpponentChar = true;
		ShowOpponentCharModel();
		// ShowOpponentCharModel has just set hideOnLoad to true, so the result of this path is
		// false.
		opponentChar.hideOnLoad = false;
		// Plain assignment replaces any earlier handler. The handler clears the flag, starts idle,
		// and moves the model to the saved entry 2.
		opponentChar.OnCharacterFinished = delegate()
		{
			m_isloadingOpponentChar = false;
			opponentChar.GetComponent<PlayIdleAnimation>().PlayIdleAnim();
			opponentChar.transform.localPosition = m_pos[2];
			opponentChar.transform.localEulerAngles = m_rot[2];
			
			if(!Application.isEditor){
				UIKitAdapter.onAvataLoaded();
			}
		};
		
		// A descriptor that starts with "woman" gets the "woman|" prefix; anything else gets
		// "man|".
		if(para.StartsWith("woman")){
			opponentChar.GeneratorCharacter("woman|" + para);
		}else{
			opponentChar.GeneratorCharacter("man|" + para);
		}
	}
	
	public void ShowOpponentCharModel(){
		opponentChar.hideOnLoad = true;
	}
	public void HideOpponentCharModel(){
		opponentChar.SetHideWhenLoaded();
	}
	public void ChangeOpponentCharModel(string para){
		
		if(m_isloadingOpponentChar){
			return;
		}
		
		m_isloadingOpponentChar = true;
		
		ShowOpponentCharModel();

		// This reuses the existing generator. hideOnLoad stays true here, unlike in
		// GenerateOpponentPlayerCharModel.
		opponentChar.updateAvata(para);
        opponentChar.OnCharacterFinished = delegate()
        {
            m_isloadingOpponentChar = false;
            opponentChar.GetComponent<PlayIdleAnimation>().PlayIdleAnim();
            opponentChar.transform.localPosition = m_pos[2];
            opponentChar.transform.localEulerAngles = m_rot[2];
			if(!Application.isEditor){
				UIKitAdapter.onAvataLoaded();
			}
        };
		
	}
	
	/// <summary>
	/// Without a built character this only logs. Otherwise it stops the previous clip coroutine,
	/// the idle loop and any expression before starting the new one.
	/// </summary>
	public void PlayOpponentCharAnim(string clipName){
		if(opponentChar.Character != null){
			StopCoroutine(m_opponentCharAnim);
			opponentChar.Character.transform.parent.GetComponent<PlayIdleAnimation>().StopIdleAnim();
			opponenetCharExpression.StopAll();
			
			// The assignment inside the call stores the enumerator so the next request can stop
			// it.
			StartCoroutine(m_opponentCharAnim = PlayCharAnim(clipName, opponentChar.Character, opponenetCharExpression));
		}else{
			Debug.LogWarning("opponent char is null!");
		}
	}
	
	private bool m_isLoadingMainChar = false;
	private void GenerateMainPlayerCharModel(string para){
		
		if(m_isLoadingMainChar){
			return;
		}
		
		m_isLoadingMainChar = true;
		ShowMainCharModel();
		mainChar.hideOnLoad = false;
		mainChar.OnCharacterFinished = delegate()
		{
			m_isLoadingMainChar = false;
			mainChar.GetComponent<PlayIdleAnimation>().PlayIdleAnim();
			// The main character uses saved entry 1.
			mainChar.transform.localPosition = m_pos[1];
			mainChar.transform.localEulerAngles = m_rot[1];
			if(!Application.isEditor){
				UIKitAdapter.onAvataLoaded();
			}
		};
		if(para.StartsWith("woman")){
			mainChar.GeneratorCharacter("woman|" + para);
		}else{
			mainChar.GeneratorCharacter("man|" + para);
		}
	}
	public void ShowMainCharModel(){
		mainChar.hideOnLoad = true;
		
	}
	public void HideMainCharModel(){
		mainChar.SetHideWhenLoaded();
	}
	public void ChangeMainCharModel(string para){
		
		if(m_isLoadingMainChar){
			return;
		}
		
		m_isLoadingMainChar = true;
		ShowMainCharModel();
		mainChar.updateAvata(para);
        mainChar.OnCharacterFinished = delegate()
        {
            m_isLoadingMainChar = false;
            mainChar.GetComponent<PlayIdleAnimation>().PlayIdleAnim();
            mainChar.transform.localPosition = m_pos[1];
            mainChar.transform.localEulerAngles = m_rot[1];
			if(!Application.isEditor){
				UIKitAdapter.onAvataLoaded();
			}
        };		
		
	}
	
	public void PlayMainCharAnim(string clipName){
		if(mainChar.Character != null){
			StopCoroutine(m_mainCharAnim);
			mainChar.Character.transform.parent.GetComponent<PlayIdleAnimation>().StopIdleAnim();
			manCharExpression.StopAll();
			
			StartCoroutine(m_mainCharAnim = PlayCharAnim(clipName, mainChar.Character, manCharExpression));
		}else{
			Debug.LogWarning("main char is null!");
		}
	}
	
	void Update() {
		
		// The J key plays "flower" on both characters at once.
		if(Input.GetKeyDown(KeyCode.J)){
			PlayMainCharAnim("flower");
			PlayOpponentCharAnim("flower");
		}
	}

}
