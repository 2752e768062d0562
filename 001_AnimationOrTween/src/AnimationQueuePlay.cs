/*
 * Turns off automatic playback, then either restarts the single clip cam_seq_endLoop or stops
 * everything and queues every state on the Animation component, in reverse of its enumeration
 * order.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationQueuePlay : MonoBehaviour {

	// Use this for initialization
	void Start () {
		animation.playAutomatically = false;
	}

    public void PlayIdle() {
        animation.Stop();
        animation.Play("cam_seq_endLoop");
    }
	
    public void PlayQueue() {
        animation.Stop();
        animation.clip = null;
        List<string> list = new List<string>();
        foreach (AnimationState state in animation) {
            list.Add(state.name);
        }
        // After reversing, the last enumerated state is queued first and so plays first.
        list.Reverse();
        foreach (string name in list) {
            animation.PlayQueued(name);
        }
        
    }

	// Update is called once per frame
	void Update () {
	
	}
}
