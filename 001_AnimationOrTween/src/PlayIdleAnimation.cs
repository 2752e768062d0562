/*
 * Loops idle clips on the character of a Player3DModelGenareator on the same object. The first
 * pass fetches that character and ends the loop if there is none. In CoupleStage, an object named
 * "FriendChar" plays "select_chr" once first.
 */
using UnityEngine;
using System.Collections;

public class PlayIdleAnimation : MonoBehaviour {
	
	private GameObject m_charactor = null;
	
	public IEnumerator AnimCorountine(){
		int idleIndex = 0;
		while(true)
		{
			// idleIndex also goes up on the fetch pass, so the clips played are idle_dd_01,
			// idle_dd_00, idle_dd_01, and so on.
			string clipName = "idle_dd_0" + ((idleIndex ++)%2).ToString();
			if(m_charactor == null)
			{
				m_charactor = GetComponent<Player3DModelGenareator>().Character;
				if(m_charactor == null){
					yield break;
				}
				if((Application.loadedLevelName == "CoupleStage") && 
					this.gameObject.name == "FriendChar"){
					m_charactor.animation.Play("select_chr");
					yield return new WaitForSeconds(m_charactor.animation.GetClip("select_chr").length);
				}
				
			}else{
				m_charactor.animation.PlayQueued(clipName);
				yield return new WaitForSeconds(m_charactor.animation.GetClip(clipName).length);
			}
		}
	}
	
	public void PlayIdleAnim(){
		StartCoroutine(AnimCorountine());
	}
	
	/// <summary>
	/// m_charactor stays null until the idle coroutine has found a character; then there is no
	/// animation to stop.
	/// </summary>
	public void StopIdleAnim(){
		if(m_charactor != null){
			m_charactor.animation.Stop();
		}
		// This ends the loop. m_charactor is kept, so a later PlayIdleAnim skips the fetch and
		// "select_chr".
		StopAllCoroutines();
	}
}
