/*
 * Drives the dance scene's loading from static settings that the public setters overwrite. Start
 * launches one coroutine that, in order, loads the song into the MusicController's current music,
 * loads the stage scene, instantiates the dancers with the animation IDs the song supplied, and
 * loads hit sounds named after the song's sample set. It then removes the loading panel built by
 * LoadManagerBase and calls LoadOver, which sets BaseNode and MoveNode thresholds, hands the
 * players to the MusicController and starts play or the teaching panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadManager : LoadManagerBase
{
    public static string songName = "song_16";
    public static SongDiff songDiff = SongDiff.Diff_Hard;
    public static string sceneName = "DancingStageJConcert";
    //头|左部|右部|鞋|脸部|项链|帽子
    public static string[] charactersInfo = new string[] { "woman|20010_woman_hair-0|20011_woman_coatpant-0|20012_woman_shoes-0|30001_woman_face-0|50001_wing_chest_m",
		"man|10038_man_hair-1|10162_man_coat-1|10011_man_pant-2|10090_man_shoes-0|30046_man_face|50022_man_bag|50007_glasses_head_m-1|50009_man_bag",
		"man|20013_man_hair|20014_man_coatpantshoes|30004_man_face-0|50002_wing_chest_m|50030_handprop_wrist_r"};
	public static SongAttr songAttr = SongAttr.SongAttr_Sing;
    public static bool isAutoPlay = false;
    public static float speedRate = 1;
    public static int[] songAttrValues = new int[] { 1, 1, 1 };
    public static int[] mAttrValues = new int[] { 1, 1, 1 };
    public static int[] scoreLevels = new int[] { 0, 12354, 14664, 14664, 17775 };
    public static int songStar = 1;
    public static bool teachModel = false;

    public static bool newPlayerModel = false;

    public static int[] charm = new int[3] { 10000, 201, 461 };//魅力值
    public static string[] headPath = new string[3] { "file://F:/ForMomo/IOS_20131010/ClientProj/Assets/StreamingAssets/Song/song_10/ui_head_HUA_KUI@2x.png", "file://F:/ForMomo/IOS_20131010/ClientProj/Assets/StreamingAssets/Song/song_10/ui_head_HUA_KUI@2x.png","ui_head_GAO_DA@2x" };
	protected MusicController musicController;
	protected LoadPlayerModel loadPlayerModel;
	/// <summary>
	/// Result slot for the single-clip LoadSoundEffect coroutine; the caller reads it right after
	/// each yield, before the next load overwrites it.
	/// </summary>
	private AudioClip ac;

	void Start(){
		StartCoroutine(Load());
	}
	
	IEnumerator Load(){
        Debug.Log("sceneName=" + sceneName + " songName=" + songName + " songDiff=" + songDiff);
		musicController = FindObjectOfType(typeof(MusicController)) as MusicController;

		Debug.Log("============StartLoad:"+Time.time);

		//Load Song
		LoadSong loadSong = new LoadSong(this,musicController.currMusic);
		// Must finish first, because later steps read DancerAnimationIDs and SampleSet from
		// currMusic.
		yield return StartCoroutine(loadSong.LoadSongBase(songName,songAttrValues,scoreLevels,songDiff,songAttr,songStar));

		Debug.Log("============LoadSongDone:"+Time.time);

        //Load Scene
        LoadScenes loadScenes = new LoadScenes(this,sceneName.StartsWith("NoScene") ? sceneName.Split('-')[1] : sceneName);
		yield return StartCoroutine(loadScenes.LoadDataBase());

        Debug.Log("============LoadSceneDone:" + Time.time);
	
		if(sceneName.StartsWith("NoScene")){
			// Without a stage, dancer slots 0 and 2 lose their animation IDs before the players
			// are instantiated from these IDs.
			musicController.currMusic.DancerAnimationIDs[0] = string.Empty;
			musicController.currMusic.DancerAnimationIDs[2] = string.Empty;
		}
		
		loadPlayerModel = new LoadPlayerModel(this,charactersInfo);
		
		yield return StartCoroutine(loadPlayerModel.InstantiatePlayer(musicController.currMusic.DancerAnimationIDs));

		Debug.Log("============LoadPlayerDone:"+Time.time);

		yield return StartCoroutine(LoadSoundEffect());

		//Destory LoadPanel
		loadPanel.SetActiveRecursively(false);
		Destroy(loadPanel);
		
		LoadOver();	
	}

	private IEnumerator LoadSoundEffect(){
		// Clip names are the lowercased sample set plus a suffix, so "Soft" gives "soft-hitclap".
		yield return StartCoroutine(LoadSoundEffect(musicController.currMusic.SampleSet.ToLower()+"-hitclap"));
		musicController.hitClap = ac;
		
		yield return StartCoroutine(LoadSoundEffect(musicController.currMusic.SampleSet.ToLower()+"-hitfinish"));
		musicController.hitFinish = ac;
		
		yield return StartCoroutine(LoadSoundEffect(musicController.currMusic.SampleSet.ToLower()+"-hitnormal"));
		musicController.hitNormal = ac;
		
		yield return StartCoroutine(LoadSoundEffect(musicController.currMusic.SampleSet.ToLower()+"-hitwhistle"));
		musicController.hitWhistle = ac;

		yield return StartCoroutine(LoadSoundEffect(musicController.currMusic.SampleSet.ToLower()+"-slidertick"));
		musicController.sliderTick = ac;
		
		yield return StartCoroutine(LoadSoundEffect(musicController.currMusic.SampleSet.ToLower()+"-sliderslide"));
		musicController.sliderSlide = ac;
		
		// The miss clip has no sample-set prefix.
		yield return StartCoroutine(LoadSoundEffect("miss"));
		musicController.missClip = ac;
	}

	private IEnumerator LoadSoundEffect(string clipName){
		
        string soundEffectPath = AssetsDirectory.GetPath(songName + "/" + clipName + ".wav", LoadType.Song);
		// A missing file and a WWW error both fall back to the built-in clip of the same name
		// under Resources/Audio/General.
		if(AssetsDirectory.isExists(soundEffectPath)){
			WWW www = new WWW (soundEffectPath);
			www.threadPriority = ThreadPriority.Low;
			yield return www;
			
			if (string.IsNullOrEmpty(www.error)) {
				ac = www.GetAudioClip (false,false);
			} else {
				ac = (AudioClip)Resources.Load("Audio/General/" + clipName);
			}
			www = null;
		}else {
			ac = (AudioClip)Resources.Load("Audio/General/" + clipName);
		}
	}
	
	protected virtual void LoadOver(){
		// Thresholds are set only while fantastic is not yet positive, so values already set
		// elsewhere are kept; the three difficulties differ only in goodfect.
		if(BaseNode.fantastic <= 0){
			switch(musicController.currMusic.songDiff){
			case SongDiff.Diff_Easy:
				BaseNode.fantastic = 0.97f;
				BaseNode.perfect = 0.9f;
				BaseNode.goodfect = 0;
				MoveNode.releaseErrorTime = 0.26f;
				break;
			case SongDiff.Diff_Normal:
				BaseNode.fantastic = 0.97f;
				BaseNode.perfect = 0.9f;
				BaseNode.goodfect = 0.5f;
				MoveNode.releaseErrorTime = 0.26f;
				break;
			case SongDiff.Diff_Hard:
				BaseNode.fantastic = 0.97f;
				BaseNode.perfect = 0.9f;
				BaseNode.goodfect = 0.8f;
				MoveNode.releaseErrorTime = 0.26f;
				break;
			}
		}
		
		
		// The dancers created during Load are handed over before the MusicController starts.
		musicController.allPlayersBase = loadPlayerModel.allPlayersBase;
		
		// Teaching mode skips MusicController.LoadOver and shows a teach panel instead, choosing
		// the prefab by MusicController.useAttribute.
		if(!teachModel){
			musicController.LoadOver();
		}else{
			GameObject gtp = (GameObject)Resources.Load(MusicController.useAttribute?"Prefabs/General/TeachPanel":"Prefabs/General/TeachPanelNoAttr");
			GameObject ggtp = (GameObject)Instantiate(gtp);
			ggtp.transform.parent = musicController.transform.parent;
			ggtp.transform.localPosition = Vector3.back * 10;
			ggtp.transform.localScale = Vector3.one * 1.2f;
			TeachControl tc = ggtp.GetComponent<TeachControl>();
			tc.ActivePanel();
		}

		// The loading-done notice goes out only outside the editor.
		if(!Application.isEditor){
			MyUIKit.loadingDone(Application.loadedLevelName);
		}
	}
	
	//Resetrt
	public void ReloadDance(){
		// The static settings survive the level reload, so the same song, scene and avatars load
		// again.
		Application.LoadLevel("Dance");
	}
	
	public void SetLoadScene(string name){
		sceneName = name;
	}
	
	public void SetSongName(string name){
		songName = name;
	}

	public void SetAvatar(string[] charactersInfo){
		LoadManager.charactersInfo = charactersInfo;
	}

	public void SetAvatar(string charactersInfo,int i){
		LoadManager.charactersInfo[i] = charactersInfo;
	}

	public void SetSongDiff(string diff){
		// Matching is exact and lowercase; any other string keeps the previous difficulty.
		switch(diff){
		case "easy":
			songDiff = SongDiff.Diff_Easy;
			break;
		case "normal":
			songDiff = SongDiff.Diff_Normal;
			break;
		case "hard":
			songDiff = SongDiff.Diff_Hard;
			break;
		}
	}

	public void SetPerfreAttr(string attr){
		// Unrecognised values keep the previous attribute.
		switch(attr){
		case "sing":
			songAttr = SongAttr.SongAttr_Sing;
			break;
		case "dance":
			songAttr = SongAttr.SongAttr_Dance;
			break;
		case "show":
			songAttr = SongAttr.SongAttr_Show;
			break;
		}
	}

	public void SetScoreLevel(string value){
		// Values fill scoreLevels from index 0, so "0|100|200" sets the first three; at most five
		// values fit, and each must be an integer.
		string[] tmps = value.Split('|');
		for(int i=0;i<tmps.Length;i++){
			string tmp = tmps[i];
			scoreLevels[i] = System.Convert.ToInt32(tmp);
		}
	}

	public void SetPersonAttrValue(string value){
		// Same format, into songAttrValues, which has three slots.
		string[] tmps = value.Split('|');
		for(int i=0;i<tmps.Length;i++){
			string tmp = tmps[i];
			songAttrValues[i] = System.Convert.ToInt32(tmp);
		}
	}
}
