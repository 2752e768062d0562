/*
 * Runs a sphere-linking round: timed waves spawn columns of coloured spheres, and the player drags
 * across spheres of one colour to chain them with a line until the touch lifts, link time runs out
 * or a star is touched. Start creates the CEDataManager and the line, then LaunchLevelUpWave
 * schedules repeating waves and a countdown. Update runs repulsion, keeps the line on the chained
 * spheres and routes input to the Touches methods. When time runs out, a result panel follows; all
 * state lives in the shared data manager.
 */
using UnityEngine;
using System.Collections;


public class MainTriggerController : MonoBehaviour {

	public GameObject sphereExplosion_particlePref;
	public GameObject baseSpherePref;
	public GameObject baseLinePref;
	public GUIText tipsLabelPref;

	public UILabel labelPrefab;
	public UISprite combosSpritePrefab;
	public UISprite levelSpritePref;
	public GameObject congratulationPref;
	public GameObject failedPanelPref;
	public GameObject pauseAndResumePref;

	public GameObject pauseButton;
	
	public UIPanel		 rootPanel;

	public UISprite		 additionSprite;
	public UILabel		 levelLabel;
	public UILabel		 scoreLabel;
	public UILabel		 timeLabel;

	public Font			 arialBold;
	public UnityEngine.Texture starTexture ;
	public UnityEngine.Texture yellowTexture ;
	public UnityEngine.Texture bYellowTexture ;
	public UnityEngine.Texture greenTexture ;
	public UnityEngine.Texture bGreenTexture ;
	public UnityEngine.Texture blueTexture ;
	public UnityEngine.Texture bBlueTexture ;
	public UnityEngine.Texture redTexture ;
	public UnityEngine.Texture bRedTexture ;
	public UnityEngine.Texture orangeTexture ;
	public UnityEngine.Texture bOrangeTexture ;

	/// <summary>
	/// Gap kept between sphere edges: it spaces spheres within and between columns in LaunchSphere
	/// and widens the range at which RepulsionInAllSpheres pushes pairs apart.
	/// </summary>
	float _repulsionDistance = 2;
	/// <summary>
	/// Scale the inverse-square push, making the horizontal push six times the vertical one (0.3 /
	/// 0.05).
	/// </summary>
	float _xAccelerationFactor = 0.3f;
	float _yAccelerationFactor = 0.05f;

	GameObject _congratulationPanel;
	GameObject _pauseAndResumePanel;

	GameObject _replayPlane;
	/// <summary>
	/// Set when the result sequence starts; Update then ignores play input, and a press only exits
	/// once gameFinished is also set.
	/// </summary>
	bool _isGameFinishedReturned;

	protected CEDataManager _dataManager;

	/// <summary>
	/// Vertex count of the line renderer; 1 means no chain is drawn, and each sphere added to the
	/// chain raises it by one.
	/// </summary>
	int _vertexCount;
	GameObject _baseLine;
	LineRenderer _baseLineRender;

	float _linkedTimeLineSpeed = 1f;

	bool _isOnExit;



	// Use this for initialization
	void Start () {
		Application.targetFrameRate = 60;
		_dataManager = new CEDataManager();
		scoreLabel.text = string.Empty + _dataManager.score + "/" + _dataManager.levelUpgradeScore;

		_vertexCount = 1;
		_baseLine = Instantiate(baseLinePref) as GameObject;
		_baseLineRender = _baseLine.GetComponent<LineRenderer>();

		LaunchLevelUpWave();
	}
	
	int frames;

	/// <summary>
	/// Cancels every pending Invoke on this component, so no wave, countdown tick or result
	/// callback fires after it is gone.
	/// </summary>
	void OnDestroy()
	{
		CancelInvoke();
		Application.targetFrameRate = 30;

	}

	public void BackToHome(GameObject obj)
	{
		if(! _dataManager.isComputerPlatform)
		{
			UIKitAdapter.playSoundEffect("button_back.mp3");
		}

		onExit();
	}

