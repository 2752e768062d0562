/*
 * Moves the object along path while iTween runs percentage from 0 to 1 through onupdate. Update
 * places the object at that fraction of the path until oncomplete clears moveFlag. Setting
 * startMove starts one run, with Random.Range(2, 10) on ints giving a duration of 2 to 9 seconds.
 */
using UnityEngine;

public class DanceDraggableWidget : MonoBehaviour {
	public float percentage = 0;
	private bool moveFlag = false;
	public MovingPath path;
	public bool startMove = false;
	public void StartMove(float time){
		moveFlag = true;
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", time, "onupdate", "onupdate", "oncomplete", "oncomplete"));
	}

	private void onupdate(float v){
		percentage = v;
	}

	private void oncomplete(){
		moveFlag = false;
	}

	private void Update() {
		if (moveFlag){
			iTween.PutOnPath(gameObject, path.path, percentage);
		}
		if (startMove)
		{
			StartMove(Random.Range(2, 10));
			startMove = false;
		}
	}
}
