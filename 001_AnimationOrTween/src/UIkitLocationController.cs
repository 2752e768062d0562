/*
 * Awake sets the active state of the named child when childName is non-empty. On iPhone and
 * Android, every frame projects the position plus offsetPos to screen pixels and sends them with
 * objectID to UIKitAdapter.
 */
using UnityEngine;

public class UIkitLocationController : MonoBehaviour {

    public int objectID;
    public Vector3 offsetPos;
    public bool isActiveRecursively;
    public string childName;
    private Vector3 _screenPos;

    void Awake() {
        if ((childName != null) && !childName.Equals(string.Empty)) {
            transform.FindChild(childName).gameObject.SetActiveRecursively(isActiveRecursively);
        }
    }

    void Start() {

    }


    void Update() {
        if(Application.platform == RuntimePlatform.IPhonePlayer|| Application.platform == RuntimePlatform.Android)
        {
            _screenPos = Camera.main.WorldToScreenPoint(transform.position+offsetPos);
            UIKitAdapter.onChangedPopArrowPoint(objectID, _screenPos.x, _screenPos.y);
        }
    }
}
