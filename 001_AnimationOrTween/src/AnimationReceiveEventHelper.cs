/*
 * Runs a fixed sequence of position tweens on one object: each time the tween finishes it calls
 * back here, a counter picks the next leg, and the same TweenPosition is reset and replayed until
 * the object destroys itself.
 */
using UnityEngine;


public class AnimationReceiveEventHelper : MonoBehaviour {

    private int _anmationTimes = 0;

    public void DestroyAnimatedObeject()
    {
        Destroy(gameObject);
    }
    public void SpriteTweenPositionDidAnmationFinished()
    {
        // Counter values 1 to 3 swing x through -120, 80, -40 and 0 in 0.1 s legs. Value 4 waits
        // 0.3 s and then slides to -750 over 0.5 s. Value 5 destroys the object.
        _anmationTimes++;
        TweenPosition tp = gameObject.GetComponent<TweenPosition>();
        switch (_anmationTimes)
        {
            case 1:
                tp.duration = 0.1f;
                tp.from = new Vector3(-120, 0, 0);
                tp.to = new Vector3(80, 0, 0);
                break;
            case 2:
                tp.duration = 0.1f;
                tp.from = new Vector3(80, 0, 0);
                tp.to = new Vector3(-40, 0, 0);
                break;
            case 3:
                tp.duration = 0.1f;
                tp.from = new Vector3(-40, 0, 0);
                tp.to = new Vector3(0, 0, 0);
                break;
            case 4:
                tp.delay = 0.3f;
                tp.duration = 0.5f;
                tp.from = new Vector3(0, 0, 0);
                tp.to = new Vector3(-750, 0, 0);
                break;
            case 5:
                Destroy(gameObject);
                return;
            default: break;

        }
        // Reset rewinds the tween so the new from, to and duration apply, and Play(true) runs it
        // forward again.
        tp.Reset();
        tp.Play(true);
    }


	void Start () {
        
	}

	void Update () {
	
	}
}
