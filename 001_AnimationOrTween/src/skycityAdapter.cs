/*
 * Builds an avatar on one side or the other, depending on whether this object is named "Avata".
 * That name gets negative-x offsets and the win animation; any other name gets the mirrored
 * positive-x offsets and no win animation. RotateAvata passes the descriptor through with true.
 */
using UnityEngine;

public class skycityAdapter : MonoBehaviour 
{
    public AvataBuildingCtrl avatarCtrl;
    public GameObject offsetNode;
    public GameObject loadingPlane;

    public void updateAvata(string str)
    {
        Debug.Log("game object name:"+this.gameObject.name, this.gameObject);
               // Example: "Avata" gives offset (-1.2,-0.8,5.25) and loading plane (-9,-0.67,51);
               // any other name gives x values 1.2 and 10.
               offsetNode.transform.localPosition = (this.gameObject.name == "Avata")?new Vector3(-1.2f,-0.8f,5.25f): new Vector3(1.2f,-0.8f,5.25f);
        loadingPlane.transform.localPosition = (this.gameObject.name == "Avata") ? new Vector3(-9, -0.67f, 51): new Vector3(10, -0.67f, 51);

        avatarCtrl.playWinAnim = (this.gameObject.name == "Avata");
        avatarCtrl.initAvatar(str);

    }

    public void RotateAvata(string str){
    	avatarCtrl.rotateAvatar(str, true);
    }
	
	void Update() {
		
		// The J key loads a fixed descriptor, but only on the object named "Avata".
		if(Input.GetKeyDown(KeyCode.J)){
			if(this.gameObject.name == "Avata"){
				updateAvata("man|10087_man_hair-0|10088_man_coat-0|10089_man_pant-0|10090_man_shoes-0|30004_man_face-0");
			}
		}
	}
    
}
