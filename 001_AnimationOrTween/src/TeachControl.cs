/*
 * Runs a step-by-step tutorial in which teachIndex picks which numbered child of this object is
 * shown and how a mouse click is handled. Update moves through the steps on clicks. Invoke timers,
 * coroutines and tween or UI callbacks grade timed taps on circles (step 9) and on moving nodes
 * (step 16), spawn score and star effects, and play hit or miss clips from the MusicController.
 * Most step changes go through ActivePanel, which hides every panel and shows the one named after
 * the new index. Step 19 ends the tutorial: it calls LoadOver and destroys the looping music
 * object and this object.
 */
using UnityEngine;
using System;
using System.Collections;

public class TeachControl : MonoBehaviour {
	
	private Transform teachPanel;
	private int m_teachIndex; 
	/// <summary>
	/// Every write is logged, so each step change appears in the console.
	/// </summary>
	private int teachIndex
	{
		get{ return m_teachIndex; }
		set{ m_teachIndex = value;Debug.Log("set teach index:" + value) ; }
	}
	
	private float teachTime = -999999.9f;
	
	private GameObject uiCountdownPrefab;
	private GameObject scoreGroupPrefab;
	private GameObject starPrefab;
	private MusicController musicController;
	
	private GameObject bgm;
	
	/// <summary>
	/// Needs a MusicController in the scene. Its hp slider is hidden, and its current song plays on
	/// a separate looping AudioSource held by bgm, which step 19 destroys.
	/// </summary>
	private void Awake(){
		uiCountdownPrefab = Resources.Load("Prefabs/General/UICountdown") as GameObject;
		scoreGroupPrefab = Resources.Load("Prefabs/General/ScoreGroup") as GameObject;
		starPrefab = Resources.Load("Prefabs/General/star") as GameObject;
		musicController = FindObjectOfType(typeof(MusicController)) as MusicController;
		
		teachPanel = transform;
		//初始化参数
		musicController.hpSlider.gameObject.SetActiveRecursively(false);
		
		bgm = new GameObject();
		bgm.AddComponent<AudioSource>() ;
		bgm.audio.clip = musicController.currMusic.audioMusic;
		bgm.audio.loop = true;
		bgm.audio.Play();
	}
	
	private IEnumerator LoadBGM(){
        string path = AssetsDirectory.GetPath("song_10/renyu.mp3", LoadType.Song);
        WWW www = new WWW(path);
		www.threadPriority = ThreadPriority.Low;

		Debug.Log(www.isDone);
		while(!www.isDone){
			yield return 0;
			Debug.Log(www.progress);
		}
        yield return www;

        Debug.Log("ccc");
        Debug.Log(www.error);

        if (string.IsNullOrEmpty(www.error))
        {
            audio.clip = www.GetAudioClip(false, false);
            audio.Play();
        }
		www = null;
	}
	
	private int moveCount = 0;
	
