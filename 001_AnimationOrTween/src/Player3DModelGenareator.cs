/*
 * Builds an avatar model under this object and keeps it in step with later changes. A config
 * string is split into base body elements and accessory bundle IDs. A coroutine waits for
 * CharacterGenerator to be ready and creates a generator, and Update builds the character once the
 * generator's config is ready. Accessories are downloaded as asset bundles (cached statically
 * across all instances), instantiated and parented onto bones found by name. After the last
 * accessory, characterloadFinished runs callbacks; later element edits mark the config stale so
 * Update regenerates the existing character in place.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Player3DModelGenareator : MonoBehaviour {
	private bool newCharacterRequested = false;
	private CharacterGenerator generator;
	public GameObject missPlane;
	public GameObject loadingSprite;
	public UISprite LoadingLogo;
	public bool hideOnLoad;

	private static Dictionary<string, WWW> cachedAccessoryDic = new Dictionary<string, WWW>();
	private bool m_isLaodingChar = false;
	/// <summary>
	/// Setting this also shows or hides LoadingLogo when one is assigned.
	/// </summary>
	public bool isCharModelLoading{
		get{
			return m_isLaodingChar;
		}
		set{
			if(LoadingLogo != null){
				LoadingLogo.enabled = value;
			}
			m_isLaodingChar = value;
		}
	}

	/// <summary>
	/// Hides the current model now; the flag makes characterloadFinished hide the next loaded model
	/// too.
	/// </summary>
	public void SetHideWhenLoaded(){
		if(Character != null){
			Character.SetActiveRecursively(false);
		}
		hideOnLoad = true;
	}

	public GameObject Character{
		get{
			return character;
		}
	}

	// Use this for initialization
	void Awake() {
		gameObject.tag = "tag_avatar";
		// updateAvata restores this rotation before each rebuild.
		startAngel = this.transform.localEulerAngles;
	}
	
	void Start(){
		if(loadingSprite != null){
			loadingSprite.SetActiveRecursively(false);
		}

		isCharModelLoading = false;
	}

	public void DestroyCurrentCharacter(){
		if(character!=null){
			character.SetActiveRecursively(false);
			Destroy(character);
		}
		if (generator != null) {
						generator.UnloadCurrentCharacterAssetBundle ();
				}
		// Clears the static accessory cache, which affects every instance, not just this one.
		Player3DModelGenareator.UnloadStaticObjects ();
	}

	public static void UnloadStaticObjects(){
		foreach(WWW w in cachedAccessoryDic.Values){
			Debug.Log("unload asset bundle!");
			try{
				// Each unload is wrapped so one failing entry does not stop the remaining bundles
				// from being unloaded.
				w.assetBundle.Unload(true);
			}catch{
				Debug.Log("Unload err");
			}
		}

		cachedAccessoryDic.Clear();
	}

	public void UnloadCurrentCharacterBase(){
		generator.UnloadCurrentCharacterBase ();
	}

	public void UnloadCurrentCharacterAssetBundle(){
		generator.UnloadCurrentCharacterAssetBundle ();
	}

	/// <summary>
	/// Polls one frame at a time until CharacterGenerator is usable. The two flags then make Update
	/// build a fresh character rather than update an existing one.
	/// </summary>
	IEnumerator loadCharactor(string config){
		while(!CharacterGenerator.ReadyToUse){
			yield return 0;
		}
		generator = CharacterGenerator.CreateWithConfig(config);
		usingLatestConfig = false;
		newCharacterRequested = true;
	}

	public void GeneratorCharacterWithCharactorIDAndConfig(string config){
		// Everything before the first ':' becomes charactorID. With no ':', IndexOf gives -1, so
		// Substring(0) passes the whole string and charactorID is also the whole string.
		charactorID = config.Split(new char[]{':'})[0];
		GeneratorCharacter(config.Substring(config.IndexOf(":") + 1));
	}

	public void ChangeCharacter(string originalConfig){
		generator.RemoveAllElements();
		RemoveAllAccessories();
		// parseConfig returns "gender|field0|type|element|type|element…", so from index 2 the odd
		// slots hold element bundle names. Accessories are not in these pairs; they are reloaded
		// from accessoryList below.
		string[] strs = parseConfig(originalConfig).Split (new char[]{'|'});
		for(int i = 2; i < strs.Length; i+=2){
			ChangeElement (strs [i + 1]);
		}
		loadedPart = 0;
		foreach(string accessoryID in accessoryList){
			StartCoroutine(loadAccessories (accessoryID.ToLower ()));
		}
	}

	/// <summary>
	/// Besides returning the element config, this resets accessoryList and sets gender and
	/// lightType. Each field from index 2 must have at least three '_' parts. Example:
	/// "10081_woman_hair-0" gives substrs[1]="woman" and elementType "hair", appending
	/// "|hair|10081_woman_hair-0" when hair is an element type.
	/// </summary>
	private string parseConfig(string originalConfig){
		accessoryList = new List<string>();
		string[] strs = originalConfig.Split (new char[]{'|'});
		string result = strs[1] + "|" + strs [0];
		gender = strs [1];
		string accessoryString = string.Empty;
		for(int i = 2; i < strs.Length; i++){
			string[] substrs = strs [i].Split (new char[]{'_'});
			string elementType = substrs [2].Split (new char[]{'-'}) [0];
			foreach(string singleElementType in CharacterGenerator.characterElementsType){
				if(elementType.Equals(singleElementType)){
					result += "|" + singleElementType + "|" + strs[i];
					break;
				}
			}
			foreach(string singleElementType in CharacterGenerator.characterAccessoriesType){
				if(substrs[1].Equals(singleElementType)){
					accessoryList.Add(strs[i]);
					accessoryString += strs[i] + ", ";
				}
			}
			if(substrs[1].Equals("light")){
				// The number after '-' in a light entry becomes lightType.
				lightType = int.Parse(strs[i].Split(new char[]{'-'})[1]);
			}
		}
		return result;
	}

	/// <summary>
	/// Shows the loading sprite turned toward the main camera, destroys any previous model, and
	/// starts the asynchronous build; Update finishes it.
	/// </summary>
	public void GeneratorCharacter(string originalConfig){
		Debug.Log ("generate character:" + originalConfig + " gameobject.name:" + gameObject.name); 
		if (loadingSprite != null) {
						loadingSprite.SetActiveRecursively (true);
						loadingSprite.transform.LookAt (Camera.main.transform);
						loadingSprite.transform.Rotate (new Vector3 (90, 0, 0));
				}
		isCharModelLoading = true;
		string result = parseConfig (originalConfig);
		
		if (character != null) {
						SkinnedMeshRenderer skinnedRenderer = character.GetComponent<SkinnedMeshRenderer> ();
						if (skinnedRenderer) {
								// Destroying a GameObject does not destroy its mesh and material
								// objects, so they are destroyed explicitly before the model
								// itself.
								Destroy (skinnedRenderer.sharedMesh);
								foreach (Material mat in skinnedRenderer.sharedMaterials) {
										Destroy (mat);
								}
						}
			Destroy (character);
			character = null;
		}

		// A coroutine cannot start on an inactive GameObject, so the object is activated first.
		gameObject.SetActive (true);
		StartCoroutine (loadCharactor (result));
	}

	private void test(){
		ChangeElement ("50001_wing_chest_m");
		Invoke ("test2", 3);
	}

	private void test2(){
		ChangeElement ("50002_wing_chest_m");
	}

	/// <summary>
	/// Example: "50020_wing_chest_m" has type "wing" and bone "chest_m", stored under
	/// wearingAccessory["wing"]. A "light" ID is instantiated twice, attached to the bone name plus
	/// "_l" and "_r", and stored under "light_l" and "light_r".
	/// </summary>
	private IEnumerator loadAccessories(string accessoryID){
		AssetBundle bundle = null;
		string type = accessoryID.Split (new char[]{'_'}) [1];
		WWW www = null;
		if (cachedAccessoryDic.ContainsKey (accessoryID)) {
						www = cachedAccessoryDic [accessoryID];
				} else {
			string bundleName = accessoryID + ".assetbundle";
						// The versioned, cached download is used only when bundles come over HTTP
						// and caching is on; otherwise a plain WWW fetch is made.
						if (CharacterGenerator.loadAssetBundleFromHttp && CharacterGenerator.useCache) {
								www = WWW.LoadFromCacheOrDownload (CharacterGenerator.GetAssetbundleFilePath (bundleName), CharacterGenerator.assetbundleVersion);
						} else {
								www = new WWW (CharacterGenerator.GetAssetbundleFilePath (bundleName));
						}
						cachedAccessoryDic [accessoryID] = www;
				}

		while(!www.isDone){
			yield return 0;
		}
		// A failed download leaves the cache, so a later request downloads it again.
		if(!string.IsNullOrEmpty(www.error)){
			Debug.Log(www.error);
			cachedAccessoryDic.Remove(accessoryID);
			yield break;
		}
		bundle = www.assetBundle;
		AssetBundleRequest request = bundle.LoadAsync(accessoryID, typeof(GameObject));
		if(Character != null){
			// The character is set to idle while the accessory asset loads.
			Character.animation.Play("idle_dd_00");
		}
		while(!request.isDone){
			yield return 0;
		}
		
		List<string> types = new List<string> ();
		if(type.Equals("light")){
			types.Add("_l");
			types.Add("_r");
		}else{
			types.Add(string.Empty);
		}
		foreach(string ext in types){
			GameObject go = GameObject.Instantiate(request.asset) as GameObject;
			string[] t = accessoryID.Split(new char[]{'_'});
			string skeletonName = t[2].Split(new char[]{'-'})[0];
			if(t.Length > 3){
				skeletonName = skeletonName + "_" + t[3].Split(new char[]{'-'})[0];
			}
			if(!ext.Equals(string.Empty)){
				skeletonName += ext;
			}
			
			// A new accessory replaces whatever was worn in the same slot.
			if(wearingAccessory.ContainsKey(type + ext) && wearingAccessory[type + ext] != null){
				Destroy(wearingAccessory[type + ext]);
				wearingAccessory[type + ext] = null;
			}
			wearingAccessory[type + ext] = go;
			
			// If the character was destroyed while loading, the instance is discarded and the
			// coroutine stops without counting toward loadedPart.
			if(character == null){
				Destroy(go);
				yield break;
			}
			
			foreach(Transform trans in character.GetComponentsInChildren<Transform>()){
				// Bone names are compared case-insensitively, ignoring anything after '-'. If no
				// bone matches, the accessory stays unparented at scene root.
				if(trans.name.ToLower().Equals(skeletonName.ToLower().Split(new char[]{'-'})[0])){
					go.transform.parent = trans;
					go.transform.localPosition = Vector3.zero;
					go.transform.localScale = Vector3.one;
					// These bones need fixed orientations (and, for wrist_r, an offset) for the
					// accessory to sit correctly.
					if(skeletonName.ToLower().Equals("chest_m")){
						go.transform.localRotation = Quaternion.Euler(270f,90f, 0f);
					}else if(skeletonName.ToLower().Equals("head_m")){
						go.transform.localRotation = Quaternion.Euler(90,270, 0);
					}else if(skeletonName.ToLower().Equals("wrist_r")){
						
						go.transform.localRotation = Quaternion.Euler(270,0,0);
						go.transform.localPosition = new Vector3(-0.1f,-0.02f,0);
					}
					
				}
			}
		}
		// characterloadFinished runs only when this count reaches the number of accessories
		// parsed.
		loadedPart ++;
		if(loadedPart == accessoryList.Count){
			characterloadFinished();
		}
	}
	
	public void RemoveAllAccessories(){
		foreach(string type in CharacterGenerator.characterAccessoriesType){
			RemoveElement(type);
		}
	}
	
	/// <summary>
	/// Light removes both side instances. Another accessory type that is currently worn is
	/// destroyed and the method returns. Anything else, including an accessory type with nothing
	/// worn, goes to the generator and marks the config stale for Update.
	/// </summary>
	public void RemoveElement(string elementType){
		if(elementType.Equals("light")){
			if(wearingAccessory.ContainsKey("light_l") && wearingAccessory["light_l"] != null){
				Destroy(wearingAccessory["light_l"]);
				wearingAccessory["light_l"] = null;
			}
			if(wearingAccessory.ContainsKey("light_r") && wearingAccessory["light_r"] != null){
				Destroy(wearingAccessory["light_r"]);
				wearingAccessory["light_r"] = null;
			}
		} else {
			foreach(string type in CharacterGenerator.characterAccessoriesType){
				if(type.Equals(elementType) && wearingAccessory.ContainsKey(elementType) && wearingAccessory[elementType] != null){
					Destroy(wearingAccessory[elementType]);
					wearingAccessory[elementType] = null;
					return;
				}
			}
			generator.RemoveElement(elementType);
			usingLatestConfig = false;
		}
	}
	
	/// <summary>
	/// Names whose second '_' part is an accessory type replace that accessory asynchronously.
	/// Other names are body elements handled by the generator.
	/// </summary>
	public void ChangeElement(string bundleName){
		string[] strs = bundleName.Split(new char[]{'_'});
		foreach(string type in CharacterGenerator.characterAccessoriesType){
			if(type.Equals(strs[1])){
				RemoveElement(strs[1]);
				StartCoroutine(loadAccessories(bundleName));
				return;
			}
		}
		string elementType = strs [2].Split (new char[]{'-'}) [0];
		
		// Combined garments overlap single ones, so any overlapping piece is removed first.
		// Example: elementType "pant" removes pant, coatpant, pantshoes and coatpantshoes;
		// "coatpantshoes" enters all three blocks.
		if(elementType.Contains("coat")){
			RemoveElement("coat");
			RemoveElement("coatpant");
			RemoveElement("coatpantshoes");
		}
		
		if(elementType.Contains("pant")){
			RemoveElement("pant");
			RemoveElement("coatpant");
			RemoveElement("pantshoes");
			RemoveElement("coatpantshoes");
		}
		
		if(elementType.Contains("shoes")){
			RemoveElement("shoes");
			RemoveElement("pantshoes");
			RemoveElement("coatpantshoes");
		}
		
		generator.ChangeElementAndIgnoreGender (elementType, bundleName);
		usingLatestConfig = false;
	}
	
	/// <summary>
	/// Requires a SkinnedMeshRenderer on the character root; only materials exposing _GrayScale are
	/// changed.
	/// </summary>
	public void ApplySkinColor(){
		if(character != null){
			foreach(Material mat in character.GetComponent<SkinnedMeshRenderer>().materials){
				if(mat.HasProperty("_GrayScale")){
					mat.SetFloat("_GrayScale", skinColor);
				}
			}
		}
	}
	
	public float GetLoadingProgress(){
		if(generator == null){
			return 0;
		}
		return generator.CurrentConfigProgress;
	}
	
	[SerializeField]
	private GameObject character;

	private bool missShowed = false;

	public System.Action OnCharacterFinished;
	public System.Action OnUpdateElementFinished;

	/// <summary>
	/// True once the generator's current config has been applied; false makes Update rebuild on its
	/// next frame.
	/// </summary>
	private bool usingLatestConfig = false;
	private int loadedPart = 0;
	private List<string> accessoryList;

	public string charactorID;
	private string gender;
	private int updateLoadedPart = 0;
	private int needLoadPart = 0;
	private Vector3 startAngel = Vector3.zero;
	private int lightType = -1;
	private float skinColor = 0f;
	public GameObject particlePrefab;
	private GameObject leftTrail;
	private GameObject rightTrail;

	private int loadCount = 0;

	/// <summary>
	/// Keyed by accessory type, with "_l"/"_r" suffixes for light. Removed entries are set to null
	/// rather than deleted.
	/// </summary>
	private Dictionary<string, GameObject> wearingAccessory = new Dictionary<string, GameObject> ();

	public void HideMiss(){
		missShowed = false;
		missPlane.SetActiveRecursively (false);
	}

	/// <summary>
	/// Attaches the miss plane to a bone named head_m and hides it again after two seconds.
	/// </summary>
	public void ShowMiss(){
		if(missPlane!=null && character!=null){
			foreach(Transform trans in character.GetComponentsInChildren<Transform>()){
				if(trans.name.ToLower().Equals("head_m")){
					missPlane.SetActiveRecursively(true);
					missPlane.transform.parent = trans;
					missPlane.transform.localPosition = new Vector3(0, 0, 0);
					missShowed = true;
					Invoke("HideMiss", 2.0f);
				}
			}
		}
	}

	void Update () {
		// Space and W load fixed woman and man test configs.
		if(Input.GetKeyDown(KeyCode.Space)){
			updateAvata("woman|10081_woman_hair-0|10082_woman_coat-0|10083_woman_pant-0|10084_woman_shoes-0|30001_woman_face-0");
		}else if(Input.GetKeyDown(KeyCode.W)){
			updateAvata("man|10087_man_hair-0|10088_man_coat-0|10089_man_pant-0|10090_man_shoes-0|30004_man_face-0|50020_wing_chest_m");
		}

		if(missShowed){
			missPlane.transform.LookAt(Camera.main.transform.position);
			missPlane.transform.rotation = Quaternion.Euler(this.gameObject.transform.rotation.eulerAngles + new Vector3(0,-180,0));
		}

		// Work is done only when a generator exists, its config is stale and its assets are ready.
		if (generator == null) {
						return;
				}
		if (usingLatestConfig) {
			return;
		}
		if(!generator.ConfigReady){
			return;
		}

		if(newCharacterRequested){
			// A first build parents the new model under this object with identity transform and
			// stopped animation, then loads accessories or finishes at once if there are none.
			character = generator.Generate ();
			character.transform.parent = this.transform;
			character.transform.localPosition = Vector3.zero;
			character.transform.localScale = Vector3.one;
			character.transform.localRotation = Quaternion.Euler(Vector3.zero);
			character.animation.Stop();
			newCharacterRequested = false;
			usingLatestConfig = true;

			if(accessoryList.Count > 0){
				loadedPart = 0;
				foreach(string accessoryID in accessoryList){
					StartCoroutine(loadAccessories(accessoryID.ToLower()));
				}
			} else {
				characterloadFinished();
			}
		} else {
			// Later edits rebuild the existing model in place; accessories are not reloaded on
			// this path.
			character = generator.Generate (character);
			usingLatestConfig = true;
			if(OnUpdateElementFinished != null){
				OnUpdateElementFinished();
			}
			CharacterGenerator.checkMemoryWarning();
		}
	}

	public void updateCachedBundles(){
		if(generator != null){
			generator.updateCachedBundles();
		}
	}

	private void characterloadFinished(){
		if(Character != null && Character.animation != null){
			Character.animation.clip = Character.animation.GetClip("idle_dd_00");
		}
		// The loading sprite is hidden here only when an OnCharacterFinished handler is attached.
		if(OnCharacterFinished != null){
			if(loadingSprite != null){
				loadingSprite.SetActiveRecursively(false);
			}
			OnCharacterFinished();
		}
		isCharModelLoading = false;
		if(charactorID != null){
			// The avatar-finished notice goes to the native layer only on Android and iOS.
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){

				UIKitAdapter.onResponseAvatarFinished(charactorID);

			}
		}
		if(hideOnLoad && Character != null){
			Character.SetActiveRecursively(false);
		}

		CharacterGenerator.checkMemoryWarning ();

	}

	private GameObject _appendPaticle(Transform trans){
		if(trans != null && particlePrefab != null){
			GameObject particle = (GameObject) GameObject.Instantiate(particlePrefab);
			particle.transform.parent = trans;
			particle.transform.localPosition = Vector3.zero;
			// Each particle is shrunk to a tenth of its prefab scale.
			particle.transform.localScale /= 10.0f;

			return particle;
		}
		return null;
	}

	public void AddEffect(bool isAdd){

		if(character != null){
			// Trails are added only when neither exists, so repeated calls do not stack them. They
			// attach to the middle-finger bones by full path; a missing bone gives a null trail.
			if(isAdd && leftTrail == null && rightTrail == null){
				Transform trans = character.transform.Find("Root_M/BackA_M/Chest_M/Scapula_L/Shoulder_L/Elbow_L/Wrist_L/MiddleFinger1_L");
				leftTrail = _appendPaticle(trans);
				trans = character.transform.Find("Root_M/BackA_M/Chest_M/Scapula_R/Shoulder_R/Elbow_R/Wrist_R/MiddleFinger1_R");
				rightTrail = _appendPaticle(trans);
			}
			if(!isAdd){
				if(leftTrail != null || rightTrail != null){
					Destroy(leftTrail);
					Destroy(rightTrail);
					leftTrail = null;
					rightTrail = null;
				}
			}
		}
	}

	public void updateAvata(string s){
		hideOnLoad = false;
		// "Mimi" is the name change_avata_node_name gives the previous model.
		Transform FindChild = this.transform.FindChild("Mimi");
		if (FindChild != null)
		{
			Destroy(FindChild.gameObject);
		}
		this.transform.localEulerAngles = startAngel;
		// The gender field is duplicated at the front so parseConfig reads it as strs[1]. Example:
		// "woman|10081_woman_hair-0" becomes "woman|woman|10081_woman_hair-0".
		GeneratorCharacter (s.Split (new char[]{ '|' }) [0] + "|" + s);
		// The handler removes itself after one run, so each call subscribes it for that build
		// only.
		OnCharacterFinished += change_avata_node_name;
		
		loadCount ++;
		// Every third rebuild refreshes cached bundles and unloads unused ones.
		if(loadCount % 3 == 0){
			updateCachedBundles();
			CharacterGenerator.UnloadUnusedBundles();
		}
		
	}


	void RotateAvata(string delta){
		if(this.name == "OtherAvata"){
			// Only the object named OtherAvata rotates. The delta string is parsed as an integer
			// and divided by ten; "25" turns it 2.5 degrees about Y.
			this.transform.Rotate(Vector3.up*System.Convert.ToInt32(delta)/10);
		}
	}

	void hide_avata()
	{
		if(Character != null)
		{
			Character.SetActiveRecursively(false);
		}
	}

	void change_avata_node_name()
	{
		if(this.name != "OtherAvata")
		{
			// The local avatar is moved to layer 8; the one named OtherAvata keeps its layer. The
			// animation chosen depends on whether the dressing room scene is loaded.
			Character.layer = 8;
		}
		Character.name = "Mimi";
		if(!Application.loadedLevelName.Equals("DressingRoomScene")){
			Character.animation.Play("win3");
		}else{
			Character.animation.Play("idle_dd_01");
		}
		OnCharacterFinished -= change_avata_node_name;
	}
}
