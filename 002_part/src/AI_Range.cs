using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Skrypt zarządzający medotami sprawdzającymi, czy jakiś obiekt znajduje się w wybranej strefzie.
/// </summary>
public class AI_Range : MonoBehaviour {

  /// <summary>
  /// Czy rysować strefy.
  /// </summary>
  public bool showRings = true;

  /// <summary>
  /// Komponenet każdej ze stref.
  /// </summary>
  public List<AI_RangeMarker> markersComponents = new List<AI_RangeMarker>();

  /// <summary>
  /// Tworzenie markera.
  /// </summary>
  public void CreateMarker()
  {
    #region Instancjonowanie markera
    Transform marker = new GameObject("RangeMarker", typeof(AI_RangeMarker)).transform;
    marker.rotation = transform.rotation;
    marker.position = transform.position;
    AI_RangeMarker rm = marker.GetComponent<AI_RangeMarker>();
    rm.holder = this;
    int count = markersComponents.Count;
    // The first six markers get distinct colors, and every later marker is gray.
    switch (count)
    {
      case 0:
        rm.color = Color.red;
        break;
      case 1:
        rm.color = Color.yellow;
        break;
      case 2:
        rm.color = Color.green;
        break;
      case 3:
        rm.color = Color.blue;
        break;
      case 4:
        rm.color = Color.cyan;
        break;
      case 5:
        rm.color = Color.magenta;
        break;
      default:
        rm.color = Color.gray;
        break;
    }
    // The name uses the count before adding, so names start at "Zone 0".
    rm.zoneName = "Zone " + count;
    markersComponents.Add(rm);
    // Each marker is placed one unit further along the owner's forward axis, so markers do not
    // overlap at creation.
    marker.Translate(Vector3.forward * markersComponents.Count, transform);
    // Parenting comes after the translation, so the offset is computed from the owner's position.
    marker.parent = transform;
    #endregion

  }

  /// <summary>
  /// Sprawdzanie, czy wybrany obiekt znajduje się w wybranej zonie (wykorzystywana jest jego pozycja).
  /// </summary>
  /// <returns>Informacje, w której zonie znajduje się obiekt.</returns>
  /// <param name="target">Transform sprawdzanego obiektu.</param>
  public List<string> ObjectInZoneSimple(Transform target)
  {
    #region Inicjalizacja
    int v = markersComponents.Count;
    List<string> result = new List<string>();
    #endregion

    #region Sprawdzanie wszystkich markerów
    for (int i = 0; i < v; i++)
    {
      AI_RangeMarker m = markersComponents[i];
      // The anchor is aimed at the target with its own height kept, so only the yaw is compared in
      // PointInZone.
      m.anchorTarget.LookAt(new Vector3(target.position.x, (float)m.anchorTarget.position.y, target.position.z));
      if (PointInZone(target.position, m))
      {
        // Magenta marks a hit but is also the sixth default color, so the two cannot be told
        // apart. colorBack restores the normal color.
        m.color = Color.magenta;
        result.Add(m.zoneName);
      }
      else
      {
        m.color = m.colorBack;
      }
    }
    #endregion

    return result;

  }

  /// <summary>
  /// Sprawdzanie, czy wybrany obiekt znajduje się w wybranej zonie (wykorzystywana jest jego pozycja).
  /// </summary>
  /// <returns>Informacje, w której zonie znajduje się obiekt.</returns>
  /// <param name="target">Transform sprawdzanego obiektu.</param>
  public string[] ObjectInZoneSimple_JS(Transform target)
  {
    #region Inicjalizacja
    int v = markersComponents.Count;
    List<string> result = new List<string>();
    #endregion

    #region Sprawdzanie wszystkich markerów
    for (int i = 0; i < v; i++)
    {
      AI_RangeMarker m = markersComponents[i];
      m.anchorTarget.LookAt(new Vector3(target.position.x, (float)m.anchorTarget.position.y, target.position.z));
      if (PointInZone(target.position, m))
      {
        m.color = Color.magenta;
        result.Add(m.zoneName);
      }
      else
      {
        m.color = m.colorBack;
      }
    }
    #endregion
    
    // Same as ObjectInZoneSimple but returns an array, for callers that need string[].
    return result.ToArray() as string[];

  }

  /// <summary>
  /// Sprawdzanie, czy wybrany obiekt znajduje się w wybranej zonie (wykorzystywane są wielokrotne punkty do sprawdzenia pozycji MES).
  /// </summary>
  /// <returns>Informacje, w której zonie znajduje się obiekt.</returns>
  /// <param name="target">Transform sprawdzanego obiektu.</param>
  public List<string> ObjectInZoneBoxed(Transform target)
  {
    #region Inicjalizacja
    int v = markersComponents.Count;
    List<string> result = new List<string>();
    #endregion

    #region Sprawdzanie wszystkich markerów
    for (int i = 0; i < v; i++)
    {
      AI_RangeMarker m = markersComponents[i];
      m.anchorTarget.LookAt(new Vector3(target.position.x, (float)m.anchorTarget.position.y, target.position.z));
      if (BoxInZone(target, m))
      {
        m.color = Color.magenta;
        result.Add(m.zoneName);
      }
      else
      {
        m.color = m.colorBack;
      }
    }
    #endregion
    
    return result;

  }

