using UnityEngine;
using System.Collections;

public class LoadingSceneController : MonoBehaviour {
	
	private static string nextSceneName = "sce_japan";
	
	/// <summary>
	/// Each setter also records whether the tag or the name was given. Progress and loading read the
	/// name, so the tag setter sets it too: each tag is named after its scene.
	/// </summary>
	public static SceneTag NextSceneTag 
	{ 
		set 
		{
			useTagAsNext = true; 
			nextSceneTag = value; 
			nextSceneName = value.ToString(); 
		}
	}
	
	public static string NextSceneName 
	{ 
		set 
		{
			useTagAsNext = false; 
			nextSceneName = value; 
		}
	}

	public UISlider loadingProgressSlider;
	
	private float percentageLoaded = 0;
	
	private AsyncOperation async;
	
	private static bool useTagAsNext;
	private static SceneTag nextSceneTag;
	
	public UILabel progressLabel;
	
	private IEnumerator loadNextLevel()
	{
		// The tag value is used as a build index.
		async = Application.LoadLevelAsync((int)nextSceneTag);
		while (!async.isDone)
		{
			print("%: "+async.progress);
			yield return 0;
		}
		Debug.Log("Loading complete");
	}
	
	private void loadingDone() {
		Application.LoadLevel(nextSceneName);
	}
	
	void Update()
	{
		// An empty name stops progress updates.
		if(nextSceneName.Equals(string.Empty))
			return;
		
		// Stream progress runs from 0 to 1, so 0.42 is shown as "42".
		percentageLoaded = Application.GetStreamProgressForLevel(nextSceneName) * 100;

		loadingProgressSlider.sliderValue = Application.GetStreamProgressForLevel(nextSceneName);
		progressLabel.text = "" + percentageLoaded;
		if(Application.GetStreamProgressForLevel(nextSceneName) == 1 && !IsInvoking("loadingDone"))
		{
			Invoke("loadingDone", 0.1f);
		}
	}
}