	public void ResumeGame(GameObject obj)
	{
		if(! _dataManager.isComputerPlatform)
		{
			UIKitAdapter.playSoundEffect("button_hit.wav");
		}

		_dataManager.isPauseTime = false;
		if(IsInvoking("LaunchSphere"))
			return;

		// The first wave after a resume waits only the rest of the interval that was interrupted,
		// so the timing stays steady; once the time is up no wave comes again.
		if(! _dataManager.willGameOver)
			LaunchWave(_dataManager.launchWaveIntervalTime - _dataManager.pauseLanchedTime, _dataManager.launchWaveIntervalTime);
		Destroy(_pauseAndResumePanel);

		UISlicedSprite sprite = pauseButton.transform.FindChild("Background").gameObject.GetComponent<UISlicedSprite>();
		sprite.spriteName = "PauseSprite";
		sprite.MakePixelPerfect();
	}

	public void PauseGame(GameObject obj)
	{
		if(! _dataManager.isComputerPlatform)
		{
			UIKitAdapter.playSoundEffect("button_hit.wav");
		}

		// While already paused, a press only plays the sound, so only one pause panel is created.
		if(_dataManager.isPauseTime)
			return;

		UISlicedSprite sprite = pauseButton.transform.FindChild("Background").gameObject.GetComponent<UISlicedSprite>();
		sprite.spriteName = "PauseOnSprite";
		sprite.MakePixelPerfect();

		_dataManager.isPauseTime = true;
		// Cancelling drops the wave schedule; pauseLanchedTime, counted in Update since the latest
		// wave, tells ResumeGame how much of the interval had passed.
		if(IsInvoking("LaunchSphere"))
			CancelInvoke("LaunchSphere");

		_pauseAndResumePanel = Instantiate(pauseAndResumePref) as GameObject;
		GameObject exitButton = _pauseAndResumePanel.transform.FindChild("ExitButton").gameObject;
		UIButtonMessage msg = exitButton.GetComponent<UIButtonMessage>() ;
		msg.target = gameObject;
		GameObject resumeButton = _pauseAndResumePanel.transform.FindChild("ResumeButton").gameObject;
		msg = resumeButton.GetComponent<UIButtonMessage>();
		msg.target = gameObject;
		// Parenting under the root panel, then resetting local position and scale, centres the
		// panel at its prefab size.
		_pauseAndResumePanel.transform.parent = rootPanel.transform;
		_pauseAndResumePanel.transform.localPosition = new Vector3(0, 0, 0);
		_pauseAndResumePanel.transform.localScale = new Vector3(1, 1, 1);
	}


	/// <summary>
	/// Schedules LaunchSphere by name: the first wave comes after waveTime seconds, then one every
	/// launchWaveIntervalTime seconds until cancelled.
	/// </summary>
	void LaunchWave(float waveTime, float launchWaveIntervalTime)
	{
		InvokeRepeating("LaunchSphere", waveTime, launchWaveIntervalTime);
	}

	void WaveTipsAnimation()
	{
		// The sprite name includes the level number, so the atlas needs one banner sprite per
		// level.
		UISprite sprite = Instantiate(levelSpritePref) as UISprite;
		sprite.transform.parent = rootPanel.transform;
		sprite.transform.localPosition = new Vector3(750, 0, 0);
		sprite.transform.localScale = new Vector3(1, 1, 1);
		sprite.spriteName = "little_game words_level_" + _dataManager.levelModulus +"_hd";
		sprite.MakePixelPerfect();
		
	}
	
	public void LaunchLevelUpWave()
	{
		levelLabel.text = string.Empty + _dataManager.levelModulus;

		// Cancelling first keeps a replay from running two wave timers at once; the banner below
		// appears with the first wave.
		if(IsInvoking("LaunchSphere"))
			CancelInvoke("LaunchSphere");
		LaunchWave(_dataManager.launchStartWaveTime, _dataManager.launchWaveIntervalTime);

		Invoke("WaveTipsAnimation", _dataManager.launchStartWaveTime);
		StartLevelTimeLine();
	
	}

	
	/// <summary>
	/// Runs once the result panel has shown; gameFinished stops the countdown and lets the next
	/// press exit through Update.
	/// </summary>
	void DidCongratulationEnded()
	{
		if(! _dataManager.isComputerPlatform)
		{
			UIKitAdapter.onMiniGameScore(_dataManager.score, _dataManager.levelModulus);
		}
		_dataManager.gameFinished = true;
		_dataManager.DrainBatchSpherePool();
	}
	
