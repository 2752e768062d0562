/*
 * Runs the dance stage from loading to results. Awake sizes the UI camera, hooks the stage loader
 * and picks up any pending replay. Start attaches handlers to the music controller and the
 * countdown, then asks the music controller to load the song. Update holds the loading screen
 * until the characters, the mp3 and the stage are ready, then shows the song cover; timed Invoke
 * calls then start the countdown, and Update starts the music offsetTime after the countdown
 * begins. Pause, resume and return-home stop and restart the music, the tweens and the dancer and
 * camera animation speeds, while static fields carry song, dressing and replay data across scene
 * loads.
 */
using UnityEngine;

public class MainGameSceneController : MonoBehaviour
{
	
	/// <summary>
	/// Awake reassigns this from the screen width, so the initializer only matters before Awake
	/// runs.
	/// </summary>
	public static bool isiPhoneResolution = true;
	public static bool DebugMode = false;
	/// <summary>
	/// Seconds Update waits after the countdown starts before calling startPlay.
	/// </summary>
	private float offsetTime = 1.0f;
	
	/// <summary>
	/// GenerateCharacters splits this on ';' into one entry per dancer and pairs entry i with
	/// generator i; the default holds three entries. Awake replaces it when DebugMode is set.
	/// </summary>
	public static string charactersDressingInfo = "woman|20006_woman_pantshoes|20013_man_hair|20005_woman_coat|50003_mask_Head_M|30001_woman_face"
											+";man|20007_man_hair|20008_man_coat|20009_man_pantshoes|50003_mask_Head_M;man|20007_man_hair|20008_man_coat|20009_man_pantshoes|50003_mask_Head_M";
	
	/// <summary>
	/// Path without extension; LoadSong appends ".txt", and the music controller derives the image
	/// and mp3 paths from the same base.
	/// </summary>
	public static string songPath = "Begginer/Akb48_Beginner";
	
	public MusicTimeLineController musicController;
	public CountDownTimer countDownTimer;
	public UIPanel gamePanel;
	public UIPanel loadingPanel;
	public GameObject effectPanel;
	public Camera uiCamera;
	public ScoreRecorder scoreRecoder;
	public UISlider musicProgressBar;
	public UISlider loadingProgressBar;
	public GameObject pauseButton;
	public UIPauseController pauseController;
	
	private CharacterGenerator generator;
	private SceneLoader stageLoader;
	public Player3DModelGenareator[] danceCharactersGenerators;
	
	private AnimationQueuePlay cameraAnimation;
	
	private GameObject fxClimax;
	private GameObject fxNormal;
	
	private bool gamePaused = false;
	
	private bool testOn = false;
	
	public bool isReplaying = false;
	
	public GameObject previewCameraGameObject;
	
	/// <summary>
	/// ShowReplay sets this before reloading the scene, and the next Awake consumes and clears it,
	/// so only that one load replays.
	/// </summary>
	public static string replayInfo;
	
	/// <summary>
	/// Counts OnCharacterFinished callbacks; at 3 loading is complete, and Update then sets it to 4
	/// so the cover sequence runs only once.
	/// </summary>
	private int loadedCharacterCount = 0;
	
	/// <summary>
	/// Last step of the cover sequence: removes the loading panel and starts the countdown, whose
	/// onstart handler from Start begins the dance.
	/// </summary>
	public void gameStart()
	{
		if(loadingPanel!=null)
		{
			Destroy(loadingPanel.gameObject);
		}
		loadingPanel = null;
		countDownTimer.StartTimer();
	}
	
	/// <summary>
	/// Runs 3.5 s after showMusicCover and swaps the cover tween's from and to colors so the same
	/// TweenColor plays the other way; gameStart follows half a second later.
	/// </summary>
	private void delayStart()
	{
		
		TweenColor tw = musicController.musicCover.GetComponent<TweenColor>();
		Color tmp = tw.from;
		tw.from = tw.to;
		tw.to= tmp;
		tw.Reset();
		tw.enabled = true;
		Invoke("gameStart",0.5f);
	}
	
	public void showMusicCover()
	{
		// The int overload of Random.Range excludes its upper bound, so 1 to 3 are drawn; the loop
		// redraws until the second queued clip differs, e.g. 2 then 3, never 2 then 2.
		int animationIndex = Random.Range(1, 4);
		previewCameraGameObject.animation.PlayQueued("Preview_0" + animationIndex);
		int animationIndex2;
		while(true){
			animationIndex2 = Random.Range(1,4);
			if(animationIndex2!=animationIndex){
				previewCameraGameObject.animation.PlayQueued("Preview_0" + animationIndex2);
				break;
			}
		}
		// Gameplay input stays off while the cover shows; the countdown's onstart re-enables it
		// unless replaying.
		gamePanel.enabled = false;
		musicController.musicCover.active = true;
		Invoke("delayStart",3.5f);
	}
	
