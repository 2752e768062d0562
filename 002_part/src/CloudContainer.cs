using UnityEngine;

/// <summary>
/// Skrypt zarządzający "obłoczkiem" chmurek.
/// </summary>
public class CloudContainer : MonoBehaviour {

  /// <summary>
  /// Czy ignorować wiatr?
  /// </summary>
  public bool ignoreWind = false;

}