	public void DelayCongratulation()
	{
		// Blocks play input first, then ends any chain in progress before the screen is cleared.
		_isGameFinishedReturned = true;
		TouchesEnded();
		_dataManager.ScreenCleanUp();

		if(! _dataManager.isComputerPlatform)
		{
			UIKitAdapter.playSoundEffect("SB_game end.wav");
		}

		// Level 1 shows the failed panel; higher levels show the congratulation panel with
		// levelModulus - 1 stars animating, e.g. level 4 gives 3 stars.
		if(_dataManager.levelModulus > 1)
		{
			_congratulationPanel = Instantiate(congratulationPref) as GameObject;
			_congratulationPanel.GetComponent<CongratulationController>().ShowOutbreakStar(_dataManager.levelModulus - 1);
			
		}else
		{
			_congratulationPanel = Instantiate(failedPanelPref) as GameObject;
		}
		_congratulationPanel.transform.parent = rootPanel.transform;
		_congratulationPanel.transform.localPosition = new Vector3(0, 0, 0);
		_congratulationPanel.transform.localScale = new Vector3(1, 1, 1);
		// Waits 1 s plus 0.5 s per level, e.g. 3 s at level 4.
		Invoke("DidCongratulationEnded", 1+_dataManager.levelModulus * 0.5f);
	}
		                
	public void GameFinished(string finishString)
	{
		// willGameOver makes this run once; it also freezes the countdown and keeps ResumeGame
		// from restarting waves.
		if(_dataManager.willGameOver)
			return;
		_dataManager.willGameOver = true;
		CancelInvoke("LaunchSphere");
		Invoke("DelayCongratulation", 3);

	}
	
	void onExit()
	{
		if(_isOnExit)
			return;
		if(! _dataManager.isComputerPlatform)
		{
			UIKitAdapter.onExitGame();
		}
		_isOnExit = true;
	}
	
	private void ReplayGame()
	{
		Destroy(_congratulationPanel);
		
		_isGameFinishedReturned = false;
		_dataManager.RestartGame();
		levelLabel.text = string.Empty + _dataManager.levelModulus;
		scoreLabel.text = string.Empty + _dataManager.score + "/" + _dataManager.levelUpgradeScore;
		LaunchLevelUpWave();
	}


