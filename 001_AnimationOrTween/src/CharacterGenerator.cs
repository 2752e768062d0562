using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds a character from asset bundles. The config is "gender|animation|type|element|type|element|...",
/// as Player3DModelGenareator.parseConfig writes it, for example "woman|woman|hair|10081_woman_hair-0".
/// The gender names the base bundle "&lt;gender&gt;_characterbase.assetbundle", whose "characterbase" holds the
/// skeleton, the SkinnedMeshRenderer and the animations, and names the built character ("man" or
/// "woman"). An animation other than the gender names a dance base of the same form, whose "startDance"
/// and "idle" clips are added as "startDance" and "idleDance". Each element is found in the element
/// database, which tells the bundle that holds it.
/// Bundles are shared by every generator and stay loaded until they are unloaded.
/// </summary>
public class CharacterGenerator {
	public static string[] characterElementsType = LoadPlayerModel.characterElementsType;

	/// <summary>
	/// Worn on a bone and loaded by Player3DModelGenareator, not combined here. The type is the second
	/// field of the ID, as in "50020_wing_chest_m".
	/// </summary>
	public static string[] characterAccessoriesType = new string[]{
		"wing", "light", "mask", "glasses", "handprop"
	};

	public static bool useCache = true;
	public static int assetbundleVersion = 1;

	/// <summary>
	/// Bundles come from a server when AssetsDirectory has a base URL.
	/// </summary>
	public static bool loadAssetBundleFromHttp{
		get{
			return !AssetsDirectory.BaseURL.Equals(string.Empty);
		}
	}

	/// <summary>
	/// The bundle folder, ending with '/'.
	/// </summary>
	public static string AssetbundleBaseURL{
		get{
			return AssetsDirectory.GetPath(string.Empty, LoadType.Assetbundles);
		}
	}

	public static string GetAssetbundleFilePath(string fileName){
		return AssetsDirectory.GetPath(fileName, LoadType.Assetbundles);
	}

	private const string databaseFile = "CharacterElementDatabase.assetbundle";
	/// <summary>
	/// More loaded bundles than this counts as a memory warning.
	/// </summary>
	private const int maxLoadedBundles = 30;

	/// <summary>
	/// Element name to bundle file, from the database; null until it is loaded.
	/// </summary>
	private static Dictionary<string, string> elementBundles;
	private static WWW databaseRequest;
	/// <summary>
	/// Every bundle loading or loaded, by file name.
	/// </summary>
	private static Dictionary<string, WWW> loadedBundles = new Dictionary<string, WWW>();
	/// <summary>
	/// The bundles marked by updateCachedBundles since the last ClearBundleCache.
	/// </summary>
	private static List<string> cachedBundles = new List<string>();

	/// <summary>
	/// The first read starts loading the element database; it is true once the database is read.
	/// </summary>
	public static bool ReadyToUse{
		get{
			if(elementBundles != null){
				return true;
			}
			if(databaseRequest == null){
				databaseRequest = LoadBundle(databaseFile);
			}
			if(!databaseRequest.isDone){
				return false;
			}
			CharacterElementHolder holder = (CharacterElementHolder)databaseRequest.assetBundle.mainAsset;
			elementBundles = new Dictionary<string, string>();
			foreach(CharacterElement element in holder.content){
				elementBundles[element.name] = element.bundleName;
			}
			databaseRequest.assetBundle.Unload(false);
			databaseRequest = null;
			return true;
		}
	}

	private static WWW LoadBundle(string fileName){
		if(loadAssetBundleFromHttp && useCache){
			return WWW.LoadFromCacheOrDownload(GetAssetbundleFilePath(fileName), assetbundleVersion);
		}
		return new WWW(GetAssetbundleFilePath(fileName));
	}

	/// <summary>
	/// The bundle's request, started when the bundle is not loaded (or was unloaded).
	/// </summary>
	private static WWW RequestBundle(string fileName){
		WWW www;
		if(!loadedBundles.TryGetValue(fileName, out www)){
			www = LoadBundle(fileName);
			loadedBundles[fileName] = www;
		}
		return www;
	}

