/*
 * Builds dressed character models from asset bundles, running every step as a coroutine through
 * the MonoBehaviour kept by LoadBase. Each character string is split on '|': the first field names
 * the base bundle, and later fields name body parts or accessories. InstantiatePlayer first fills
 * the shared element database, then for each character instantiates the base, merges the part
 * meshes into its SkinnedMeshRenderer and parents accessories to its bones, and last copies dance
 * clips from a second base bundle. The caller starts InstantiatePlayer on a MonoBehaviour and
 * reads allPlayersBase once it finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadBase {
	/// <summary>
	/// Starts every nested coroutine, because LoadPlayerModel is not a component; it must stay
	/// alive and active for the loads to finish.
	/// </summary>
	public MonoBehaviour referenceMono;
	public LoadBase (MonoBehaviour referenceMono) {
		this.referenceMono = referenceMono;
	}
}

public class LoadPlayerModel : LoadBase {
	/// <summary>
	/// One slot per charactersInfo entry, assigned by InstantiatePlayer; a slot is named PlayerBase
	/// plus its index, or stays null.
	/// </summary>
	public GameObject[] allPlayersBase;
	private string[] charactersInfo;	
	/// <summary>
	/// Static, so it is shared by every instance. It maps a part's ID prefix (the text before the
	/// first '_') to the {bundle file name, element name} of the skin element that part needs.
	/// </summary>
	public static Dictionary<string, string[]> elementNeedSkin;

	public LoadPlayerModel (MonoBehaviour referenceMono, string[] charactersInfo) : base(referenceMono) {
		if(charactersInfo != null){
			this.charactersInfo = charactersInfo;
	    }else{
			// With no strings given, three default characters are built.
			this.charactersInfo = new string[3] {
	            "woman|10081_woman_hair-1|10082_woman_coat-1|10083_woman_pant-1|10084_woman_shoes-1|30001_woman_face-1",
	            "man|20007_man_hair-0|20008_man_coat|20009_man_pantshoes|30004_man_face-1|50003_mask_head_m",
	            "woman|10081_woman_hair-1|10082_woman_coat-1|10083_woman_pant-1|10084_woman_shoes-1|30001_woman_face-1"
	        };
		}
		
	}
	
	/// <summary>
	/// A config field counts as a mesh element if it contains any of these substrings:
	/// "10081_woman_hair-1" contains "hair", while "50003_mask_head_m" contains none and is loaded
	/// as an accessory.
	/// </summary>
	public static string[] characterElementsType = new string[]{
        "face", "hair", "coat", "pant", "shoes",
        "coatpant", "pantshoes", "coatpantshoes", "leg", "upbody", "foot",
        "body","bag"
    };

	
	#region player
	/// <summary>
	/// dancerAnimationIDs may be null; otherwise it is indexed per character, so it needs at least
	/// as many entries as charactersInfo.
	/// </summary>
	public IEnumerator InstantiatePlayer(string[] dancerAnimationIDs){
		Debug.Log ("start InstantiatePlayer");
		yield return referenceMono.StartCoroutine(LoadDataBase());
		allPlayersBase = new GameObject[charactersInfo.Length]; 
		for (int i = 0; i < charactersInfo.Length; i++) {
            // An empty entry, or a base bundle that fails to load, leaves that slot in allPlayersBase null.
            if (string.IsNullOrEmpty(charactersInfo[i])) continue;

			// "woman|..." loads "woman_characterbase.assetbundle".
			string fileName = charactersInfo [i].Split ('|') [0] + "_characterbase.assetbundle";
			string filePath = AssetsDirectory.GetPath (fileName, LoadType.Assetbundles);
			WWW www = new WWW (filePath);
			Debug.Log("asset directory:" + www.url);
            int loadCount = 0;
            float lastTime = Time.time;
            Debug.Log("z..InstantiatePlayer:" + lastTime);
            // Each attempt waits up to 10 seconds. After the first timeout the download restarts
            // once; after the second, the loop exits with www unfinished, so one slot waits about
            // 20 seconds at most.
            while (!www.isDone)
            {
                if (Time.time - lastTime >= 10.0f)
                {
                    Debug.Log("z..is out of time");
                    if (loadCount > 0)
                    {
                        break;
                    }
                    loadCount++;
                    www = new WWW(filePath);
                    lastTime = Time.time;
                }

                
                yield return 0;
            }
            if (!www.isDone || !string.IsNullOrEmpty(www.error))
            {
                Debug.Log(www.error);
                Debug.Log(filePath);
                continue;
            }
			GameObject go = (GameObject)Object.Instantiate(www.assetBundle.Load("characterbase"));
            // Unloading with false frees the bundle but keeps the assets already loaded from it,
            // which the instance still uses.
            www.assetBundle.Unload(false);
            www = null;
			yield return referenceMono.StartCoroutine(InstantiatePlayer(go, i));
			allPlayersBase[i] = go;
			allPlayersBase[i].name = "PlayerBase" + i;
		}

        if (dancerAnimationIDs != null)
        {
            for (int i = 0; i < charactersInfo.Length; i++)
            {
                // An empty or failed base slot must be skipped here too, because allPlayersBase[i]
                // is null for it.
                if (allPlayersBase[i] == null || string.IsNullOrEmpty(dancerAnimationIDs[i])) continue;

                // The dance source is another base bundle named by the ID. Only its "startDance"
                // and "idle" clips are used, and the latter is added as "idleDance" and played at
                // once.
                string fileName = dancerAnimationIDs[i] + "_characterbase.assetbundle";
                WWW www = new WWW(AssetsDirectory.GetPath(fileName, LoadType.Assetbundles));
                int loadCount = 0;
                float lastTime = Time.time;
                Debug.Log("z..dancerAnimationIDs:" + www.url);
                while (!www.isDone)
                {
                    if (Time.time - lastTime >= 10.0f)
                    {
                        Debug.Log("z..is out of time");
                        if (loadCount > 0)
                        {
                            break;
                        }
                        loadCount++;
                        www = new WWW(AssetsDirectory.GetPath(fileName, LoadType.Assetbundles));
                        lastTime = Time.time;
                    }


                    yield return 0;
                }
                if (!www.isDone || !string.IsNullOrEmpty(www.error))
                {
                    Debug.Log(www.error);
                    Debug.Log(AssetsDirectory.GetPath(fileName, LoadType.Assetbundles));
                    continue;
                }
                GameObject go = (GameObject)Object.Instantiate(www.assetBundle.Load("characterbase"));
                allPlayersBase[i].animation.AddClip(go.animation.GetClip("startDance"), "startDance");
                allPlayersBase[i].animation.AddClip(go.animation.GetClip("idle"), "idleDance");
                allPlayersBase[i].animation.Play("idleDance");
                www.assetBundle.Unload(false);
                www = null;
                go.name = "characterbase" + i;
                go.animation.Stop();
                // The temporary instance serves only as a clip source.
                Object.Destroy(go);
            }
        }
	}
	
	private IEnumerator LoadDataBase(){
        Debug.Log("z..LoadDataBase");
        if (elementNeedSkin != null)
        {
            Debug.Log("elementNeedSkin.count:" + elementNeedSkin.Count);
        }
		// Builds the database only once; later calls reuse the static map. The map is set only once
		// it is complete, so a call during another's download, or after a failed one, loads it itself.
		if(elementNeedSkin == null){
			Dictionary<string, string[]> needSkin = new Dictionary<string, string[]>();
			string fileName = "CharacterElementDatabase.assetbundle";
			
			// On a download error the coroutine logs and returns with elementNeedSkin still null,
			// so InstantiatePlayer adds no skin elements for that build.
			WWW www = new WWW(AssetsDirectory.GetPath(fileName, LoadType.Assetbundles));
            Debug.Log("z..LoadDataBase111:" + www.url);
			yield return www;
            Debug.Log("z..LoadDataBase222");
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log(www.error);
                yield break;
            }
			CharacterElementHolder ceh = (CharacterElementHolder)www.assetBundle.mainAsset;
            Debug.Log("ceh.content.Count:" + ceh.content.Count);
			// For each element whose name has exactly four '_' parts, the fourth part is compared
			// with the first part of every element name. For "a_b_c_X" and "X_...", key "X" maps
			// to {bundle of a_b_c_X, "a_b_c_X"}. A later match for the same key overwrites an
			// earlier one.
			foreach(CharacterElement ce in ceh.content){
				string[] ceParts = ce.name.Split('_');
				if(ceParts.Length == 4){		
					foreach(CharacterElement e in ceh.content){
						string[] es = e.name.Split('_');
						if(es[0].Equals(ceParts[3])){
							string[] value = new string[2]{ce.bundleName, ce.name};
                            Debug.Log("elementNeedSkin cbN:" + ce.bundleName + " cn:" + ce.name);
							needSkin[es[0]] = value;
						}
					}
				}
			}
            elementNeedSkin = needSkin;
            www.assetBundle.Unload(false);
            www = null;
		}
	}
	
	/// <summary>
	/// Gives parent a copy of created's mesh and materials. Bones are found again by name among
	/// parent's transforms, and a bone with several same-named matches is added once per match.
	/// </summary>
	void InstantiatePlayerByCreated(GameObject parent, GameObject created){
		SkinnedMeshRenderer created_smr = created.GetComponent<SkinnedMeshRenderer> ();
		SkinnedMeshRenderer parent_smr = parent.GetComponent<SkinnedMeshRenderer> ();
		parent_smr.sharedMesh = (Mesh)Object.Instantiate (created_smr.sharedMesh);
		List<Transform> tl = new List<Transform> ();
		Transform[] transforms = parent.GetComponentsInChildren<Transform> ();
		foreach (Transform createdB in created_smr.bones) {
			foreach (Transform transform in transforms) {
				if (transform.name == createdB.name) {
					tl.Add (transform);
				}
			}
		}
		parent_smr.bones = tl.ToArray ();
		parent_smr.materials = created_smr.materials;
		// GetComponentsInChildren skips inactive objects by default, so created is activated just
		// long enough to list all its transforms.
		created.SetActiveRecursively (true);
		Transform[] ts = created.GetComponentsInChildren<Transform> ();
		created.SetActiveRecursively (false);
		foreach (Transform t in ts) {
			// A transform whose name contains "50" is cloned unless its parent's name does too, so
			// only the top of such a subtree is copied. The clone goes under parent's transform
			// that has the original parent's name, with scale one and the original local position
			// and rotation.
			if (t.name.Contains ("50")) {
				if (t.parent.name.Contains ("50"))
					continue;
				GameObject go = (GameObject)Object.Instantiate (t.gameObject);
				foreach (Transform transform in transforms) {
					if (transform.name == t.parent.name) {
						go.transform.parent = transform;
						break;
					}
				}
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = t.transform.localPosition;
				go.transform.localEulerAngles = t.transform.localEulerAngles;
			}		
		}
	}
	
	/// <summary>
	/// Field 0 is the base name, so parts start at 1. Each part either appends meshes, materials
	/// and bones to the shared lists or attaches an accessory, and the lists are merged into
	/// parent's renderer at the end.
	/// </summary>
	IEnumerator InstantiatePlayer(GameObject parent, int index = 0){
		string[] config = charactersInfo[index].Split('|');
		List<CombineInstance> combineInstances = new List<CombineInstance> ();
		List<Material> materials = new List<Material> (); 
		List<Transform> bones = new List<Transform> ();
		Transform[] transforms =  parent.GetComponentsInChildren<Transform> ();
		for(int i = 1; i < config.Length; i++){
            Debug.Log("config[i]:" + config[i]);
			bool isElements = false;
			for(int j = 0; j< characterElementsType.Length; j++){
				if(config[i].Contains(characterElementsType[j])){
					isElements = true;
					// "10081_woman_hair-1" loads "10081_woman_hair.assetbundle", the whole field
					// names the material inside it, and the key below is "10081".
					string fileName = config[i].Split('-')[0] + ".assetbundle";
					string path = AssetsDirectory.GetPath(fileName, LoadType.Assetbundles);
					yield return referenceMono.StartCoroutine(InstantiateElement(config[i], path, combineInstances, materials, bones, transforms));
					string key = config[i].Split('_')[0];
                    Debug.Log("key:" + path);
					// A part whose ID prefix is a key in elementNeedSkin also loads its skin
					// element into the same combined mesh; with no database loaded there is none.
					if(elementNeedSkin != null && elementNeedSkin.ContainsKey(key)){
						string fileName1 = elementNeedSkin[key][0];
						string path1 = AssetsDirectory.GetPath(fileName1, LoadType.Assetbundles);
                        Debug.Log("skinName:" + path1);
						yield return referenceMono.StartCoroutine(InstantiateElement(elementNeedSkin[key][1], path1, combineInstances, materials, bones, transforms));
					}
					break;
				}
			}
			if(isElements){
				continue;
			}		
			yield return referenceMono.StartCoroutine(InstantiateAccessories(parent, config[i]));
		}
		SkinnedMeshRenderer r = parent.GetComponent<SkinnedMeshRenderer>();
		r.sharedMesh = new Mesh();
		// With mergeSubMeshes false, each CombineInstance stays its own submesh in the order
		// added, and the renderer pairs the k-th material with the k-th submesh. With useMatrices
		// false, vertices are taken as stored.
		r.sharedMesh.CombineMeshes(combineInstances.ToArray(), false, false);
		r.bones = bones.ToArray();
		r.materials = materials.ToArray ();
		for(int i = 0; i < r.materials.Length; i++){
			r.materials[i].shader = Resources.Load("Shaders/Toony-BasicOutline") as Shader;
		}		
	}
	
	/// <summary>
	/// Expects the bundle to hold a "rendererobject" prefab, a Material named by config and a
	/// "bonenames" StringHolder. On a download error nothing is added to the lists.
	/// </summary>
	IEnumerator InstantiateElement(string config, string path, List<CombineInstance> combineInstances, List<Material> materials, List<Transform> bones, Transform[] transforms){
		WWW www = new WWW(path);
		yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
            Debug.Log (path);
            yield break;
        }
		GameObject go = (GameObject)Object.Instantiate(www.assetBundle.Load("rendererobject", typeof(GameObject)));						
		go.renderer.material = (Material) www.assetBundle.Load(config, typeof(Material)); 
		SkinnedMeshRenderer smr = (SkinnedMeshRenderer)go.renderer;		
		materials.AddRange(smr.materials);
        Debug.Log("InstantiateElement:" + www.url);
		for(int i = 0; i < smr.materials.Length; i++){
			smr.materials[i].shader = Resources.Load("Shaders/Toony-BasicOutline") as Shader;
		}
		// Adds one CombineInstance per submesh, all referring to the bundle's shared mesh.
		for (var sub = 0; sub < smr.sharedMesh.subMeshCount; sub ++) {
			CombineInstance ci = new CombineInstance();			
			ci.mesh = smr.sharedMesh;
			ci.subMeshIndex = sub;
			combineInstances.Add(ci); 
		}					
		StringHolder sh = (StringHolder)www.assetBundle.Load("bonenames");
		// A bone name with no same-named transform in the base is skipped, so bones can end up
		// shorter than bonenames.
		foreach (string bone in sh.content){
			foreach(Transform transform in transforms){		
				if(transform.name == bone){
					bones.Add(transform);
					break;
				}
			}
		}
		Object.Destroy(smr.gameObject);
        www.assetBundle.Unload(false);
        www = null;
	}
	
	/// <summary>
	/// Splits the ID on '_': for "50003_mask_head_m" the type is "mask" and the bone is "head_m",
	/// so the ID needs at least three parts. A "light" type is instantiated twice, with "_l" and
	/// "_r" appended to the bone name.
	/// </summary>
	IEnumerator InstantiateAccessories(GameObject parent, string accessoryID){
		string fileName = accessoryID + ".assetbundle";
		string path = AssetsDirectory.GetPath(fileName, LoadType.Assetbundles);
		WWW www = new WWW(path);
		yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
            Debug.Log(path);
            yield break;
        }
		string type = accessoryID.Split('_')[1];
		List<string> types = new List<string>();
		if(type.Equals("light")){
			types.Add("_l");
			types.Add("_r");
			
		}else{
			types.Add(string.Empty);
		}
		foreach(string ext in types){
			GameObject go = (GameObject) Object.Instantiate(www.assetBundle.Load(accessoryID, typeof(GameObject)));				
			string[] t = accessoryID.Split('_');
			string skeletonName = t[2].Split('-')[0];
			if(t.Length > 3){
				skeletonName = skeletonName + "_" + t[3].Split('-')[0];
			}
			if(!ext.Equals(string.Empty)){
				skeletonName += ext;
			}
			// Bones match case-insensitively. With several matches the accessory ends under the
			// last one; with none it stays unparented.
			foreach (Transform trans in parent.GetComponentsInChildren<Transform>()) {
				if(trans.name.ToLower().Equals(skeletonName.ToLower().Split('-')[0])){
					go.transform.parent = trans;
					go.transform.localPosition = Vector3.zero;
					go.transform.localScale = Vector3.one;				
					// Three bones get fixed local rotations, and wrist_r also a fixed offset;
					// other accessories keep the world rotation they had before parenting.
					if(skeletonName.ToLower().Equals("chest_m")){
						go.transform.localRotation = Quaternion.Euler(270, 90, 0);
					}else if(skeletonName.ToLower().Equals("head_m")){
						go.transform.localRotation = Quaternion.Euler(90, 270, 0);
					}else if(skeletonName.ToLower().Equals("wrist_r")){
						go.transform.localRotation = Quaternion.Euler(270, 0, 0);
						go.transform.localPosition = new Vector3(-0.1f, -0.02f, 0);
					}
				}
			}
		}
        www.assetBundle.Unload(false);
        www = null;
	}
	#endregion
}