	/// <summary>
	/// Clicks on steps 0, 4, 9, 12, 14 and 16 do nothing here because those steps wait for timers
	/// or callbacks. Any step not listed falls through to ActivePanel.
	/// </summary>
	private void Update () {
		teachTime += Time.deltaTime;
		if(Input.GetMouseButtonDown(0)){
			if(teachIndex == 0){
			}
			else if(teachIndex == 3){
				// Step 3 shows panel 4 at once. After 0.7 s Active5 pauses the game with timeScale
				// 0 for step 5.
				teachIndex++;
				teachPanel.FindChild(teachIndex + "").gameObject.SetActiveRecursively(true);
				Invoke("Active5", 0.7f);
			}
			else if(teachIndex == 4){
			}
			else if(teachIndex == 5 && Time.timeScale == 0f){
				// Invoke runs on scaled time, so timeScale must be back at 1 before Active6 is
				// scheduled; while paused it would never fire.
				Time.timeScale = 1f;
				Invoke("Active6", 0.3f);
			}
			else if(teachIndex == 8){
				// Turning everything off recursively and then reactivating only the root hides
				// every numbered panel but keeps this object active, so Update keeps running.
				teachPanel.gameObject.SetActiveRecursively(false);
				teachPanel.gameObject.active = true;
				// The countdown receives this object and the method name Active9. teachIndex
				// becomes 9 so that Active9 finds panel 9.
				GameObject go = Instantiate(uiCountdownPrefab) as GameObject;
		        go.transform.parent = transform;
		        go.transform.localPosition = Vector3.zero;
		        go.transform.localScale = Vector3.one;
		
		        UICountdown uiCountdown = go.GetComponent<UICountdown>();
		        uiCountdown.PlayCountdown();
				uiCountdown.startReceiver = gameObject;
				uiCountdown.callStartMothed = "Active9";
				teachPanel.FindChild(teachIndex + "").gameObject.SetActiveRecursively(false);
				teachIndex = 9;
			}
			else if(teachIndex == 9){
			}
			else if(teachIndex == 10){
				// Step 10 means the circle round ended with fewer than three good hits. A click
				// replays the round after a fresh countdown.
				GameObject go = Instantiate(uiCountdownPrefab) as GameObject;
		        go.transform.parent = transform;
		        go.transform.localPosition = Vector3.zero;
		        go.transform.localScale = Vector3.one;
		
		        UICountdown uiCountdown = go.GetComponent<UICountdown>();
		        uiCountdown.PlayCountdown();
				uiCountdown.startReceiver = gameObject;
				uiCountdown.callStartMothed = "Active9";
				teachPanel.FindChild("9").gameObject.SetActiveRecursively(false);
				teachIndex = 9;
			}
			else if(teachIndex == 12){
			}
			else if(teachIndex == 14){
			}
			else if(teachIndex == 15 || teachIndex == 17){
				// Skips straight to 18 on click: ActivePanel moves on from 17 and shows panel 18.
				teachIndex = 17;
				ActivePanel();
			}
			else if(teachIndex == 16){
			}
			else if(teachIndex == 19){
				// Index 19 is reached only by a click on step 18, because ActivePanel raises the
				// index to 19 without showing a panel. The next click ends the tutorial.
				teachTime = 0f;
				musicController.LoadOver();
				Destroy(bgm) ;
				Destroy(this.gameObject);
			}
			else{
				ActivePanel();	
			}
		}
		
		// On desktop, releasing the mouse while the current node is in state 1 (pressed) counts as
		// a miss. The node is hidden, a miss sprite appears at its child named after
		// moveNodeIndex, and Active16Next moves on. Mobile platforms skip this check.
		if(teachIndex == 16){
			if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android){
			}
			else{
				if (Input.GetMouseButtonUp(0)){
					Transform moveNodes = teachPanel.FindChild("16(Clone)");
					if(moveNodes){
						Transform moveNode = null;
						// Child 0 takes priority if both clone children are active. Child 1 is
						// shown by ActiveNext.
						if(moveNodes.GetChild(0).gameObject.active){
							moveNode = moveNodes.GetChild(0);
						}
						else if(moveNodes.GetChild(1).gameObject.active){
							moveNode = moveNodes.GetChild(1);
						}
						if(moveNode != null && firstPress[moveNodeIndex] == 1){
							moveNode.gameObject.SetActiveRecursively(false);
							Debug.Log(moveNode.FindChild(moveNodeIndex + "").name);
							GameObject go = Instantiate(scoreGroupPrefab) as GameObject;
							go.transform.parent = moveNode.FindChild(moveNodeIndex + "");
							go.transform.localPosition = Vector3.zero;
							go.transform.localScale = Vector3.one;
						
						    UISprite typeSprite = go.transform.FindChild("Sprite").GetComponent<UISprite>();
						    go.transform.FindChild("Label").gameObject.active = false;
						
						    typeSprite.spriteName = "main game score_miss_hd2";
						    AudioClip clip = musicController.missClip;
						    AudioSource.PlayClipAtPoint(clip, Vector3.zero);
						    Destroy(go, 1f);
						
							Active16Next(moveNode.FindChild(moveNodeIndex + "").GetComponent<TweenPosition>());
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// A moveCount of 3 or more skips panel 17: from 16, the extra increment plus ActivePanel lands
	/// on 18. Otherwise ActivePanel shows 17, and a click there also leads to 18. The clone is
	/// destroyed afterwards.
	/// </summary>
	private void Active16Over(){
		if(moveCount >= 3){
			teachIndex++;
			ActivePanel();
		}
		else{
			ActivePanel();
		}
		Destroy(teachPanel.FindChild("16(Clone)").gameObject);
	}
	
	/// <summary>
	/// The tween's object name, "0" or "1", is parsed as the firstPress index, so a name that is
	/// not a number throws. A node in state 2 gets a miss. Any other state becomes 3 and adds to
	/// moveCount on top of any point from the press: a perfect press plus a finished move on node 0
	/// gives 2, so one more point on node 1 passes.
	/// </summary>
	private void MoveOver(UITweener tween){
		int index = Convert.ToInt32(tween.name);
		if(firstPress[index] == 2){
			//这里是出界判定微失败
			tween.transform.parent.gameObject.SetActiveRecursively(false);
			GameObject go = Instantiate(scoreGroupPrefab) as GameObject;
			go.transform.parent = tween.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
		
		    UISprite typeSprite = go.transform.FindChild("Sprite").GetComponent<UISprite>();
		    go.transform.FindChild("Label").gameObject.active = false;
		
		    typeSprite.spriteName = "main game score_miss_hd2";
		    AudioClip clip = musicController.missClip;
		    AudioSource.PlayClipAtPoint(clip, Vector3.zero);
		    Destroy(go, 1f);
			
			Active16Next(tween);
			return;
		}
		firstPress[index] = 3;
		moveCount++;
		tween.transform.parent.gameObject.SetActiveRecursively(false);
		GameObject go2 = Instantiate(scoreGroupPrefab) as GameObject;
		go2.transform.parent = tween.transform;
		go2.transform.localPosition = Vector3.zero;
		go2.transform.localScale = Vector3.one;
		AudioClip clip2 = musicController.hitNormal;
		AudioSource.PlayClipAtPoint(clip2, Vector3.zero);
	    go2.transform.FindChild("Label").gameObject.active = false;
	    Destroy(go2, 1f);
		
		Active16Next(tween);
	}
	
	private IEnumerator OverUpdate(UITweener tween){
		while(true){
			yield return new WaitForEndOfFrame();
			tween.transform.localPosition -= Time.deltaTime* Vector3.forward;
			
			if(tween.transform.localPosition.z < -1f){
				int index = Convert.ToInt32(tween.name);
				if(firstPress[index] == 4){
					tween.transform.parent.gameObject.SetActiveRecursively(false);
				}
				else{
					tween.transform.parent.gameObject.SetActiveRecursively(false);
					GameObject go = Instantiate(scoreGroupPrefab) as GameObject;
					go.transform.parent = tween.transform;
					go.transform.localPosition = Vector3.zero;
					go.transform.localScale = Vector3.one;
				
				    UISprite typeSprite = go.transform.FindChild("Sprite").GetComponent<UISprite>();
				    go.transform.FindChild("Label").gameObject.active = false;
				
				    typeSprite.spriteName = "main game score_miss_hd2";
				    AudioClip clip = musicController.missClip;
				    AudioSource.PlayClipAtPoint(clip, Vector3.zero);
				    Destroy(go, 1f);
				}
				Active16Next(tween);
				break;
			}
		}
	}
	
	/// <summary>
	/// 0.3 s after a node's scale tween ends, a node still in state 0 is graded a miss and set to
	/// 2. OnPressMoveNode then ignores any later press on it.
	/// </summary>
	private void CircleOver(UITweener tween){
		StartCoroutine(NoClickMoveNode(tween));
	}
	
	private IEnumerator NoClickMoveNode(UITweener tween){
		yield return new WaitForSeconds(0.3f);
		
		int index = Convert.ToInt32(tween.name);
		//没点击的判定为微失败
		if(firstPress[index] == 0){
			GameObject go = Instantiate(scoreGroupPrefab) as GameObject;
			go.transform.parent = tween.transform.parent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
		
		    UISprite typeSprite = go.transform.FindChild("Sprite").GetComponent<UISprite>();
		    go.transform.FindChild("Label").gameObject.active = false;
		
		    typeSprite.spriteName = "main game score_miss_hd2";
		    AudioClip clip = musicController.missClip;
		    AudioSource.PlayClipAtPoint(clip, Vector3.zero);
		    firstPress[index] = 2;
		    Destroy(go, 1f);
		}
	}
	
	/// <summary>
	/// Grades a press by how far the node's TweenScale has run. A tweenFactor above 0.8 keeps the
	/// default sprite and scores; above 0.6 shows the good sprite and scores; anything lower is a
	/// miss. For example, 0.7 gives good and moveCount +1. Only the first press counts, because the
	/// state leaves 0.
	/// </summary>
	private void OnPressMoveNode(GameObject go){
		TweenScale tweenScale = go.transform.parent.GetComponentInChildren<TweenScale>();
		if(tweenScale != null){
			int index = Convert.ToInt32(tweenScale.name);
			if(firstPress[index] == 0){
				//在该不可控时间（遍历的时间）按即为微成功
				GameObject go2 = Instantiate(scoreGroupPrefab) as GameObject;
				go2.transform.parent = tweenScale.transform.parent;
				go2.transform.localPosition = Vector3.zero;
				go2.transform.localScale = Vector3.one;
			
			    UISprite typeSprite = go2.transform.FindChild("Sprite").GetComponent<UISprite>();
			    go2.transform.FindChild("Label").gameObject.active = false;
				
				AudioClip clip = musicController.hitNormal;
				float scale = tweenScale.tweenFactor;
				if(scale > .8f){
					moveCount ++;
					//PERFECT！
				}
				else if(scale > .6f){
					moveCount ++;
					typeSprite.spriteName = "main game score_good_hd";
					//GOOD！
				}
				else{
					typeSprite.spriteName = "main game score_miss_hd2";
					clip = musicController.missClip;
					//BAD！
				}
				firstPress[index] = 1;
			    AudioSource.PlayClipAtPoint(clip, Vector3.zero);
				// Node 0 replaces its TweenPosition with a 1.5 s move to x = 369 that calls
				// MoveOver. Node 1 adds a second tween, delayed 1.5 s, that starts from x = 369,
				// and only that second tween calls MoveOver.
				if(index == 0){
					Destroy(go.transform.parent.GetComponent<TweenPosition>());
					//第一个微节点
					TweenPosition tween1 = go.transform.parent.gameObject.AddComponent<TweenPosition>();
					tween1.delay = 0;
					tween1.duration = 1.5f;
					tween1.to = Vector3.right * 369;
					tween1.Play(true);
					tween1.eventReceiver = gameObject;
					tween1.callWhenFinished = "MoveOver";
				}
				else if(index == 1){
					Destroy(go.transform.parent.GetComponent<TweenPosition>());
					Destroy(go.transform.parent.GetComponent<TweenPosition>());
					//第二个微节点
					TweenPosition tween1 = go.transform.parent.gameObject.AddComponent<TweenPosition>();
					tween1.delay = 0;
					tween1.duration = 1.5f;
					tween1.to = Vector3.right * 369;
					tween1.Play(true);
					
					TweenPosition tween2 = go.transform.parent.gameObject.AddComponent<TweenPosition>();
					tween2.delay = 1.5f;
					tween2.duration = 1.5f;
					tween2.from = Vector3.right * 369;
					tween2.Play(true);
					tween2.eventReceiver = gameObject;
					tween2.callWhenFinished = "MoveOver";
				}
			}
		}
	}
	
	/// <summary>
	/// Works on a clone of panel 16, which Instantiate names "16(Clone)", so the template stays
	/// unchanged for replays. Only child 0 starts visible, and the press states, the score and the
	/// current node are reset.
	/// </summary>
	private void Active16(){
		GameObject go = Instantiate(teachPanel.FindChild("16").gameObject) as GameObject;
		go.transform.parent = teachPanel;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		
		teachPanel.FindChild("16(Clone)").GetChild(1).gameObject.SetActiveRecursively(false);

		//重置一些判定
		firstPress = new int[2] {0,0};
		moveCount = 0;
		moveNodeIndex = 0;
	}
	
	/// <summary>
	/// Finishing node "1" ends the exercise. Finishing node 0 shows node 1 one second later.
	/// </summary>
	private void Active16Next(UITweener tween){
		if(tween.transform.name == "1"){
			//微节点点击完毕则判定
			Active16Over();
		}
		else{
			Invoke("ActiveNext", 1f);
		}
	}
	
	private void ActiveNext(){
		moveNodeIndex = 1;
		teachPanel.FindChild("16(Clone)").GetChild(1).gameObject.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// Only the tween on the object named movePoint advances the step: from 14, ActivePanel's jump
	/// takes it to 18. Every call still spawns a hit score under panel 14's movePoint.
	/// </summary>
	private void Active15(UITweener tween){
		if(tween.transform.name == "movePoint"){
			ActivePanel();
		}
		GameObject go = Instantiate(scoreGroupPrefab) as GameObject;
		AudioClip clip = musicController.hitNormal;
		AudioSource.PlayClipAtPoint(clip, Vector3.zero);
		go.transform.parent = teachPanel.FindChild("14").FindChild("MoveNode(Blue)").FindChild("movePoint");
		go.transform.position = Vector3.zero;
		go.transform.localScale = Vector3.one;
	
	    UISprite typeSprite = go.transform.FindChild("Sprite").GetComponent<UISprite>();
	    go.transform.FindChild("Label").gameObject.active = false;
	    
	    typeSprite.MakePixelPerfect();
	}
	
	/// <summary>
	/// Same pattern as Active15 for panel 12: a movePoint tween moves step 12 on to 13.
	/// </summary>
	private void Active13(UITweener tween){
		if(tween.transform.name == "movePoint"){
			ActivePanel();
		}
		GameObject go = Instantiate(scoreGroupPrefab) as GameObject;
		AudioClip clip = musicController.hitNormal;
		AudioSource.PlayClipAtPoint(clip, Vector3.zero);
		go.transform.parent = teachPanel.FindChild("12").FindChild("MoveNode(Blue)").FindChild("movePoint");
		go.transform.position = Vector3.zero;
		go.transform.localScale = Vector3.one;
	
	    UISprite typeSprite = go.transform.FindChild("Sprite").GetComponent<UISprite>();
	    go.transform.FindChild("Label").gameObject.active = false;
	    
	    typeSprite.MakePixelPerfect();
	}
	
	/// <summary>
	/// Shows panel 9 with its Label children hidden and each base node's Circle template switched
	/// off. Active9Circle clones these templates later.
	/// </summary>
	private void Active9(){
		Transform baseNodes = teachPanel.FindChild(teachIndex + "");
		baseNodes.gameObject.SetActiveRecursively(true);
		foreach(Transform baseNode in baseNodes){
			if(baseNode.name.StartsWith("Label")){
				baseNode.gameObject.SetActiveRecursively(false);
			}
			else{
				baseNode.FindChild("Circle").gameObject.active = false;	
			}
		}
		StartCoroutine(Active9Circle());
	}
	
	private int clickCount = 0;
	/// <summary>
	/// Spawns four circles, each after a random 0.5 to 1 s wait, on base node 1, 2 or 3; integer
	/// Random.Range excludes its upper bound. The clones are named 0 to 3 so that OnClickBaseNode
	/// can find them. The final 2.3 s wait is longer than the 1.2 s life of the last circle, so
	/// every circle is resolved before Active9Over.
	/// </summary>
	private IEnumerator Active9Circle(){
		clickCount = 0;
		for(int i = 0; i < 4; i++){
			yield return new WaitForSeconds(UnityEngine.Random.Range(.5f, 1f));
			int node = UnityEngine.Random.Range(1,4);
			GameObject circle = teachPanel.FindChild(teachIndex + "").FindChild(node + "").FindChild("Circle").gameObject;
			GameObject go = Instantiate(circle) as GameObject;
			go.transform.parent = teachPanel.FindChild(teachIndex + "").FindChild(node + "");
			go.transform.localPosition = Vector3.zero;
			go.name = i + "";
			go.SetActive(true);
			
			StartCoroutine(DestroyCircle(go));
		}
		yield return new WaitForSeconds(2.3f);
		Active9Over();
	}
	
	/// <summary>
	/// Hitting at least 3 of the 4 circles moves on to step 11. Otherwise the step stays at 10,
	/// where a click replays the round.
	/// </summary>
	private void Active9Over(){
		teachPanel.FindChild(teachIndex + "").gameObject.SetActiveRecursively(false);
		teachPanel.FindChild(teachIndex + "").FindChild("LabelOver").gameObject.SetActiveRecursively(true);
		teachIndex = 10;
		if(clickCount >= 3){
			ActivePanel();
		}
	}
	
	/// <summary>
	/// A circle that still exists after 1.2 s was never clicked, because OnClickBaseNode destroys
	/// clicked circles and Unity treats destroyed objects as null. Such a circle is graded a miss
	/// and removed.
	/// </summary>
	private IEnumerator DestroyCircle(GameObject go){
		//判定时间参考
		yield return new WaitForSeconds(1.2f);
		if(go != null){
			GameObject go2 = Instantiate(scoreGroupPrefab) as GameObject;
			go2.transform.parent = go.transform.parent;
			go2.transform.localPosition = Vector3.zero;
			go2.transform.localScale = Vector3.one;
		
		    UISprite typeSprite = go2.transform.FindChild("Sprite").GetComponent<UISprite>();
		    go2.transform.FindChild("Label").gameObject.active = false;
		
		    typeSprite.spriteName = "main game score_miss_hd2";
		    typeSprite.MakePixelPerfect();
		    
		    Destroy(go2, 1f);
			
		    teachPanel.FindChild(teachIndex + "").FindChild("LabelClick").gameObject.SetActiveRecursively(true);
			teachPanel.FindChild(teachIndex + "").FindChild("LabelClick").GetComponentInChildren<UILabel>().text = "差一点！";
			Destroy(go);
		    AudioClip clip = musicController.missClip;
		    AudioSource.PlayClipAtPoint(clip, Vector3.zero);

		}
	}
	
	/// <summary>
	/// Marks which of the two moving nodes is current: 0 after Active16 and 1 after ActiveNext. It
	/// indexes firstPress and names the child used on mouse-up.
	/// </summary>
	private int moveNodeIndex = 0;
	//记录某微节点出现状态，0为未开始；1为未出界已判定；2为没点击；3，未出界已判定；4已出界
	private int[] firstPress = new int[2] {0,0};
	
	/// <summary>
	/// Restores normal speed, shows the next panel and plays the hit sound.
	/// </summary>
	private void Active6(){
		Time.timeScale = 1f;
		teachIndex++;
		teachPanel.FindChild(teachIndex + "").gameObject.SetActiveRecursively(true);
		AudioClip clip = musicController.hitNormal;
		AudioSource.PlayClipAtPoint(clip, Vector3.zero);
	}
	
	/// <summary>
	/// Freezing time leaves panel 5 waiting for the click handled in Update. Child 3 of panel 3 is
	/// hidden as panel 5 appears.
	/// </summary>
	private void Active5(){
		Time.timeScale = 0f;
		teachIndex ++;
		teachPanel.FindChild(teachIndex + "").gameObject.SetActiveRecursively(true);
		teachPanel.FindChild(3 + "").FindChild(3 + "").gameObject.active = false;
	}
	
	/// <summary>
	/// Past 18 the index still rises but no panel changes, which is how step 18 leads to 19. Panel
	/// 15 is never shown, because 14 jumps to 18.
	/// </summary>
	public void ActivePanel(){
		teachIndex ++;
		if(teachIndex <= 18){
			if(teachIndex == 15){
				//无点击判定，跳过
				teachIndex = 18;
			}
			teachPanel.gameObject.SetActiveRecursively(false);
	        teachPanel.gameObject.active = true;
			teachPanel.FindChild(teachIndex + "").gameObject.SetActiveRecursively(true);
		}
	}
	
	/// <summary>
	/// Resolves one circle per click: the first clone child named 0 to 3 under the clicked node is
	/// graded by its TweenScale tweenFactor. For example, 0.85 gives a star and counts toward
	/// clickCount, 0.65 gives the good sprite, a star and a count, and 0.5 gives a miss. The graded
	/// circle is destroyed, so DestroyCircle skips it.
	/// </summary>
	private void OnClickBaseNode(GameObject go){
		for(int i = 0; i < 4; i++){
			Transform circle = go.transform.FindChild(i + "");
			if(circle == null){
				continue;
			}
			GameObject go2 = Instantiate(scoreGroupPrefab) as GameObject;
			go2.transform.parent = go.transform;
			go2.transform.localPosition = Vector3.zero;
			go2.transform.localScale = Vector3.one;
		
		    UISprite typeSprite = go2.transform.FindChild("Sprite").GetComponent<UISprite>();
		    go2.transform.FindChild("Label").gameObject.active = false;
		
			float scale = circle.GetComponent<TweenScale>().tweenFactor;
			
			AudioClip clip = musicController.hitNormal;
			
			if(scale > .8f){ 
				GameObject go3 = Instantiate(starPrefab) as GameObject;
				go3.transform.parent = go.transform;
				go3.transform.localPosition = Vector3.zero;
				go3.transform.localScale = Vector3.one;
				
				clickCount ++;
				teachPanel.FindChild(teachIndex + "").FindChild("LabelClick").gameObject.SetActiveRecursively(true);
				teachPanel.FindChild(teachIndex + "").FindChild("LabelClick").GetComponentInChildren<UILabel>().text = "漂亮！";
				//PERFECT！
			}
			else if(scale > .6f){
				GameObject go3 = Instantiate(starPrefab) as GameObject;
				go3.transform.parent = go.transform;
				go3.transform.localPosition = Vector3.zero;
				go3.transform.localScale = Vector3.one;
				
				typeSprite.spriteName = "main game score_good_hd";
				teachPanel.FindChild(teachIndex + "").FindChild("LabelClick").gameObject.SetActiveRecursively(true);
				teachPanel.FindChild(teachIndex + "").FindChild("LabelClick").GetComponentInChildren<UILabel>().text = "还可以！";
				
				clickCount ++;
				//GOOD！
			}
			else{
				typeSprite.spriteName = "main game score_miss_hd2";
				teachPanel.FindChild(teachIndex + "").FindChild("LabelClick").gameObject.SetActiveRecursively(true);
				teachPanel.FindChild(teachIndex + "").FindChild("LabelClick").GetComponentInChildren<UILabel>().text = "差一点！";
			    clip = musicController.missClip;
				//BAD！
			}
		    AudioSource.PlayClipAtPoint(clip, Vector3.zero);
		    
		    typeSprite.MakePixelPerfect();
		    
		    Destroy(go2, 1f);
			Destroy(circle.gameObject);
			break;
		}
	}
}
