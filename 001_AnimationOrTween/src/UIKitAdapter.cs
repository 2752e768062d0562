/*
 * Bridges the game and a Java side through the inherited javaObject. Static methods send game
 * events out, mostly as broadcastUnityMsg calls carrying a message name and string values, and
 * skip the call when javaObject is null. Instance methods take string commands that set static
 * state in other controllers, rebuild or remove characters found under the "Characters" object,
 * load a photo, clean memory on scene exit and capture screenshots that go back out through
 * SendByteArray.
 */
using UnityEngine;
using System.Collections;
using System;

public class UIKitAdapter : MyUIKit {
	
	public static void AddDebugMsg(string msg)
	{
		if(javaObject!=null){
			javaObject.Call("broadcastUnityMsg", new object[]{"AddDebugMsg", msg});
		}
	}
	
	public static void NotifyGamePause()
	{
		if(javaObject!=null){
			javaObject.Call("broadcastUnityMsg", new object[]{"NotifyGamePause"});
		}
	}
	
	public static string GetComboDict()
	{
		Debug.Log("get combo Dict!");
		if(javaObject!=null){
			// Returns the Java string, or null when javaObject is null.
			return javaObject.Call<string>("broadcastUnityMsgWithReturnString", new object[]{"GetComboDict", string.Empty});
		}
		return null;
	}
	
	public static void EchoCurrentDanceInfo(int score, int miss, int combo, string comboState)
	{
		if(javaObject!=null){
			// Numbers are converted to strings before crossing to Java.
			javaObject.Call("broadcastUnityMsg", new object[]{"EchoCurrentDanceInfo", Convert.ToString(score), Convert.ToString(miss), Convert.ToString(combo), comboState});
		}
	}
	
	/// <summary>
	/// Defaults to true when javaObject is null, as do isBackgroundMusicOn and isSoundEffectOn.
	/// </summary>
	public static bool isStartCamPlayEnd()
	{
		if(javaObject!=null){
			return javaObject.Call<bool>("broadcastUnityMsg", new object[]{"isStartCamPlayEnd"});
		}
		return true;
	}
	
	public static void onBuildingClick(int building_id)
	{
		if(javaObject!=null){
			javaObject.Call("broadcastUnityMsg", new object[]{"onBuildingClick", Convert.ToString(building_id)});
		}
	}
	
	public static void setBackgroudMusicOn(bool on)
	{
		if(javaObject!=null){
			javaObject.Call("broadcastUnityMsg", new object[]{"setBackgroudMusicOn", Convert.ToString(on)});
		}
	}
	
    public static bool isBackgroundMusicOn()
	{
		if(javaObject!=null){
			return javaObject.Call<bool>("broadcastUnityMsg", new object[]{"isBackgroundMusicOn"});
		}
		return true;
	}
	
    public static void setSoundEffectOn(bool on)
	{
		if(javaObject!=null){
			javaObject.Call("broadcastUnityMsg", new object[]{"setSoundEffectOn", Convert.ToString(on)});
		}
	}
	
    public static bool isSoundEffectOn()
	{
		if(javaObject!=null){
			return javaObject.Call<bool>("broadcastUnityMsg", new object[]{"isSoundEffectOn"});
		}
		return true;
	}
	
    public static void playBackgroundMusic(string filePath)
	{
		if(javaObject!=null){
			javaObject.Call("broadcastUnityMsg", new object[]{"playBackgroundMusic", filePath});
		}
	}
	
    public static void stopBackgroundMusic()
	{
		if(javaObject!=null){
			javaObject.Call("broadcastUnityMsg", new object[]{"stopBackgroundMusic"});
		}
	}
	
    /// <summary>
    /// Unlike the one-argument overload, this calls the Java method playSoundEffect directly, still
    /// with the message name as first element and the volume as a string.
    /// </summary>
    public static void playSoundEffect(string filePath, float volume)
	{
		if(javaObject!=null){
			Debug.Log("playSoundEffect=>filePath="+filePath);
			Debug.Log("playSoundEffect=>Convert.ToString(volume)="+Convert.ToString(volume));
			javaObject.Call("playSoundEffect", new object[]{"playSoundEffect", filePath, Convert.ToString(volume)});
		}
	}
	
	public static void playSoundEffect(string filePath)
	{
		if(javaObject!=null){
			Debug.Log("playSoundEffect=>filePath="+filePath);
			javaObject.Call("broadcastUnityMsg", new object[]{"playSoundEffect", filePath});
		}
	}
    
	public static void onExitGame()
	{
		if(javaObject!=null){
			javaObject.Call("broadcastUnityMsg", new object[]{"onExitGame"});
		}
	}
    
