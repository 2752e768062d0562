/*
 * Keeps a score for a tip label. DestroyTipsLabel hands that score to the registered callback, if
 * one is set, then destroys the label's game object.
 */
using UnityEngine;

public class LabelAddScoreHelper : MonoBehaviour {

	public delegate void TipLabelDisAppearDelegate(int score);
	public TipLabelDisAppearDelegate tipLabelDisAppearDelegate;

	protected int _showScore;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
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

	public void DestroyTipsLabel()
	{
		if(tipLabelDisAppearDelegate != null)
			tipLabelDisAppearDelegate(_showScore);
		Destroy(this.gameObject);
	}

}
