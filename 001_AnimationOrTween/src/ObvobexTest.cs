/*
 * drawCurve turns screen-pixel offsets into world points relative to root and builds a Bézier
 * curve from them on root's ObvobexBezierController. It draws the curve with a LineRenderer
 * borrowing the /Plane object's materials, then moves cube along the curve points with a 5-second
 * linear ping-pong iTween. Both ends are marked with endingPlane copies parented to root, and
 * oncomplete counts completion callbacks to end that tween.
 */
using UnityEngine;

public class ObvobexTest : MonoBehaviour {

    public GameObject  root;
    public Material    mat;
    public GameObject  cube;
    public GameObject  endingPlane;
    
    private Camera uiCamera;

    private ObvobexBezierController bezierController;

    private Curve curve;

    // Use this for initialization
    void Start () {
    }

    public void drawCurve(Vector2[] path) {
        bezierController = root.AddComponent<ObvobexBezierController>();
        root.transform.parent = transform;
        root.transform.position = root.transform.position;


        uiCamera = GameObject.Find("/UI Root (2D)/Camera/Anchor").GetComponent<UIAnchor>().uiCamera;
        // cameraPoint is root's screen position; each path point is added to it with x negated,
        // mapped back to world space, then divided by orthographicSize, so a size of 2 halves
        // every coordinate.
        Vector3 cameraPoint = uiCamera.WorldToScreenPoint(root.transform.position);
        foreach (Vector2 point in path) {
            Vector3 worldPoint = uiCamera.ScreenToWorldPoint(new Vector3(-point.x, point.y, 0) + cameraPoint);
            bezierController.AddCurvePointDuringRuntime(worldPoint / uiCamera.orthographicSize);
        }
        // run bezier when finished 
        bezierController.ResetCurveParameters();
        bezierController.RefreshCurve();

        // show path
		LineRenderer lineRenderer= root.AddComponent<LineRenderer>();
		lineRenderer.materials = GameObject.Find("/Plane").renderer.materials;
		lineRenderer.SetWidth(0.3f,0.3f);
		bezierController.SetLineRendererForCurve(lineRenderer);
		bezierController.lineRendererCurve = lineRenderer;
		// Set before the second RefreshCurve so that the redrawn line uses 300 samples.
		bezierController.curvedPontsCount = 300;
		bezierController.RefreshCurve();

        curve = new Curve(root);
        // The cube starts on the first curve point, where the path given to the tween also begins.
        cube.transform.position = curve.curvePoints[0];
        iTween.MoveTo(cube, iTween.Hash(
            "name", "moveTo",
            "path", curve.curvePoints,
            "time", 5,
            "easetype", iTween.EaseType.linear,
            "looptype", "pingPong",
            "orienttopath", true,
            "oncompletetarget", gameObject,
            "oncomplete", "oncomplete"));
        GameObject ep = Instantiate(endingPlane, curve.curvePoints[0], endingPlane.transform.rotation) as GameObject;
        ep.transform.parent = root.transform;
        ep.transform.localScale = endingPlane.transform.localScale;
        ep = Instantiate(endingPlane, curve.curvePoints[curve.curvePoints.Length - 1], endingPlane.transform.rotation) as GameObject;
        ep.transform.parent = root.transform;
        ep.transform.localScale = endingPlane.transform.localScale;
    }

    int pingPongTime = 0;
    void oncomplete() {
        Debug.Log("oncomplete");
        pingPongTime++;
        // Stops the looping tween named moveTo on the second completion callback.
        if (pingPongTime >= 2) {
            iTween.StopByName("moveTo");
        }
    }
	
	// Update is called once per frame
	void Update () {
        if(Input.touchCount > 0) {
            if(Input.GetTouch(0).phase == TouchPhase.Moved) {
            }
        }
        if (uiCamera != null) {
        }

	}
}
