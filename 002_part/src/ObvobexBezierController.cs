using UnityEngine;

/// <summary>
/// Bezier curve whose control points are the child ObvobexCurvePoint objects, in child order.
/// RefreshCurve samples curvedPontsCount points of the curve (the first and the last control
/// points are its ends) into wayPoints, in world space, and puts them into lineRendererCurve.
/// </summary>
public class ObvobexBezierController : MonoBehaviour {

  /// <summary>
  /// Sample count that ResetCurveParameters restores.
  /// </summary>
  const int defaultCurvedPointsCount = 100;

  public bool hideGizmos = false;

  /// <summary>
  /// Number of points sampled into wayPoints.
  /// </summary>
  public int curvedPontsCount = defaultCurvedPointsCount;

  /// <summary>
  /// Sampled points of the curve, from the first control point to the last.
  /// </summary>
  public Vector3[] wayPoints = new Vector3[0];

  /// <summary>
  /// Line renderer that RefreshLineRenderers fills with wayPoints.
  /// </summary>
  public LineRenderer lineRendererCurve;

  Color gizmosColor = Color.Lerp(Color.white, Color.cyan, 0.5f);

  /// <summary>
  /// Adds a control point at the given world position, after the existing ones.
  /// </summary>
  public void AddCurvePointDuringRuntime(Vector3 position)
  {
    int count = GetComponentsInChildren<ObvobexCurvePoint>().Length;
    GameObject point = new GameObject("CurvePoint" + count);
    point.AddComponent<ObvobexCurvePoint>();
    point.transform.parent = transform;
    point.transform.position = position;
  }

  public void ResetCurveParameters()
  {
    curvedPontsCount = defaultCurvedPointsCount;
  }

  /// <summary>
  /// Samples the curve again from the current control points.
  /// </summary>
  public void RefreshCurve()
  {
    ObvobexCurvePoint[] points = GetComponentsInChildren<ObvobexCurvePoint>();
    if (points.Length == 0)
    {
      wayPoints = new Vector3[0];
    }
    else
    {
      Vector3[] controls = new Vector3[points.Length];
      Vector3[] work = new Vector3[points.Length];
      for (int i = 0; i < points.Length; i++)
      {
        controls[i] = points[i].CurrentPosition;
      }
      wayPoints = new Vector3[curvedPontsCount];
      for (int s = 0; s < curvedPontsCount; s++)
      {
        // t runs from 0 to 1 inclusive, so the ends are the first and the last control points.
        float t = curvedPontsCount > 1 ? (float)s / (curvedPontsCount - 1) : 0f;
        // De Casteljau: repeated linear interpolation between neighbouring points.
        System.Array.Copy(controls, work, controls.Length);
        for (int n = controls.Length - 1; n > 0; n--)
        {
          for (int i = 0; i < n; i++)
          {
            work[i] = work[i] + (work[i + 1] - work[i]) * t;
          }
        }
        wayPoints[s] = work[0];
      }
    }
    RefreshLineRenderers();
  }

  /// <summary>
  /// Reverses the curve: the control points exchange positions, first with last and so on.
  /// </summary>
  public void InvertCurve()
  {
    ObvobexCurvePoint[] points = GetComponentsInChildren<ObvobexCurvePoint>();
    for (int i = 0, j = points.Length - 1; i < j; i++, j--)
    {
      Vector3 position = points[i].transform.position;
      points[i].transform.position = points[j].transform.position;
      points[j].transform.position = position;
    }
    RefreshCurve();
  }

  /// <summary>
  /// Puts wayPoints into the given line renderer.
  /// </summary>
  public void SetLineRendererForCurve(LineRenderer lineRenderer)
  {
    lineRenderer.SetVertexCount(wayPoints.Length);
    for (int i = 0; i < wayPoints.Length; i++)
    {
      lineRenderer.SetPosition(i, wayPoints[i]);
    }
  }

  public void RefreshLineRenderers()
  {
    if (lineRendererCurve != null)
    {
      SetLineRendererForCurve(lineRendererCurve);
    }
  }

  /// <summary>
  /// Draws the sampled curve as lines.
  /// </summary>
  public void DrawGizmos()
  {
    Gizmos.color = gizmosColor;
    for (int i = 0; i < wayPoints.Length - 1; i++)
    {
      Gizmos.DrawLine(wayPoints[i], wayPoints[i + 1]);
    }
  }
}
