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
		if(_lifeTime > 10) {
			_lifeTime = 0;
			gameObject.SetActiveRecursively(false);
		}
	}
}
