using UnityEngine;

/// <summary>
/// Hides the party effect once ten seconds of lifetime have built up.
/// </summary>
public class PartyParticleController : MonoBehaviour {
	
	private float _lifeTime = 0;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		_lifeTime += Time.deltaTime;
		// _lifeTime is never reset here, so when shown again the object is hidden on the first
		// frame.
		if(_lifeTime > 10) {
			gameObject.SetActiveRecursively(false);
		}
	}
}
