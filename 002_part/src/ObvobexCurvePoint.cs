using UnityEngine;

// Klasa ObvobexCurvePoint posiada właściwość do komunikacji z ObvobexBezierController
public class ObvobexCurvePoint : MonoBehaviour {

  //odniesienie do nadrzędnego Game objektu posiadającego komponent ObvobexBezierController
  ObvobexBezierController bc;
  Color color = Color.Lerp(Color.white, Color.cyan, 0.25f);

  public Vector3 CurrentPosition
  {
    get
    {
      return transform.position;
    }
  }

  void OnDrawGizmos()
  {
    if (bc == null)
    {
      // The controller is searched from the parent, so the point must be a child of the
      // controller's object.
      bc = transform.parent.GetComponentInChildren(typeof(ObvobexBezierController)) as ObvobexBezierController;
    }
    if (bc.hideGizmos)
    {
      return;
    }

    Gizmos.DrawIcon(transform.position, string.Format("{0}KLIK_10.tif", Curve.pathToGizmos));
    Gizmos.color = color;

  }
  void OnDrawGizmosSelected()
  {
    // bc is set only in OnDrawGizmos, so selection drawing depends on that having run first.
    bc.DrawGizmos();
  }

}