  /// <summary>
  /// Sprawdzanie, czy wybrany obiekt znajduje się w wybranej zonie (wykorzystywane są wielokrotne punkty do sprawdzenia pozycji MES).
  /// </summary>
  /// <returns>Informacje, w której zonie znajduje się obiekt.</returns>
  /// <param name="target">Transform sprawdzanego obiektu.</param>
  public string[] ObjectInZoneBoxed_JS(Transform target)
  {
    #region Inicjalizacja
    int v = markersComponents.Count;
    List<string> result = new List<string>();
    #endregion

    #region Sprawdzanie wszystkich markerów
    for (int i = 0; i < v; i++)
    {
      AI_RangeMarker m = markersComponents[i];
      m.anchorTarget.LookAt(new Vector3(target.position.x, (float)m.anchorTarget.position.y, target.position.z));
      if (BoxInZone(target, m))
      {
        m.color = Color.magenta;
        result.Add(m.zoneName);
      }
      else
      {
        m.color = m.colorBack;
      }
    }
    #endregion
    
    // Same as ObjectInZoneBoxed but returns an array.
    return result.ToArray() as string[];

  }

  /// <summary>
  /// Część odpowiedzialna za sprawdzanie, czy pozycja poszczególnych obiektów MES znajduje się w zonie przekazanej jako parametr.
  /// </summary>
  /// <returns><c>true</c>, jeżeli MES znajduje się w zonie <c>false</c>, jeżeli nie.</returns>
  /// <param name="target">Transform przekazany w celu sprawdzenia zony.</param>
  /// <param name="marker">Zona w której należy sprawdzić, czy obiekt jest w środku.</param>
  private bool BoxInZone(Transform target, AI_RangeMarker marker)
  {
    #region Sprawdzanie wszystkich mesh'y
    // Only the local bounds max and min corners of each mesh are tested, so a zone touching just
    // the other corners or the middle is missed. No meshes gives false.
    MeshFilter[] mfs = target.gameObject.GetComponentsInChildren<MeshFilter>();
    for (int i = 0, v = mfs.Length; i < v; i++)
    {
      // MeshFilter.mesh makes a per-instance copy of the mesh in play mode.
      Bounds bounds = mfs[i].mesh.bounds;
      if (PointInZone(mfs[i].transform.TransformPoint(bounds.max), marker))
      {
        return true;
      }
      if (PointInZone(mfs[i].transform.TransformPoint(bounds.min), marker))
      {
        return true;
      }
    }
    #endregion
    
    return false;
  }

  /// <summary>
  /// Część odpowiedzialna za sprawdzanie, czy wskazany obiekt znajduje się w zonie przekazanej jako parametr.
  /// (sprawdzanie kąta).
  /// </summary>
  /// <returns><c>true</c>, jeżeli obiekt znajduje się w zonie <c>false</c>, jeżeli nie.</returns>
  /// <param name="point">Pozycja wskazanego obiektu.</param>
  /// <param name="marker">Zona w której należy sprawdzić, czy obiekt jest w środku.</param>
  private bool PointInZone(Vector3 point, AI_RangeMarker marker)
  {
    #region Powino przerwać, jeżeli obiekt jest zbyt daleko od strefy w której się znajduje
    // The distance check comes first, so the angle setup is skipped for points out of range.
    if (Vector3.Distance(marker.anchorTarget.position, point) > marker.runtimeDistance)
    {
      return false;
    }
    #endregion

    #region Powino przerwać, jeżeli obiekt jest w strefie bez kątowej
    // Exactly 360 skips the angle test; any other value goes through the anchor comparison.
    if (marker.angleView == 360)
    {
      return true;
    }
    #endregion

    #region Tworzenie transform'a wskazującego pozycję, w której znajduje się AI
    // The anchors are temporarily parented under a transform facing the marker, so their
    // localEulerAngles.y are measured relative to that direction.
    Transform lineToTarget = new GameObject().transform;
    lineToTarget.position = marker.anchorTarget.position;
    lineToTarget.LookAt(marker.transform);
    marker.anchorTarget.parent = marker.anchorLeft.parent = marker.anchorRight.parent = lineToTarget;
    #endregion

    #region Sprawdzanie, czy wskazany obiekt znajduje się w strefie
    // localEulerAngles.y lies in [0, 360), so the comparison depends on how the left and right
    // anchors sit across the 0/360 wrap.
    if (marker.anchorTarget.localEulerAngles.y > marker.anchorLeft.localEulerAngles.y || 
        marker.anchorTarget.localEulerAngles.y < marker.anchorRight.localEulerAngles.y)
    {
      // Anchors must be unparented before the temporary object is destroyed, or they would be
      // destroyed with it.
      marker.anchorTarget.parent = marker.anchorRight.parent = marker.anchorLeft.parent = null;
      Destroy(lineToTarget.gameObject);
      return true;
    }
    #endregion

    marker.anchorTarget.parent = marker.anchorRight.parent = marker.anchorLeft.parent = null;
    Destroy(lineToTarget.gameObject);

    return false;

  }

}
