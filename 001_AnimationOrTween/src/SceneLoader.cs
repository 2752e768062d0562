/*
 * Builds a stage from asset bundles. loadScene fetches the scene's database bundle, whose list of
 * strings either sets lighting and camera values or names object bundles, each loaded in its own
 * coroutine. Every finished object raises a counter; when it matches the number of started loads,
 * OnStageLoadFinished fires and loadFinished turns true. Each fetch polls a WWW request with a
 * ten-second timeout and one retry. Awake publishes the instance in current, and Start loads
 * sceneName if it is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneLoader : MonoBehaviour {

	public static SceneLoader current;
	[HideInInspector]
	public bool loadFinished = false;
	public bool useOriginalCameraSettings = false;
	private int loadedObject = 0;
	private int needBeLoad = 0;
	public static int lightmapCount = 6;
	[SerializeField]
	private string sceneName = null;
	public string SceneName{
		get{
			return sceneName;
		}
		set{
			sceneName = value;
		}
	}

	public delegate void OnStageLoadFinishedDelegate();
	public event OnStageLoadFinishedDelegate OnStageLoadFinished;
	
	private IEnumerator LoadObject(string assetbundleID)
	{
		// StartCoroutine runs this body up to its first yield at once, so the database loop raises
		// this count for each object as it starts it.
		needBeLoad++;
		AssetBundle assetbundle = null;
		if (assetbundle == null)
		{
			WWW www = null;
			string bundleName = assetbundleID + ".assetbundle";
			string path = CharacterGenerator.GetAssetbundleFilePath("stage/"+bundleName);
			www = new WWW(path);
			int loadCount = 0;
			float lastTime = Time.time;
			Debug.Log("z..LoadObject:"+lastTime);
			while(!www.isDone){
				// After 10 seconds the request is restarted once; a second timeout breaks out, and an
				// unfinished or failed request loads nothing.
				if(Time.time-lastTime>=10f){
					Debug.Log("z..is out of time");
					if(loadCount>0){
						break;
					}else{
						loadCount ++;
						www = new WWW(path);
						lastTime = Time.time;
					}
				}
				yield return 0;
			}
			if(!www.isDone || !string.IsNullOrEmpty(www.error)){
				Debug.Log(www.error);
				yield break;
			}
			assetbundle = www.assetBundle;
		}
		AssetBundleRequest request = assetbundle.LoadAsync(assetbundleID, typeof(GameObject));
		while (!request.isDone)
		yield return null;
		
		GameObject go = (GameObject)Instantiate(request.asset);
		// Names the object by the text after sceneName and one separator: ID "park_tree" in scene
		// "park" gives IndexOf 0, then Substring(0+4+1) = "tree".
		go.name = assetbundleID.Substring(assetbundleID.IndexOf(sceneName)+sceneName.Length+1);
		
		loadedObject++;
		// Only the load that brings both counts level raises the event and sets loadFinished.
		if (loadedObject == needBeLoad) {
			if(OnStageLoadFinished!=null){
				OnStageLoadFinished();
			}
			loadFinished = true;
		}
		// Passing false releases the bundle but keeps the instantiated object and its loaded
		// assets.
		assetbundle.Unload(false);
		assetbundle = null;
		
	}
	/// <summary>
	/// Fills lightmapCount slots from Resources at pathString + "LightmapFar-i" and
	/// "LightmapNear-i"; a missing texture leaves that side of the slot null.
	/// </summary>
	private void loadLightMaps(string pathString, int lightmapCount){
		Debug.Log("~~~ "+pathString);
		LightmapData[] lightmaps = new LightmapData[lightmapCount];
		for(int i=0; i<lightmapCount; i++)
		{
			LightmapData data = new LightmapData();
			data.lightmapFar = Resources.Load(pathString + "LightmapFar-" + i) as Texture2D;
			data.lightmapNear = Resources.Load(pathString + "LightmapNear-" + i) as Texture2D;
			
			lightmaps[i] = data;
		}
		
		LightmapSettings.lightmaps = lightmaps;
		LightmapSettings.lightmapsMode = LightmapsMode.Dual;
		Resources.UnloadUnusedAssets();
	}

	private IEnumerator loadLightmapsFromAssetbundle(){
		AssetBundle assetbundle = null;
		string assetbundleID = sceneName + "_lightmaps";
		if (assetbundle == null)
		{
			WWW www = null;
			string bundleName = assetbundleID + ".assetbundle";
			string path = CharacterGenerator.GetAssetbundleFilePath("stage/"+bundleName);
			www = new WWW(path);
			int loadCount = 0;
			float lastTime = Time.time;
			Debug.Log("z..loadLightmapsFromAssetbundle:"+lastTime);
			while(!www.isDone){
				if(Time.time-lastTime>=10f){
					Debug.Log("z..is out of time");
					if(loadCount>0){
						break;
					}else{
						loadCount ++;
						www = new WWW(path);
						lastTime = Time.time;
					}
				}
				yield return 0;
			}
			if(!www.isDone || !string.IsNullOrEmpty(www.error)){
				Debug.Log(www.error);
				yield break;
			}
			assetbundle = www.assetBundle;
		}
		Object[] lightmaps = (Object[])assetbundle.LoadAll(typeof(Texture2D));
		// Treats the first half of the bundle's textures as far maps and the second half as near
		// maps: with 6 textures, slot 0 pairs index 0 with index 3; with 7, index 6 is left out by
		// integer division.
		LightmapData[] mapDatas = new LightmapData[lightmaps.Length/2];
		for(int i=0;i<lightmaps.Length/2;i++){
			LightmapData mapData = new LightmapData();
			mapData.lightmapFar = (Texture2D)lightmaps[i];
			mapData.lightmapNear = (Texture2D)lightmaps[i+lightmaps.Length/2];

			mapDatas[i] = mapData;
		}
		LightmapSettings.lightmaps = mapDatas;
		LightmapSettings.lightmapsMode = LightmapsMode.Dual;
		assetbundle.Unload(false);
		assetbundle = null;
	}
	private IEnumerator loadDatabase(string sceneName){
		
		AssetBundle assetbundle = null;
		if (assetbundle == null)
		{
			WWW www = null;
			string bundleName = sceneName + "_database.assetbundle";
			string path = CharacterGenerator.GetAssetbundleFilePath("stage/"+bundleName);
			www = new WWW(path);
			int loadCount = 0;
			float lastTime = Time.time;
			Debug.Log("z..load assetbundle Database:"+lastTime);
			while(!www.isDone){
				if(Time.time-lastTime>=10f){
					Debug.Log("z..is out of time");
					if(loadCount>0){
						break;
					}else{
						loadCount ++;
						www = new WWW(path);
						lastTime = Time.time;
					}
				}
				Debug.Log("t:"+Time.time+" path:"+path+"   ___www:"+www.error);
				yield return 0;
			}
			Debug.Log("z..load as data continue");
			if(!www.isDone || !string.IsNullOrEmpty(www.error)){
				Debug.Log(www.error);
				yield break;
			}
			assetbundle = www.assetBundle;
		}
		// The database's mainAsset is a DictionaryHolder whose content strings are entries split
		// on '_'; each is handled by its prefix.
		DictionaryHolder charList = (DictionaryHolder)assetbundle.mainAsset;
			foreach (string str in charList.content) {
				if(str.StartsWith("lightmaps_")){
					// A positive count after "lightmaps_" starts the lightmap bundle load; zero
					// skips it.
					if(int.Parse(str.Split('_')[1])>0){
						Debug.Log("z..load lightmaps_");
						StartCoroutine(loadLightmapsFromAssetbundle());
					}
				}else if(str.StartsWith("ambientLight_")){
					// Invariant culture makes '.' the decimal mark whatever the device locale.
					RenderSettings.ambientLight = new Color(float.Parse(str.Split('_')[1], System.Globalization.CultureInfo.InvariantCulture),float.Parse(str.Split('_')[2], System.Globalization.CultureInfo.InvariantCulture),float.Parse(str.Split('_')[3], System.Globalization.CultureInfo.InvariantCulture));
				}else if(str.StartsWith("cameraRotation_")){
					// Camera entries apply only with useOriginalCameraSettings on and a main
					// camera present; otherwise they are ignored.
					if(useOriginalCameraSettings && Camera.main!=null){
						Camera.main.transform.rotation = Quaternion.Euler(stringToVector3(str.Split('_')[1]));
					}
				}else if(str.StartsWith("cameraPosition_")){
					if(useOriginalCameraSettings && Camera.main!=null){
						Camera.main.transform.position = stringToVector3(str.Split('_')[1]);
					}
				}else if(str.StartsWith("cameraFieldOfView_")){
					if(useOriginalCameraSettings && Camera.main!=null){
						Camera.main.fieldOfView = float.Parse(str.Split('_')[1], System.Globalization.CultureInfo.InvariantCulture);
					}
				}else if(str.StartsWith("cameraBackgroundColor_")){
					if(useOriginalCameraSettings && Camera.main!=null){
						Camera.main.backgroundColor = stringToColor(str.Split('_')[1]);
					}
				}else if(str.StartsWith("cameraClippingPlanes_")){
					if(useOriginalCameraSettings && Camera.main!=null){
						Camera.main.nearClipPlane = float.Parse(str.Split('_')[1], System.Globalization.CultureInfo.InvariantCulture);
						Camera.main.farClipPlane = float.Parse(str.Split('_')[2], System.Globalization.CultureInfo.InvariantCulture);
					}
				}else{
					// Any unrecognised entry is taken as an object bundle ID.
					Debug.Log("z..load object:"+str);
					StartCoroutine(LoadObject(str));
				}
		}
		Debug.Log("z..load content over");
		// The database bundle is released as soon as the loop has started every load; the started
		// coroutines keep running on their own.
		assetbundle.Unload(false);
		assetbundle = null;
	}
	public static void UnloadAssetbundles(){
		Camera.mainCamera.transform.parent = null;
		LightmapSettings.lightmaps = new LightmapData[0];
		Resources.UnloadUnusedAssets();
		Debug.Log("~~~unload stage assetbundles over.. ");
	}
	public void loadScene(string param){
		loadFinished = false;
		sceneName = param;
		// Returns right after starting the database coroutine, so the log below prints before any
		// bundle has arrived; the end of loading is signalled by loadFinished and
		// OnStageLoadFinished.
		StartCoroutine(this.loadDatabase(sceneName));
		Debug.Log("z..load scene over");
	}
	public static Vector3 stringToVector3(string vectorString){
		// Expects Vector3.ToString layout: "(1.0, 2.0, 3.0)" splits into "", "1.0", "", "2.0", "",
		// "3.0", "", so the numbers sit at indices 1, 3 and 5.
		string[] d = vectorString.Split(new char[]{',', '(', ' ', ')'});
		return new Vector3(float.Parse(d[1], System.Globalization.CultureInfo.InvariantCulture),float.Parse(d[3], System.Globalization.CultureInfo.InvariantCulture),float.Parse(d[5], System.Globalization.CultureInfo.InvariantCulture));
	}
	public static Color stringToColor(string colorString){
		// Same split on Color.ToString layout: "RGBA(1.000, 0.500, 0.000, 1.000)" puts "RGBA" at 0
		// and r, g, b, a at 1, 3, 5 and 7.
		string[] d = colorString.Split(new char[]{',', '(', ' ', ')'});
		return new Color(float.Parse(d[1], System.Globalization.CultureInfo.InvariantCulture),float.Parse(d[3], System.Globalization.CultureInfo.InvariantCulture),float.Parse(d[5], System.Globalization.CultureInfo.InvariantCulture), float.Parse(d[7], System.Globalization.CultureInfo.InvariantCulture) );
	}
	void Awake() {
		// Set this class as an instance so it can be accessed from any sub class.
		current = this;
	}
	private bool debugDontLoadScene = false;
	void Start() {
		// The debug flag skips loading and marks the stage finished; otherwise a blank sceneName,
		// or "LoginStage" on Android, loads nothing.
		if(debugDontLoadScene){
			loadFinished = true;
		}else if( sceneName!=null && !sceneName.Trim().Equals(string.Empty) && (Application.platform != RuntimePlatform.Android || sceneName != "LoginStage")){
			Debug.Log("load scene:"+sceneName);
				loadScene(sceneName);
		}
		Debug.Log("Scene Start");
	}
}
