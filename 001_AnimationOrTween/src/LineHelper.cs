/*
 * Draws a dotted line between two local positions by cloning a template sprite at bisected points
 * and fading the clones in one after another. generatePath collects the points with getPath,
 * stores a in from and sorts by distance from it. Each clone then gets a TweenColor whose finish
 * message goes to onComplete, which reverses the fade and routes the next finish to destroy.
 */
using UnityEngine;
using System.Collections.Generic;
using Cyvatro.Common;

public class LineHelper : MonoBehaviour {

	
	
	public UISprite originalSprite;
	public float spaceBetween = 40;
	
	private Vector3 from;
	
	private float time;
	public void generatePath(Vector3 a, Vector3 b, float time) {
		this.time = time;
		List<Vector3> list = getPath(a, b);
		from = a;
		// VectorComparator reads the from field, so from must be set before this sort; the clones
		// are ordered from a outward.
		list.Sort(this.VectorComparator);
		
		int count = 0;
		
		foreach(Vector3 c in list) {
			GameObject go = (GameObject)Instantiate(originalSprite.gameObject);
			go.transform.parent = originalSprite.gameObject.transform.parent;
			go.transform.localPosition = c;
			go.transform.localRotation = originalSprite.gameObject.transform.localRotation;
			go.transform.localScale = originalSprite.gameObject.transform.localScale;
			
			TweenColor tc = go.AddComponent<TweenColor>();
			tc.callWhenFinished = "onComplete";
			tc.eventReceiver = gameObject;
			// Staggers the fade-ins over time: 3 points with time 1.5 start at 0, 0.5 and 1.0
			// seconds.
			tc.delay = count * time / list.Count;
			count ++;
			tc.from = new Color(1,1,1,0);
			tc.to = new Color(1,1,1,1);
			tc.duration = 0.5f;
		}
	}
	
	void onComplete(TweenColor tc) {
		// Reuses the finished tween for the fade-out, waiting half the stored time; after Reset,
		// the next finish goes to destroy.
		tc.delay = time/2;
		
		tc.duration = 0.5f;
		tc.from = new Color(1,1,1,1);
		tc.to = new Color(1,1,1,0);
		tc.Reset();
		tc.callWhenFinished = "destroy";
	}
	
	void destroy(TweenColor tc) {
		Destroy(tc.gameObject);
	}
	
	// Use this for initialization
	void Start () {
	}
	
	public List<Vector3> getPath(Vector3 from, Vector3 to) {
		List<Vector3> ret = new List<Vector3>();
		// Bisects until the halves are within spaceBetween and never includes the endpoints: a
		// 100-unit span with spacing 40 yields 50, then 25 and 75, and a span of 40 or less yields
		// nothing.
		if(Vector3.Distance(from, to) > spaceBetween) {
			Vector3 v = new Vector3((from.x + to.x) / 2, (from.y + to.y) / 2, (from.z + to.z) / 2);
			ret.Add(v);
			
			if(Vector3.Distance(from, v) > spaceBetween) {
				ret.AddRange(getPath(from, v));
				ret.AddRange(getPath(to, v));
			}
		}
		
		return ret;
	}
	
	
	public int VectorComparator(Vector3 a, Vector3 b) {
		double distA = Vector3.Distance(a, from);
		double distB = Vector3.Distance(b, from);
		
		if(distA > distB)
			return 1;
		else if(distA == distB)
			return 0;
		else
			return -1;
	}
	
	public List<Vector3> SortList(List<Vector3> list) {
		list.Sort(this.VectorComparator);
		
		return list;
	}
}
