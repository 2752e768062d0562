/*
 * Drives the object's legacy Animation component: PlayIdle restarts one named loop clip, Stop
 * halts playback, and PlayQueue queues every clip state name, collected and reversed on first use,
 * to play in sequence.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationQueuePlayN : MonoBehaviour {
	List<string> list;
	// Use this for initialization
	void Start () {
		animation.playAutomatically = false;
	}
	
	public	void	PlayIdle(){
		animation.Stop();
		animation.Play("cam_seq_endLoop");
	}

	public	void	Stop(){
		animation.Stop();
		animation.clip =null;
	}

	public	void	PlayQueue(){
		if(list== null || list.Count == 0){
			list = new List<string>();
		foreach (AnimationState state in animation)
		{
			list.Add(state.name);
		}
			// Reversing flips the component's enumeration order; the list is built only while
			// empty, so later calls replay the same sequence.
			list.Reverse();
		}
		animation.PlayQueued(list[0] ,QueueMode .PlayNow);

		animation.Stop();
		animation.clip =null;
		foreach(string s in list){
			animation.PlayQueued(s);
		}
	}
}