	/// <summary>
	/// Spawns one wave: columns start at x=25 and step right until xLaunchMax. Each column is a
	/// vertical stack of randomly sized spheres, taken from the pool or newly created.
	/// </summary>
	void LaunchSphere()
	{
		if(_dataManager.isPauseTime)
			return;
		// Zeroing here makes pauseLanchedTime measure time since the latest wave.
		_dataManager.pauseLanchedTime = 0;
		_dataManager.xLaunchIncremental = 25;

		// Shared by every column, so a wave holds at most one star.
		bool usedProbabilty = false;
		while(_dataManager.xLaunchIncremental < _dataManager.xLaunchMax)
		{
			int produceNum = (int)Random.Range(_dataManager.randomMinProduceNum, _dataManager.randomMaxProduceNum);
			float x = _dataManager.xLaunchIncremental;
			float y = Random.Range(-8.5f, 4.7f);
			// Columns starting above y=0 stack downward, the rest upward.
			bool isRepulsionDown;
			if(y > 0)
				isRepulsionDown = true;
			else 
				isRepulsionDown = false;
			Vector3 pos = new Vector3(x, y, 18);

			// Width of the previous sphere; each step moves by half of two neighbouring widths
			// plus a gap, e.g. widths 2 and 2.4 with gap 2.15 step 4.35 units.
			float perSphereWide =  0;
			float xMax = perSphereWide;
			// Right-most x the column drifts to; together with xMax, the widest sphere, it sets
			// where the next column begins.
			float xStart = pos.x;
			for(int i = 0; i < produceNum; i++)
			{
				float wide = Random.Range(2, 2.8f);
				pos.x += Random.Range(-1f, 1f);
				if(pos.x > xStart )
				{
					xStart = pos.x;
				}
				if(wide > xMax)
					xMax = wide;

				if(isRepulsionDown)
				{
					pos.y -= (wide+perSphereWide)*0.5f   +  Random.Range(_repulsionDistance, 2.3f);
					// Stacks falling below -9 wrap back to between 3.7 and 5.2.
					if(pos.y < -9)
					{
						pos.y = 4.7f + Random.Range(-1, 0.5f);
					}
				}
				else
				{
					pos.y += (wide+perSphereWide)*0.5f   +  Random.Range(_repulsionDistance, 2.3f);
					// Stacks rising above 5.2 wrap back to between -9.9 and -7.9.
					if(pos.y > 5.2f)
					{
						pos.y = -8.9f + Random.Range(-1f, 1f);
					}
				}
				perSphereWide = wide;
				
				GameObject sphere = _dataManager.DequeueReusableSphere();
				if(null == sphere)
				{
					sphere = _dataManager.CreateBatchSphere(baseSpherePref);
				}

				int colorType;
				// A draw in [0,10) below starProbability keeps an ordinary colour. Any other draw
				// makes this sphere the star and ends drawing for the wave, e.g. starProbability 9
				// gives about a one-in-ten chance per sphere until a star is placed.
				if(! usedProbabilty && _dataManager.hasStar)
				{
					float probabilty = Random.Range(0f, 10f);
					if(probabilty < _dataManager.starProbability)
					{
						colorType = Random.Range(0, _dataManager.colorsCount);
					}else{
						usedProbabilty =  true;
						colorType = _dataManager.starType;
					}
				}else{
					colorType = Random.Range(0, _dataManager.colorsCount);
				}
				sphere.transform.position = pos;
				float speed = Random.Range(_dataManager.launchMinSpeed, _dataManager.launchMaxSpeed);
				BaseSphere baseSphere = sphere.GetComponent("BaseSphere") as BaseSphere;
				baseSphere.dataManager = _dataManager;
				baseSphere.colorType = colorType;
				baseSphere.speed = speed;
				// Ordinary spheres take the width on x and z, with y scale 0, and get their colour
				// pair; a star is scaled evenly to 80% of the width.
				if(colorType != _dataManager.starType)
				{
					sphere.transform.localScale = new Vector3(wide, 0, wide);
					baseSphere.RenderChildrenInSphere(_dataManager.BaseSphereColor(colorType), _dataManager.LinkedBaseSphereColor(colorType));
				}else{
					float starWide = wide * 0.8f;
					sphere.transform.localScale = new Vector3(starWide, starWide, starWide);
					baseSphere.RenderChildrenInStar(starTexture);
				}
			}

			// The next column starts past the right-most drift by half the widest sphere, the gap
			// and 1.5, e.g. xStart 26.3, xMax 2.6 and gap 2 give 31.1.
			_dataManager.xLaunchIncremental = xStart + xMax * 0.5f + _repulsionDistance + 1.5f;
		}
	}

	void EndLevelTimeLine()
	{
	}

	void FlashTimeLabel()
	{
		// The label flashes while 10 s or less remain; otherwise the tween is paused and the
		// colour reset to white.
		TweenColor colorTween = timeLabel.GetComponent<TweenColor>();
		if(_dataManager.levelTime <= 10)
		{
			if(colorTween.Pause)
				colorTween.Pause = false;
		}else{
			if(! colorTween.Pause)
			{
				colorTween.Pause = true;
				timeLabel.color = Color.white;
			}
		}
	}

	void InProgressedLevleTimeLine()
	{
		if(_dataManager.gameFinished ||  _dataManager.isPauseTime || _dataManager.willGameOver)
				return;
		// Each tick, scheduled every 0.1 s, takes 0.1 off the remaining time; the label shows
		// truncated whole seconds, e.g. 9.95 shows 9.
		_dataManager.levelTime -= 0.1f;
		FlashTimeLabel();
		if(_dataManager.levelTime > 0)
		{
			timeLabel.text = string.Empty + (int)_dataManager.levelTime;
		}else
		{
			timeLabel.text = string.Empty + 0;
			// GameFinished sets willGameOver, so the check above stops all later ticks.
			GameFinished("Time's Up!");
		}

	}
	void StartLevelTimeLine()
	{
		timeLabel.text = string.Empty + (int)_dataManager.levelTime;
		FlashTimeLabel();
		if(IsInvoking("InProgressedLevleTimeLine"))
			CancelInvoke("InProgressedLevleTimeLine");
		// The first tick comes after 4 s; cancelling first stops a level restart from running two
		// countdowns.
		InvokeRepeating("InProgressedLevleTimeLine", 4, 0.1f);
	}
	
