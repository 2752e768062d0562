/*
 * Runs a timed yes/no quiz: questions are loaded and shuffled, then shown one at a time while a
 * bar drains over levelTime seconds. Each answer is checked against the question's correct index;
 * a wrong answer or a timeout hides the question, shows the wrong result sprite and sets isWrong,
 * which nextQuestion turns into a lost life. Every four questions LevelUp shortens the time, and
 * the game ends after level 5, that is after 20 questions, or when the lives run out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestionGameController : MonoBehaviour {
	
	/// <summary> 
	/// Parameters.
	/// </summary>
    public TextMesh labelQuestContent = null;
    public UISprite levelLabel = null;
    public UILabel scoreLabel = null;
	public UILabel quesIdLabel = null;
    public int remainQuesNum = 0;
	public CountDownTimer timerCountDown = null;
    public UIImageButton[] buttons = null;
    public GameObject pauseButton;
    public UISprite[] lifeSprite = null;
    public UISprite[] sprAniResult = null;
	public UISlider timeProgress = null;	
	
    private string questionLibPath = string.Empty;
    private bool start = false;
	private int lifeCount = 3;
	public static bool autoPlaying = false;
    private List<QuestionLibNode> questionLibNodeList = null;
    public UIPauseController pausePrefab = null;
    public CongratulationController gameFinishedPrefab = null;
	private int currentIndex = 0;
    /// <summary>
    /// Total question count shown in scoreLabel; 20 also matches five levels of four questions.
    /// </summary>
    private int maxQuesNums = 20;
    private bool timeOverFlag = false;
    
    private int currentLevel = 1;
    private float levelTime = 15f;
    private bool timerPauseFlag = true;
    private bool exitGame = false;
    private bool isWrong = false;
    /// <summary>
    /// Questions answered since the last level change.
    /// </summary>
    private int levelupCount = 0;

    #region static data
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake() {
		
		switch (Application.platform) {
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.OSXEditor:
			questionLibPath = "file://" + Application.dataPath + "/StreamingAssets/QuestionLibs/";
			break;
			case RuntimePlatform.IPhonePlayer:
			questionLibPath = "file://" + Application.dataPath + "/Raw/QuestionLibs/";
			break;
			case RuntimePlatform.Android:
			questionLibPath = "jar:file://" + Application.dataPath + "!/assets/QuestionLibs/";
			break;
		}
        gameFinishedPrefab.gameObject.SetActiveRecursively(false);
        gameFinishedPrefab.gameObject.transform.localPosition = new Vector3(0, 0, -250);
        pausePrefab.gameObject.transform.localPosition = new Vector3(0, 0, -250);
        pauseButton.SetActiveRecursively(false);
	}
	// Use this for initialization
	void Start () {
		
		StartCoroutine(loadQuestionLib(questionLibPath+"questionLib.txt"));

        // Shows 19 before the first question; startNextQuestion keeps it at 20 minus the questions
        // shown so far.
        scoreLabel.text = string.Empty + (maxQuesNums - 1);
        quesIdLabel.text = string.Empty + (currentIndex + 1);
        // Nothing runs until the countdown's onstart enables Update and schedules the first
        // question.
        timerCountDown.onstart += () => {
            start = true;
            pauseButton.SetActiveRecursively(true);
            Invoke("AutoTerm", 1f);
        };
		
		Invoke("startTimer", 1.5f);
		
		enableButton(false);
        timeProgress.gameObject.SetActiveRecursively(false);
        labelQuestContent.gameObject.SetActiveRecursively(false);
        foreach (UISprite sprite in sprAniResult) {
            sprite.gameObject.SetActiveRecursively(false);
        }

	}
	
	private void enableButton(bool e) {
		foreach (UIImageButton button in buttons) {
			button.gameObject.GetComponent<Collider>().enabled = e;
		}
	}
	
	private void startTimer() {
		timerCountDown.StartTimer();
	}
	
	/// <summary>
	/// Auto termination
	/// </summary>
	private void AutoTerm() {
		timeOverFlag = false;
		startNextQuestion();
	}
	/// <summary>
	/// Consumes the next shuffled question, so the list needs at least 20 entries; currentIndex
	/// ends one past the question shown.
	/// </summary>
	private void startNextQuestion() {
		timerPauseFlag = false;
		timeProgress.sliderValue = 1f;
        timeProgress.gameObject.SetActiveRecursively(true);
		timeProgress.foreground.GetComponent<UISprite>().color = Color.white;
		timeOverFlag = false;
		
		QuestionLibNode node = questionLibNodeList[currentIndex++];
		
        Debug.Log(node.content);
		string question = node.content;
		// Only one break is added: text longer than 16 characters splits after the 16th.
		if (question.Length > 16) {
			question = question.Insert(16, "\n");
		} 
		labelQuestContent.text = question;
        labelQuestContent.gameObject.SetActiveRecursively(true);
        quesIdLabel.gameObject.SetActiveRecursively(true);
        // Equals 20 minus currentIndex: the second question shows id 2 and 18.
        scoreLabel.text = string.Empty + (maxQuesNums - 1 - currentIndex + 1);
        quesIdLabel.text = string.Empty + currentIndex;
		enableButton(true);
	}
	/// <summary>
	/// Level times are 10, 6, 4 and 3 seconds for levels 2 to 5; reaching level 6 ends the game
	/// with ShowOutbreakStar(5).
	/// </summary>
	private void LevelUp() {
		currentLevel++;
        if (currentLevel > 5) {
            gameOver();
            return;
        }
        if (currentLevel == 1) {
            levelTime = 15f;
        } else if(currentLevel == 2) {
			levelTime = 10f;
        } else if(currentLevel == 3) {
			levelTime = 6f;
		} else if (currentLevel == 4) {
			levelTime = 4f;
		} else if (currentLevel == 5) {
			levelTime = 3f;
		}
        foreach (UITweener tween in levelLabel.gameObject.GetComponents<UITweener>()) {
			tween.Reset();
			tween.enabled = true;
		}
        levelLabel.spriteName = "little game question_level" + (currentLevel) + "_hd";
		
		Debug.Log("currentLevel:"+currentLevel);

        Invoke("AutoTerm", 1.5f);
	}
	
	// Update is called once per frame
	void Update () {
        if (start && questionLibNodeList != null) {
			if (!timerPauseFlag) {
					
                // Once a third of the time is left, green and blue fall by 3/levelTime per second,
                // reaching zero as the bar empties, so it ends fully red.
                timeProgress.sliderValue -= Time.deltaTime / levelTime;
						
				// time remains 1/3 alert color
				if (timeProgress.sliderValue < 1f / 3) {
					Color tmp = timeProgress.foreground.GetComponent<UISprite>().color;
					tmp.g -= Time.deltaTime * 3 / levelTime;
					tmp.b -= Time.deltaTime * 3 / levelTime;
					timeProgress.foreground.GetComponent<UISprite>().color = tmp;
				}
			}
					
			// timeOverFlag keeps the timeout from firing again each frame while the bar stays at
			// zero.
			if ((!timeOverFlag) && timeProgress.sliderValue <= 0f) {
            	TimeOver();
            }
        }
        // Set one second after gameOver; the next touch leaves the game.
        if (exitGame && Input.touchCount > 0) {
            exitGame = false;
            ActionExitGame();
        }
		
    }
	/// <summary>
	/// Times the over.
	/// </summary>
	private void TimeOver() {
		// A timeout is treated as a wrong answer.
		timeOverFlag = true;
		Debug.Log("time over");
		wrongAnswerProcess();
	}
	//GAME OVER
    private void gameOver() {
        // Sound and score reporting happen only on Android and iPhone; the finish panel gets
        // currentLevel - 1.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
            UIKitAdapter.playSoundEffect("SB_game end.wav");
        }
        gameFinishedPrefab.gameObject.SetActiveRecursively(true);
        gameFinishedPrefab.ShowOutbreakStar(currentLevel - 1);

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
            UIKitAdapter.onMiniGameScore(-1, currentLevel - 1);
        }
        
        Invoke("delayExit", 1f);
    }
    private void delayExit() {
        exitGame = true;
    }

    #region User Actions
	/// <summary>
	/// Pause btn
	/// </summary>
    private void ActionBtnPauseGame() {
        // Clearing start stops the bar draining and the timeout check in Update.
        start = false;
        pausePrefab.ShowPauseUI();
        foreach (UITweener tween in pausePrefab.GetComponentsInChildren<UITweener>()) {
            tween.enabled = true;
            tween.Reset();
        }
    }
	/// <summary>
	/// resume game
	/// </summary>
    private void ActionResumeGame() {
        start = true;
        pausePrefab.gameObject.SetActiveRecursively(false);
    }
	/// <summary>
	/// action btnExit
	/// </summary>
    private void ActionExitGame()
    {
        // On mobile the exit goes to UIKitAdapter; elsewhere scene 0 is loaded.
        start = false;
        autoPlaying = false;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
        	UIKitAdapter.onExitGame();
        } else {
			Application.LoadLevel(0);
		}
        
    }
	/// <summary>
	/// action btn yes
	/// </summary>
    private void ActionBtnYes() {
        showResult(1);
    }
	/// <summary>
	/// action btn no
	/// </summary>
    private void ActionBtnNo() {
        showResult(0);
    }
	/// <summary>
	/// wrongAnswerProcess
	/// </summary>
	private void wrongAnswerProcess() {
		
        // isWrong makes the next nextQuestion call take a life.
        isWrong = true;
        timerPauseFlag = true;
	    enableButton(false);
	    timeProgress.gameObject.SetActiveRecursively(false);
        labelQuestContent.gameObject.SetActiveRecursively(false);
        quesIdLabel.gameObject.SetActiveRecursively(false);
        sprAniResult[1].gameObject.SetActiveRecursively(true);
	}
	/// <summary>
	/// get result show sprite
	/// </summary>
	/// <param name='answerIndex'>
	/// Answer index.
	/// </param>
    private void showResult(int answerIndex) {

        timerPauseFlag = true;
		
		enableButton(false);
        timeProgress.gameObject.SetActiveRecursively(false);
        labelQuestContent.gameObject.SetActiveRecursively(false);
        quesIdLabel.gameObject.SetActiveRecursively(false);
        // currentIndex already points past the shown question, so the answer is checked against
        // the entry before it.
        QuestionLibNode node = questionLibNodeList[currentIndex - 1];
        // ActionBtnYes passes 1 and ActionBtnNo passes 0.
        if (node.correctIndex == answerIndex) {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
                UIKitAdapter.playSoundEffect("right.wav");
            }
            sprAniResult[0].gameObject.SetActiveRecursively(true);
            isWrong = false;
        } else {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
                UIKitAdapter.playSoundEffect("wrong.mp3");
            }
            wrongAnswerProcess();

        }
    }
	/// <summary>
	/// Moves on after a result: a wrong answer costs a life, hiding lifeSprite[2], then [1], and
	/// the third loss hides [0] and ends the game.
	/// </summary>
	private void nextQuestion() {
        if (isWrong) {
			Debug.Log("isWrong");
            lifeCount--;
			
            if (lifeCount <= 0) {
				lifeSprite[0].enabled = false;
				gameOver();
				return;
            } else {
				lifeSprite[lifeCount].enabled = false;
			}
        }
        foreach (UISprite sprite in sprAniResult) {
            sprite.gameObject.SetActiveRecursively(false);
            // Tweens are reset while the sprites are hidden so the next result replays them from
            // the start.
            foreach (UITweener tween in sprite.gameObject.GetComponents<UITweener>()) {
                tween.Reset();
                tween.enabled = true;
            }
        }
		levelupCount++;
		// After every fourth question the level rises before the next one is shown.
		if (levelupCount >= 4) {
			levelupCount = 0;
			LevelUp();
		} else {
			startNextQuestion();
		}
	}
    #endregion
    #endregion
    #region Data Loading
    /// <summary>
    /// Shuffles by repeatedly moving a random remaining entry into questionLibNodeList, so each
    /// question appears once; on error the list stays null and Update does nothing.
    /// </summary>
    IEnumerator loadQuestionLib(string filePath) {
	        WWW www = new WWW(filePath);
	        yield return www;
	        if (www.error == null) {
	            QuestionLibParser p = new QuestionLibParser();
	            List<QuestionLibNode> tempList = p.parse(www.text);
	            questionLibNodeList = new List<QuestionLibNode>();
	            while (tempList.Count > 0){
	                int index = Random.Range(0,tempList.Count);
	                questionLibNodeList.Add(tempList[index]);
	                tempList.RemoveAt(index);
	
	            }
	        } else {
	            Debug.Log(www.error);
	        }
	    }

    #endregion

}
