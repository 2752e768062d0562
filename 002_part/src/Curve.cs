using UnityEngine;
using System;

/// <summary>
/// Obsługa klasy operującej krzywymi.
/// </summary>
public class Curve : IDisposable {
  #region Static

  /// <summary>
  /// Folder z curve'ami.
  /// </summary>
  private static string _pathToGizmos = string.Empty;

  /// <summary>
  /// Pobieranie folderu z curve'ami.
  /// </summary>
  public static string pathToGizmos
  {
    get
    {
      // Built lazily with the platform separator. The same prefix is used by every icon path.
      if (_pathToGizmos == string.Empty)
      {
        _pathToGizmos = "Obvobex"+System.IO.Path.DirectorySeparatorChar;
      }
      return _pathToGizmos;
    }
  }

  #endregion

  /// <summary>
  /// Długość obsługiwanego curve'a.
  /// </summary>
  public float curveLength;

  /// <summary>
  /// Punkty curve'a.
  /// </summary>
  public Vector3[] curvePoints;

  /// <summary>
  /// Kontroler odpowiedzialny za przygotowanie wszystkich punktowl w curve.
  /// </summary>
  private ObvobexBezierController curveController;

  /// <summary>
  /// Czy już wyczyszczone.
  /// </summary>
  protected bool disposed = false;

  //---

  /// <summary>
  /// Wyczyszczenie wskaźników.
  /// </summary>
  public void Dispose()
  {
    #region Powinno sprawdzić, czy obiekt nie został już wyczyszczony
    if (disposed)
    {
      return;
    }
    disposed = true;
    #endregion
    
    #region Czyszczenie obiektu
    curvePoints = null;
    curveController = null;
    #endregion
  }

	/// <summary>
	/// Tworzy curve z gama objektu posiadającego komponent ObvobexBezierController.
	/// </summary>
	/// <param name="curveObject">Game object posiadający komponent ObvobexBezierController.</param>
  public Curve(GameObject curveObject)
  {
    #region Inicjalizacja
    curveController = curveObject.GetComponent<ObvobexBezierController>();
    // The length is computed from the controller's way points at construction.
    GetCurveLength(true);
    curvePoints = curveController.wayPoints;
    #endregion

  }

  /// <summary>
  /// Pobranie ilości pozycji kaerujących curve.
  /// </summary>
  public int GetCurveControlPointsCount()
  {
    return curveController.transform.GetComponentsInChildren<ObvobexCurvePoint>().Length;
  }

  /// <summary>
  /// Pobranie ilości "miękkich" punktów wewnątrz curve.
  /// </summary>
  public int GetCurveSmoothPointsCount()
  {
    return curveController.wayPoints.Length;
  }

  /// <summary>
  /// Odświeżanie curve.
  /// </summary>
  public void RefreshCurve()
  {
    curveController.RefreshCurve();
    curvePoints = curveController.wayPoints;
  }

  /// <summary>
  /// Dodawanie punktu kontrolnego do curve.
  /// </summary>
  /// <param name="postion">Pozycja dodawanego punktu.</param>
  /// <param name="refreshCarve">Czy curve ma zostać odświeżone natychmiast.</param>
  public void AddCurveControlPoint(Vector3 postion, bool refreshCarve)
  {
    curveController.AddCurvePointDuringRuntime(postion);
    if (refreshCarve)
    {
      curveController.RefreshCurve();
    }
    curvePoints = curveController.wayPoints;
  }

  /// <summary>
  /// Wyczyszczenie impkizytnych pozycji kontrolnych.
  /// </summary>
  /// <param name="indexOfPoint">Indeks indywidualny dla usuwanego punktu.</param>
  /// <param name="refreshCarve">Czy curve ma zostać odświeżone natychmiast.</param>
  public void RemoveCurveControlPoint(int indexOfPoint, bool refreshCarve)
  {
    #region Obsługa wyciągu curve'y
    int pointsCount = curveController.transform.GetComponentsInChildren<ObvobexCurvePoint>().Length;
    // Out-of-range indices are ignored. The index is checked against point components but used as
    // a raw child index, so other children shift it.
    if (indexOfPoint < 0 || indexOfPoint >= pointsCount)
    {
      return;
    }
    #endregion

    #region Usuwanie punktu kontrolnego
    UnityEngine.Object.DestroyImmediate(curveController.transform.GetChild(indexOfPoint).gameObject);
    if (refreshCarve)
    {
      curveController.RefreshCurve();
    }
    #endregion

    curvePoints = curveController.wayPoints;
  }

