using UnityEngine;

/// <summary>
/// Only logs the lightmap count at start.
/// </summary>
public class ParticleController : MonoBehaviour {
	
	
	// Use this for initialization
	void Start () {
		Debug.Log(LightmapSettings.lightmaps.Length);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