	void StartLinkedTimeLine()
	{
	}
	
	void EndLinkedTimeLine()
	{
		
	}
	
	/// <summary>
	/// Drains linkedTime by frame time while a chain exists and ends the chain once it drops under
	/// 0.01. It runs from TouchesMove, so it drains only while the touch is held.
	/// </summary>
	void InProgressLinkedTimeLine()
	{
		if(_dataManager.linkedColorType == -1)
			return;
		float tempf = _linkedTimeLineSpeed * Time.deltaTime;
		_dataManager.linkedTime -= tempf;
	
		if(_dataManager.linkedTime < 0.01f)
		{
			TouchesEnded();
		}
	}

	void EndedLineLinked()
	{
		if(_vertexCount == 1)
			return;
		_dataManager.linkedColorType = -1;
		_vertexCount = 1;
		_baseLineRender.SetVertexCount(_vertexCount);
		
	}

	/// <summary>
	/// Returns the sphere under the screen point only when the data manager adds it to the chain. A
	/// sphere of a new colour restarts the chain at itself, removing any old chain first. A star
	/// hands an existing chain to TouchStarToDestroyLinkedSpheres and returns null.
	/// </summary>
	GameObject AddLineLinkedSphere(Vector3 position)
	{
		RaycastHit hit = new RaycastHit();
		if(Physics.Raycast(Camera.main.ScreenPointToRay(position), out hit, Camera.main.farClipPlane - Camera.main.nearClipPlane, Camera.main.cullingMask))
		{
			// Colliders sit on child objects, so the sphere is the parent (or the hit object when it has none).
			GameObject gameObject = hit.collider.gameObject.transform.parent ? hit.collider.gameObject.transform.parent.gameObject : null;
			if(!gameObject)
			{
				gameObject = hit.collider.gameObject;
			}
			BaseSphere sphere = gameObject.GetComponent<BaseSphere>();
			if(sphere.colorType != _dataManager.starType && sphere.colorType != _dataManager.linkedColorType)
			{
				if(_dataManager.linkedColorType != -1)
				{
					_dataManager.RemoveLinkedSphere();
				}
				_vertexCount = 1;
				_baseLineRender.SetVertexCount(_vertexCount);
				_baseLineRender.SetPosition(0, gameObject.transform.position);
				
				_dataManager.linkedColorType = sphere.colorType;
			}else if(sphere.colorType == _dataManager.starType)
			{
				if(_dataManager.linkedColorType != -1)
				{
					_dataManager.TouchStarToDestroyLinkedSpheres();
					EndedLineLinked();
				}
				return null;
			}
			// Returning the sphere tells the caller to add a line vertex for it.
			if(_dataManager.AddLineLinkedSphere(gameObject))	
				return gameObject;
		}
		return null;
	}

	void TouchesBegan(Vector3 touchPos)
	{
		// When this touch starts a new chain, AddLineLinkedSphere has reset _vertexCount to 1, so
		// the line gets two vertices, both on the sphere.
		GameObject touchObject = AddLineLinkedSphere(touchPos);
		if(touchObject)
		{
			_vertexCount++;
			_baseLineRender.SetVertexCount(_vertexCount);
			_baseLineRender.SetPosition(0, touchObject.transform.position);
			_baseLineRender.SetPosition(_vertexCount-1, touchObject.transform.position);

		}
	}
	
