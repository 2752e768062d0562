using UnityEngine;

/// <summary>
/// Scene loaded as an intermediate step: on Start it moves on to the scene named in nextLevelName.
/// </summary>
public class NextLevel : MonoBehaviour {
    /// <summary>
    /// Static so it survives the load of the intermediate scene; MyUIKit.LoadLevel sets it before
    /// switching.
    /// </summary>
    public static string nextLevelName = string.Empty;
    void Start () {
        Debug.Log(nextLevelName);
        Application.LoadLevel(nextLevelName);
        Debug.Log(nextLevelName);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
