using UnityEngine;

/// <summary>
/// One zone of an AI_Range (made by AI_Range.CreateMarker). The zone is centred on the holder: its
/// radius is the marker's distance from the holder (runtimeDistance) and it spans angleView degrees
/// around the direction from the holder to the marker (360 = the whole ring).
/// The marker owns three anchors standing at the holder: anchorTarget (AI_Range turns it to the
/// tested object) and anchorLeft/anchorRight, turned to the zone's left and right edges.
/// </summary>
public class AI_RangeMarker : MonoBehaviour {

  public AI_Range holder;

  /// <summary>
  /// Colour of the zone; AI_Range paints it magenta while an object is inside.
  /// </summary>
  public Color color;

  /// <summary>
  /// The zone's own colour, which AI_Range puts back when nothing is inside.
  /// </summary>
  public Color colorBack;

  public string zoneName;

  public float angleView = 360;

  [HideInInspector]
  public float runtimeDistance;

  [HideInInspector]
  public Transform anchorTarget;
  [HideInInspector]
  public Transform anchorLeft;
  [HideInInspector]
  public Transform anchorRight;

  void Awake()
  {
    // The anchors are not children of the marker: AI_Range parents them for a moment and then
    // leaves them at the root.
    anchorTarget = new GameObject(name + "AnchorTarget").transform;
    anchorLeft = new GameObject(name + "AnchorLeft").transform;
    anchorRight = new GameObject(name + "AnchorRight").transform;
  }

  void Start()
  {
    colorBack = color;
  }

  void Update()
  {
    Vector3 center = holder.transform.position;
    runtimeDistance = Vector3.Distance(center, transform.position);

    anchorTarget.position = center;
    anchorLeft.position = center;
    anchorRight.position = center;

    Vector3 ahead = new Vector3(transform.position.x, center.y, transform.position.z);
    anchorLeft.LookAt(ahead);
    anchorLeft.rotation = anchorLeft.rotation * Quaternion.Euler(0, -angleView / 2, 0);
    anchorRight.LookAt(ahead);
    anchorRight.rotation = anchorRight.rotation * Quaternion.Euler(0, angleView / 2, 0);
  }

  void OnDestroy()
  {
    // At a scene change the anchors may be gone already.
    if (anchorTarget != null)
    {
      Destroy(anchorTarget.gameObject);
    }
    if (anchorLeft != null)
    {
      Destroy(anchorLeft.gameObject);
    }
    if (anchorRight != null)
    {
      Destroy(anchorRight.gameObject);
    }
  }
}
