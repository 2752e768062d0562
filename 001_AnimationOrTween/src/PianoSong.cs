/*
 * One note of a four-lane song row, filled in by the parser and the controller.
 */
using UnityEngine;

public class PianoSongNode {
	public int index;
	public string audioName;
	public AudioClip audioClip;
	public UISprite correspondSprite;
	public bool firedAlready;
	
	public PianoSongNode(string audioName) {
		this.audioName = audioName;
	}
}
public class PianoSong {

}
