// An example of the parts nothing in the game creates (002_part, ObvobexTest.drawCurve, Cheat, TDebug's value window):
// on the engine stand-in it creates them as a scene would, calls them and prints what they compute.
using System;
using UnityEngine;

namespace Examples
{
    // A script whose field ObvobexInterpolator fills at Awake (its fieldName).
    public class Jumper : MonoBehaviour { public ObvobexInterpolator height; }

    public static class Program
    {
        // The inputs: change one and run again.
        const float Step = 0.5f, WindSpeed = 3, WindYaw = 0, ResetDistance = 10, ConeAngle = 90;
        static readonly Vector3[] Clouds = { new Vector3(0, 0, 8), new Vector3(4, 0, -5) };
        static readonly Vector3[] Targets = { new Vector3(0, 0, 1.2f), new Vector3(0, 0, -1.2f) };
        static readonly Vector3[] CurvePoints = { new Vector3(0, 0, 0), new Vector3(5, 0, 0), new Vector3(10, 0, 0) };
        static readonly Vector3 NewPoint = new Vector3(10, 10, 0), Probe = new Vector3(5, 3, 0);
        static readonly Vector3[] CurveIIIKeys = { new Vector3(5, 0, 0), new Vector3(5, 5, 0) };
        static readonly AnimationCurve Height = new AnimationCurve(new Keyframe(0, 0), new Keyframe(2, 10));
        static readonly float[] Times = { 0.5f, 1.5f };
        static readonly Vector2[] ScreenPath = { new Vector2(0, 0), new Vector2(-100, 200), new Vector2(-300, 0) };
        static readonly string[] Codes = { "Speed 2", "god" };
        const string Score = "1200", Combo = "12";

