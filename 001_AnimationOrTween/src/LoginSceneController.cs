/*
 * Runs the login scene. Once the stage loads, it hides the fire and scene groups, lights the light
 * group and waits. When a connection attempt is recorded and a start arrives, it switches the
 * camera animation and staggers the stage effects, UI and background music. ready and
 * connect_tried gate onUserClickStart so it acts once per stage load. Outside iOS and Android,
 * test() simulates the connection four seconds after loading.
 */
using UnityEngine;

public class LoginSceneController : MonoBehaviour
{
	GameObject lightGroups;
	GameObject fireGroups;
	GameObject sceneGroups;
	GameObject stageGroups;
	public GameObject connectingLable;
	public GameObject toStartLable;
	public GameObject loginLable;
	public GameObject ruready;
	public AudioClip backgroundClip;
	AudioSource sceneAudio;
	bool ready = true;

	private LoginAnimationSequenceManager lasm;
	
	public GameObject touchPanelRoot;

	bool connect_tried = false;
	
	public SceneLoader sceneloader;
	
	void Awake()
	{
		if(!Application.isEditor)
			MyUIKit.loadingDone("FirstBlood");
		
		// Returns at once here, because ready starts true.
		onUserClickStart();
		
		lasm = ((Transform)Camera.main.transform.parent).gameObject.GetComponent<LoginAnimationSequenceManager>();
		sceneAudio = Camera.main.gameObject.GetComponent<AudioSource>();


		sceneloader.OnStageLoadFinished += 
			delegate() {
				// Clearing ready lets the next start through; ruready and the groups are looked up
				// by name or tag in the loaded stage, replacing any inspector value.
				ready = false;
				lightGroups = GameObject.FindWithTag("light");
				fireGroups = GameObject.Find("Fire");
				sceneGroups = GameObject.Find("we_star_Grow").transform.parent.gameObject;
				stageGroups = GameObject.FindWithTag("DancingStage");		
				ruready = GameObject.Find("ruready");	
				particle = GameObject.Find("/LoginStage_FX/Particle");
				
				if (fireGroups != null) {
					fireGroups.SetActiveRecursively(false);
				}
				
				if (sceneGroups != null) {
					sceneGroups.SetActiveRecursively(false);
				}
							
				if (lightGroups != null) {
					foreach (Transform child in lightGroups.GetComponentsInChildren<Transform>())
					{
						// Children whose names start with guangzhu are left unchanged.
						if(!child.name.StartsWith("guangzhu"))
							child.gameObject.active = true;
					}	
				}
				
				if(Application.platform == RuntimePlatform.IPhonePlayer ||
					Application.platform == RuntimePlatform.Android)
				{
					MyUIKit.loadingDone(Application.loadedLevelName);
				}
				else
				{
					Invoke("test", 4f);
				}
				
				sceneAudio.Play();
			};
	}

	void test()
	{
		ready = false;
		connect_tried = true;
		onUserClickStart();
		
		Debug.Log("~~~");
	}
	
	private void SetStageActive(bool active)
	{
		
		if(fireGroups != null)
		{
			fireGroups.SetActiveRecursively(active);
		}

		if(particle != null)
			particle.transform.localPosition += new Vector3(-particle.transform.localPosition.x, 0, 0);
		
		Invoke("showScreenAnim", 1.8f);
	}
	
	void showScreenAnim()
	{
		if(sceneGroups != null)
		{
			sceneGroups.SetActiveRecursively(true);
		}
	}

	void activeStage()
	{
		SetStageActive(true);
	}

	void ShowUI()
	{
		iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", 1,
            "onupdate", "onupdate", "oncomplete", "oncomplete"));
		
		if(Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.Android)
		{
			UIKitAdapter.showLoginUI();
		}
	}

	void onupdate(float delta)
	{
	}
	
	void onConnectTried()
	{
		connect_tried = true;
		connectingLable.active = false;
		toStartLable.active = true;
	}
	
	void hideTipLabel() {
		connectingLable.active = false;
		loginLable.active = false;
		toStartLable.active = false;
	}
	void onLogining() {
		loginLable.active = true;
		Invoke("onStopShowLogin", 3);
	}
	
	void onStopShowLogin() {
		loginLable.active = false;
	}
	
	void onUserClickStart() 
	{
		if(ready)
		{
			return;
		}
		
		if(!connect_tried)
		{
			return;
		}
		
		Debug.Log("user touched");
		ready = true;
		ruready.SetActiveRecursively(false);
		
		toStartLable.active = false;
		
		lasm.ChangeAnimation();
		
		// Timeline from the start: fire at 1 s, scene group at 2.8 s, UI fade at 4 s, and
		// background music when the one-second tween completes at about 5 s.
		Invoke("activeStage", 1);
		
		Invoke("ShowUI", 4f);
	}
	
	GameObject particle;
	
	void oncomplete() {
		sceneAudio.clip = backgroundClip;
		sceneAudio.Play();
		sceneAudio.volume = 1;
	}

	void Update()
	{
		
	}
}
