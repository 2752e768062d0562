/*
 * Pans the studio camera and handles scene-level chores. Update moves Camera.main across x and z
 * within the min and max offsets, from mouse drags on desktop or from the first touch's movement
 * on mobile. Start chooses the input mode and, on mobile, reports loading done and subscribes to
 * the stage-loaded event. Two cleanup methods clear the character bundle cache, refresh cached
 * bundles on generators and unload unused ones, and PlayPartyParticleEffect reactivates the
 * particle object.
 */
using UnityEngine;



public class StudioController : MonoBehaviour {
    
    public Player3DModelGenareator savePlayerGenerator;

    public GameObject characters;
    
    public GameObject partyParticle;
    
    public float maxOffsetX;
    public float minOffsetX;
    
    public float maxOffsetZ;
    public float minOffsetZ;
    
    private bool mUseMouseInput;
	
	private Vector2 prePosition;
	private Vector2 curPosition;
	private Vector2 offsetPos;
	private float xOffset;
	private float yOffset;
	
	private bool moving = false;

    /// <summary>
    /// Hides the saved player's character, then clears the cache, refreshes that generator's
    /// bundles and unloads unused bundles, in that order.
    /// </summary>
    private void DoMemoryClean() {
        Debug.Log("Do Memory clean!");
        if (savePlayerGenerator != null && savePlayerGenerator.Character != null)
        {
            savePlayerGenerator.Character.SetActiveRecursively(false);
            CharacterGenerator.ClearBundleCache();
            savePlayerGenerator.updateCachedBundles();
            CharacterGenerator.UnloadUnusedBundles();
        }
    }
    private void DoCleanMemory() {
        Debug.Log("DoCleanMemory");
        // Same clear, refresh and unload sequence, refreshing every generator under characters.
        if (characters != null)
        {
            Debug.Log("DoCleanMemory11");
            CharacterGenerator.ClearBundleCache();
            Player3DModelGenareator[] generators = characters.GetComponentsInChildren<Player3DModelGenareator>();
            foreach (Player3DModelGenareator current in generators)
            {
                if (current)
                {
                    current.updateCachedBundles();
                }
            }
            CharacterGenerator.UnloadUnusedBundles();
        }
    }
	
	static SceneLoader.OnStageLoadFinishedDelegate dw;
	
	void Start () {
        // Mouse input is used on every platform except iPhone and Android.
        mUseMouseInput = (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android);
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            MyUIKit.loadingDone(Application.loadedLevelName);
            // On mobile, each finished stage load is reported to UIKitAdapter with the current
            // scene name.
            SceneLoader.current.OnStageLoadFinished += delegate()
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
                {
                    UIKitAdapter.onLoadStageFinished(SceneLoader.current.SceneName);
                }
            };
        } 
	}
    public void PlayPartyParticleEffect() {
        partyParticle.SetActiveRecursively(true);
    }

    // Update is called once per frame
    void Update() {
        if (this.mUseMouseInput)
        {
            bool touchBgein = Input.GetMouseButtonDown(0);
            bool touchEnd = Input.GetMouseButtonUp(0);
            // The previous position updates every frame, even without a drag, so the first dragged
            // frame measures only one frame of motion.
            prePosition = curPosition;
            this.curPosition = Input.mousePosition;
            if (touchBgein)
            {
                moving = true;
            }
            if (touchEnd)
            {
                moving = false;
            }
            if (moving)
            {
                // Vertical mouse motion moves the camera along z.
                this.offsetPos = this.curPosition - prePosition;
                this.xOffset = this.offsetPos.x;
                this.yOffset = this.offsetPos.y;
                Vector3 pos = Camera.main.gameObject.transform.localPosition;

                // The camera moves only if at least one axis can still go in the drag's direction.
                if ((pos.x < maxOffsetX && xOffset >0 ) || (pos.x > minOffsetX && xOffset < 0) 
                    || (pos.z < maxOffsetZ && yOffset > 0) || (pos.z > minOffsetZ && yOffset < 0))
                {
                    // Each pixel moves the camera 0.01 units, so a 50-pixel drag right adds 0.5 to
                    // x.
                    pos += new Vector3(this.xOffset * 0.01f, 0, this.yOffset * 0.01f);
                    // Both axes are clamped because a step can overshoot: with x at 9.8 and
                    // maxOffsetX 10, adding 0.5 gives 10.3, which is cut to 10.
                    if (pos.x > maxOffsetX)
                    {
                        pos.x = maxOffsetX;
                    }
                    if (pos.x < minOffsetX)
                    {
                        pos.x = minOffsetX;
                    }
                    if (pos.z > maxOffsetZ)
                    {
                        pos.z = maxOffsetZ;
                    }
                    if (pos.z < minOffsetZ)
                    {
                        pos.z = minOffsetZ;
                    }
                    Camera.main.gameObject.transform.localPosition = pos;
                }
            }
        }
        else
        {
            // Only the first touch, and only in its Moved phase, pans the camera.
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                this.offsetPos = Input.GetTouch(0).deltaPosition;
                // Scaling by 0.05 and then 0.2 also gives 0.01 units per pixel, matching the mouse
                // rate.
                this.xOffset = this.offsetPos.x * 0.05f;
                this.yOffset = this.offsetPos.y * 0.05f;
                Vector3 pos = Camera.main.gameObject.transform.localPosition;
                
                if ((pos.x < maxOffsetX && xOffset > 0) || (pos.x > minOffsetX && xOffset < 0)
                    || (pos.z < maxOffsetZ && yOffset > 0) || (pos.z > minOffsetZ && yOffset < 0))
                {
                    pos += new Vector3(this.xOffset * 0.2f, 0, this.yOffset * 0.2f);
                    // Same clamping as the mouse path.
                    if (pos.x > maxOffsetX)
                    {
                        pos.x = maxOffsetX;
                    }
                    if (pos.x < minOffsetX)
                    {
                        pos.x = minOffsetX;
                    }
                    if (pos.z > maxOffsetZ)
                    {
                        pos.z = maxOffsetZ;
                    }
                    if (pos.z < minOffsetZ)
                    {
                        pos.z = minOffsetZ;
                    }
                    Camera.main.gameObject.transform.localPosition = pos;
                }
            }
        }
    }
}
