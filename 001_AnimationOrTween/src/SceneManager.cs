/*
 * Lazily created singleton that changes scenes either through the scene at build index 1, after
 * leaving the target in LoadingSceneController, or at once with LoadLevelAsync.
 */
using UnityEngine;

public class SceneManager {
	private static SceneManager sceneManager;
	public string envName = null;
	private SceneManager()
	{
	}
	
	public static SceneManager getInstance()
	{
		if (sceneManager == null) {
			sceneManager = new SceneManager();	
		}
		return sceneManager;
	}
	
	/**
	 *通过LoadingScene过场景
	 */
	public void loadSceneByLoading( SceneTag tag )
	{
		LoadingSceneController.NextSceneTag = tag;
		
		Application.LoadLevel( 1 );
	}
	
	public void loadSceneByLoading( string scene )
	{
		LoadingSceneController.NextSceneName = scene;
		
		Debug.Log("application load level:"+scene);
		
		Application.LoadLevel( 1 );
	}
	
	/**
	 *立刻过场景
	 */
	public void loadSceneImmediately( SceneTag tag )
	{
		// The tag's numeric value is used as the build index.
		Application.LoadLevelAsync( (int)tag ) ;
	}
	
	public void loadSceneImmediately( string name )
	{
		Application.LoadLevelAsync(name);
	}
	

}
