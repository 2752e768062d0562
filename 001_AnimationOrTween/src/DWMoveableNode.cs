/*
 * Drives a hold-and-follow node along a curved path. PlayTuneAnimation converts the tune's
 * screen-space path points into a Bezier curve drawn by a LineRenderer, places the start and end
 * markers on its ends, and shrinks the front scaling sprite over one beat. When that shrink ends,
 * onScaleToComplete starts a ping-pong move of movingSprite along the curve points, and each
 * finished leg calls onMoveTocomplete, which counts legs, hides repeat markers and shows feedback.
 * Meanwhile Update feeds touch, mouse or autoplay input into touchBegan, touchMove and touchEnd,
 * which share isHolded and tweenScale to flip the hold feedback and grade finalResult.
 */
using UnityEngine;

public class DWMoveableNode : DanceWidget {

	public GameObject frontPointSprite;
	public GameObject frontScalingSprite;
	public GameObject endPointSprite;
	public GameObject endScalingSprite;
	public GameObject revertSprite;
	public GameObject copiedRevertSprite;

	public GameObject movingSprite;
    public TweenScale tweenScale;
	
	public Material lineMaterial;
	
	public Camera uiCamera;
	
	private ObvobexBezierController bezierController;
	
	private Curve curve;

	private Vector3 offset;
	private float lineWidth;

	private bool scaleReady;
	private GameObject nextScalingSprite;
	private float scaleTime;
	private bool autoPlaying;

