/*
 * Each frame, a mouse drag on desktop or the first touch on iPhone and Android moves the main
 * camera, and the camera is then aimed at lookAtTarget. The horizontal pixel offset orbits it
 * around lookAtTarget within yaw bounds, and the vertical offset slides it along one axis within
 * position bounds. The static fingerMoving flag marks an active drag for other code. A drag while
 * InputController.onBuildingPressed is set sends resetBuilding to this object, and Set loads fixed
 * bounds.
 */
using UnityEngine;

public class CameraMoveByFinger : MonoBehaviour {

	public Transform lookAtTarget;
    /// <summary>
    /// Chosen once in Start: mouse input on every platform except iPhone and Android, which read
    /// the first touch instead.
    /// </summary>
    private bool mUseMouseInput;

    /// <summary>
    /// These bound the x coordinate in scene sce_japan and the z coordinate in every other scene.
    /// </summary>
    public float maxPositionZ;
    public float minPositionZ;

    /// <summary>
    /// Degree limits compared with the camera's euler y, which Unity reports in the range 0 to 360;
    /// Set uses 150 to 210.
    /// </summary>
    public float maxRotationY;
    public float minRotationY;

    public static bool fingerMoving = false;


    void Start() {
        mUseMouseInput = Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android;
    }

    private Vector2 prePosition;
    private Vector2 curPosition;
    private bool moving = false;

    /// <summary>
    /// Rotation is allowed while yaw is below the maximum or the drag lowers it, and while it is
    /// above the minimum or the drag raises it. The step is offsetX * 5 * deltaTime degrees, so a
    /// 10-pixel drag in a 0.02 s frame orbits 1 degree around world up through lookAtTarget.
    /// </summary>
    private void udpateRotation(float offsetX) {
        if ((Camera.main.gameObject.transform.rotation.eulerAngles.y < maxRotationY) || (offsetX < 0)) {
            if ((Camera.main.gameObject.transform.rotation.eulerAngles.y > minRotationY) || (offsetX > 0)) {
                float rotationY = transform.rotation.eulerAngles.y + offsetX * 5 * Time.deltaTime;
                // When the predicted yaw, taken from this object's own rotation, passes a bound,
                // this frame takes a clamp branch instead of RotateAround.
                if (rotationY > maxRotationY) {
                    float x = Camera.main.gameObject.transform.rotation.eulerAngles.x;
                    float z = Camera.main.gameObject.transform.rotation.eulerAngles.z;
                    Camera.main.gameObject.transform.rotation.eulerAngles.Set(x, maxRotationY, z);
                } else if (rotationY < minRotationY) {
                    float x = Camera.main.gameObject.transform.rotation.eulerAngles.x;
                    float z = Camera.main.gameObject.transform.rotation.eulerAngles.z;
                    Camera.main.gameObject.transform.rotation.eulerAngles.Set(x, minRotationY, z);
                } else {
                    Camera.main.gameObject.transform.RotateAround(
                        lookAtTarget.position,
                        Vector3.up,
                        offsetX * 5 * Time.deltaTime);	
                }
            }
        }
    }
    /// <summary>
    /// Moves 1 world unit per 30 pixels of vertical drag, then clamps; with Set's bounds a z of 7.4
    /// becomes 7 and a z of 1.5 becomes 2.
    /// </summary>
    private void updatePosition(float offsetY) {
        if (Application.loadedLevelName.Equals("sce_japan")) {
            Camera.main.gameObject.transform.position += new Vector3(offsetY / 30, 0f, 0f);
            if (Camera.main.gameObject.transform.position.x > maxPositionZ) {
                Vector3 t = Camera.main.gameObject.transform.position;
                t.x = maxPositionZ;
                Camera.main.gameObject.transform.position = t;
            }
            else if (Camera.main.gameObject.transform.position.x < minPositionZ) {
                Vector3 t = Camera.main.gameObject.transform.position;
                t.x = minPositionZ;
                Camera.main.gameObject.transform.position = t;
            }
        }
        else { 
            Camera.main.gameObject.transform.position += new Vector3(0f, 0f, offsetY / 30);
            if (Camera.main.gameObject.transform.position.z > maxPositionZ) {
                Vector3 t = Camera.main.gameObject.transform.position;
                t.z = maxPositionZ;
                Camera.main.gameObject.transform.position = t;
            }
            else if (Camera.main.gameObject.transform.position.z < minPositionZ) {
                Vector3 t = Camera.main.gameObject.transform.position;
                t.z = minPositionZ;
                Camera.main.gameObject.transform.position = t;
            }
        }
    }

    void Update() {
        if (mUseMouseInput) {
            bool isMouseDown = Input.GetMouseButtonDown(0);
            bool isMouseUp = Input.GetMouseButtonUp(0);
            
            // Positions shift every frame, button held or not, so the offset on the press frame
            // spans one frame only.
            prePosition = curPosition; 
            curPosition = Input.mousePosition;

            if (isMouseDown) {
                moving = true;
            }
            if (isMouseUp) {
                moving = false;
            }
            if (moving) {
                fingerMoving = true;
                if (InputController.onBuildingPressed) {
                    SendMessage("resetBuilding");
                }
                float offsetX = curPosition.x - prePosition.x;
                float offsetY = curPosition.y - prePosition.y;
                udpateRotation(offsetX);
                updatePosition(offsetY);
            }
            else if (isMouseUp) {
                fingerMoving = false;
            }
        }
        else {
            if (Input.touchCount > 0) {
                prePosition = curPosition;
                curPosition = Input.GetTouch(0).position;
                // Matching prePosition to the new touch gives a zero offset on the first frame
                // instead of a jump from the previous touch's last position.
                if (Input.GetTouch(0).phase == TouchPhase.Began) {
                    prePosition = Input.GetTouch(0).position;
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Moved) {
                    fingerMoving = true;
                    if (InputController.onBuildingPressed) {
                        SendMessage("resetBuilding");
                    }
                    float offsetX = curPosition.x - prePosition.x;
                    float offsetY = curPosition.y - prePosition.y;
                    udpateRotation(offsetX);
                    updatePosition(offsetY);
                } else if (Input.GetTouch(0).phase == TouchPhase.Ended) {
                    Invoke("delayReset", 0.2f);
                    
                }
            }
        }
        // Runs after any move, so whenever a main camera exists it ends each frame facing
        // lookAtTarget.
        if (Camera.main != null) {
            Camera.main.gameObject.transform.LookAt(lookAtTarget);
        }
	}



    private void delayReset() {
        fingerMoving = false;
    }
    public void Set() {
        maxPositionZ = 7f;
        minPositionZ = 2.0f;
        minRotationY = 150f;
        maxRotationY = 210f;
    }
}
