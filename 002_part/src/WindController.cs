using UnityEngine;

/// <summary>
/// Skrypt zarządzający wiatrem.
/// </summary>
public class WindController : MonoBehaviour {

  /// <summary>
  /// Tworzenie wiatru.
  /// </summary>
  public delegate void EditorDelegate ();

  /// <summary>
  /// Tworzenie wiatru.
  /// </summary>
  public EditorDelegate editorDelegate;

  /// <summary>
  /// Czy pokazywać ikonę.
  /// </summary>
  public bool showGizmo = true;

  //---

  /// <summary>
  /// Rysowanie w edytorze.
  /// </summary>
  private void OnDrawGizmos ()
  {
    #region Powinien przerywać, jeżeli nie ma pokazywać ikonę
    // When the icon is hidden, editorDelegate is skipped as well.
    if (!showGizmo)
    {
      return;
    }
    #endregion
    #region Tworzenie ikony wskazującej, gdzie wiatr
    // The icon path is relative to the Gizmos folder, through the shared prefix in
    // Curve.pathToGizmos.
    Gizmos.DrawIcon(transform.position, string.Format("{0}wind_rose.png", Curve.pathToGizmos));
    #endregion

    #region Tworzenie wiatru
    // Any subscribers are invoked on each gizmo redraw, so they run many times while the scene
    // view repaints.
    if (editorDelegate != null)
    {
      editorDelegate();
    }
    #endregion
    
  }

}
