/*
 * Drives the dance scene. It attaches the camera and effect objects once the stage loads, builds
 * characters from a config string, and handles string-parameter calls for music, pause, climax
 * mode and exit. There is one generator per dancer plus an avatar generator. When three dancer
 * finish events have arrived, the preview camera clips play in shuffled order and character bases
 * unload five seconds later. On Android and iPhone, Start reports loading done through MyUIKit. On
 * other platforms it feeds a built-in config and starts a timed test sequence. Pause and resume
 * set the speed of every animation state on the dancers and the camera rig.
 */
using UnityEngine;

public class MainGameController : MonoBehaviour {

	public Player3DModelGenareator[] danceCharactersGenerators;
	public GameObject previewCameraGameObject;
	private AnimationQueuePlay cameraAnimation = null;
	private GameObject fxClimax = null;
	private GameObject fxNormal = null;
	public Player3DModelGenareator avatarCharaceterGenerator;
	private SceneLoader stageLoader;

	private void Awake() {
		stageLoader = GetComponent<SceneLoader>();
		// Without a SceneLoader the stage setup runs immediately in Awake; otherwise it runs when
		// the loader's finish event fires.
		if (stageLoader != null)
		{
			stageLoader.OnStageLoadFinished += afterStageLoaded;
		}
		else
		{
			afterStageLoaded();
		}
		
	}

	/// <summary>
	/// The test sequence shows the avatar playing "win3" and calls MusicReady five seconds later.
	/// </summary>
	private void test(){
		ShowCharacterAnim("win3");
		Invoke("test2", 5);
	}

	private void test2(){
		MusicReady(string.Empty);
	}

	/// <summary>
	/// Hides every dancer and shows only the avatar playing the named clip.
	/// </summary>
	private void ShowCharacterAnim(string anim)
	{
		foreach (Player3DModelGenareator generator in danceCharactersGenerators)
		{
			if (generator.Character != null)
				{
					generator.Character.SetActiveRecursively(false);
				}
		}

		if (avatarCharaceterGenerator.Character != null)
		{
			avatarCharaceterGenerator.Character.SetActiveRecursively(true);
			avatarCharaceterGenerator.Character.animation.Play(anim);
		}
	}