	public static void onAvataLoaded()
	{
		if(javaObject!=null){
			javaObject.Call("broadcastUnityMsg", new object[]{"onAvataLoaded"});
		}
	}
    
	public static void showLoginUI()
	{
		if(javaObject!=null){
			javaObject.Call("broadcastUnityMsg", new object[]{"showLoginUI"});
		}
	}
	
	/// <summary>
	/// Sends the raw byte array, not a string, under the caller's message name; doScreenShot uses
	/// it with "ScreenShot".
	/// </summary>
	public static void SendByteArray(string methodName, byte[] data)
	{
		if(javaObject!=null){
			javaObject.Call("broadcastUnityMsg", new object[]{methodName, data});
		}
	}
	
	/// <summary>
	/// Calls a Java method of the same name rather than broadcastUnityMsg.
	/// </summary>
	public static void onMiniGameScore(int score1, int score2)
	{
		if(javaObject!=null){
			javaObject.Call("onMiniGameScore", new object[]{"onMiniGameScore", Convert.ToString(score1), Convert.ToString(score2)});
		}
	}

	public static void onSaveMainGameReplayData(string replayData)
	{
		if(javaObject!=null){
			javaObject.Call("broadcastUnityMsg", new object[]{"onSaveMainGameReplayData", replayData});
		}
	}

	public static void onTrainningRoomSelectPlayer(int player)
	{
		if(javaObject!=null){
			javaObject.Call("broadcastUnityMsg", new object[]{"onTrainningRoomSelectPlayer", Convert.ToString(player)});
		}
	}
	
	public static void onBuildingCompleteProgress(int building_id){
		if(javaObject!=null){
			javaObject.Call("broadcastUnityMsg", new object[]{"onBuildingCompleteProgress", Convert.ToString(building_id)});
		}
	}
	
	public static void onResetBuilding(){
		if(javaObject!=null){
			javaObject.Call("broadcastUnityMsg", new object[]{"onResetBuilding"});
		}
	}
	
	public static void onLoadCharacterFinished(){
		if(javaObject!=null){
			javaObject.Call("broadcastUnityMsg", new object[]{"onLoadCharacterFinished"});
		}
	}
	
	/// <summary>
	/// Also a direct call to a same-named Java method, with tag and coordinates as strings.
	/// </summary>
	public static void onChangedPopArrowPoint(int popTag, float x, float y){
		if(javaObject!=null){
			javaObject.Call("onChangedPopArrowPoint", new object[]{"onChangedPopArrowPoint", Convert.ToString(popTag), Convert.ToString(x), Convert.ToString(y)});
		}
	}
	
	public static void onResponseAvatarFinished(string avatarID){
		if(javaObject!=null){
			javaObject.Call("broadcastUnityMsg", new object[]{"onResponseAvatarFinished", avatarID});
		}
	}
	
	public static void onLoadStageFinished(string stageName){
		if(javaObject!=null){
			javaObject.Call("broadcastUnityMsg", new object[]{"onLoadStageFinished", stageName});
		}
	}
	
	public void loadLevel(string scene){
		Debug.Log("UI adapter load level:"+scene);
		// A "scene@env" value splits into scene and envName, so "Park@night" loads "Park" with
		// envName "night"; without '@', envName is cleared so an earlier value is not carried
		// over.
		if(scene.Contains("@")){
			string[] param = scene.Split('@');
			scene = param[0];
			SceneManager.getInstance().envName = param[1];
		}else{
			SceneManager.getInstance().envName = null;
		}
		SceneManager.getInstance().loadSceneByLoading( scene );
	}
	
	public void show_character(string five_part_name){
		Debug.Log(five_part_name);
	}
	
	public void loadSong(string song_name){
		MainGameSceneController.songPath = song_name;
	}
	
	public void loadScene(string Scene_name)
	{
		// Only stores the name in the current SceneLoader, whose Start loads it.
		SceneLoader.current.SceneName = Scene_name;
	}
	
	public void setReplayData(string replayData){
		// Expects four '&' fields in order: scene name, song path, dressing info and replay info;
		// any other count logs an error and changes nothing.
		string[] data = replayData.Split('&');
		if(data.Length!=4){
			Debug.LogError("Replay infomations was  imperfect:  "+replayData);
		}
		else
		{
			SceneLoader.current.SceneName = data[0];
			MainGameSceneController.songPath = data[1];
			MainGameSceneController.charactersDressingInfo = data[2];
			MainGameSceneController.replayInfo = data[3];
		}
	}
	
	public void threeAvata(string config){
		MainGameSceneController.charactersDressingInfo = config;
	}