	public override void SetWidgetVisible(bool visible) {
		base.SetWidgetVisible(visible);
		gameObject.SetActiveRecursively(visible);
	}
	private void Awake() {
		// Picks the screen offset added to every path point and the drawn line width for each
		// resolution; the offset's z of 1.4 becomes the depth passed to ScreenToWorldPoint,
		// because the path points themselves have z 0.
		if(MainGameSceneController.isiPhoneResolution) {
			offset = new Vector3(10, 768, 1.4f);
			lineWidth = 0.5f;
		} else {
			offset = new Vector3(420, 500, 1.4f);
			lineWidth = 0.3f;
		}
	}
	public override void PlayTuneAnimation() {
		
		// Adds a new curve controller and, below, a new LineRenderer to this object on every call.
		bezierController = gameObject.AddComponent<ObvobexBezierController>();
		
		foreach(Vector2 currentPoint in currentTune.Path.points) {
		
			// Each path point is shifted by offset in screen pixels, converted to world space,
			// then divided by the camera's orthographic size before it becomes a curve point.
			Vector3 temp = uiCamera.ScreenToWorldPoint(new Vector3(currentPoint.x, currentPoint.y, 0f) + offset);
			
			bezierController.AddCurvePointDuringRuntime(temp / uiCamera.orthographicSize);
		}
		
		// The curve is refreshed once here, then again after the renderer and the 400-point count
		// are set, so the second refresh builds the drawn line.
		bezierController.ResetCurveParameters();
		bezierController.RefreshCurve();
		
		LineRenderer lineRenderer = gameObject.AddComponent<LineRenderer>();
		
		// The line stays hidden while MainGameSceneController, found by the "MainScript" tag,
		// reports a replay.
		lineRenderer.enabled = !GameObject.FindGameObjectWithTag("MainScript").GetComponent<MainGameSceneController>().isReplaying;
		
		lineRenderer.materials = new Material[]{lineMaterial};
		
		lineRenderer.SetWidth(lineWidth, lineWidth);

		bezierController.SetLineRendererForCurve(lineRenderer);
		
		bezierController.lineRendererCurve = lineRenderer;
				
		bezierController.curvedPontsCount = 400;
		bezierController.RefreshCurve();
		
		// Curve reads the points from this object; index 0 is the start of the path and the last
		// index is its end, and the markers and the iTween path below use both ends.
		curve = new Curve(gameObject);
		
		frontPointSprite.transform.position = curve.curvePoints[0];

		frontScalingSprite.active = true;		
		
		frontScalingSprite.transform.position = curve.curvePoints[0];
		// The scaling sprite starts at twice its current scale and shrinks to frontPointSprite's
		// scale over one beat.
		frontScalingSprite.transform.localScale *= 2;


		// iTween then calls onScaleToComplete on this object, which starts the movement, so
		// movement begins one beat (musicBPS seconds) after this call.
		iTween.ScaleTo(frontScalingSprite, iTween.Hash(
														"scale", frontPointSprite.transform.localScale,
														"time", DanceWidget.musicBPS, 
	                                                    "easetype", iTween.EaseType.linear,
	                                                    "oncomplete", "onScaleToComplete",
	                                                    "oncompletetarget", this.gameObject
	                                                    ));


		scaleTime = currentTune.Path.duration - DanceWidget.musicBPS;
		
		nextScalingSprite = endScalingSprite;
		
		endPointSprite.transform.position = curve.curvePoints[curve.curvePoints.Length - 1];
		endScalingSprite.transform.position = curve.curvePoints[curve.curvePoints.Length - 1];
		endScalingSprite.active = false;
		
		movingSprite.transform.position = curve.curvePoints[0];
		
		revertSprite.active = false;
		
		// A repeat marker shows only when the path is travelled more than once: one at the end
		// point for two or more legs, and a copy at the front point, turned 180 degrees, for three
		// or more.
		if(currentTune.Path.repeatCount > 1) {
			revertSprite.active = true;
			
			revertSprite.transform.localPosition = endPointSprite.transform.localPosition;
			revertSprite.GetComponent<UISprite>().depth = 12;
			
			TweenRotation tweenRotation = null;
			if(currentTune.Path.repeatCount > 2) {
				copiedRevertSprite = (GameObject)Object.Instantiate(revertSprite);
				
				copiedRevertSprite.transform.parent = revertSprite.transform.parent;
				copiedRevertSprite.transform.localPosition = frontPointSprite.transform.localPosition;
				copiedRevertSprite.transform.localRotation = Quaternion.Euler(revertSprite.transform.localRotation.eulerAngles 
				                                         + new Vector3(0, 0, 180));
				copiedRevertSprite.transform.localScale = revertSprite.transform.localScale;

				// The copy wobbles 10 degrees the other way from the original, back and forth once
				// per second.
				tweenRotation = copiedRevertSprite.AddComponent<TweenRotation>();
				tweenRotation.style = UITweener.Style.PingPong;
				tweenRotation.from = copiedRevertSprite.transform.localRotation.eulerAngles;
				tweenRotation.to = copiedRevertSprite.transform.localRotation.eulerAngles + new Vector3(0, 0, -10);
				tweenRotation.duration = 1;
			}	
			
			tweenRotation = revertSprite.AddComponent<TweenRotation>();
			tweenRotation.style = UITweener.Style.PingPong;
			tweenRotation.from = revertSprite.transform.localRotation.eulerAngles;
			tweenRotation.to = tweenRotation.from + new Vector3(0, 0, 10);
			tweenRotation.duration = 1;
		} 
		
		// The grade starts as miss; touchEnd raises it to good when the hold is released on the
		// node.
		finalResult = JudgedResult.miss;
		
		// Parenting the hold feedback to movingSprite at local zero makes it travel with the
		// moving sprite.
		tweenScale.transform.parent = movingSprite.transform;
		tweenScale.transform.localPosition = Vector3.zero;
	}
	/// <summary>
	/// Number of finished legs of the ping-pong move; odd counts leave the sprite at the end point,
	/// even counts at the front point.
	/// </summary>
	float pingPongTimes = 0;
	
	private void onMoveTocomplete() {
		
		pingPongTimes ++;
		// After repeatCount legs the move stops and the widget hides; with repeatCount 3 the legs
		// end at end, front, end, so the count 3 is odd and the score shows at endPointSprite.
		if(pingPongTimes >= currentTune.Path.repeatCount) {
			
			moving = false;
			
			SetWidgetVisible(false);
			
			if(pingPongTimes % 2 == 1) {
				scorePosition = endPointSprite.transform.localPosition;
			} else {
				scorePosition = frontPointSprite.transform.localPosition;
			}
			
			showInteract();
		} else {
			// On an intermediate leg, a fading copy of the marker just reached pops: leg 1 flashes
			// endPointSprite, leg 2 flashes frontPointSprite.
			spriteGradientScaleAndColor( (pingPongTimes % 2 == 0 ? frontPointSprite : endPointSprite).GetComponent<UISprite>(), 0.2f);
			// Repeat markers disappear as they stop being needed: with repeatCount 3, revertSprite
			// hides after leg 1 and the copy after leg 2; with 4, the copy hides after leg 2 and
			// revertSprite after leg 3; with 2, revertSprite hides after leg 1.
			if(pingPongTimes + 1 == currentTune.Path.repeatCount) {
				if(currentTune.Path.repeatCount % 2 == 0) {
					revertSprite.active = false;
				} else {
					copiedRevertSprite.active = false;
				}
			} else if(pingPongTimes + 2 == currentTune.Path.repeatCount) {
				if(currentTune.Path.repeatCount % 2 == 0) {
					copiedRevertSprite.active = false;
				} else {
					revertSprite.active = false;
				}
			}
			
			if(pingPongTimes % 2 == 1) {
				scorePosition = endPointSprite.transform.localPosition;
			} else {
				scorePosition = frontPointSprite.transform.localPosition;
			}
			showInteract();
			
			nextScalingSprite = (nextScalingSprite == endScalingSprite) ? frontScalingSprite : endScalingSprite;
			scaleTime = currentTune.Path.duration;
		}
	}
	
