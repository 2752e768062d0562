#pragma warning disable 219
using UnityEngine;


public class CurveIIIPoint : MonoBehaviour {

  private CurveIII _curve;
  public Vector3 lastPosition = Vector3.zero;

  void OnDrawGizmos()
  {
    if (!_curve && transform)
    {
      _curve = transform.parent.gameObject.GetComponent<CurveIII>();
    }

    if (!_curve || _curve.hideGizmos)
    {
      return;
    }
    Gizmos.DrawIcon(transform.position, string.Format("{0}KLIK_10.tif", Curve.pathToGizmos));
  }

  public void ResetPosition()
  {
    if (!_curve && transform)
    {
      _curve = transform.parent.gameObject.GetComponent<CurveIII>();
    }
    if (!_curve)
    {
      return;
    }
    // If this transform is not found among the parent's children, index stays 0; an axis with too
    // few keys leaves that coordinate at 0, e.g. the third handle with two Y keys gets y = 0.
    int index = 0;
    int count = _curve.transform.childCount;
    for (int z = 0; z < count; z++)
    {
      if (_curve.transform.GetChild(z) == transform)
      {
        index = z;
        break;
      }
    }

    float posX = 0;
    float posY = 0;
    float posZ = 0;
    if (_curve.curveX.length > index)
    {
      posX = _curve.curveX[index].value;
    }

    if (_curve.curveY.length > index)
    {
      posY = _curve.curveY[index].value;
    }

    if (_curve.curveZ.length > index)
    {
      posZ = _curve.curveZ[index].value;
    }
    transform.position = new Vector3(posX, posY, posZ);
  }

  void OnDrawGizmosSelected()
  {
    if (!_curve && transform)
    {
      _curve = transform.parent.gameObject.GetComponent<CurveIII>();
    }
    if (!_curve)
    {
      return;
    }
    // Writes only after the handle moves; since lastPosition starts at zero, a handle first placed
    // at the origin writes nothing until moved.
    if (lastPosition != transform.position)
    {
      //Curve must be set again
      lastPosition = transform.position;
      int count = _curve.transform.childCount;
      int index = 0;
      for (int z = 0; z < count; z++)
      {
        if (_curve.transform.GetChild(z) == transform)
        {
          index = z;
          break;
        }
      }
      SetValue(count - 1, index);
    }
  }

  /// <summary>
  /// count arrives as childCount - 1 and is raised back, so an axis is updated only when its key
  /// count equals the parent's child count: four children and four X keys update X, three X keys
  /// skip it.
  /// </summary>
  void SetValue (int count, int number)
  {
    count++;
    SetX(count, number);
    SetY(count, number);
    SetZ(count, number);
    if (_curve.autoSmooth)
    {
      _curve.SmoothCurve();
    }
  }

  void SetX (int count, int number)
  {
    if (_curve.curveX.length == count)
    {
      Keyframe tangent = _curve.curveX[number];
      tangent.value = transform.position.x;
      _curve.curveX.MoveKey(number, tangent);
    }
  }

  void SetY (int count, int number)
  {
    if (_curve.curveY.length == count)
    {
      Keyframe tangent = _curve.curveY[number];
      tangent.value = transform.position.y;
      _curve.curveY.MoveKey(number, tangent);
    }
  }

  void SetZ (int count, int number)
  {
    if (_curve.curveZ.length == count)
    {
      Keyframe tangent = _curve.curveZ[number];
      tangent.value = transform.position.z;
      _curve.curveZ.MoveKey(number, tangent);
    }
  }
}
#pragma warning restore 219
