/*
 * Shows at most one of four expression objects at a time: each named method turns its own object
 * on and the other three off, and StopAll hides all four. The method names match the animation
 * clip names that CoupleStageCtrl sends through SendMessage.
 */
using UnityEngine;

public class ExpressionCtrl : MonoBehaviour {
	public GameObject m_sayhi;
	public GameObject m_cry;
	public GameObject m_flower;
	public GameObject m_happy;
	
	/// <summary>
	/// Every time the object is enabled, all expressions are hidden.
	/// </summary>
	void OnEnable(){
		StopAll();
	}
	
	public void sayhi(){
		m_sayhi.SetActive(true);	
		m_flower.SetActive(false);
		m_cry.SetActive(false);
		m_happy.SetActive(false);
	}
	
	public void cry(){
		m_sayhi.SetActive(false);
		m_flower.SetActive(false);
		m_cry.SetActive(true);
		m_happy.SetActive(false);
	}
	
	public void flower(){
		m_sayhi.SetActive(false);
		m_flower.SetActive(true);
		m_cry.SetActive(false);
		m_happy.SetActive(false);
	}
	
	public void happy(){
		m_sayhi.SetActive(false);
		m_flower.SetActive(false);
		m_cry.SetActive(false);
		m_happy.SetActive(true);
	}
	
	public void StopAll(){
		m_sayhi.SetActive(false);
		m_flower.SetActive(false);
		m_cry.SetActive(false);
		m_happy.SetActive(false);
	}
}
