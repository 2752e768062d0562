/*
 * Shows the sprite for the current fever level, fades it out over two seconds, then destroys its
 * GameObject.
 */
using UnityEngine;
using System.Collections;

public class ComboFeverEffect : MonoBehaviour
{
	private UISprite m_feverSprite = null;
	
	public FeverCtrl feverCtrl = null;
	
	public string[] spriteNames = null;
	
	// Use this for initialization
	void Start ()
	{
		m_feverSprite = GetComponent<UISprite>();
		
		// Clamped: fever 1 uses index 0; lower or too-high levels use the nearest end of the
		// array.
		m_feverSprite.spriteName = spriteNames[Mathf.Clamp(feverCtrl.curFever - 1, 0, spriteNames.Length - 1)];
		
		StartCoroutine(EffectCoroutine());
	}
	
	IEnumerator EffectCoroutine()
	{
		TweenColor.Begin(gameObject, 2f, Color.clear);
		
		yield return new WaitForSeconds(2f);
		
		Destroy(gameObject);
	}
}