	public void showFurniture(string furniture_name)
	{
		GameObject furniture = GameObject.Find(furniture_name);
		if(furniture)
		{
			furniture.SetActiveRecursively(true);
		}
	}
	
	public void hiddenFurniture(string furniture_name)
	{
		GameObject furniture = GameObject.Find(furniture_name);
		if(furniture)
		{
			furniture.SetActiveRecursively(false);
		}
		
	}
	
	public void SetupCharacter(string config)
	{
		GameObject characters = GameObject.Find("Characters");
		if(characters == null)
		{
			Debug.LogError("Can't find Characters...");
			return;
		}
		
		Player3DModelGenareator[] playerGenerators = characters.GetComponentsInChildren<Player3DModelGenareator>();
		// The first character of config is a single-digit slot index and the rest is the character
		// config: "2xyz" rebuilds slot 2 from "xyz".
		int characterIndex = int.Parse(string.Empty+config[0]);
		if(playerGenerators.Length <= characterIndex)
		{
			Debug.LogError("Character Index : " + characterIndex + " is out of Characters array...");
			return;
		}
		// An existing character is destroyed first and the slot's loading sprite shown while the
		// new one loads.
		if(playerGenerators[characterIndex].Character != null)
		{
			GameObject.Destroy(playerGenerators[characterIndex].Character);
			if(playerGenerators[characterIndex].loadingSprite != null)
				playerGenerators[characterIndex].loadingSprite.SetActiveRecursively(true);
		}
		// When the character is ready, it plays the animation named after its generator object.
		playerGenerators[characterIndex].OnCharacterFinished += () => {
			playerGenerators[characterIndex].Character.animation.Play(playerGenerators[characterIndex].name);
		};
		
		// A one-character config only clears the slot.
		if(config.Length > 1)
		{
			playerGenerators[characterIndex].hideOnLoad = false;
			playerGenerators[characterIndex].GeneratorCharacter(config.Substring(1));
		}
	}


	public void SayHi(string index)
	{
		GameObject characters = GameObject.Find("Characters");
		if(characters == null)
		{
			Debug.LogError("Can't find Characters...");
			return;
		}
		
		Player3DModelGenareator[] playerGenerators = characters.GetComponentsInChildren<Player3DModelGenareator>();
		// Here the whole string is the index, unlike SetupCharacter's single digit.
		int characterIndex = int.Parse(index);
		if(playerGenerators.Length <= characterIndex)
		{
			Debug.LogError("Character Index : " + characterIndex + " is out of Characters array...");
			return;
		}
		if(playerGenerators[characterIndex].Character != null)
		{
			// Plays "<generator name>_sayhello" once, then queues the animation named after the
			// generator so the character returns to it.
			playerGenerators[characterIndex].Character.animation[playerGenerators[characterIndex].name+"_sayhello"].wrapMode = WrapMode.Once;
			playerGenerators[characterIndex].Character.animation.CrossFade(playerGenerators[characterIndex].name+"_sayhello");
			playerGenerators[characterIndex].Character.animation.CrossFadeQueued(playerGenerators[characterIndex].name);
			
			AudioClip audioClip = null;
			
			if(playerGenerators[characterIndex].Character.name.ToUpper().Equals("WOMAN"))
			{
				// Random.Range with ints excludes the maximum, so WOMAN picks clips 0 to 4 and MAN
				// 0 to 1.
				audioClip = (AudioClip)Resources.Load("Audio/Nearby/HI/WOMAN_HI" + UnityEngine.Random.Range(0,5));
			}else if(playerGenerators[characterIndex].Character.name.ToUpper().Equals("MAN"))
			{
				audioClip = (AudioClip)Resources.Load("Audio/Nearby/HI/MAN_HI" + UnityEngine.Random.Range(0,2));
			}
			AudioSource.PlayClipAtPoint(audioClip, Vector3.zero);
		
		}
		
	}
	
	public void DestroyAllCharacter()
	{
		GameObject characters = GameObject.Find("Characters");
		if(characters == null)
		{
			Debug.LogError("Can't find Characters...");
			return;
		}
		
		Player3DModelGenareator[] playerGenerators = characters.GetComponentsInChildren<Player3DModelGenareator>();
		foreach(Player3DModelGenareator generator in playerGenerators)
		{
			generator.SetHideWhenLoaded();
			if(generator.Character != null)
			{
				GameObject.Destroy(generator.Character);
			}
		}
	}
	
	public void setStartCamPlayOn(){
		AnimationStartCamPlay.needPlay = true;
	}
	