	/// <summary>
	/// Setting every animation state's speed to 0 freezes it in place, so gameResume can continue
	/// it by restoring speed 1.
	/// </summary>
	public void gamePause()
	{
		musicController.PauseGame();
		if(danceCharactersGenerators!=null)
		{
			foreach(Player3DModelGenareator generator in danceCharactersGenerators)
			{
				if(generator.Character !=null)
				{
					foreach(AnimationState state in generator.Character.animation)
					{
						state.speed = 0.0f;
					}
				}
			}
		}
		if(cameraAnimation!=null)
		{
			foreach(AnimationState state in cameraAnimation.animation)
			{
				state.speed=0.0f;
			}
		}
		
		
	}
	
	void test()
	{
		testOn=!testOn;
		foreach(Player3DModelGenareator generator in danceCharactersGenerators)
		{
			generator.AddEffect(testOn);
		}
	}
	
	/// <summary>
	/// Reverses gamePause: hides the pause UI, restarts music and tweens, restores dancer and
	/// camera animation speed to 1 and resumes iTween.
	/// </summary>
	public void gameResume()
	{
		Debug.Log("~~~ hide ui");
		
		if (Application.platform == RuntimePlatform.Android
			|| Application.platform == RuntimePlatform.IPhonePlayer)
		{
			UIKitAdapter.playSoundEffect("button_hit.wav");
		}
		pauseController.HidePauseUI();
		musicController.ResumeGame();
		if(danceCharactersGenerators!=null)
		{
			foreach(Player3DModelGenareator generator in danceCharactersGenerators)
			{
				foreach(AnimationState state in generator.Character.animation)
				{
					state.speed = 1.0f;
				}
			}
		}
		if(cameraAnimation!=null)
		{
			foreach(AnimationState state in cameraAnimation.animation)
			{
				state.speed=1.0f;
			}
		}
		
		iTween.Resume();
	}
	
	public void OnPause()
	{
		Debug.Log("~~~game pause");
		if (Application.platform == RuntimePlatform.Android
			|| Application.platform == RuntimePlatform.IPhonePlayer)
		{
			UIKitAdapter.playSoundEffect("button_hit.wav");
		}
		gamePause();
		pauseController.ShowPauseUI();
	}
	
	/// <summary>
	/// The static field outlives Application.LoadLevel, so the reloaded scene's Awake can hand the
	/// per-group miss string to SetReplayData.
	/// </summary>
	public void ShowReplay()
	{
		replayInfo = musicController.saveString;
		Application.LoadLevel("DancingStage");
	}
	
	/// <summary>
	/// Destroys the spawned characters, then unloads static character data and stage asset bundles.
	/// </summary>
	void UnloadDataToFreeMemory()
	{
		if(danceCharactersGenerators!=null)
		{
			foreach(Player3DModelGenareator generator in danceCharactersGenerators)
			{
				generator.DestroyCurrentCharacter();
			}
		}
		
		
		CharacterGenerator.UnloadAllStaticData();
		SceneLoader.UnloadAssetbundles();
		
	}
	
	/// <summary>
	/// In a mobile build with more than two levels the native side handles the exit; otherwise the
	/// generators and camera are nulled first, so gameResume's null checks skip them and only
	/// music, UI and tweens resume.
	/// </summary>
	public void ReturnHome(GameObject obj)
	{
		if (Application.platform == RuntimePlatform.Android
			|| Application.platform == RuntimePlatform.IPhonePlayer)
		{
			UIKitAdapter.playSoundEffect("button_back.mp3");
		}
		UnloadDataToFreeMemory();
		if(Application.platform == RuntimePlatform.IPhonePlayer
			|| Application.platform == RuntimePlatform.Android)
		{
			if(Application.levelCount > 2)
			{
				UIKitAdapter.onExitGame();
			}else
			{
				danceCharactersGenerators = null;
				cameraAnimation = null;
				gameResume();
			}
		}
		else
		{
			danceCharactersGenerators = null;
			cameraAnimation = null;
			gameResume();
		}
	}
	