	protected override void afterInteract(TweenColor obj) {
		UnityEngine.Debug.Log("afterInteract~" + (pingPongTimes >= currentTune.Path.repeatCount) + (obj.transform.parent.gameObject).name);
		// Once every leg is done the feedback's parent object is destroyed; before that only the
		// feedback object itself.
		if(pingPongTimes >= currentTune.Path.repeatCount) {
			Destroy(obj.transform.parent.gameObject);
		} else {
			Destroy(obj.gameObject);
		}
	}
	
	
	private void Update() {
		// Autoplay keeps the hold on the node every frame; otherwise touches are handled when
		// present, else the mouse.
		if(autoPlaying) {
			touchMove(true);
		} else {
		
			if(Input.touchCount > 0) {
				foreach(Touch touch in Input.touches) {
					// A hold starts only from a press within 120 pixels of the moving sprite, and
					// only once; later moved, stationary and ended touches are judged by whether
					// they are still near it.
					if(touch.phase == TouchPhase.Began && !isTouchBegined) {
						if(checkTouchPositionNearbyNode(touch.position)) {
							touchBegan();
							isTouchBegined = true;
						}
					} else if(touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
						touchMove(checkTouchPositionNearbyNode(touch.position));
					} else if(touch.phase == TouchPhase.Ended) {
						touchEnd(checkTouchPositionNearbyNode(touch.position));
					}
				}
			} else {
				bool touchBgein = Input.GetMouseButtonDown(0);
				bool touchEnded = Input.GetMouseButtonUp(0);
				// While paused (timeScale 0) this branch is still entered, but nothing happens
				// unless a button went down or up this frame; while it is held, the hold follows it.
				if(touchBgein || touchEnded || Time.timeScale == 0 || Input.GetMouseButton(0)) {
					// A press that starts the hold also updates it at once for the same frame.
					if(touchBgein) {
						if(!isTouchBegined && checkTouchPositionNearbyNode((Vector2)Input.mousePosition)) {
							touchBegan();
							isTouchBegined = true;
						}
						if(isTouchBegined) {
							if(checkTouchPositionNearbyNode((Vector2)Input.mousePosition)) {
								touchMove(true);
							} else {
								touchMove(false);
							}
						}
						
					} else if(touchEnded) {
						touchEnd(checkTouchPositionNearbyNode((Vector2)Input.mousePosition));
					} else if(isTouchBegined && Input.GetMouseButton(0)) {
						touchMove(checkTouchPositionNearbyNode((Vector2)Input.mousePosition));
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Ends an autoplay hold as a release on the node.
	/// </summary>
	private void _autoPlay2() {
		autoPlaying = false;
		touchEnd(true);
	}
	private void _autoPlay() {
		touchBegan();
		autoPlaying = true;
		// The release comes after all legs: with duration 2 and repeatCount 3 that is 6 seconds
		// after the hold starts.
		Invoke("_autoPlay2", currentTune.Path.duration * currentTune.Path.repeatCount);
	}
	public override void autoPlay(float time) {
		// Negative times are ignored; otherwise the hold starts musicBPS minus time seconds from
		// now, for example 0.5 - 0.2 = 0.3 seconds.
		if(time < 0) {
			return;
		} 
		Invoke("_autoPlay", DanceWidget.musicBPS - time);
	}
	
	private void destroyTempObj(TweenColor tc) {
        Destroy(tc.gameObject);
    }
	
	private void spriteGradientScaleAndColor(UISprite originalsprite, float time) {
        // The copy keeps the original's parent and transform, then over time seconds fades to
        // transparent white and grows to 1.5 times its scale; when the fade ends, destroyTempObj
        // removes the copy.
        UISprite spriteInstance = (UISprite)Object.Instantiate(originalsprite);
		spriteInstance.transform.parent = originalsprite.transform.parent;
        spriteInstance.transform.localPosition = originalsprite.transform.localPosition;
        spriteInstance.transform.localRotation = originalsprite.transform.localRotation;
        spriteInstance.transform.localScale = originalsprite.transform.localScale;

        TweenColor tweenColor = spriteInstance.gameObject.AddComponent<TweenColor>();
        tweenColor.duration = time;
        tweenColor.to = new Color(1, 1, 1, 0);
        tweenColor.eventReceiver = gameObject;
        tweenColor.callWhenFinished = "destroyTempObj";

        TweenScale ts = spriteInstance.gameObject.AddComponent<TweenScale>();
        ts.duration = time;
        ts.from = spriteInstance.transform.localScale;
        ts.to = (ts.from * 1.5f);
    }
	
	/// <summary>
	/// Whether the hold feedback is in its pressed state; each change swaps tweenScale's from and
	/// to so the tween plays in the reverse direction.
	/// </summary>
	private bool isHolded;
	
	private float cost;
	
	private bool isTouchBegined = false;
	
	private void touchBegan() {
		UnityEngine.Debug.Log(movingSprite.GetComponentInChildren<TweenScale>());
		
		isHolded = true;
		
		// Restarts the hold tween with a 0.1-second duration in whatever direction from and to
		// currently hold, then judges the timing and plays the press sound.
		tweenScale.Reset();
		tweenScale.duration = 0.1f;
		tweenScale.enabled = true;
		
		checkByTime();
		playFeedbackMusic();
	}
	private void touchMove(bool onPosition) {
		
		// Only a change between on-node and held state reverses the feedback; for example, a
		// finger drifting beyond 120 pixels while held swaps from and to and plays the tween back.
		if(onPosition != isHolded) {
			
			Vector3 temp = tweenScale.to;
			tweenScale.to = tweenScale.from;
			tweenScale.from = temp;
			
			tweenScale.Reset();
			tweenScale.enabled = true;
			isHolded = onPosition;
		}
	}
	bool moving;
	
	private void touchEnd(bool onPosition) {
		// A release on the node lifts miss to good and keeps a better grade; a release off the
		// node drops one grade, prefect to good or good to miss.
		if(onPosition) {
			if(finalResult == JudgedResult.miss) {
				finalResult = JudgedResult.good;
			}
		} else {
			if(finalResult == JudgedResult.prefect) {
				finalResult = JudgedResult.good;
			} else if(finalResult == JudgedResult.good) {
				finalResult = JudgedResult.miss;
			}
		}
		
		// A release while still held reverses the feedback one last time.
		if(isHolded) {
			Vector3 temp = tweenScale.to;
			tweenScale.to = tweenScale.from;
			tweenScale.from = temp;
			
			tweenScale.Reset();
			tweenScale.enabled = true;
			
			isHolded = false;
		}
	}
	
	private bool checkTouchPositionNearbyNode(Vector2 pos) {
		// Distance in screen pixels between the input point and the moving sprite's screen
		// position; the cast drops depth, and less than 120 counts as on the node.
		float distance = Vector2.Distance(pos, (Vector2)uiCamera.WorldToScreenPoint(movingSprite.transform.position));
		return distance < 120f;
	}
	
	private void onScaleToComplete() {
		
		frontScalingSprite.active = false;
		// Each leg takes Path.duration seconds with linear easing; movetopath false skips a move
		// onto the path, which is fine since movingSprite already sits at curvePoints[0].
		iTween.MoveTo(movingSprite, iTween.Hash("name","moveTo",
	                "movetopath", false,
	                "path",curve.curvePoints,
	                "time", currentTune.Path.duration,
	                "easetype", iTween.EaseType.linear,
	                "looptype", "pingPong",
	                "oncompletetarget", this.gameObject,
	                "oncomplete", "onMoveTocomplete"
	                ));

	}
}