	private static void UnloadBundle(string fileName){
		WWW www;
		if(loadedBundles.TryGetValue(fileName, out www)){
			if(www.isDone && www.assetBundle != null){
				www.assetBundle.Unload(false);
			}
			loadedBundles.Remove(fileName);
		}
	}

	/// <summary>
	/// Forgets every mark; the generators still in use then mark their bundles again with
	/// updateCachedBundles before UnloadUnusedBundles.
	/// </summary>
	public static void ClearBundleCache(){
		cachedBundles.Clear();
	}

	/// <summary>
	/// Unloads every bundle that no generator marked since the last ClearBundleCache. Built characters
	/// keep their parts; a generator loads its bundles again when it needs them.
	/// </summary>
	public static void UnloadUnusedBundles(){
		foreach(string fileName in new List<string>(loadedBundles.Keys)){
			if(!cachedBundles.Contains(fileName)){
				UnloadBundle(fileName);
			}
		}
	}

	/// <summary>
	/// Unloads every bundle and forgets the element database, which ReadyToUse then loads again.
	/// </summary>
	public static void UnloadAllStaticData(){
		foreach(string fileName in new List<string>(loadedBundles.Keys)){
			UnloadBundle(fileName);
		}
		cachedBundles.Clear();
		elementBundles = null;
		databaseRequest = null;
	}

	/// <summary>
	/// Called after every build: too many loaded bundles unloads the unmarked ones.
	/// </summary>
	public static void checkMemoryWarning(){
		if(loadedBundles.Count > maxLoadedBundles){
			Debug.Log("memory warning: " + loadedBundles.Count + " bundles loaded");
			UnloadUnusedBundles();
		}
	}

	public static CharacterGenerator CreateWithConfig(string config){
		string[] strs = config.Split(new char[]{'|'});
		CharacterGenerator generator = new CharacterGenerator();
		generator.gender = strs[0];
		generator.animationName = strs[1];
		for(int i = 2; i < strs.Length; i += 2){
			generator.ChangeElementAndIgnoreGender(strs[i], strs[i + 1]);
		}
		generator.RequestBundles();
		return generator;
	}

	private string gender;
	private string animationName;
	/// <summary>
	/// Element type ("hair", "coat", ...) to the element worn.
	/// </summary>
	private Dictionary<string, string> currentConfiguration = new Dictionary<string, string>();

	private static string BaseBundleFile(string name){
		return name + "_characterbase.assetbundle";
	}

	private List<string> BundleFiles(){
		List<string> files = new List<string>();
		files.Add(BaseBundleFile(gender));
		if(!animationName.Equals(gender)){
			files.Add(BaseBundleFile(animationName));
		}
		foreach(string element in currentConfiguration.Values){
			if(!files.Contains(elementBundles[element])){
				files.Add(elementBundles[element]);
			}
		}
		return files;
	}

	private List<WWW> RequestBundles(){
		List<WWW> requests = new List<WWW>();
		foreach(string fileName in BundleFiles()){
			requests.Add(RequestBundle(fileName));
		}
		return requests;
	}