	private void Start() {
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			MyUIKit.loadingDone(Application.loadedLevelName);
		}
		else
		{
			string param = "animationskeleton_dance03_feng_chr01_2-55|woman|20010_woman_hair-0|20011_woman_coatpant-0|20012_woman_shoes-0|30001_woman_face-0|50001_wing_chest_m;animationskeleton_dance03_feng_chr02_2-55|man|20013_man_hair|20014_man_coatpantshoes|30022_man_face|50001_wing_chest_m;animationskeleton_dance03_feng_chr03_2-55|man|20007_man_hair-0|20008_man_coat|20009_man_pantshoes|30004_man_face-0|50003_mask_head_m";
				GenerateCharacters(param);
				Invoke("test", 10);
		}
		// All the handlers share this counter, so the block runs once, on the third finish event
		// from any generator, even if more events follow.
		int loadedCharacterCount = 0;
		foreach (Player3DModelGenareator generator in danceCharactersGenerators)
		{	
			generator.OnCharacterFinished+=delegate {
				loadedCharacterCount++;
				if (loadedCharacterCount == 3)
				{
					ShowPreviewAnimation(string.Empty);
					if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
						UIKitAdapter.onLoadCharacterFinished();
					Invoke("unloadAllCharacterBase", 5);
				}
			};
		}
	}

	private void unloadAllCharacterBase(){
		Debug.Log("unloadAllCharacterBase");
		foreach (Player3DModelGenareator generator in danceCharactersGenerators)
		{
			generator.UnloadCurrentCharacterBase();
		}
		
	}

	public void ShowPreviewAnimation(string param){
		// PlayQueued chains the three preview clips, so they play back to back in the shuffled
		// order.
		int[] rs = shuffle(new int[]{1,2,3});
		foreach (int i in rs)
		{
			Debug.Log(i);
			previewCameraGameObject.animation.PlayQueued("Preview_0" + i.ToString());
		}
	}

	public void GenerateCharacters(string param){
		// Config i goes to generator i, so the configs must not outnumber the generators.
		string[] configs = param.Split(';');

		for (int i = 0; i < configs.Length; i++)
		{
				this.danceCharactersGenerators[i].GeneratorCharacter(configs[i]);
		}

		// The part from the first '|' is kept, including that character. "anim|woman|hair" becomes
		// "|woman|hair", and SetExtraAvatar turns it into "man|woman|hair".
		string partconfig = configs[0].Substring(configs[0].IndexOf("|"));
		SetExtraAvatar(partconfig);
	}

	public void MusicReady(string param)
	{
		foreach (Player3DModelGenareator generator in danceCharactersGenerators)
		{
			if (generator.Character != null)
		{
					generator.Character.SetActiveRecursively(true);
					generator.Character.animation.Stop();
		}
		}
		avatarCharaceterGenerator.Character.SetActiveRecursively(false);
	}

	public void MusicStart(string param)
	{
		_musicStart();
	}

	public void PauseGame(string param){
		// "1" pauses the game; any other value resumes it.
		if (param.Equals("1"))
			_gamePause();
		else
			_gameResume();
	}

	public void OnMiss()
	{
		danceCharactersGenerators[0].ShowMiss();
	}

	public void ClimaxModeChanged(string param)
	{
		// "1" shows the climax effects and hides the normal ones; any other value does the
		// reverse. Tagged objects not found at stage load are skipped.
		bool isClimax = param.Equals("1");
		if (fxClimax != null)
		{
			fxClimax.SetActiveRecursively(isClimax);
		}
		if (fxNormal != null)
		{
			fxNormal.SetActiveRecursively(!isClimax);
		}
	}
	public void SetExtraAvatar(string param){
		if (avatarCharaceterGenerator != null)
		{
			// A new handler is added on each call. It keeps the avatar hidden after generation
			// until ShowCharacterAnim reveals it.
			avatarCharaceterGenerator.OnCharacterFinished+=delegate {
				avatarCharaceterGenerator.Character.SetActiveRecursively(false);
			};	
			avatarCharaceterGenerator.GeneratorCharacter("man" + param);
		}
	}

	public void GameExit(string param)
	{
		// Dancers from index 1 on are hidden, and the first dancer stays visible.
		for (int i = 1; i < danceCharactersGenerators.Length; i++)
		{
			if (danceCharactersGenerators[i].Character != null)
				danceCharactersGenerators[i].Character.SetActiveRecursively(false);
		}
		
		// The bundle cache is cleared first. Then the first dancer, if it has a character, calls
		// updateCachedBundles, and only after that are unused bundles unloaded.
		CharacterGenerator.ClearBundleCache();
		for (int i = 0; i < 1; i++)
		{
			if (danceCharactersGenerators[i].Character != null)
			danceCharactersGenerators[i].updateCachedBundles();
		}
		CharacterGenerator.UnloadUnusedBundles();
		SceneLoader.UnloadAssetbundles();
	}

	private void _musicStart(){
		foreach (Player3DModelGenareator generator in danceCharactersGenerators)
		{
			if (generator.Character != null)
			{
				string danceClipName = "startDance";
				// Each dancer needs a clip named startDance. If it is missing, the error is logged
				// and that dancer does not start.
				AnimationClip clip = generator.Character.animation.GetClip(danceClipName);
				Debug.Log(clip);
				if (clip != null)
				{
					generator.Character.animation.clip = clip;
					generator.Character.animation.Play();
				}
				else
				{
					Debug.Log("[Error]animation(" + danceClipName + ") not exist");
				}
			}
		}

		// The main camera is reparented to the object tagged CameraAnimation with a yaw of 270,
		// and a new AnimationQueuePlay is added on each call.
		GameObject animRoot = GameObject.FindGameObjectWithTag("CameraAnimation");
		if (animRoot != null)
		{
			Camera.main.transform.parent = animRoot.transform;
			Camera.main.transform.localPosition = Vector3.zero;
			Camera.main.transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));
			cameraAnimation = animRoot.AddComponent<AnimationQueuePlay>();
			cameraAnimation.PlayQueue();
		}
		else
		{
			Debug.Log("[Error]CameraAnimation was null...");
		}
	}

	private void _gamePause(){

		if (danceCharactersGenerators != null)
		{
			foreach (Player3DModelGenareator generator in danceCharactersGenerators)
			{
			if (generator.Character != null)
			{
				// Speed 0 freezes each state without resetting its time, so _gameResume continues
				// from the same frame.
				foreach (AnimationState state in generator.Character.animation){
					state.speed = 0;
				}
			}
		}
		}
			

		if (cameraAnimation != null)
		{
			foreach (AnimationState ast in cameraAnimation.animation)
			{
				ast.speed = 0;
			}
		}
	}

	private void _gameResume(){
		if (danceCharactersGenerators != null)
		{
			foreach (Player3DModelGenareator generator in danceCharactersGenerators)
			{
			if (generator.Character != null)
			{
				foreach (AnimationState state in generator.Character.animation){
					state.speed = 1;
				}
			}
		}
		}
		

		if (cameraAnimation != null)
		{
			foreach (AnimationState ast in cameraAnimation.animation)
			{
				ast.speed = 1;
			}
		}
	}

	/// <summary>
	/// Swaps each position, in place, with a random position anywhere in the array, and returns the
	/// same array.
	/// </summary>
	private int[] shuffle(int[] arr){
		for (int i = 0; i < arr.Length; i++)
		{
			int targetIndex = Random.Range(0, arr.Length);
			int temp = arr[i];
			arr[i] = arr[targetIndex];
			arr[targetIndex] = temp;
		}
		return arr;
	}

	private void afterStageLoaded(){
		// Attaches the main camera to the preview rig and stops its animation until the characters
		// are ready. It looks up the effect objects by tag and starts in normal mode.
		Camera.main.transform.parent = previewCameraGameObject.transform;
		Camera.main.transform.localPosition = Vector3.zero;
		Camera.main.transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));
		previewCameraGameObject.animation.Stop();
		fxClimax = GameObject.FindGameObjectWithTag("FX_Climax");
		fxNormal = GameObject.FindGameObjectWithTag("FX_Normal");
		if (fxClimax != null)
		{
			fxClimax.SetActiveRecursively(false);
		}
		if (fxNormal != null)
		{
			fxNormal.SetActiveRecursively(true);
		}
	}
}
