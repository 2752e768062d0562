/*
 * Fades in LOADING letters in a chain. Start gives each child sprite a disabled 0.2 second
 * TweenColor from transparent to opaque, keyed by the last character of its name. reset then
 * starts the pair of tweens for the letter after the given one.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadingEffects: MonoBehaviour {

	private Dictionary<string, TweenColor> tempDic;

	// Use this for initialization
	void Start () {
		tempDic = new Dictionary<string, TweenColor>();

		UISprite[] all = GetComponentsInChildren<UISprite>();
		
		foreach(UISprite i in all) {
			i.color = new Color(1, 1, 1, 0);
			TweenColor t = i.gameObject.AddComponent<TweenColor>();
			t.from = new Color(1, 1, 1, 0);
			t.to = new Color(1, 1, 1, 1);
			t.duration = 0.2f;

			if(i.name.StartsWith("Circle")) {
				tempDic[""+i.name[i.name.Length-1]] = t;
			} else {
				tempDic["L_"+i.name[i.name.Length-1]] = t;
			}
			t.enabled = false;
		}
	}

	void reset(TweenColor tc) {
		// Example: a name ending in D gives 4, so the next letter is I; G gives 7, which wraps to
		// L.
		int i = "LOADING".IndexOf(tc.name[tc.name.Length - 1])+1; 

		if(i==7) {
			i = 0;
		}

		char next = "LOADING".ToCharArray()[i];
		
		tempDic[""+next].Reset();
		tempDic[""+next].enabled = true;

		tempDic["L_"+next].Reset();
		tempDic["L_"+next].enabled = true;
	}
}
