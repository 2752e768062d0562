using UnityEngine;

/// <summary>
/// Skrypt zarządzający chmurkami.
/// </summary>
public class CloudVolumeController : MonoBehaviour {

  /// <summary>
  /// Prędkość poruszania się chmurek na wietrze.
  /// </summary>
  public float windSpeed = 3;

  /// <summary>
  /// Do tego zasięgu dojdą chmurki "po nas", następnie zostaną przeteleportowane za "stadion gry",
  /// aby stale było wrażenie, że jest ich nieskończenie dużo.
  /// </summary>
  public float resetCloudsAtDistance = 1500;

  /// <summary>
  /// Kontroler zarządzający wiatrem.
  /// </summary>
  public WindController windController;

  /// <summary>
  /// Materiały chmurek.
  /// </summary>
  public Material[] cloudsMaterials;

  /// <summary>
  /// Krok poruszania się chmurek.
  /// </summary>
  private float _step = 0.0625f;

  /// <summary>
  /// Następny czas całości ruchu.
  /// </summary>
  private float _nextMoveTime;

  /// <summary>
  /// Ostatni kolor chmurek.
  /// </summary>
  private Color _lastColor = Color.cyan;

  //---

  /// <summary>
  /// Inicjalizacja.
  /// </summary>
  private void Awake () {

		#region Kontroler zarządzający wiatrem.
		// This runs on every Awake, so any inspector-assigned wind controller is replaced by the
		// first one found among the children; with none found, Update returns early.
		windController = GetComponentInChildren<WindController>();
    #endregion

    #region Materiały chmurek
    // An empty or null array is left as is, and child renderers keep their current materials.
    if (cloudsMaterials != null && cloudsMaterials.Length > 0)
    {
      int length = cloudsMaterials.Length;
      Material[] result = new Material[length];

      for (int i = 0; i < length; i++)
      {
        // Per-instance copies, so later tint changes on this volume do not alter the material
        // assets or other volumes.
        result[i] = Instantiate(cloudsMaterials[i]) as Material;
      }

      cloudsMaterials = result;

      ParticleRenderer[] pr = GetComponentsInChildren<ParticleRenderer>();

      foreach (ParticleRenderer p in pr)
      {
        p.sharedMaterials = cloudsMaterials;
      }
    }
    #endregion

  }

  /// <summary>
  /// Ustaw kolor chmurek.
  /// </summary>
  /// <param name="color">Kolor.</param>
  public void SetCloudsColor(Color color)
  {
    #region Powinien przerywać, gdy chce być ustawiony ten sam kolor
    // _lastColor starts as cyan, so a first request for cyan is skipped and never applied.
    if (color == _lastColor)
    {
      return;
    }
    _lastColor = color;
    #endregion

    #region Ustawianie koloru chmurek
    // Only the first child renderer's first shared material is tinted; after Awake that material
    // is shared by all children, so all of them change.
    ParticleRenderer pr = GetComponentInChildren<ParticleRenderer>();
    pr.sharedMaterial.SetColor("_TintColor", color);
    #endregion

  }

  /// <summary>
  /// Ustaw współdzielone materiały chmurek.
  /// </summary>
  /// <param name="cloudsMaterials">Materiały chmurek.</param>
  public void SetCloudsSharedMaterials(Material[] cloudsMaterials)
  {
    #region Ustawianie materiałów chmurek
    // Shared materials are assigned as given, with no copying, so edits to them reach every user
    // of those assets.
    this.cloudsMaterials = cloudsMaterials;

    ParticleRenderer[] pr = GetComponentsInChildren<ParticleRenderer>();

    foreach (ParticleRenderer p in pr)
    {
      p.sharedMaterials = cloudsMaterials;
    }
    #endregion

  }

  /// <summary>
  /// Ustaw materiały chmurek.
  /// </summary>
  /// <param name="cloudsMaterials">Materiały chmurek.</param>
  public void SetCloudsMaterials(Material[] cloudsMaterials)
  {
    #region Ustawianie materiałów chmurek
    this.cloudsMaterials = cloudsMaterials;

    ParticleRenderer[] pr = GetComponentsInChildren<ParticleRenderer>();

    foreach (ParticleRenderer p in pr)
    {
      // Renderer.materials copies the materials for each renderer, so later edits do not affect
      // the shared assets.
      p.materials = cloudsMaterials;
    }
    #endregion

  }

  /// <summary>
  /// Aktualizacja.
  /// </summary>
  private void Update () {

    #region Powinien przerwać, jeżeli wiatr jest niezainicjalizowany
    if (!windController)
    {
      return;
    }
    #endregion

    #region Aktualizacja czasu
    // The timer is only pushed forward and nothing reads it, so movement runs every frame, scaled
    // by deltaTime.
    if (Time.realtimeSinceStartup < _nextMoveTime)
    {
      _nextMoveTime = Time.realtimeSinceStartup + _step;
    }
    #endregion

    #region Przemieszczanie chmurek
    // A temporary transform aligned with the wind lets Translate move a cloud along the wind's
    // local forward axis.
    Transform holder = new GameObject().transform;
    holder.rotation = windController.transform.rotation;
    // For example, windSpeed 3 at 0.02 s per frame gives 0.06 units.
    float deltaWindSpeedTime = windSpeed * Time.deltaTime;
    CloudContainer[] cc = GetComponentsInChildren<CloudContainer>();
    foreach (CloudContainer c in cc)
    {
      if (c.ignoreWind)
      {
        continue;
      }
      // The translate is repeated from the same start, so the net step per frame is one
      // deltaWindSpeedTime, not two.
      holder.position = c.transform.position;
      holder.Translate(0, 0, deltaWindSpeedTime);
      holder.position = c.transform.position;
      holder.Translate(0, 0, deltaWindSpeedTime);
      c.transform.position = holder.position;
      // Only clouds ahead of this volume on its local z axis and farther than
      // resetCloudsAtDistance wrap. For example, 1500 moves a cloud 3000 units back along the
      // wind.
      if (transform.InverseTransformPoint(c.transform.position).z > 0)
      {
        if (Vector3.Distance(transform.position, c.transform.position) > resetCloudsAtDistance)
        {
          holder.Translate(0, 0, -(resetCloudsAtDistance * 2));
          c.transform.position = holder.position;
        }
      }
    }
    // Destroy is deferred, but a new holder is still created and destroyed every frame.
    Destroy(holder.gameObject);
    #endregion

  }

}