	void TouchesMove(Vector3 touchPos)
	{
		GameObject touchObject = AddLineLinkedSphere(touchPos);
		if(touchObject)
		{
			_vertexCount++;
			_baseLineRender.SetVertexCount(_vertexCount);
			_baseLineRender.SetPosition(_vertexCount-1, touchObject.transform.position);
			
		}else if(_vertexCount > 1)
		{
			// Between spheres the last vertex follows the finger, placed 19 units from the camera.
			Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, 19));
			_baseLineRender.SetPosition(_vertexCount-1, pos);
		}
		InProgressLinkedTimeLine();
	}
	
	void TouchesEnded()
	{
		if(_dataManager.linkedColorType == -1)
			return;
		
		_dataManager.DestroyAddLineLinkedSpheres();
		EndedLineLinked();
	}

	void HitReplayPlane(Vector3 position)
	{
		RaycastHit hit = new RaycastHit();
		if(Physics.Raycast(Camera.main.ScreenPointToRay(position), out hit, 11 - Camera.main.nearClipPlane, Camera.main.cullingMask))
		{
			if(hit.collider.gameObject == _replayPlane)
			{
				ReplayGame();
			}
		}
	}

	/// <summary>
	/// Pairwise pass over every produced sphere. Pairs closer than their radii plus
	/// _repulsionDistance push apart with a force falling with squared distance. Pairs inside radii
	/// plus half the gap that are still closing share their speed instead.
	/// </summary>
	void RepulsionInAllSpheres()
	{
		ArrayList spheres = _dataManager.producedSpheres;
		int count = spheres.Count;
		for(int i = 0; i < count; i++)
		{
			GameObject sphere = spheres[i] as GameObject;
			float radius = sphere.transform.lossyScale.x * 0.5f;
			Vector3 sphereWorldPos = sphere.transform.position;
			// Spheres at x ≤ -20 are left out of the pass.
			if(sphereWorldPos.x <= -20)
				continue;
			for(int j = i+1; j < count; j++)
			{
				GameObject otherSphere = spheres[j] as GameObject;
				float otherRadius = otherSphere.transform.lossyScale.x * 0.5f;
				Vector3 otherSphereWorldPos = otherSphere.transform.position;
				if(otherSphereWorldPos.x <= -20)
					continue;

				float repulsionDistanceHalf = radius + otherRadius + _repulsionDistance;
				float diffX = sphereWorldPos.x - otherSphereWorldPos.x;
				float diffY = sphereWorldPos.y - otherSphereWorldPos.y;
				// Squared distance, compared with squared limits so no square root is needed.
				float requiredWide = diffX * diffX + diffY * diffY;
				if(requiredWide > repulsionDistanceHalf * repulsionDistanceHalf)
					continue;
				BaseSphere baseSphere = sphere.GetComponent<BaseSphere>();
				BaseSphere otherBaseSphere = otherSphere.GetComponent<BaseSphere>();

				// For example, radii 1 and 1.2 with gap 2 give a push range of 4.2 and an inner
				// limit of 3.2.
				float theBottomEdgeOfImpact = radius + otherRadius + (_repulsionDistance*0.5f);
				
				if(sphereWorldPos.x < otherSphereWorldPos.x)
				{
					// If the left sphere is faster and within the inner limit, both take the
					// negative half of the summed speed magnitude, the left 5% more, e.g. speeds 3
					// and 1 give -2.1 and -1.9.
					if(baseSphere.speed > otherBaseSphere.speed && requiredWide <= theBottomEdgeOfImpact*theBottomEdgeOfImpact)
					{
						float x = -Mathf.Abs(baseSphere.speed+otherBaseSphere.speed)*0.5f;
						baseSphere.speed = x * 1.05f;
						otherBaseSphere.speed = x * 0.95f;
					}else{
						// Otherwise each is pushed by 0.3 over squared distance times the other's
						// radius, e.g. distance 3 and radius 1.2 give 0.04.
						float factor = _xAccelerationFactor/requiredWide;
						baseSphere.speed -= factor * otherRadius;
						otherBaseSphere.speed += factor * radius;
					}
				}else if(sphereWorldPos.x >= otherSphereWorldPos.x)
				{
					if(baseSphere.speed < otherBaseSphere.speed && requiredWide <= theBottomEdgeOfImpact*theBottomEdgeOfImpact)
					{
						float x = -Mathf.Abs(baseSphere.speed+otherBaseSphere.speed)*0.5f;
						baseSphere.speed = x * 0.95f;
						otherBaseSphere.speed = x * 1.05f;
					}else{
						float factor = _xAccelerationFactor/requiredWide;
						baseSphere.speed += factor * otherRadius;
						otherBaseSphere.speed -= factor * radius;
					}
				}
				if(sphereWorldPos.y < otherSphereWorldPos.y)
				{
					if(baseSphere.ySpeed > otherBaseSphere.ySpeed && requiredWide <= theBottomEdgeOfImpact*theBottomEdgeOfImpact)
					{
						// Both keep the average y speed, split 95%/105% by side, e.g. 1 and 0.2
						// from the lower sphere give 0.57 below and 0.63 above.
						float y = (baseSphere.ySpeed + otherBaseSphere.ySpeed)*0.5f;
						if(y >= 0)
						{
							baseSphere.ySpeed = (y) * 0.95f;
							otherBaseSphere.ySpeed = (y) * 1.05f;
							
						}else
						{
							baseSphere.ySpeed = (y) * 1.05f;
							otherBaseSphere.ySpeed = (y) * 0.95f;
						}

					}else{
						float factor = _yAccelerationFactor/requiredWide;
						baseSphere.ySpeed -= factor * otherRadius;
						otherBaseSphere.ySpeed += factor * radius;
					}
				}else if(sphereWorldPos.y >= otherSphereWorldPos.y)
				{
					if(baseSphere.ySpeed < otherBaseSphere.ySpeed && requiredWide <= theBottomEdgeOfImpact*theBottomEdgeOfImpact)
					{
						float y = (baseSphere.ySpeed + otherBaseSphere.ySpeed)*0.5f;
						if(y >= 0)
						{
							baseSphere.ySpeed = (y) * 1.05f;
							otherBaseSphere.ySpeed = (y) * 0.95f;
							
						}else
						{
							baseSphere.ySpeed = (y) * 0.95f;
							otherBaseSphere.ySpeed = (y) * 1.05f;
						}
					}else{
						float factor = _yAccelerationFactor/requiredWide;
						baseSphere.ySpeed += factor * otherRadius;
						otherBaseSphere.ySpeed -= factor * radius;
					}
				}
			}
		}
		
	}

	void Update () {

		if(_dataManager.isPauseTime)
			return;
		// Time since the latest wave, read by ResumeGame after a pause.
		_dataManager.pauseLanchedTime += Time.deltaTime;

		// The pass compares every pair, so it runs only on every fifth counted frame.
		if(frames % 5 == 0)
		{
			RepulsionInAllSpheres();
		}

		// Moves line vertex i onto linked sphere i, one unit further along z, so the line follows
		// moving spheres.
		ArrayList spheres = _dataManager.lineLinkedSperes;
		int count = spheres.Count;
		for(int i = 0; i < count; i++)
		{
			GameObject sphere = spheres[i] as GameObject;
			Vector3 pos = sphere.transform.position;
			pos.z +=1f;
			_baseLineRender.SetPosition(i, pos);
		}

		if(_dataManager.isComputerPlatform)
		{
			bool isTouchBegan = Input.GetMouseButtonDown(0);
			Vector3 screenPostion = Input.mousePosition;
			// Once results are showing, a press only exits, and only after gameFinished is set.
			if(_isGameFinishedReturned)
			{				
				if(_dataManager.gameFinished)
				{
					if(isTouchBegan)
					{
						onExit();
					}
				}
				return;
			}
			
			bool isTouchMove = Input.GetMouseButton(0);
			bool isTouchEnd = Input.GetMouseButtonUp(0);
			if(isTouchBegan || Time.timeScale == 0)
			{
				TouchesBegan(screenPostion);
			}else if(isTouchMove || Time.timeScale == 0)
			{
				TouchesMove(screenPostion);
			}else if(isTouchEnd || Time.timeScale == 0)
			{
				TouchesEnded();
			}
		}else
		{
			if(Input.touchCount > 0)
			{
				Touch touch = Input.GetTouch(0);
				if(_isGameFinishedReturned)
				{
					
					if(_dataManager.gameFinished)
					{
						if(touch.phase == TouchPhase.Began)
						{
							onExit();
						}
					}
					return;
				}
				Vector3 touchPos = touch.position;
				if(touch.phase == TouchPhase.Began || Time.timeScale == 0)
				{
					TouchesBegan(touchPos);
				}else if(touch.phase == TouchPhase.Stationary ||  touch.phase == TouchPhase.Moved || Time.timeScale == 0)
				{
					TouchesMove(touchPos);
				}else if(touch.phase == TouchPhase.Ended || Time.timeScale == 0)
				{
					TouchesEnded();
				}
			}
		}
		frames ++;
	}
}