        public static void Main()
        {
            Engine.Log = line => Console.WriteLine("log: " + line);

            // Clouds: a volume with its wind and clouds below it.
            Engine.BeginScene();
            CloudVolumeController volume = new GameObject("Clouds").AddComponent<CloudVolumeController>();
            volume.windSpeed = WindSpeed;
            volume.resetCloudsAtDistance = ResetDistance;
            Obj("Wind", volume.gameObject).AddComponent<WindController>().transform.rotation = Quaternion.Euler(0, WindYaw, 0);
            foreach (Vector3 position in Clouds)
                Obj("Cloud", volume.gameObject, position).AddComponent<CloudContainer>().gameObject.AddComponent<CloudController>(); // an editor puff emitter: idle while playing
            Engine.EndScene();
            for (int frame = 1; frame <= 4; frame++)
            {
                Engine.Step(Step);
                Console.WriteLine("clouds frame " + frame + ": " + Join(Array.ConvertAll(volume.GetComponentsInChildren<CloudContainer>(), c => c.transform.position)));
            }

            // AI zones: Zone 0 a ring of radius 1, Zone 1 of radius 2 narrowed to ConeAngle ahead; targets with a unit mesh.
            AI_Range range = new GameObject("AI").AddComponent<AI_Range>();
            range.CreateMarker();
            range.CreateMarker();
            range.markersComponents[1].angleView = ConeAngle;
            Engine.Step(Step); // the markers measure their zones in Update
            // (UnityScript callers use ObjectInZoneSimple_JS and ObjectInZoneBoxed_JS, which give the same as arrays.)
            foreach (Vector3 position in Targets)
            {
                Transform target = Obj("Target", null, position).transform;
                Obj("Body", target.gameObject, position).AddComponent<MeshFilter>().mesh.bounds = new Bounds(Vector3.zero, Vector3.one);
                Console.WriteLine("target at " + position + " is in: simple [" + string.Join(", ", range.ObjectInZoneSimple(target))
                    + "], boxed [" + string.Join(", ", range.ObjectInZoneBoxed(target)) + "]");
            }

            // Curves: a Bezier curve through its control points; CurveIII's keys with their point handles.
            Curve curve = new Curve(new GameObject("Curve", typeof(ObvobexBezierController)));
            foreach (Vector3 point in CurvePoints)
                curve.AddCurveControlPoint(point, true);
            PrintCurve("curve", curve);
            curve.AddCurveControlPoint(NewPoint, true);
            PrintCurve("curve with " + NewPoint, curve);
            curve.RemoveCurveControlPoint(1, false);
            Engine.Step(Step);
            curve.RefreshCurve();
            PrintCurve("curve without point 1", curve);

            CurveIII curveIII = new GameObject("CurveIII").AddComponent<CurveIII>();
            curveIII.curveSteps = 4;
            foreach (Vector3 key in CurveIIIKeys)
                curveIII.AddKeyToEndAndRecalculate(key);
            for (int i = 0; i <= CurveIIIKeys.Length; i++)
                Obj("Point" + i, curveIII.gameObject).AddComponent<CurveIIIPoint>();
            curveIII.SmoothCurve(); // puts point handle i (child i) on key i
            Console.WriteLine("curveIII samples: " + Join(curveIII.curvePoints) + ", handles: "
                + Join(Array.ConvertAll(curveIII.GetComponentsInChildren<CurveIIIPoint>(), h => h.transform.position)));

            // The interpolator puts itself into Jumper.height at Awake.
            Engine.BeginScene();
            Jumper jumper = new GameObject("Jumper").AddComponent<Jumper>();
            ObvobexInterpolator interpolator = jumper.gameObject.AddComponent<ObvobexInterpolator>();
            interpolator.target = jumper;
            interpolator.fieldName = "height";
            interpolator.curve = Height;
            Engine.EndScene();
            foreach (float time in Times)
                Console.WriteLine("interpolator at " + time + " s: " + jumper.height.Evaluate(time));

            // drawCurve: the UI camera it looks up, the Plane whose materials the line takes, the ending plane prefab.
            Camera camera = Obj("Camera", new GameObject("UI Root (2D)")).AddComponent<Camera>();
            camera.orthographic = true;
            Obj("Anchor", camera.gameObject).AddComponent<UIAnchor>().uiCamera = camera;
            new GameObject("Plane").AddComponent<MeshRenderer>();
            ObvobexTest test = new GameObject("ObvobexTest").AddComponent<ObvobexTest>();
            test.root = new GameObject("Root");
            test.cube = new GameObject("Cube");
            test.endingPlane = Engine.CreatePrefab("EndingPlane");
            test.drawCurve(ScreenPath);
            Vector3[] way = test.root.GetComponent<ObvobexBezierController>().wayPoints;
            for (int frame = 0; frame < 5 / Step; frame++)
                Engine.Step(Step);
            Console.WriteLine("drawCurve: " + way.Length + " points from " + way[0] + " to " + way[way.Length - 1] + ", the cube after 5 s at " + test.cube.transform.position);

            // The cheat console: two codes applied, then its button opens it with the history.
            foreach (string code in Codes)
                Cheat.instance.Apply(code);
            GUI.Click("Cheat");
            Engine.Step(Step);
            Engine.Step(Step);
            Console.WriteLine("cheat console: [" + string.Join("] [", GUI.texts) + "]");

            // TDebug's value window, in a world of its own (the cheat console would show in the same frame).
            Engine.Reset();
            TDebug.Msg.AddInfo(Score, "score");
            TDebug.Msg.AddMap("combo", Combo);
            Engine.Step(Step);
            Console.WriteLine("TDebug window: [" + string.Join("] [", GUI.texts) + "]");
        }

        static GameObject Obj(string name, GameObject parent, Vector3 position = default(Vector3))
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent == null ? null : parent.transform;
            go.transform.position = position;
            return go;
        }

        static string Join(Vector3[] points) { return string.Join(" ", Array.ConvertAll(points, p => p.ToString())); }

        static void PrintCurve(string label, Curve curve)
        {
            int nearest = curve.GetNearestCurvePoint(Probe);
            Console.WriteLine(label + ": " + curve.GetCurveControlPointsCount() + " control points, length " + curve.GetCurveLength(true).ToString("F2")
                + ", nearest to " + Probe + ": point " + nearest + " " + curve.curvePoints[nearest]);
        }
    }
}