	/// <summary>
	/// True once every bundle of the current config has loaded.
	/// </summary>
	public bool ConfigReady{
		get{
			foreach(WWW www in RequestBundles()){
				if(!www.isDone){
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// From 0 to 1 over the bundles of the current config.
	/// </summary>
	public float CurrentConfigProgress{
		get{
			List<WWW> requests = RequestBundles();
			float progress = 0;
			foreach(WWW www in requests){
				progress += www.isDone ? 1 : www.progress;
			}
			return progress / requests.Count;
		}
	}

	/// <summary>
	/// Wears the element in the slot of its type, whatever gender its name gives. An element missing
	/// from the database is left out.
	/// </summary>
	public void ChangeElementAndIgnoreGender(string elementType, string elementName){
		if(!elementBundles.ContainsKey(elementName)){
			Debug.LogWarning("no character element " + elementName);
			return;
		}
		currentConfiguration[elementType] = elementName;
		RequestBundle(elementBundles[elementName]);
	}

	public void RemoveElement(string elementType){
		currentConfiguration.Remove(elementType);
	}

	public void RemoveAllElements(){
		currentConfiguration.Clear();
	}

	/// <summary>
	/// Keeps this character's bundles through the next UnloadUnusedBundles.
	/// </summary>
	public void updateCachedBundles(){
		foreach(string fileName in BundleFiles()){
			if(!cachedBundles.Contains(fileName)){
				cachedBundles.Add(fileName);
			}
		}
	}

	public void UnloadCurrentCharacterAssetBundle(){
		foreach(string fileName in BundleFiles()){
			UnloadBundle(fileName);
		}
	}

	/// <summary>
	/// The base bundles are only needed for a new character; a rebuild in place loads them again too.
	/// </summary>
	public void UnloadCurrentCharacterBase(){
		UnloadBundle(BaseBundleFile(gender));
		UnloadBundle(BaseBundleFile(animationName));
	}

	/// <summary>
	/// A new character from the base, named by the gender, wearing the current elements. Call it once
	/// ConfigReady is true.
	/// </summary>
	public GameObject Generate(){
		GameObject root = (GameObject)Object.Instantiate(RequestBundle(BaseBundleFile(gender)).assetBundle.Load("characterbase"));
		root.name = gender;
		if(!animationName.Equals(gender)){
			Animation dance = ((GameObject)RequestBundle(BaseBundleFile(animationName)).assetBundle.Load("characterbase")).animation;
			AddClip(root, dance, "startDance", "startDance");
			AddClip(root, dance, "idle", "idleDance");
		}
		CombineElements(root);
		return root;
	}

	/// <summary>
	/// Dresses the existing character again in place, so its bones and what hangs on them stay. The
	/// mesh and materials of the last build are destroyed; the new ones are fresh copies.
	/// </summary>
	public GameObject Generate(GameObject root){
		SkinnedMeshRenderer r = root.GetComponent<SkinnedMeshRenderer>();
		Object.Destroy(r.sharedMesh);
		foreach(Material mat in r.sharedMaterials){
			Object.Destroy(mat);
		}
		CombineElements(root);
		return root;
	}

	private static void AddClip(GameObject root, Animation from, string clipName, string newName){
		AnimationClip clip = from.GetClip(clipName);
		if(clip != null){
			root.animation.AddClip(clip, newName);
		}
	}

	/// <summary>
	/// Every element bundle holds a "rendererobject" with a SkinnedMeshRenderer, a material named by the
	/// element and a "bonenames" list. The elements go into the root's SkinnedMeshRenderer as one mesh
	/// with one submesh and one material (a copy, the character's own) per element, skinned to the
	/// root's bones of those names.
	/// </summary>
	private void CombineElements(GameObject root){
		List<CombineInstance> combineInstances = new List<CombineInstance>();
		List<Material> materials = new List<Material>();
		List<Transform> bones = new List<Transform>();
		Transform[] transforms = root.GetComponentsInChildren<Transform>();
		foreach(string element in currentConfiguration.Values){
			AssetBundle bundle = RequestBundle(elementBundles[element]).assetBundle;
			SkinnedMeshRenderer smr = ((GameObject)bundle.Load("rendererobject", typeof(GameObject))).GetComponent<SkinnedMeshRenderer>();
			materials.Add(new Material((Material)bundle.Load(element, typeof(Material))));
			CombineInstance ci = new CombineInstance();
			ci.mesh = smr.sharedMesh;
			combineInstances.Add(ci);
			StringHolder sh = (StringHolder)bundle.Load("bonenames");
			foreach(string bone in sh.content){
				foreach(Transform transform in transforms){
					if(transform.name == bone){
						bones.Add(transform);
						break;
					}
				}
			}
		}
		SkinnedMeshRenderer r = root.GetComponent<SkinnedMeshRenderer>();
		r.sharedMesh = new Mesh();
		r.sharedMesh.CombineMeshes(combineInstances.ToArray(), false, false);
		r.bones = bones.ToArray();
		r.materials = materials.ToArray();
	}
}
