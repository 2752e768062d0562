/*
 * Start launches two coroutines, one for the stage bundle and one for its fx bundle. Each
 * downloads its bundle (through the cache when enabled), instantiates the prefab of the same name
 * and counts the completion. OnStageLoadFinished fires once the loaded count matches the requested
 * count. The stage bundle also installs lightmaps from Resources.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// Loads the stage and fx from asset bundle.
/// add this component to empty gameobject.
/// </summary>
public class StageFXLoader : MonoBehaviour {
	private int loadedObject = 0;
	private int needBeLoad = 0;
	
	public static string stageID = "stage_a";
	public static int lightmapCount = 6;
	
	public delegate void OnStageLoadFinishedDelegate();
	public event OnStageLoadFinishedDelegate OnStageLoadFinished;
	
	
	private IEnumerator LoadObject(string assetbundleID){
		// Runs before the first yield, so both coroutines started in Start have counted themselves
		// before either can finish.
		needBeLoad ++;
		
		WWW www = null;
		string bundleName = assetbundleID + ".assetbundle";
		if(CharacterGenerator.loadAssetBundleFromHttp&&CharacterGenerator.useCache){
			www = WWW.LoadFromCacheOrDownload(CharacterGenerator.AssetbundleBaseURL + "stage/" + bundleName,CharacterGenerator.assetbundleVersion);	
		}else{
			www = new WWW(CharacterGenerator.AssetbundleBaseURL + "stage/" + bundleName);	
		}
		
		while(!www.isDone){
			yield return 0;	
		}
		// On error the coroutine ends without raising loadedObject, so the finish event does not
		// fire.
		if(!string.IsNullOrEmpty(www.error)){
			Debug.Log(www.error);
			yield break;
		}
		
		AssetBundleRequest request = www.assetBundle.LoadAsync(assetbundleID,typeof(GameObject));		
		while(!request.isDone)
			yield return 0;
		
		Object.Instantiate(request.asset);
		loadedObject++;
		
		// Lightmaps load only for the stage bundle, and only when the count is nonzero.
		if(assetbundleID.Equals(stageID)&&lightmapCount!=0){
			loadLightMaps(stageID+"_lightmaps/",lightmapCount);
		}
		
		if(loadedObject == needBeLoad&&OnStageLoadFinished!=null){
			OnStageLoadFinished();	
		}
		
		// `false` frees the bundle's data but keeps the object already instantiated from it.
		www.assetBundle.Unload(false);
		www = null;
	}
	
	private void loadLightMaps(string pathString,int lightmapCount){
		LightmapData[] lightmapDatas = new LightmapData[lightmapCount];
		
		for(int i=0;i<lightmapCount;i++)
		{
		    LightmapData ldata=new LightmapData();
		    // With the default count of 6, files `LightmapFar-0` through `LightmapFar-5` are
		    // loaded, and likewise for Near.
		    ldata.lightmapFar=Resources.Load(pathString+"LightmapFar-"+i) as Texture2D;
		    ldata.lightmapNear=Resources.Load(pathString+"LightmapNear-"+i) as Texture2D;
		    lightmapDatas[i]=ldata;
		}
		LightmapSettings.lightmaps=lightmapDatas;
		// Dual mode uses both the far and near maps set above.
		LightmapSettings.lightmapsMode = LightmapsMode.Dual;
		//Force release memory
		Resources.UnloadUnusedAssets();
	}
	
	
	private void Start () {	
		StartCoroutine(
			LoadObject(stageID)
		);	
		StartCoroutine(
			LoadObject(stageID + "_fx")
		);
	}
	
}
