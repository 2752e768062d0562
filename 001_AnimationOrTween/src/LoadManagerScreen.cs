/*
 * Loads a dancer showcase. It instantiates the dancers without animation IDs, shows the second one
 * in a pose with a finger-driven camera aimed at its chest bone, then loads the concert stage.
 * Keyboard input afterwards reloads the stage or changes poses, and isLoading stops a stage change
 * from starting while another load runs.
 */
using UnityEngine;
using System.Collections;
public class LoadManagerScreen : LoadManagerBase {
	
	private LoadScenes loadScenes;
	private LoadPlayerModel loadPlayerModel;
	private bool isLoading;
	/// <summary>
	/// Next pose number for the W key: the first press plays "showpose_single10", the next 11, and
	/// so on.
	/// </summary>
	private int i = 10;
    /// <summary>
    /// Defining Awake here replaces LoadManagerBase's Awake in Unity's message lookup, so no
    /// loading panel is created for this screen.
    /// </summary>
    void Awake() {
        Debug.Log("Start LoadManagerScreen");
    }
	void Start () {
		StartCoroutine(Load());
	}


	IEnumerator Load(){
		// Blocks ChangeScenes until the dancers and this first scene load finish.
		isLoading = true;
		loadPlayerModel = new LoadPlayerModel(this,LoadManager.charactersInfo);
        yield return StartCoroutine(loadPlayerModel.InstantiatePlayer(null));

		GameObject go = loadPlayerModel.allPlayersBase[1];
		if(go != null){
			go.SetActiveRecursively (true);

			CameraMoveByFinger cmbf = Camera.main.gameObject.AddComponent<CameraMoveByFinger>();
			Debug.Log(go.transform.FindChild("Root_M"));
			// The bone path Root_M/BackA_M/Chest_M must exist on the model, since FindChild
			// returns null for a missing name.
			cmbf.lookAtTarget = go.transform.FindChild("Root_M").FindChild("BackA_M").FindChild("Chest_M");
			cmbf.Set();
			go.animation.Play("showpose_single1");
		}

        loadScenes = new LoadScenes(this, "DancingStageJConcert");
		yield return StartCoroutine(loadScenes.LoadDataBase());
		Camera.main.transform.parent = null;
		Camera.main.transform.position = new Vector3(0,1.3f,4.4f);
		isLoading = false;
        MyUIKit.loadingDone(Application.loadedLevelName);
	}
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.Space)){
			ChangeScenes("DancingStageJConcert");
		}else if(Input.GetKeyDown(KeyCode.W)){
			ChangePose( ""+ i++ );
		}else if(Input.GetKeyDown(KeyCode.S)){
			ChangePose( "2" );
		}
	}

	void ChangePose(string pose){
		GameObject go = loadPlayerModel.allPlayersBase[1];
		if(go != null){
			GameObject gb = (GameObject)Resources.Load("Prefabs/General/Sparkle");
			GameObject ggb = (GameObject)Instantiate(gb);
			ggb.transform.parent = go.transform.FindChild("Root_M");
			ggb.transform.localPosition = Vector3.zero;
			Destroy(ggb, 1);

			go.animation.CrossFade("showpose_single" + pose);
		}
	}

    void ChangeScenes(string sceneName) {
		if(isLoading){
			return ;
		}
        isLoading = true;

		StartCoroutine(IEnumeratorChangeScenes(sceneName));
    }
	
	IEnumerator IEnumeratorChangeScenes(string sceneName) {
		// The previous stage's objects are removed before the new one loads.
		loadScenes.RemoveAllObject();

		loadScenes = new LoadScenes(this, sceneName);
		yield return StartCoroutine(loadScenes.LoadDataBase());
		Camera.main.transform.parent = null;
		Camera.main.transform.position = new Vector3(0,1.3f,4.4f);
		isLoading = false;
        MyUIKit.loadingDone("ChangeScenesOver");
	}
}
