/*
 * Runs a repeat-the-tune piano game: a song file becomes a list of four-lane rows, the computer
 * first plays every row over a thumbnail strip, then the player must press the same lanes row by
 * row before the progress bar empties. A finished song flashes the buttons green and loads the
 * next file; a wrong key, an unfinished chord or a timeout costs one of three lives and flashes
 * red. Invoke chains the phases: AutoTerm, playback in Update, PlayerTerm, OnButtonPressed, then
 * LoadNext and DelayLoadNext.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PianoMiniGameController : MonoBehaviour {
	
	public UnityEngine.AudioClip[] pianoClips = null;
	public PGameButton[] buttons = null;
	public UISprite[] thumbnailSprites = null;
	public CountDownTimer timer = null;
	public UISlider timeProgress = null;
	public UISprite levelLabel = null;
    public GameObject pauseButton;
	
    private string songDirPath = string.Empty;
    private bool start = false;
	private int lifeCount = 3;
	/// <summary>
	/// Shared with PGameButton, which shows no wrong-hit sprite while the computer plays.
	/// </summary>
	public static bool autoPlaying = false;
	private List<PianoSongNode[]> song = null;
    public UIPauseController pausePrefab = null;
    public CongratulationController gameFinishedPrefab = null;
	/// <summary>
	/// Number of the next song file to load; Start loads test1 and leaves it at 2.
	/// </summary>
	private int songIndex = 1;
	private float bps = 0.15f;
	private bool timeOverFlag = false;
	private float delta;
	private PianoSongNode[] currentNodes = null;
	private bool timerPauseFlag = true;
	/// <summary>
	/// Row being played or expected; -1 before computer playback so the first step lands on row 0.
	/// </summary>
	private int currentIndex = -1;
    private bool exitGame = false;
	private float levelTime = 10f;
	private int currentLevel = 1;
	private bool errorFlag = false;
	
	public UISprite[] lifeSprite = null;
	private bool _isComputerPlatform = false;
	
	void Awake() {
		
		switch (Application.platform) {
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.OSXEditor:
			songDirPath = "file://" + Application.dataPath + "/StreamingAssets/PianoSongs/";
			break;
			case RuntimePlatform.IPhonePlayer:
			songDirPath = "file://" + Application.dataPath + "/Raw/PianoSongs/";
			break;
			case RuntimePlatform.Android:
			songDirPath = "jar:file://" + Application.dataPath + "!/assets/PianoSongs/";
			break;
		}
        gameFinishedPrefab.gameObject.SetActiveRecursively(false);
        pauseButton.SetActiveRecursively(false);
	}
    #region User control
    /// <summary>
    /// Sets Pause on every tween under the buttons and clears start, which halts playback, the bar
    /// and the timeout check in Update; the pause panel's tweens are restarted.
    /// </summary>
    private void PauseGame() {
        if (!_isComputerPlatform) {
            UIKitAdapter.playSoundEffect("button_hit.wav");
        }
        foreach (PGameButton buttonGo in buttons) {
            UITweener[] uitArr = buttonGo.gameObject.GetComponentsInChildren<UITweener>();
            foreach (UITweener tween in uitArr) {
                tween.Pause = true;
            }
        }
        start = false;
        pausePrefab.ShowPauseUI();
        foreach (UITweener tween in pausePrefab.GetComponentsInChildren<UITweener>()) {
            tween.enabled = true;
            tween.Reset();
        }
    }
    private void ResumeGame() {
        if (!_isComputerPlatform) {
            UIKitAdapter.playSoundEffect("button_hit.wav");
        }
        foreach (PGameButton buttonGo in buttons) {
            UITweener[] uitArr = buttonGo.gameObject.GetComponentsInChildren<UITweener>();
            foreach (UITweener tween in uitArr) {
                tween.Pause = false;
            }
        }
        start = true;
        pausePrefab.gameObject.SetActiveRecursively(false);
    }
    #endregion
	
    // Use this for initialization
	void Start () {
        _isComputerPlatform = Application.platform != RuntimePlatform.Android && Application.platform !=RuntimePlatform.IPhonePlayer;
        
		// The countdown starts 1.5 s later; its onstart enables Update and schedules AutoTerm one
		// more second after that.
		StartCoroutine(loadSong(songDirPath+"test"+ (songIndex++) +".txt"));

		foreach (PGameButton button in buttons) {
			button.onButtonPressDelegate += (int index) => { return OnButtonPressed(index); };
		}
        timer.onstart += () => {
            start = true;
            pauseButton.SetActiveRecursively(true);
            Invoke("AutoTerm", 1f);
        };
		
		Invoke("startTimer", 1.5f);
		
		enableButton(false);
        timeProgress.gameObject.SetActiveRecursively(false);
	}
	
	private void startTimer() {
		timer.StartTimer();
	}

	
	private void enableButton(bool e) {
		foreach (PGameButton button in buttons) {
			button.gameObject.GetComponent<Collider>().enabled = e;
		}
	}

	
	/// <summary>
	/// Starts the computer's turn: builds thumbnails and sounds for the loaded song and refills the
	/// bar; Update then advances currentIndex from -1.
	/// </summary>
	private void AutoTerm() {
		autoPlaying = true;
		currentIndex = -1;
		GenerateThumbnail();
		
		enableButton(false);
		timeProgress.sliderValue = 1f;
		timeOverFlag = false;

	}
	
	/// <summary>
	/// Starts the player's turn at row 0 and pulses the first row with notes; the bar starts
	/// draining one second later through TimerDelay, which ErrorOccured cancels.
	/// </summary>
	private void PlayerTerm() {
		autoPlaying = false;
		
		currentIndex = 0;
		enableButton(true);
		blinkCurrent(true);
		Invoke("TimerDelay", 1f);
		timeProgress.gameObject.SetActiveRecursively(true);
	}
	
	private void TimerDelay() {
		timerPauseFlag = false;
	}
	
	private int tmpIndex = 0;
	
	/// <summary>
	/// Pulses, or stops pulsing, the thumbnails of the first row at or after currentIndex that
	/// holds a note; pulsing adds a PingPong alpha tween of 0.5 s to each.
	/// </summary>
	private void blinkCurrent(bool blink) {
		
		tmpIndex = currentIndex;

		
		int tmpCount = 0;
		while (true) {
			foreach (PianoSongNode node in song[tmpIndex]) {
				if (node != null) {
					tmpCount++;
				}
			}
			if (tmpCount > 0) {
				break;
			} else {
				tmpIndex++;
				if (tmpIndex >= song.Count) {
					break;
				}
			}
		}
		
        foreach (PianoSongNode node in song[tmpIndex]) {
         	if (node == null) {
				continue;
			}
			if (blink) {
				
                TweenColor tweenColor = node.correspondSprite.gameObject.AddComponent<TweenColor>();
                tweenColor.from = node.correspondSprite.color;
                tweenColor.from[3] = 1f;
                tweenColor.to = node.correspondSprite.color;
                tweenColor.to[3] = 0f;
				tweenColor.duration = 0.5f;
                tweenColor.style = UITweener.Style.PingPong;
			} else {
                TweenColor tweenColor = node.correspondSprite.gameObject.GetComponent<TweenColor>();
                if (tweenColor != null)
                {
                    tweenColor.enabled = false;
                }
			}
		}
	}
	
	/// <summary>
	/// Lights each note of the current row and plays it through its lane's button as a computer
	/// press; parsed rows always have four slots, matching the four buttons.
	/// </summary>
	private void PlayCurrentNode() {
		for (int i = 0; i < 4; i++) {
			if (currentNodes[i] != null) {
				currentNodes[i].correspondSprite.color = new Color(1f, 1f, 1f, 0.8f);
				buttons[i].PlayNode(currentNodes[i], false);
			}
		}
	}
	
	private UISprite copySprite(UISprite originSprite) {
		
		UISprite sc = (UISprite) UISprite.Instantiate(originSprite);
		sc.transform.parent = originSprite.transform.parent;
		sc.transform.localPosition = originSprite.transform.localPosition;
		sc.transform.localRotation = originSprite.transform.localRotation;
		sc.transform.localScale = originSprite.transform.localScale;
		sc.enabled = true;
		return sc;
	}
	/// <summary>
	/// Each note becomes a copy of its lane's thumbnail, shifted 45 units right for every earlier
	/// row with notes and 30 units up for every earlier note in its own row, with lower depth as it
	/// stacks. For a first row with lanes 0 and 2, lane 0's copy keeps its base spot and lane 2's
	/// sits 30 up; empty rows add no column. Each note also gets a random clip from indices 0 to
	/// 31, so pianoClips needs at least 32 entries.
	/// </summary>
	private void GenerateThumbnail() {
		PianoSongNode[][] songArr = song.ToArray();
		int horizontalIndex = 0;
		for (int i = 0; i < songArr.Length; i++) {
			int verticalIndex = 0;
			for (int j = 0; j < songArr[i].Length; j++) {
				if (songArr[i][j] != null) {
					if (verticalIndex == 0) {
						horizontalIndex++;
					}
					verticalIndex++; // from 1
					UISprite sc = copySprite(thumbnailSprites[j]);
					sc.depth = 10 - verticalIndex; 
					sc.transform.localPosition += new Vector3(
                        45 * (horizontalIndex - 1),
                        30 * (verticalIndex - 1),
						0);
					sc.color = new Color(0f, 0f, 0f, 0.5f);
					songArr[i][j].correspondSprite = sc;
					int c = Random.Range(0, 32);
					songArr[i][j].audioClip = pianoClips[c];
				}
			}
		}
        // Recentres the strip on its columns: with 5 columns the parent moves to x = -80.
        thumbnailSprites[0].transform.parent.localPosition = new Vector3((1 - horizontalIndex) * 20, 470, 0);
	}
	
	// Update is called once per frame
	void Update () {
		if (start && song != null) {
			if (autoPlaying) {
				// Every bps seconds the next row plays; once the last row has played the player's
				// turn begins.
				if (currentIndex + 1 < song.Count) {
					delta += Time.deltaTime;
					
					if (delta > bps) {
						delta = 0;
						currentIndex++;
						currentNodes = song[currentIndex];
						PlayCurrentNode();
						
					} 
				} else {
					PlayerTerm();
				}
			} else {
				if (!timerPauseFlag) {	
					// The bar loses 1/levelTime per second and turns red once the fraction left
					// drops below 3/levelTime, which is 0.3 at the 10 s level, the last 3 seconds;
					// green and blue then fall by 0.3 per second, down to 0.1.
					timeProgress.sliderValue -= Time.deltaTime / levelTime;
					
					// time remains 1/3 alert color
					if (timeProgress.sliderValue < 1f / (levelTime/3)) {
						Color tmp = timeProgress.foreground.GetComponent<UISprite>().color;
						tmp.g -= Time.deltaTime * 3 / levelTime;
						tmp.b -= Time.deltaTime * 3 / levelTime;
						timeProgress.foreground.GetComponent<UISprite>().color = tmp;
					}
				}
				
				// timeOverFlag makes the timeout fire once rather than every frame the bar sits at
				// zero.
				if ((!timeOverFlag) && timeProgress.sliderValue <= 0f) {
					TimeOver();
				}
			}
		}
        if (exitGame && Input.touchCount > 0) {
            exitGame = false;
            BackToHome();
        }
	}
	
	private void TimeOver() {
		timeOverFlag = true;
		Debug.Log("time over");
		ErrorOccured();
	}
	
	
	
	/// <summary>
	/// Shows the finish panel for currentLevel - 1 and, after a second, lets any touch leave the
	/// game through Update.
	/// </summary>
	private void gameOver() {
        gameFinishedPrefab.gameObject.SetActiveRecursively(true);
        gameFinishedPrefab.ShowOutbreakStar(currentLevel - 1);
        if (!_isComputerPlatform)
        {
            UIKitAdapter.playSoundEffect("SB_game end.wav");
            UIKitAdapter.onMiniGameScore(-1, currentLevel -1);
        }
        Invoke("delayExit", 1f);
	}
    private void delayExit() {
        exitGame = true;
    }

	
    private void BackToHome()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            UIKitAdapter.playSoundEffect("button_back.mp3");
        }
        start = false;
        autoPlaying = false;
        
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            UIKitAdapter.onExitGame();
        }
        else
        {
            Application.LoadLevel(0);
        }
	}
	
	/// <summary>
	/// Every failure comes here: input stops, the pending timer start is cancelled and a life is
	/// lost. With three lives the first error hides lifeSprite[2], the second lifeSprite[1], and
	/// the third hides lifeSprite[0] and ends the game.
	/// </summary>
	private void ErrorOccured() {
		Debug.Log("~ErrorOccured");
		
		enableButton(false);
        lifeCount--;
		firedCount = 0;
		CancelInvoke("TimerDelay");
		timerPauseFlag = true;
		timeProgress.gameObject.SetActiveRecursively(false);
		
		// Makes LoadNext flash the buttons red rather than green.
		errorFlag = true;
        if (lifeCount <= 0) {
            lifeSprite[0].enabled = false;
			gameOver();
        } else {
			lifeSprite[lifeCount].enabled = false;
			Invoke("LoadNext", 0.5f);
		}

	}
	/// <summary>
	/// Flashes every button, staggered by 0.1 s per button, red after an error or green after a
	/// finished song, resets the bar colour, and moves on a second later.
	/// </summary>
	private void LoadNext() {
		int tmpCount = 0;
		foreach (PGameButton button in buttons) {
			if (errorFlag) {
				button.blinkCheckSprite(1f, 0f, 0f, (tmpCount++) * 0.1f);
			} else {
				button.blinkCheckSprite(0f, 1f, 0f, (tmpCount++) * 0.1f);
			}
		}
		timeProgress.foreground.GetComponent<UISprite>().color = Color.white;
		
		
		Invoke("DelayLoadNext", 1f);
	}
	/// <summary>
	/// songIndex names the file about to load, so files 2 to 10 load here and the game ends once it
	/// passes 10. The level rises before files 3, 5, 7 and 9, so finishing the tenth reaches level
	/// 6 and passes 5 to ShowOutbreakStar. Thumbnails of the old song are destroyed before the new
	/// file replaces song.
	/// </summary>
	private void DelayLoadNext() {
    	

		if (songIndex > 10) {
			currentLevel++;
			gameOver();
			return;
		}

		PianoSongNode[][] songArr = song.ToArray();
		for (int i = 0; i < songArr.Length; i++) {
			for (int j = 0; j < songArr[i].Length; j++) {
				if (songArr[i][j] != null) {
                    GameObject.Destroy(songArr[i][j].correspondSprite.gameObject);
				}
			}
		}

		// AutoTerm reads song when it runs, 0.5 s from now or 2 s through LevelUp, so it uses
		// whatever list the load has produced by then.
		StartCoroutine(loadSong(songDirPath+"test"+ songIndex +".txt"));
		if (songIndex == 3 || songIndex == 5 || songIndex == 7 || songIndex == 9) {
			Invoke("LevelUp", 0.5f);
		} else {
			Invoke("AutoTerm", 0.5f);
		}
		songIndex++;
	}
	
	private void LevelUp() {
        foreach (UITweener tween in levelLabel.gameObject.GetComponents<UITweener>()) {
			tween.Reset();
			tween.enabled = true;
		}
        levelLabel.spriteName = "little game_level" + (++currentLevel) + "_hd";
		
		Invoke("AutoTerm", 1.5f);
	}
	
    // Button pressed
	public bool OnButtonPressed(int n) {
		bool isRight = false;
		
		if(!autoPlaying) {

			blinkCurrent(false);
			
			int tmpCount = 0;
			// Skips rows without notes; tmpCount ends as the number of notes in the current row.
			while (true) {
				currentNodes = song[currentIndex];
			
				foreach (PianoSongNode node in currentNodes) {
					if (node != null) {
						tmpCount++;
					}
				}
				if (tmpCount > 0) {
					break;
				} else {
					currentIndex++;
					
					if (currentIndex >= song.Count) {
						LoadNext();
						break;
					}
				}
			}
			
			bool isFired = true;
			foreach (PianoSongNode node in currentNodes) {
				// A press counts only if this row has an unplayed note on lane n; a repeated lane
				// or an empty one falls through to ErrorOccured.
				if (node != null && node.index == n && !node.firedAlready) {
					isFired = false;
					buttons[node.index].PlayNode(node, true);
					
					node.correspondSprite.color = new Color(0f, 0f, 0f, 0.5f);
					
					firedCount++;
					isRight = true;
					// All notes of the row are played, so the game advances; for a three-note
					// chord this happens on the third correct press.
					if (tmpCount == firedCount) {
						// load next
						currentIndex++;
						firedCount = 0;
						// Rests after the last notes need no key: the song ends with its last notes.
						while (currentIndex < song.Count && System.Array.TrueForAll(song[currentIndex], x => x == null)) {
							currentIndex++;
						}
						// Song finished without error: input and the timer stop, and LoadNext
						// flashes green.
						if (currentIndex >= song.Count) {
							errorFlag = false;
							enableButton(false);
							timerPauseFlag = true;
                            timeProgress.gameObject.SetActiveRecursively(false);
							Invoke("LoadNext", 0.5f);
							break;
						}
					} else {
						// Part of a chord is still unplayed: CheckAgain fails the player if, half
						// a second later, the row is unchanged and still only one of its notes has
						// been played.
						tempCount = currentIndex;
						Invoke("CheckAgain", 0.5f);
					}
				}
			}
			
			if (isFired) {
				// Error terminates
				ErrorOccured();
			} 
				
		}
		
		return isRight;
	}
    private int firedCount = 0;
    private int tempCount = 0;
	private void CheckAgain() {
		if (firedCount == 1 && tempCount == currentIndex) {
			ErrorOccured();
		}
	}
	
	/// <summary>
	/// On a load error song keeps its previous value; before any successful load it stays null and
	/// Update does nothing.
	/// </summary>
	IEnumerator loadSong(string filePath) {
		WWW www = new WWW(filePath);
		yield return www;
		if (www.error == null) {
			PianoSongParser parser = new PianoSongParser();
			song = parser.parseSong(www.text);
		}else {
			Debug.Log(www.error);
		}
	}
}
