/*
 * Describes a 3D path as three AnimationCurves, one per axis, keyed over time 0 to 1. Valid seeds
 * any missing or empty axis with one key at the object's position before sampling, drawing or
 * adding keys. AddKeyToEndAndRecalculate spreads the existing keys out and appends a new end key,
 * curvePoints samples the path into curveSteps positions, and the gizmo code draws it as lines
 * fading from yellow to cyan. SmoothCurve smooths every key's tangents and then moves each child
 * CurveIIIPoint back onto its key.
 */
using UnityEngine;

public class CurveIII : MonoBehaviour {

  public bool hideGizmos = false;
  [HideInInspector]
  public bool autoSmooth = true;
  [HideInInspector]
  public int curveSteps = 256;
  [HideInInspector]
  public float smoothDelta = 0;

  public AnimationCurve curveX;
  public AnimationCurve curveY;
  public AnimationCurve curveZ;

  Vector3[] _curvePoints;
  /// <summary>
  /// Builds a new array on each read. With curveSteps 256 the step is 1/256, so samples run from
  /// time 0 to 255/256 and the key at time 1 is not sampled; count caps the loop in case float
  /// accumulation allows one extra pass.
  /// </summary>
  public Vector3[] curvePoints
  {
    get
    {
      Valid();
      _curvePoints = new Vector3[curveSteps];
      float delta = 1.0f / curveSteps;
      int count = 0;
      for (float step = 0.0f; step < 1.0f && count < curveSteps; step += delta)
      {
        _curvePoints[count] = new Vector3(curveX.Evaluate(step), curveY.Evaluate(step), curveZ.Evaluate(step));
        count++;
      }
      return _curvePoints;
    }
  }

  void Valid ()
  {
    if (curveX == null || curveX.length == 0)
    {
      curveX = new AnimationCurve(new Keyframe(0.0f, (float) transform.position.x));
    }

    if (curveY == null || curveY.length == 0)
    {
      curveY = new AnimationCurve(new Keyframe(0.0f, (float) transform.position.y));
    }

    if (curveZ == null || curveZ.length == 0)
    {
      curveZ = new AnimationCurve(new Keyframe(0.0f, (float) transform.position.z));
    }
  }

  public void AddKeyToEndAndRecalculate (Vector3 pos)
  {
    Valid();

    int count = curveX.length;

    if (curveY.length > count)
    {
      count = curveY.length;
    }

    if (curveZ.length > count)
    {
      count = curveZ.length;
    }

    // Keys are respaced by index using the longest axis: with 3 keys, delta is 0.25 and they move
    // to 0, 0.25 and 0.5, leaving room for the new key at 1.
    float delta = 1.0f/(count+1);

    for (int z = 0; z < count; z++)
    {
      float step = z * delta;

      // Each axis is tried on its own, so an axis with fewer keys than count does not stop the
      // others from being moved.
      try
      {
        Keyframe rightKey = curveX[z];
        rightKey.time = step;
        curveX.MoveKey(z, rightKey);
        // Errors on each axis are swallowed.
      }
      catch
      {}

      try
      {
        Keyframe rightKey = curveY[z];
        rightKey.time = step;
        curveY.MoveKey(z, rightKey);
      }
      catch
      {}

      try
      {
        Keyframe rightKey = curveZ[z];
        rightKey.time = step;
        curveZ.MoveKey(z, rightKey);
      }
      catch
      {}
    }
    // The new key goes at 1 once every existing key has been moved below it.
    curveX.AddKey(new Keyframe(1.0f, pos.x));
    curveY.AddKey(new Keyframe(1.0f, pos.y));
    curveZ.AddKey(new Keyframe(1.0f, pos.z));
  }

  public void OnDrawGizmos()
  {
    if (hideGizmos)
    {
      return;
    }

    DrawCurve();
  }

  /// <summary>
  /// Draws even when hideGizmos is set, so a selected curve stays visible.
  /// </summary>
  public void OnDrawGizmosSelected()
  {
    DrawCurve();
  }

  void DrawCurve()
  {
    Valid();

    float delta = 1.0f / curveSteps;
    int count = 0;
    Gizmos.color = Color.yellow;
    // Each segment runs from step to step + delta, so the last one ends at about time 1 and
    // reaches the end key.
    for (float step = 0.0f; step < 1.0f; step += delta)
    {
      Gizmos.color = Color.Lerp(Color.yellow, Color.cyan, step);
      Vector3 start = new Vector3(curveX.Evaluate(step), curveY.Evaluate(step), curveZ.Evaluate(step));
      float next = step + delta;
      Vector3 end = new Vector3(curveX.Evaluate(next), curveY.Evaluate(next), curveZ.Evaluate(next));
      Gizmos.DrawLine(start, end);
      count++;
    }
    
    int size = curveX.length;
    int sizeIndex = 0;

    if (curveY.length > size)
    {
      size = curveY.length;
      sizeIndex = 1;
    }

    if (curveZ.length > size)
    {
      size = curveZ.length;
      sizeIndex = 2;
    }

    for (int z = 0; z < size; z++)
    {
      float step = 0.0f;
      switch (sizeIndex)
      {
        case 0:
          step = curveX[z].time;
          break;
        case 1:
          step = curveY[z].time;
          break;
        case 2:
          step = curveZ[z].time;
          break;
      }
    }
  }

  /// <summary>
  /// Does not call Valid, so all three curves must already exist.
  /// </summary>
  public void SmoothCurve ()
  {
    int size = curveX.keys.Length;
    for (int z = 0; z < size; z++)
    {
      curveX.SmoothTangents(z, smoothDelta);
    }
    size = curveY.keys.Length;
    for (int z = 0; z < size; z++)
    {
      curveY.SmoothTangents(z, smoothDelta);
    }
    size = curveZ.keys.Length;
    for (int z = 0; z < size; z++)
    {
      curveZ.SmoothTangents(z, smoothDelta);
    }

    CurveIIIPoint[] points = GetComponentsInChildren<CurveIIIPoint>();
    foreach (CurveIIIPoint p in points)
    {
      p.ResetPosition();
    }
  }
}