	void Awake()
	{
		Debug.Log("~~~Application.levelCount: " + Application.levelCount);
		// In a mobile build with more than two levels, reports this level's load to the native
		// side.
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			if(Application.levelCount > 2)
			{
				MyUIKit.loadingDone(Application.loadedLevelName);
			}
		}
		// -1 leaves the frame rate at the platform default.
		Application.targetFrameRate = -1;
		// Screens up to 480 pixels wide get orthographic size 2, wider Android screens 1.3 and all
		// others 1; e.g. a 1024-wide desktop screen uses 1.
		isiPhoneResolution = (Screen.width <= 480);
		if(isiPhoneResolution)
		{
			uiCamera.orthographicSize = 2;
		}
		else
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				uiCamera.orthographicSize = 1.3f;
			}
			else
			{
				uiCamera.orthographicSize = 1;
			}
		}
		
		fxClimax = GameObject.Find("_climaxEffects");
		fxNormal = GameObject.Find("_normalEffects");
		
		// With a SceneLoader on the parent, camera setup waits for its load event; without one it
		// runs at once, and Update then treats the stage as loaded.
		stageLoader = transform.parent.gameObject.GetComponent<SceneLoader>();
		if(stageLoader!=null)
		{
			stageLoader.OnStageLoadFinished+=new SceneLoader.OnStageLoadFinishedDelegate(afterStageLoaded);
		}
		else
		{
			afterStageLoaded();
		}
		
		if(effectPanel!=null)
		{
			effectPanel.gameObject.SetActiveRecursively(false);
		}
		
		
		if( musicController == null ){
			musicController = Camera.main.GetComponentInChildren<MusicTimeLineController>();
		}
		
		if( DebugMode ){
			charactersDressingInfo = "man|10087_man_hair-0|10088_man_coat-0|10089_man_pant-0|10090_man_shoes-0|30004_man_face-0;man|20013_man_hair|20014_man_coatpantshoes|30022_man_face|50001_wing_chest_m;man|20007_man_hair-0|20008_man_coat|20009_man_pantshoes|30004_man_face-0|50003_mask_head_m";
		}
		
		if(replayInfo!=null){
			musicController.SetReplayData(replayInfo);
			isReplaying = true;
			replayInfo = null;
		}
	}
	
	/// <summary>
	/// Puts the main camera on the preview rig at zero offset with a 270 degree yaw, then looks the
	/// effect groups up again after the stage load and shows only the normal ones.
	/// </summary>
	void afterStageLoaded()
	{
		Camera.main.transform.parent = previewCameraGameObject.transform;
		Camera.main.transform.localPosition = Vector3.zero;
		Camera.main.transform.localRotation = Quaternion.Euler(new Vector3(0,270,0));
		previewCameraGameObject.animation.Stop();
		fxClimax = GameObject.Find("_climaxEffects");
		fxNormal = GameObject.Find("_normalEffects");
		if(fxClimax!=null)
		{
			fxClimax.SetActiveRecursively(false);
		}
		if(fxNormal!=null)
		{
			fxNormal.SetActiveRecursively(true);
		}
	}
	
	/// <summary>
	/// Hooked to onMusicParseOver because the animation IDs come from the parsed song; both arrays
	/// need at least as many entries as the dressing string has.
	/// </summary>
	void GenerateCharacters()
	{
		string[] dancerAnimations = musicController.currentSong.DancerAnimationIDs;
		string[] dressingInfos = charactersDressingInfo.Split(';');
		for(int i=0;i<dressingInfos.Length;i++)
		{
			danceCharactersGenerators[i].GeneratorCharacter(dancerAnimations[i]+"|"+dressingInfos[i]);
		}
	}
	
	/// <summary>
	/// Joins scene name, song path, dressing and miss string with '&amp;' for the native save call.
	/// </summary>
	string GetReplayData(string musicData)
	{
		return SceneLoader.current.SceneName + "&" + songPath + "&" + charactersDressingInfo + "&" + musicData;
	}
	
	bool played;
	float delta;
	
	bool debugDontLoadNPC = false;
	
	/// <summary>
	/// Handlers are attached before LoadSong at the end so no event fires unheard; played starts
	/// true so Update cannot start music before the countdown.
	/// </summary>
	void Start()
	{
		
		pauseButton.SetActiveRecursively(false);
		played = true;
		
		foreach(Player3DModelGenareator gen in danceCharactersGenerators)
		{
			gen.OnCharacterFinished += delegate() {
				loadedCharacterCount ++;
				if(loadedCharacterCount == 3)
				{
					// The third finished character forces the loading display to 100.
					loadingProgress.text = ""+100;
					loadingProgressBar.sliderValue = 1f;
				}
			};
		}
		if(!debugDontLoadNPC)
		{
			musicController.onMusicParseOver+=new MusicTimeLineController.onMusicParseOverDelegate(GenerateCharacters);
		}
		musicController.onModeChang+=new MusicTimeLineController.onModeChangedDelegate(
			delegate(bool mode) {
				if(fxClimax!=null)
				{
					fxClimax.SetActiveRecursively(mode);
				}
				if(fxNormal!=null)
				{
					fxNormal.SetActiveRecursively(!mode);
				}
				if(effectPanel!=null)
				{
					effectPanel.SetActiveRecursively(mode);
				}
		});
		musicController.onMusicFinished+= new MusicTimeLineController.onMusicFinishedDelegate(
			delegate() {
				Debug.Log("~~~good: " + scoreRecoder.good + ", perfect: " + scoreRecoder.perfect + ", miss: " + scoreRecoder.miss);
				// Blocks input, encodes misses and, in mobile builds with more than two levels,
				// sends the combined replay string to the native side before showing results.
				gamePanel.enabled = false;
				string tmp = musicController.SavePlayedGame();
				string replayData = GetReplayData(tmp);
				Debug.Log("~~~ready to save replayData: " + replayData);
				
				if(Application.platform == RuntimePlatform.IPhonePlayer
					|| Application.platform == RuntimePlatform.Android)
				{
					if(Application.levelCount > 2)
					{
						UIKitAdapter.onSaveMainGameReplayData(replayData);
					}
				}

			
				scoreRecoder.ShowFinalResult();
		});
		countDownTimer.onstart+= new CountDownTimer.onstartDelegate(
			delegate() {
			
				// Clearing played starts the offsetTime delay in Update; a replay keeps gamePanel
				// disabled.
				played = false;
				if(!isReplaying){
					gamePanel.enabled = true;
				}
				foreach(Player3DModelGenareator gen in danceCharactersGenerators){
					
					if(gen.Character!=null){
						string animationName = "startDance";
						AnimationClip danceStart = gen.Character.animation.GetClip(animationName);
						Debug.Log(danceStart);
						if(danceStart!=null)
						{
							gen.Character.animation.clip = danceStart;
							gen.Character.animation.Play();
						}
						else
						{
							Debug.Log("animation(" + animationName + ") not exist");
						}
					}
				}
				// A stage object tagged CameraAnimation takes the camera, and the
				// AnimationQueuePlay added to it becomes the reference that gamePause and
				// gameResume adjust.
				GameObject obj = GameObject.FindGameObjectWithTag("CameraAnimation");
				if(obj!=null)
				{
					Camera.main.transform.parent = obj.transform;
					Camera.main.transform.localPosition = Vector3.zero;
					Camera.main.transform.localRotation = Quaternion.Euler(new Vector3(0,270,0));
					cameraAnimation = obj.AddComponent<AnimationQueuePlay>();
					cameraAnimation.PlayQueue();
				}
				
				pauseButton.SetActiveRecursively(true);
				Debug.Log("game start~");
		});
		
		musicProgressBar.sliderValue = 0;
		scoreRecoder.ResetCombo();
		
		loadingPanel.enabled = true;
		loadingProgress = loadingPanel.GetComponentInChildren<UILabel>();
		loadingProgressBar = loadingPanel.GetComponentInChildren<UISlider>();
		loadingLabel = loadingPanel.GetComponentInChildren<UILabel>();
		musicController.LoadSong(songPath);
	}
	
	private UILabel loadingProgress;
	private UILabel loadingLabel;
	
	void Update()
	{
		bool coverShown = false;
		
		// The cover appears once all three characters, or the debugDontLoadNPC flag, plus the mp3
		// and the stage are done.
		if(debugDontLoadNPC || loadedCharacterCount == 3)
		{
			if(musicController.mp3LoadFinished && ((stageLoader!=null && stageLoader.loadFinished) || stageLoader ==null))
			{
				if(loadingPanel!=null)
				{
					loadingPanel.gameObject.SetActiveRecursively(false);
				}
				showMusicCover();
				debugDontLoadNPC = false;
				loadedCharacterCount = 4;
				coverShown = true;
			}
		}
		if(!coverShown && loadingPanel!=null && loadingPanel.enabled && loadingProgressBar.sliderValue <1)
		{
			// Music weighs a quarter and each character 1/4.5; e.g. music at 0.5 and three
			// characters at 0.5 give 0.125 + 1.5/4.5 ≈ 0.46, so the label shows 45 plus 3 per
			// finished character.
			float progressValue = musicController.GetMusicLoadingProgress()/4;
			
			foreach(Player3DModelGenareator gen in danceCharactersGenerators)
			{
				progressValue+=gen.GetLoadingProgress()/4.5f;
			}
			
			loadingProgress.text = "" + (int)(progressValue*100+loadedCharacterCount*3);
			loadingProgressBar.sliderValue = progressValue;
		}
		
		if(!played){
			// delta is never reset, so the music starts only once after the countdown.
			delta += Time.deltaTime;
			if (delta > offsetTime){
				musicController.startPlay();
				played = true;
			}
		}
		
		if(musicController.isPlaying){
			// Adds the fraction of the song elapsed this frame, e.g. 1/60 s of a 120 s song adds
			// about 0.00014.
			musicProgressBar.sliderValue += Time.deltaTime/musicController.currentSong.musicTime;
		}
	}
	
}
