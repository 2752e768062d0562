/*
 * Collects child Gizmo transforms into an ordered path and draws it with iTween, also in the
 * editor.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class MovingPath : MonoBehaviour {
	
	public Transform[] path;
	
	// Use this for initialization
	void Start () {   
		Gizmo[] gizmos = GetComponentsInChildren<Gizmo>();
		
		if(gizmos.Length > 0) {
			path = new Transform[gizmos.Length];
			Hashtable table = new Hashtable();
			foreach(Gizmo g in gizmos) {
				table[g.name] = g.gameObject.transform;
			}
			
			for(int i=0; i<gizmos.Length; i++) {
				
				// Slot i takes the gizmo whose name is i written as text; a name not in that
				// sequence leaves a null slot.
				path[i] = table[string.Empty + i] as Transform;
			}
		}
	}
	
	void OnDrawGizmos () {
		if(path != null && path.Length > 0) {
			iTween.DrawPath(path);
		}
	}
}
