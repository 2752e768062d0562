/*
 * Loads a song and plays its note timeline against the audio. LoadSong builds a platform-specific
 * URL; the coroutine parses the text into a Song, raises onMusicParseOver, then loads the cover
 * images and the mp3, setting mp3LoadFinished and drawing climax markers once the clip arrives.
 * While playing, Update dispatches each tune group DanceWidget.musicBPS seconds ahead of its time
 * to climax or normal widgets and raises onMusicFinished at the end. ClimaxMode swaps the visible
 * widget set and notifies listeners; SavePlayedGame and SetReplayData encode and replay misses.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof (AudioSource))]
public class MusicTimeLineController : MonoBehaviour
{
	public static bool isCheckByTime = true;
	public event onModeChangedDelegate onModeChang;
	public delegate void onModeChangedDelegate(bool mode);
	public event onMusicFinishedDelegate onMusicFinished;
	public delegate void onMusicFinishedDelegate();
	public event onMusicParseOverDelegate onMusicParseOver;
	public delegate void onMusicParseOverDelegate();
	
	public UIPanel	gamePanel;
	public DanceWidget[] danceWidgets;
	public DWNormalNode[] normalModeDanceNode;
	public UISprite climaxProgressSprite;
	public UISprite sIconSprite;
	
	public static float playingTime;
	public bool isPlaying = false;
	public GameObject musicCover;
	//显示歌曲封面
	private static string songDirPath;
	[HideInInspector]
	public AudioSource musicSource;
	public AudioClip audioMiss;
	public AudioClip audioSuccess;
	
	private int playedTunesCount;
	/// <summary>
	/// Each element is one group of tunes spawned together; element [0]'s TuneTime decides when the
	/// group goes out.
	/// </summary>
	private List<MusicTune[]> tuneTimeLine;
	private LineHelper lineHelper;
	public Song currentSong;
	private WWW www;
	
	private MusicTune[] nextTunes;
	private float[] nextClimax;
	public bool mp3LoadFinished;
	private MainGameSceneController mainController;
	/// <summary>
	/// Index of the group after nextTunes; startPlay and playNextTunes post-increment it.
	/// </summary>
	private int currentTuneIndex;

	
	[SerializeField]
	private bool climaxMode = false;
	
	public bool ClimaxMode
	{
		get
		{
			return climaxMode;
		}
		
		set
		{
			climaxMode = value;

			foreach(DanceWidget widget in danceWidgets)
			{
				widget.SetWidgetVisible(value);
			}
			
			foreach(DWNormalNode normalWidget in normalModeDanceNode)
			{
				normalWidget.SetWidgetVisible(!value);
			}
			
			if(onModeChang!=null)
			{
				onModeChang(value);
			}
			
			// The phase advances only for switches during playback, so the initial false set in
			// Start is not counted.
			if((currentSong != null) && isPlaying)
				currentSong.currentPhase ++;
			
			// Relies on mainController from Awake; every switch empties the emotion meter.
			mainController.scoreRecoder.emotionProgress = 0;
		
		}
	}
	
	public void UpdateEmotionProgressBarValue(float val)
	{
		foreach(DWNormalNode normalWidget in normalModeDanceNode)
			{
				if(normalWidget.progressSprite != null)
				{
					normalWidget.progressSprite.fillAmount = val;
				}
				// The burn effect shows at a full bar (val >= 1) and only outside climax mode.
				if(normalWidget.burnEffect != null && !ClimaxMode)
				{
					normalWidget.burnEffect.SetActiveRecursively(val >= 1);
				}
			}
	}
	
	public void PauseGame()
	{
		isPlaying = false;
		// Pausing the tweeners under gamePanel freezes widgets mid-animation alongside the audio.
		foreach(UITweener panel in gamePanel.gameObject.GetComponentsInChildren<UITweener>())
		{
			panel.Pause = true;
		}
		musicSource.Pause();
	}
	
	public void ResumeGame()
	{
		musicSource.Play();
		isPlaying = true;
		
		
		foreach(UITweener panel in gamePanel.gameObject.GetComponentsInChildren<UITweener>())
		{
			panel.Pause = false;
		}

	}
	
	public void startPlay()
	{
		// Takes the first group, leaving currentTuneIndex at 1, one past the group being waited
		// on.
		if(currentTuneIndex < currentSong.tunesLine.Count)
		{
			nextTunes = tuneTimeLine[currentTuneIndex++];
		}
		isPlaying = true;
		musicSource.Play();
	}
	
	private void modeChange()
	{
		ClimaxMode = !ClimaxMode;
	}
	
	void destroyThis(TweenPosition tween){
		Destroy(tween.gameObject);
	}
	
	void Awake()
	{
		Debug.Log(Application.persistentDataPath);
		// Needs an object tagged MainScript that carries MainGameSceneController.
		mainController = GameObject.FindGameObjectWithTag("MainScript").GetComponent<MainGameSceneController>();
		// Each case yields a URL the WWW class can read: plain file URLs on editor and iPhone, and
		// a jar URL into the Android package.
		switch(Application.platform)
		{
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.OSXEditor:
			{
				songDirPath = "file://" + Application.dataPath + "/StreamingAssets/Songs/";
				break;
			}
			case RuntimePlatform.IPhonePlayer:
			{
				songDirPath = "file://" + Application.dataPath + "/Raw/Songs/";
				break;
			}
			case RuntimePlatform.Android:
			{
				songDirPath = "jar:file://" + Application.dataPath + "!/assets/Songs/";
				break;
			}
		}
		lineHelper = this.GetComponent<LineHelper>();
		musicSource = GetComponent<AudioSource>();
		isPlaying = false;
		
		musicCover.active = false;
	}
	
	private bool is1_4Speed = true;
	
	public void LoadSong(string songPath)
	{
		// The extensionless path is kept so the coroutine can append ".png", "_Cover.png",
		// "_Title.png" and ".mp3" to the same base.
		musicConfigFilePath = songPath;
		string filePath = songDirPath + songPath + ".txt";
		StartCoroutine(loadSong(filePath));
	}
	
	private string musicConfigFilePath;
	
	void Start()
	{
		foreach(DanceWidget widget in danceWidgets)
		{
			widget.SetWidgetVisible(false);
			widget.audioMiss = audioMiss;
			widget.audioSuccess = audioSuccess;
		}
		foreach(DWNormalNode normalWidget in normalModeDanceNode)
		{
			normalWidget.SetWidgetVisible(false);
			normalWidget.audioMiss = audioMiss;
			normalWidget.audioSuccess = audioSuccess;
		}
		ClimaxMode = false;
}
	
	private System.Collections.IEnumerator loadSong(string filePath)
	{
		WWW www = new WWW(filePath);
		yield return www;
		if(www.error == null)
		{
			currentSong = SongParser.getInstance().parseSong(www.text);
			tuneTimeLine = currentSong.tunesLine;
			Debug.Log(tuneTimeLine.Count);
			// Fires before images and audio load, so listeners can build characters while the mp3
			// downloads.
			if(onMusicParseOver!=null)
			{
				onMusicParseOver();
			}
			StartCoroutine(loadTextrue(songDirPath+musicConfigFilePath+".png",musicCover.GetComponent<UITexture>()));
			StartCoroutine(loadTextrue(songDirPath+musicConfigFilePath+"_Cover.png", mainController.scoreRecoder.spac2.cdCoverTexture));
			StartCoroutine(loadTextrue(songDirPath+musicConfigFilePath+"_Title.png", mainController.scoreRecoder.spac2.cdTitleTexture));
			StartCoroutine(loadAudioClip(songDirPath+musicConfigFilePath+".mp3"));
			Debug.Log("start loading audioclip.");
		}
		else
		{
			Debug.LogError(filePath + " not ready");
		}
	}
	
	private System.Collections.IEnumerator loadTextrue(string path, UITexture tex)
	{
		WWW www = new WWW(path);
		www.threadPriority = ThreadPriority.Low;
		yield return www;
		if(www.error == null)
		{
			// Each loaded texture gets its own new material using the Unlit/Transparent Colored
			// shader.
			Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
			mat.mainTexture = www.texture;
			tex.material = mat;
		}else{
			Debug.LogError(path + " not found");
		}
		
	}
	
	private System.Collections.IEnumerator loadAudioClip(string audioPath)
	{
		// Stored in the field rather than a local so GetMusicLoadingProgress can report it.
		www = new WWW (audioPath);
		www.threadPriority = ThreadPriority.Low;
		yield return www;

		if(www.error == null)
		{
			Debug.Log (audioPath);
			musicSource.clip = www.GetAudioClip(true, false);
			// musicTime must be set before updateClimaxProgress, which divides by it.
			currentSong.musicTime = musicSource.clip.length;
			updateClimaxProgress();
			mp3LoadFinished = true;
		}else
		{
			Debug.LogError(audioPath + " not ready");
		}
	}
	
	private void updateClimaxProgress()
	{
		foreach(float[] times in currentSong.climaxTimes)
		{
			UISprite sprite = (UISprite)Object.Instantiate(climaxProgressSprite);
			Vector3 pSpriteScale = climaxProgressSprite.transform.localScale;
			
			sprite.transform.parent = climaxProgressSprite.transform.parent;
			sprite.transform.localRotation = climaxProgressSprite.transform.localRotation;
			// Width and offset are fractions of the template width; e.g. a 100 s song, climax
			// [40,60], template width 200 gives scale 40 and position 80 + Lerp(10,0,0.2) = 88.
			float progressScale = (times[1] - times[0])*pSpriteScale.x/currentSong.musicTime;
			sprite.transform.localScale =  new Vector3(progressScale,pSpriteScale.y, pSpriteScale.z);
			float progressPosition = (times[0])*pSpriteScale.x/currentSong.musicTime+Mathf.Lerp(10,0,(progressScale/pSpriteScale.x));
			sprite.transform.localPosition = new Vector3(progressPosition, 0, 0);
			
			sprite = (UISprite)Object.Instantiate(sIconSprite);
			sprite.transform.parent = climaxProgressSprite.transform.parent;
			sprite.transform.localRotation = climaxProgressSprite.transform.localRotation;
			sprite.transform.localScale =  sIconSprite.transform.localScale;
			sprite.transform.localPosition = new Vector3(progressPosition, 0, 0);
		}
		// The templates are hidden once copies exist for every climax span.
		sIconSprite.enabled = false;
		climaxProgressSprite.enabled = false;
	}
	
	private bool autoPlay;
	string[] replayData;
	/// <summary>
	/// MainGameSceneController.Awake calls this before play; autoPlay makes playNextTunes drive
	/// each widget itself.
	/// </summary>
	public void SetReplayData(string data)
	{
		// Replay data has one '|' field per tune group, an "m" per missed tune: that many of its tunes
		// replay as misses. currentTuneIndex is already one past the group being played, hence the -1.
		replayData = data.Split('|');
		autoPlay = true;
	}
	
	private float tempTime = 0;
	
	private void playNextTunes()
	{
		playedTunesCount++;
		
		foreach (MusicTune tune in nextTunes) 
		{
			// Climax widgets sit in rows of three per tune type; e.g. slot 2 of type 1 uses widget
			// 5.
			int index = tune.WillPlayAtIndex + 3 * (int)tune.Type;
			if(climaxMode)
			{
					
					GameObject obj = (GameObject)Object.Instantiate(danceWidgets[index].gameObject);
					obj.transform.parent = danceWidgets[index].transform.parent;
					obj.transform.localRotation = danceWidgets[index].transform.localRotation;
					obj.transform.localScale = danceWidgets[index].transform.localScale;
					DanceWidget widget = obj.GetComponent<DanceWidget>();
					widget.Play(tune, climaxMode);
					if(autoPlay)
					{
						// Disabling the collider keeps touches from interfering with the replay.
						if(widget.GetComponentInChildren<Collider>()!=null)
						{
							widget.GetComponentInChildren<Collider>().enabled = false;
						}
						float offset = 0;
						// SavePlayedGame ends every group with '|', so the split has a trailing
						// empty field, e.g. "m||" gives three fields for two groups, keeping
						// currentTuneIndex within range.
						if(replayData.Length > currentTuneIndex && System.Array.IndexOf(nextTunes, tune) < replayData[currentTuneIndex - 1].Length)
								offset = -1;
						widget.autoPlay(offset);
					}
			}else
			{
				
				DWNormalNode normalWidget = normalModeDanceNode[tune.WillPlayAtIndex];
				normalWidget.Play(tune, climaxMode);
				if(autoPlay)
				{
					if(normalWidget.GetComponentInChildren<Collider>()!=null)
					{
						normalWidget.GetComponentInChildren<Collider>().enabled = false;
					}
					float offset = 0;
					if(replayData.Length > currentTuneIndex && System.Array.IndexOf(nextTunes, tune) < replayData[currentTuneIndex - 1].Length)
							offset = -1;
					normalWidget.autoPlay(offset);
				}
			}
			
		}
		
		// A null nextTunes stops Update from dispatching further groups.
		if(currentTuneIndex < tuneTimeLine.Count)
		{
			nextTunes = tuneTimeLine[currentTuneIndex++];
		}else
		{
			nextTunes = null;
		}
	}
	
	void changeSpeed()
	{
		is1_4Speed = !is1_4Speed;
		genereateTunes();
	}
	
	/// <summary>
	/// Uses the parsed tunes when present, else builds three-tune groups at i*60/80*speed seconds;
	/// e.g. speed 4 and i = 2 gives 6 s.
	/// </summary>
	void genereateTunes()
	{
		if((currentSong!=null) && currentSong.tunesLine.Count>0)
		{
			tuneTimeLine = currentSong.tunesLine;
		}
		else
		{
			tuneTimeLine = new List<MusicTune[]>();
			int speed = is1_4Speed ? 4:1;
			for(int i = playedTunesCount/speed ; i< musicSource.clip.length*8/6/speed; i++)
			{
				MusicTune tune0 = MusicTune.CreateNormalTune(i*60/80.0f*speed);
				tune0.WillPlayAtIndex = 0;
				tune0.Position = new Vector2(100,200);
				MusicTune tune1 = MusicTune.CreateNormalTune(i*60/80.0f*speed);
				tune1.WillPlayAtIndex = 1;
				tune1.Position = new Vector2(0,0);
				MusicTune tune2 = MusicTune.CreateNormalTune(i*60/80.0f*speed);
				tune2.WillPlayAtIndex = 2;
				tune2.Position = new Vector2(-100,0);
				tuneTimeLine.Add(new MusicTune[]{tune0, tune1, tune2});
			}
		}
		nextTunes = tuneTimeLine[currentTuneIndex++];
	}
	
	public float GetMusicLoadingProgress()
	{
		if(www!=null)
		{
			return www.progress;
		}
		return 0;
	}
	
	void Update()
	{
		if(isPlaying)
		{
			playingTime = musicSource.time;
			// One group at most per frame, sent musicBPS seconds early; once that lead reaches the
			// clip end, isPlaying drops and onMusicFinished fires once.
			if(musicSource.clip.length > 0 && (playingTime + DanceWidget.musicBPS) < musicSource.clip.length){
				if(nextTunes != null && playingTime + DanceWidget.musicBPS >nextTunes[0].TuneTime )
				{
					playNextTunes();
				}
			}else
			{
				isPlaying = false;
				if(onMusicFinished !=null)
				{
					onMusicFinished();
				}
			}
		}
	}
	public string saveString;

	
	/// <summary>
	/// One field per group, an "m" for each tune whose userTime is above 0.5 or below 0; e.g.
	/// userTimes 0.2, 0.7, -1 give "mm|".
	/// </summary>
	public string SavePlayedGame()
	{
		saveString = string.Empty;
		for(int i=0;i < currentSong.tunesLine.Count; i++){
			MusicTune[] tunes = currentSong.tunesLine[i];
			foreach(MusicTune tune in tunes)
			{
				if( tune.userTime > 0.5 || tune.userTime < 0)
				{
					saveString += "m";
				}
			}
			saveString += "|" ;
		}
		return saveString;
	}
}
