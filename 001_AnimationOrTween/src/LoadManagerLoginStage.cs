/*
 * Loads the LoginStage scene data, then destroys its own GameObject once that coroutine finishes.
 */
using UnityEngine;
using System.Collections;

public class LoadManagerLoginStage : LoadManagerBase {
    private string sceneName = "LoginStage";

	void Start(){
		StartCoroutine(Load());
	}
	IEnumerator Load(){
		//Load Scene
		LoadScenes loadScenes = new LoadScenes(this,sceneName);
		yield return StartCoroutine(loadScenes.LoadDataBase());

        Destroy(gameObject);
	}
}