	public void DestroyCharacter(string config)
	{
		GameObject characters = GameObject.Find("Characters");
		if(null == characters)
		{
			Debug.LogError("Can't find Characters...");
			return;
		}
		
		Player3DModelGenareator[] playerGenerators = characters.GetComponentsInChildren<Player3DModelGenareator>();
		// Same single-digit slot index as SetupCharacter; the rest of config is not read.
		int characterIndex = int.Parse(string.Empty+config[0]);
		if(playerGenerators.Length <= characterIndex)
		{
			Debug.LogError("Character Index : " + characterIndex + " is out of Characters array...");
			return;
		}
		if(playerGenerators[characterIndex].Character != null)
		{
			GameObject.Destroy(playerGenerators[characterIndex].Character);
		}
	}
	
	IEnumerator loadPhoto(string filePath)
	{
		WWW loader = new WWW(filePath);
		yield return loader;
		// On success the texture goes onto a fixed plane in the scene, if that object exists;
		// otherwise only an error is logged.
		if (loader.error == null)
		{
			GameObject photoPlane = GameObject.Find("ParlrRoom_zhengtimoxing/Plane018");
			if(null!=photoPlane)
			{
				photoPlane.renderer.material.mainTexture = loader.texture;
				Debug.Log("loader = "+photoPlane+"photoPlane.renderer.material.mainTexture = "+photoPlane.renderer.material.mainTexture);
			}
		}
		else
		{
			Debug.LogError(filePath+" not found");
		}
	}
	
	public void SetPhotoImage(string filePath)
	{
		StartCoroutine(loadPhoto("file://" + filePath));
	}

	public void SetHeadPath(string path){
		// Input is "flag,path": flag 1 sets the main character's head path, any other value the
		// opponent's, and the path is also stored in LoadManager.headPath at the flag's index, so
		// "0,a.png" sets headPath[0].
		int boyOrGril = Int32.Parse(path.Split(',')[0]);
		string theHeadPath = path.Split(',')[1];
		Debug.Log("uikitadapter set head path:"+path);
		if(boyOrGril==1){
			UIMainGameInfo.mainCharPath = theHeadPath;
		}else{
			UIMainGameInfo.opponentCharPath = theHeadPath;
		}
		LoadManager.headPath[ Convert.ToInt32(path.Split(',')[0]) ] = path.Split(',')[1];
	}

	public void StartPartying()
	{
		// Assumes an object named "Scripts" carrying a StudioController.
		StudioController dressRoomCtrl = GameObject.Find("Scripts").GetComponent<StudioController>();
		dressRoomCtrl.PlayPartyParticleEffect();
	}
	
	public void CustomMemoryClean()
	{
		GameObject mainScriptObja = GameObject.FindWithTag("MainScript");
		if(mainScriptObja!=null){
        	// DontRequireReceiver keeps SendMessage from logging an error when nothing handles
        	// DoMemoryClean.
        	mainScriptObja.SendMessage("DoMemoryClean", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void OnExitScene(string cleanFlag)
	{
		// Avatars are hidden at every level, even a negative one that skips all cleanup.
		foreach(GameObject obj in GameObject.FindGameObjectsWithTag("tag_avatar")){
			obj.SetActiveRecursively(false);
		}
        // Levels are cumulative: 0 cleans memory and unused bundles, 1 also drops stage bundles
        // and lightmaps, 2 also frees static character data.
        int level = Int32.Parse(cleanFlag);
		if ( level >=0 ){
			CustomMemoryClean();
			CharacterGenerator.UnloadUnusedBundles();
		}
		if (level >= 1) {
			SceneLoader.UnloadAssetbundles();
		}

		if (level >= 2) {
			Player3DModelGenareator.UnloadStaticObjects();
			CharacterGenerator.UnloadAllStaticData();
		}
        
	}
	
	public void ScreenShot()
	{	
		Debug.Log("CaptureScreenshot");
		
		StartCoroutine(doScreenShot());
	}
	
	IEnumerator doScreenShot()
	{
		// Waits for the end of the frame so ReadPixels copies a fully rendered screen.
		yield return new WaitForEndOfFrame ();
		byte[] bytes = null;
		try{
			int width = Screen.width;
			int height = Screen.height;
			Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
			tex.ReadPixels(new Rect(0,0,width,height), 0,0);
			tex.Apply();
			bytes = tex.EncodeToPNG();
			// The temporary texture is destroyed once encoded, to free its memory.
			GameObject.Destroy(tex);
		}catch(Exception e){
			Debug.Log("doScreenShot Exception :"+e.Message);
		}
		
		// If capture throws, bytes stays null and null is still sent.
		SendByteArray("ScreenShot", bytes);
	}
	

}
