/*
 * Moves a tip toward a target point once a one-second pause has passed. When it is past that
 * point, it reports its score to an optional callback and is destroyed. AnimationMoveToLeftUpper
 * sets the target and speeds; Update counts the pause and steps the object each frame.
 */
using UnityEngine;

public class TipAnimationHelper : MonoBehaviour {

	public delegate void TipLabelDisAppearDelegate(int score);
	public TipLabelDisAppearDelegate tipLabelDisAppearDelegate;

	protected const float _stayTime = 1f;
	protected float _hasStayTime ;
	protected bool _isMoveToLeftUpper;
	protected Vector3 _leftUpperPos;
	protected float _xSpeed ;
	protected float _ySpeed ;



	protected int _showScore;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(_isMoveToLeftUpper)
		{
			_hasStayTime += Time.deltaTime;
			if(_hasStayTime >= _stayTime)
			{
				float aSpeed = 0;
				float bSpeed = 0;
				if(this.transform.position.x >= _leftUpperPos.x)
				{
					aSpeed = _xSpeed * Time.deltaTime;
				}
				if(this.transform.position.y <= _leftUpperPos.y)
				{
					bSpeed =  _ySpeed * Time.deltaTime;
				}
				this.transform.Translate(aSpeed, bSpeed, 0);
				// Each axis stops moving once past the target, and the tip is destroyed only when
				// it is both left of and above it.
				if(this.transform.position.x < _leftUpperPos.x)
				{
					if( this.transform.position.y > _leftUpperPos.y)
					{
						DestroyTipsLabel();
					}

				}
			}
		}
	}
	
	public int showScore {
		get
		{
			return _showScore;
		}
		set
		{
			_showScore = value;
		}
	}

	protected void DestroyTipsLabel()
	{
		if(tipLabelDisAppearDelegate != null)
			tipLabelDisAppearDelegate(_showScore);
		Destroy(this.gameObject);
	}
	
	public void AnimationMoveToLeftUpper(Vector3 leftUpperPos)
	{
		_leftUpperPos = leftUpperPos;
		// Speed per axis is twice the offset to the target, e.g. x=4 toward x=0 gives -8 units per
		// second.
		_xSpeed = -(this.transform.position.x - _leftUpperPos.x) * 2;
		_ySpeed = -(this.transform.position.y - _leftUpperPos.y) * 2;
		_isMoveToLeftUpper = true;

	}
}