  /// <summary>
  /// Przebudowanie punktów odpowiedzialnych za "Line Renderer" w curve.
  /// </summary>
  public void RefreshLineRenderers()
  {
    curveController.RefreshLineRenderers();
    curvePoints = curveController.wayPoints;
  }

  /// <summary>
  /// Pobierz najbliższy punkt kontrolny wewnątrz atualnie używanego curve'a.
  /// </summary>
  /// <param name="position">Po jakiej wartości wyszukiwania.</param>
  public GameObject GetNearestControlPoint(Vector3 position)
  {
    ObvobexCurvePoint[] controlPoints = curveController.transform.GetComponentsInChildren<ObvobexCurvePoint>();
    int controlPointsLenght = controlPoints.Length;
    // Points 10000 or more units away are never found, and null is returned.
    float nearestDistance = 10000;
    GameObject output = null;
    for (int i = 0; i < controlPointsLenght; i++)
    {
      float distance = Vector3.Distance(position, controlPoints[i].transform.position);
      if (distance < nearestDistance)
      {
        nearestDistance = distance;
        output = controlPoints[i].gameObject;
      }
    }
    return output;
  }

  /// <summary>
  /// Pobierz najbliższy punkt wewnątrz przygotowanych "miękkich" punktów curve'a (wykorzystane wartości X).
  /// </summary>
  /// <param name="position">Wartość szukanego X.</param>
  /// <returns>Indeks w przygotowanych curvePoints'ach.</returns>
  public int GetNearestCurvePoint(Vector3 position)
  {
    #region Inicjalizacja zmiennych
    Vector3[] points = curveController.wayPoints;
    int pointsLenght = points.Length;
    float nearestDistance = 10000;
    // Stays -1 when there are no points or all lie 10000 or more units away.
    int index = -1;
    #endregion

    #region Wyszukiwanie do którego punktu jest najbliżej
    for (int i = 0; i < pointsLenght; i++)
    {
      float distance = Vector3.Distance(position, points[i]);
      if (distance < nearestDistance)
      {
        nearestDistance = distance;
        index = i;
      }
    }
    #endregion
    
    return index;
  }

  /// <summary>
  /// Pobieranie najbliższej pozycji na podstawie procentowej pozycji w curve
  /// </summary>
  /// <param name="position">Procentowy dystans wewnątrz curve.</param>
  /// <returns>Indeks curve po którym należy szukać.</returns>
  public int GetNearestCurveSmoothPoint(float position)
  {
    float deltaPosition = 1f / curveController.wayPoints.Length;
    int index = (int)(position / deltaPosition);
    return index;
  }

  /// <summary>
  /// Odwrócenie curve'a.
  /// </summary>
  public void InvertCurve()
  {
    curveController.InvertCurve();
    curvePoints = curveController.wayPoints;

  }

  /// <summary>
  /// Pobranie długości curve'a.
  /// </summary>
  /// <param name="calculateAgain">Obliczenie długości na nowo?.</param>
  public float GetCurveLength(bool calculateAgain)
  {
    #region Powinien zwrócić obecną długość, jeżeli nie ma być obliczona na nowo
    if (!calculateAgain)
    {
      return curveLength;
    }
    #endregion

    #region Obliczanie długości curve'a
    Vector3[] points = curveController.wayPoints;
    // With n points there are n-1 segments; for 0 or 1 points the length is 0.
    int pointsLenght = points.Length - 1;
    curveLength = 0;
    for (int i = 0; i < pointsLenght; i++)
    {
      curveLength += Vector3.Distance(points[i], points[i + 1]);
    }
    #endregion
    
    return curveLength;
  }
}
