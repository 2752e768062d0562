using UnityEngine;

public class CongratulationController : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// Starts the paused rotation tween on the first starNum gray stars; each child must be named
	/// "GrayStarSprite" plus its 1-based index.
	/// </summary>
	public void ShowOutbreakStar(int starNum)
	{
		for(int i = 1; i <= starNum; i++)
		{
			GameObject star = this.transform.FindChild("GrayStarSprite" + i).gameObject;
			TweenRotation tweenRotation = star.GetComponent<TweenRotation>();
			if(tweenRotation.Pause)
			{
				tweenRotation.Pause = false;
			}
		}
	}

}
