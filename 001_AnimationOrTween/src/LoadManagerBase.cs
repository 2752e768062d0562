/*
 * Base for the loaders: Awake instantiates the loading panel prefab and keeps it in loadPanel, for
 * subclasses to remove once loading ends.
 */
using UnityEngine;

public class LoadManagerBase : MonoBehaviour {

	protected GameObject loadPanel;

	void Awake () {
		CreateLoadingPanel();
	}
	

	protected GameObject CreateLoadingPanel(){
		
		GameObject gb = (GameObject)Resources.Load("Prefabs/General/UIGameLoading");
		GameObject ggb = (GameObject)Instantiate(gb);

		//ngui
		try{
			// Falls back to this object when the NGUI camera lookup throws.
			ggb.transform.parent = UICamera.currentCamera.transform.GetChild(0);	
		}catch{
            ggb.transform.parent = transform;
        }
		ggb.transform.localScale = Vector3.one;
		ggb.transform.localPosition = Vector3.back;
		
		loadPanel = ggb;
		
		return ggb;
	}
}
