// Tests of the 002_part assets (clouds and wind, AI range zones, curves, the gizmo helpers) and of the debug tools (Cheat, TDebug, DanceTest), through their own code.
using System;
using System.Collections.Generic;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A component whose field ObvobexInterpolator.Awake fills by name, and a receiver of the cheat console's commands.
    public class InterpolatedThing : MonoBehaviour
    {
        public ObvobexInterpolator height;
    }

    public class CheatReceiver : MonoBehaviour
    {
        public readonly List<string> calls = new List<string>();
        void speed(string[] words) { calls.Add(string.Join("|", words)); }
    }

    public class PartAndDebugTests : IDisposable
    {
        readonly List<string> log = TestHost.Start(RuntimePlatform.Android);
        readonly IDisposable statics = TestHost.KeepStatics(typeof(LoadManager), typeof(DanceTest), typeof(QualitySettings), typeof(Singleton<Cheat>));

        public void Dispose()
        {
            statics.Dispose();
            for (int i = 0; i < 3; i++)
                PlayerPrefs.DeleteKey("CHEAT_HISTROY" + i);
            Event.current = new Event();
        }

        static GameObject Child(GameObject parent, string name, Vector3 position = default(Vector3))
        {
            GameObject go = Scenes.Obj(name, parent);
            go.transform.position = position;
            return go;
        }

        // A cloud volume turned to blow along +x, with its wind as a child: clouds drift windSpeed units a
        // second along the wind, one that ignores the wind stays, and one that passes the reset distance
        // ahead of the volume jumps back twice that distance. Awake gives the clouds copies of the volume's
        // materials, and the colour goes to their shared tint.
        [Fact]
        public void CloudsDriftWithTheWindAndWrapAround()
        {
            Material asset = new Material(Shader.Find("Particles/Alpha Blended"));
            Engine.BeginScene();
            GameObject volumeGo = new GameObject("Clouds");
            volumeGo.transform.rotation = Quaternion.Euler(0, 90, 0);
            CloudVolumeController volume = volumeGo.AddComponent<CloudVolumeController>();
            volume.windSpeed = 3;
            volume.resetCloudsAtDistance = 10;
            volume.cloudsMaterials = new[] { asset };
            GameObject wind = Child(volumeGo, "Wind");
            wind.transform.localRotation = Quaternion.identity;
            wind.AddComponent<WindController>();
            GameObject ahead = Child(volumeGo, "Ahead", new Vector3(9.5f, 0, 0));
            ahead.AddComponent<CloudContainer>();
            ParticleRenderer aheadRenderer = ahead.AddComponent<ParticleRenderer>();
            GameObject behind = Child(volumeGo, "Behind", new Vector3(-12f, 0, 0));
            behind.AddComponent<CloudContainer>();
            behind.AddComponent<ParticleRenderer>();
            GameObject still = Child(volumeGo, "Still", new Vector3(0, 5, 0));
            still.AddComponent<CloudContainer>().ignoreWind = true;
            Engine.EndScene();

            Assert.NotSame(asset, aheadRenderer.sharedMaterial);
            Assert.Same(volume.cloudsMaterials[0], aheadRenderer.sharedMaterial);
            Assert.Same(aheadRenderer.sharedMaterial, behind.GetComponent<ParticleRenderer>().sharedMaterial);

            TestHost.Frames(1, 0.1f);
            TestHost.Near(new Vector3(9.8f, 0, 0), ahead.transform.position);
            TestHost.Near(new Vector3(-11.7f, 0, 0), behind.transform.position);
            TestHost.Near(new Vector3(0, 5, 0), still.transform.position);

            TestHost.Frames(1, 0.1f);
            TestHost.Near(new Vector3(10.1f - 20f, 0, 0), ahead.transform.position);
            TestHost.Near(new Vector3(-11.4f, 0, 0), behind.transform.position);

            // The wind turned to -z: clouds follow it; none wraps, as none is ahead of the volume on +x.
            volume.windController.transform.rotation = Quaternion.Euler(0, 180, 0);
            TestHost.Frames(1, 0.5f);
            TestHost.Near(new Vector3(-9.9f, 0, -1.5f), ahead.transform.position);

            volume.SetCloudsColor(Color.yellow);
            Assert.Equal(Color.yellow, volume.cloudsMaterials[0].GetColor("_TintColor"));
            Assert.Equal(Color.white, asset.GetColor("_TintColor"));

            // Shared materials are put in as given; SetCloudsMaterials gives each renderer its own copies.
            Material other = new Material(asset);
            volume.SetCloudsSharedMaterials(new[] { other });
            Assert.Same(other, aheadRenderer.sharedMaterial);
            volume.SetCloudsMaterials(new[] { other });
            Assert.NotSame(other, aheadRenderer.materials[0]);
            Assert.NotSame(aheadRenderer.materials[0], behind.GetComponent<ParticleRenderer>().materials[0]);
        }

        // The volume takes its wind from below itself only: a wind set elsewhere is dropped at Awake, and
        // with no wind the clouds stay where they are.
        [Fact]
        public void CloudsStayWithoutAWindBelowTheVolume()
        {
            Engine.BeginScene();
            GameObject volumeGo = new GameObject("Clouds");
            CloudVolumeController volume = volumeGo.AddComponent<CloudVolumeController>();
            volume.windController = new GameObject("Wind").AddComponent<WindController>();
            GameObject cloud = Child(volumeGo, "Cloud", new Vector3(0, 0, 3));
            cloud.AddComponent<CloudContainer>();
            Engine.EndScene();
            Assert.True(volume.windController == null);
            TestHost.Frames(3, 0.1f);
            TestHost.Near(new Vector3(0, 0, 3), cloud.transform.position);
        }

        // Two zones made by CreateMarker: a ring of radius 1 all round, and one of radius 2 narrowed to 90
        // degrees ahead. The boxed tests take the corners of the target's meshes, the simple ones its
        // position; the angle is measured to the target's position in both.
        [Fact]
        public void BoxedZonesFindTargetsByTheirMeshCorners()
        {
            GameObject ai = new GameObject("AI");
            AI_Range range = ai.AddComponent<AI_Range>();
            range.CreateMarker();
            range.CreateMarker();
            AI_RangeMarker ring = range.markersComponents[0], cone = range.markersComponents[1];
            cone.angleView = 90;
            GameObject target = new GameObject("Target");
            MeshFilter mesh = Child(target, "Body").AddComponent<MeshFilter>();
            mesh.mesh.bounds = new Bounds(Vector3.zero, Vector3.one);
            Engine.Step(0.02f);
            Assert.Equal(2f, cone.runtimeDistance, 3);

            // Ahead at 1.2: only the nearest corner reaches the ring.
            target.transform.position = new Vector3(0, 0, 1.2f);
            Assert.Equal(new[] { "Zone 1" }, range.ObjectInZoneSimple(target.transform).ToArray());
            Assert.Equal(new[] { "Zone 0", "Zone 1" }, range.ObjectInZoneBoxed(target.transform).ToArray());
            Assert.Equal(Color.magenta, ring.color);
            Assert.Equal(Color.magenta, cone.color);

            // Behind: the ring but not the cone.
            target.transform.position = new Vector3(0, 0, -1.2f);
            Assert.Equal(new[] { "Zone 0" }, range.ObjectInZoneBoxed_JS(target.transform));
            Assert.Equal(Color.yellow, cone.color);

            // Far away: neither, and both zones get their own colours back.
            target.transform.position = new Vector3(0, 0, 5f);
            Assert.Empty(range.ObjectInZoneBoxed_JS(target.transform));
            Assert.Equal(Color.red, ring.color);
            Assert.Equal(Color.yellow, cone.color);

            // With no mesh the boxed test finds nothing, even at the centre.
            UnityEngine.Object.Destroy(mesh.gameObject);
            Engine.Step(0.02f);
            target.transform.position = new Vector3(0, 0, 0.5f);
            Assert.Empty(range.ObjectInZoneBoxed(target.transform));
            Assert.Equal(new[] { "Zone 0", "Zone 1" }, range.ObjectInZoneSimple(target.transform).ToArray());
        }

        // A mesh on a child placed away from the target's root: its corners are placed by that child.
        [Fact]
        public void BoxedZonesPlaceMeshCornersByTheirOwnObject()
        {
            AI_Range range = new GameObject("AI").AddComponent<AI_Range>();
            range.CreateMarker();
            GameObject target = new GameObject("Target");
            target.transform.position = new Vector3(0, 0, 5);
            Child(target, "Body", new Vector3(0, 0, 1.2f)).AddComponent<MeshFilter>().mesh.bounds = new Bounds(Vector3.zero, Vector3.one);
            Engine.Step(0.02f);
            Assert.Equal(new[] { "Zone 0" }, range.ObjectInZoneBoxed(target.transform).ToArray());
        }

        // A Curve over a Bezier controller with control points (0,0,0), (5,0,0), (10,0,0) added through it:
        // 100 points along the x axis, length 10; nearest points; invert; remove a point.
        [Fact]
        public void CurvePointsLengthAndNearestPoints()
        {
            GameObject go = new GameObject("Curve");
            go.AddComponent<ObvobexBezierController>();
            Curve curve = new Curve(go);
            Assert.Equal(0f, curve.curveLength);
            curve.AddCurveControlPoint(new Vector3(0, 0, 0), false);
            curve.AddCurveControlPoint(new Vector3(5, 0, 0), false);
            Assert.Empty(curve.curvePoints);
            curve.AddCurveControlPoint(new Vector3(10, 0, 0), true);

            Assert.Equal(3, curve.GetCurveControlPointsCount());
            Assert.Equal(100, curve.GetCurveSmoothPointsCount());
            TestHost.Near(Vector3.zero, curve.curvePoints[0]);
            TestHost.Near(new Vector3(10f * 33 / 99, 0, 0), curve.curvePoints[33]);
            TestHost.Near(new Vector3(10, 0, 0), curve.curvePoints[99]);
            Assert.Equal(10f, curve.GetCurveLength(true), 3);
            Assert.Equal(10f, curve.GetCurveLength(false), 3);

            Assert.Equal("CurvePoint1", curve.GetNearestControlPoint(new Vector3(4, 1, 0)).name);
            Assert.Null(curve.GetNearestControlPoint(new Vector3(20000, 0, 0)));
            Assert.Equal(50, curve.GetNearestCurvePoint(new Vector3(5.02f, 3, 0)));
            Assert.Equal(-1, curve.GetNearestCurvePoint(new Vector3(0, 20000, 0)));
            // A fraction of the curve gives the index of its smooth point.
            Assert.Equal(50, curve.GetNearestCurveSmoothPoint(0.505f));
            Assert.Equal(12, curve.GetNearestCurveSmoothPoint(0.125f));

            curve.InvertCurve();
            TestHost.Near(new Vector3(10, 0, 0), curve.curvePoints[0]);
            TestHost.Near(Vector3.zero, curve.curvePoints[99]);

            // A removed point goes at once, so an immediate refresh leaves it out (out-of-range indices are
            // ignored); without the middle point the line runs straight from end to end.
            curve.AddCurveControlPoint(new Vector3(10, 10, 0), false);
            curve.RemoveCurveControlPoint(3, true);
            curve.RemoveCurveControlPoint(7, false);
            Assert.Equal(3, curve.GetCurveControlPointsCount());
            Assert.Equal(10f, curve.GetCurveLength(true), 3);
            curve.RemoveCurveControlPoint(1, false);
            curve.RefreshCurve();
            Assert.Equal(2, curve.GetCurveControlPointsCount());
            Assert.Equal(10f, curve.GetCurveLength(true), 3);

            curve.Dispose();
            Assert.Null(curve.curvePoints);
        }

        // ObvobexTest draws a curve through screen offsets from its root and runs its cube along it there
        // and back, stopping the tween after the second end.
        [Fact]
        public void CurveTestRunsTheCubeAlongTheCurve()
        {
            GameObject camGo = Child(Child(new GameObject("UI Root (2D)"), "Camera"), "Anchor");
            Camera cam = camGo.transform.parent.gameObject.AddComponent<Camera>();
            cam.orthographic = true;
            camGo.AddComponent<UIAnchor>().uiCamera = cam;
            new GameObject("Plane").AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material(Shader.Find("Diffuse")) };
            GameObject endingPlane = Engine.CreatePrefab("EndingPlane");
            endingPlane.transform.localScale = new Vector3(2, 2, 2);
            ObvobexTest test = new GameObject("ObvobexTest").AddComponent<ObvobexTest>();
            test.root = new GameObject("Root");
            test.cube = new GameObject("Cube");
            test.endingPlane = endingPlane;

            test.drawCurve(new[] { new Vector2(0, 0), new Vector2(-100, 200), new Vector2(-300, 0) });

            ObvobexBezierController bezier = test.root.GetComponent<ObvobexBezierController>();
            Assert.Same(test.transform, test.root.transform.parent);
            Assert.Equal(3, bezier.GetComponentsInChildren<ObvobexCurvePoint>().Length);
            Assert.Equal(300, bezier.wayPoints.Length);
            Assert.Equal(300, test.root.GetComponent<LineRenderer>().points.Length);
            Vector3 first = bezier.wayPoints[0], last = bezier.wayPoints[299];
            Assert.True(last.x - first.x > 0.1f, "the path runs to the right: " + first + " " + last);
            TestHost.Near(first, test.cube.transform.position);
            List<Vector3> planes = new List<Vector3>();
            foreach (Transform child in test.root.transform)
                if (child.name.StartsWith("EndingPlane"))
                {
                    planes.Add(child.position);
                    TestHost.Near(new Vector3(2, 2, 2), child.localScale);
                }
            Assert.Equal(2, planes.Count);
            TestHost.Near(first, planes[0]);
            TestHost.Near(last, planes[1]);

            // 5 s a leg.
            TestHost.Frames(40, 0.125f);
            TestHost.Near(last, test.cube.transform.position);
            Assert.Single(log.FindAll(l => l == "oncomplete"));
            TestHost.Frames(40, 0.125f);
            Assert.Equal(2, log.FindAll(l => l == "oncomplete").Count);
            Assert.Null(test.cube.GetComponent<iTween>());
            TestHost.Near(first, test.cube.transform.position);
            Assert.DoesNotContain(log, l => l.StartsWith("Error"));
        }

        // CurveIII: three key curves sampled into points. A key added at the end spreads the others over
        // the start of the curve; smoothing puts the point handles (children, by index) on their keys, and a
        // handle moved in the editor writes its position into its keys.
        [Fact]
        public void CurveIIIKeysFollowItsPointHandles()
        {
            GameObject go = new GameObject("CurveIII");
            go.transform.position = new Vector3(1, 2, 3);
            CurveIII curve = go.AddComponent<CurveIII>();
            curve.curveSteps = 4;
            Assert.Equal(new[] { new Vector3(1, 2, 3), new Vector3(1, 2, 3), new Vector3(1, 2, 3), new Vector3(1, 2, 3) }, curve.curvePoints);

            curve.AddKeyToEndAndRecalculate(new Vector3(5, 2, 3));
            curve.AddKeyToEndAndRecalculate(new Vector3(5, 6, 3));
            Assert.Equal(new[] { 0f, 1f / 3f, 1f }, Array.ConvertAll(curve.curveX.keys, k => k.time));
            Assert.Equal(new[] { 2f, 2f, 6f }, Array.ConvertAll(curve.curveY.keys, k => k.value));
            TestHost.Near(new Vector3(1, 2, 3), curve.curvePoints[0]);

            CurveIIIPoint[] handles = new CurveIIIPoint[3];
            for (int i = 0; i < 3; i++)
                handles[i] = Child(go, "Point" + i, new Vector3(9, 9, 9)).AddComponent<CurveIIIPoint>();
            curve.SmoothCurve();
            TestHost.Near(new Vector3(1, 2, 3), handles[0].transform.position);
            TestHost.Near(new Vector3(5, 2, 3), handles[1].transform.position);
            TestHost.Near(new Vector3(5, 6, 3), handles[2].transform.position);

            handles[1].transform.position = new Vector3(4, 0, 3);
            handles[1].SendMessage("OnDrawGizmosSelected");
            Assert.Equal(4f, curve.curveX[1].value);
            Assert.Equal(0f, curve.curveY[1].value);
            TestHost.Near(new Vector3(4, 0, 3), handles[1].transform.position);
        }

        // ObvobexInterpolator puts itself into its target's field at Awake, and plays its curve (0 to 10
        // over 2 s) on demand, from the start again once it has ended.
        [Fact]
        public void InterpolatorFillsItsTargetAndPlaysItsCurve()
        {
            Engine.BeginScene();
            GameObject go = new GameObject("Thing");
            InterpolatedThing thing = go.AddComponent<InterpolatedThing>();
            ObvobexInterpolator interpolator = go.AddComponent<ObvobexInterpolator>();
            interpolator.target = thing;
            interpolator.fieldName = "height";
            interpolator.curve = new AnimationCurve(new Keyframe(0, 0) { outTangent = 5 }, new Keyframe(2, 10) { inTangent = 5 });
            new GameObject("Lost").AddComponent<ObvobexInterpolator>();
            Engine.EndScene();
            Assert.Same(interpolator, thing.height);
            Assert.Contains("Interpolator has no target!", log);
            Assert.Equal(2.5f, interpolator.Evaluate(0.5f), 3);

            Assert.Equal(0f, interpolator.EvaluateAutomatically());
            TestHost.Frames(4, 0.25f);
            Assert.Equal(5f, interpolator.EvaluateAutomatically(), 3);
            TestHost.Frames(4, 0.25f);
            Assert.Equal(10f, interpolator.EvaluateAutomatically(), 3);
            TestHost.Frames(1, 0.25f);
            Assert.Equal(0f, interpolator.EvaluateAutomatically());
            TestHost.Frames(2, 0.25f);
            Assert.Equal(2.5f, interpolator.EvaluateAutomatically(), 3);

            // Reset while playing stops it; the next call starts from 0.
            interpolator.Reset();
            TestHost.Frames(2, 0.25f);
            Assert.Equal(0f, interpolator.EvaluateAutomatically());
        }

        // At half speed the curve plays on in game time: after 3 s it is at 1.5 s of its 2 s.
        [Fact]
        public void InterpolatorPlaysItsCurveInGameTime()
        {
            ObvobexInterpolator interpolator = new GameObject("Thing").AddComponent<ObvobexInterpolator>();
            interpolator.curve = new AnimationCurve(new Keyframe(0, 0) { outTangent = 5 }, new Keyframe(2, 10) { inTangent = 5 });
            Time.timeScale = 0.5f;
            interpolator.EvaluateAutomatically();
            TestHost.Frames(12, 0.25f);
            Assert.Equal(7.5f, interpolator.EvaluateAutomatically(), 3);
        }

        // MovingPath orders its Gizmo children by their names "0".."n-1"; DanceDraggableWidget runs along
        // that path. The editor's gizmo calls: the wind calls its editor delegate while its icon shows, and the
        // cloud emitter is left alone while playing.
        [Fact]
        public void GizmoHelpersAndTheMovingPath()
        {
            GameObject pathGo = new GameObject("Path");
            MovingPath path = pathGo.AddComponent<MovingPath>();
            foreach (int i in new[] { 2, 0, 1 })
                Child(pathGo, i.ToString(), new Vector3(i * 10, 0, 0)).AddComponent<Gizmo>();
            DanceDraggableWidget widget = new GameObject("Widget").AddComponent<DanceDraggableWidget>();
            widget.path = path;
            TestHost.Frames(1);
            Assert.Equal(new[] { "0", "1", "2" }, Array.ConvertAll(path.path, t => t.name));

            widget.StartMove(1f);
            TestHost.Frames(3);
            Assert.InRange(widget.transform.position.x, 1f, 19f);
            TestHost.Frames(30);
            Assert.Equal(1f, widget.percentage);
            Assert.InRange(widget.transform.position.x, 19f, 20.01f);

            WindController wind = new GameObject("Wind").AddComponent<WindController>();
            int calls = 0;
            wind.editorDelegate = () => calls++;
            wind.SendMessage("OnDrawGizmos");
            wind.showGizmo = false;
            wind.SendMessage("OnDrawGizmos");
            Assert.Equal(1, calls);

            GameObject cloud = new GameObject("Cloud");
            ParticleEmitter emitter = cloud.AddComponent<ParticleEmitter>();
            cloud.AddComponent<CloudController>();
            cloud.transform.position = new Vector3(1, 0, 0);
            cloud.SendMessage("OnDrawGizmos");
            cloud.SendMessage("OnDrawGizmos");
            Assert.Equal(0, emitter.particleCount);
        }

        // The cheat console: its button opens a text field whose code goes, lower-cased first word as the
        // method name, to its own object; the last 3 distinct codes (read from PlayerPrefs at first) stay as
        // buttons that apply them again; the quality list sets the quality level.
        [Fact]
        public void CheatConsoleKeepsItsHistoryAndSetsTheQuality()
        {
            PlayerPrefs.SetString("CHEAT_HISTROY0", "god");
            PlayerPrefs.SetString("CHEAT_HISTROY2", "fly");
            Cheat cheat = Cheat.instance;
            CheatReceiver receiver = cheat.gameObject.AddComponent<CheatReceiver>();
            Assert.Equal("GameMain", cheat.transform.parent.name);
            TestHost.Frames(1);
            Assert.Equal(new[] { "Cheat" }, GUI.texts);

            GUI.Click("Cheat");
            GUI.Type("Speed 2");
            TestHost.Frames(1);
            Assert.Equal(new[] { "Cheat", "Enter", " | ", "god", "fly" }, GUI.texts);
            GUI.Click("Enter");
            TestHost.Frames(1);
            Assert.Equal(new[] { "speed|2" }, receiver.calls);
            Assert.Equal(new[] { "Enter", " | ", "god", "fly", "Speed 2" }, GUI.texts);

            // A fourth code drops the oldest; a code already kept is not added again.
            foreach (string code in new[] { "jump", "fly" })
            {
                GUI.Type(code);
                GUI.Click("Enter");
                TestHost.Frames(1);
            }
            TestHost.Frames(1);
            Assert.Equal(new[] { "Enter", " | ", "fly", "Speed 2", "jump" }, GUI.texts);
            GUI.Click("Speed 2");
            TestHost.Frames(1);
            Assert.Equal(new[] { "speed|2", "speed|2" }, receiver.calls);

            // A second Cheat removes itself; the first stays.
            GameObject copy = new GameObject("Copy");
            copy.AddComponent<Cheat>();
            TestHost.Frames(1);
            Assert.True(copy == null);
            Assert.Same(cheat, Cheat.instance);

            cheat.m_showQualityUI = true;
            TestHost.Frames(1);
            Assert.Equal(QualitySettings.names, GUI.texts.GetRange(5, 6).ToArray());
            GUI.Click("Fast");
            TestHost.Frames(2);
            Assert.Equal(1, QualitySettings.GetQualityLevel());
            Assert.DoesNotContain("Fast", GUI.texts);
        }

        // In the editor the Return key applies the code as the Enter button does; elsewhere it does nothing.
        [Theory]
        [InlineData(RuntimePlatform.WindowsEditor, 1)]
        [InlineData(RuntimePlatform.Android, 0)]
        public void CheatReturnKeyWorksInTheEditorOnly(RuntimePlatform platform, int applied)
        {
            Application.platform = platform;
            CheatReceiver receiver = Cheat.instance.gameObject.AddComponent<CheatReceiver>();
            GUI.Click("Cheat");
            TestHost.Frames(1);
            GUI.Type("speed");
            Event.current = new Event { type = EventType.KeyDown, keyCode = KeyCode.Return };
            TestHost.Frames(1);
            Assert.Equal(applied, receiver.calls.Count);
        }

        // The login stage's camera rig turns TDebug on in a debug build (the editor): its message, then every
        // error logged, shows on screen in red and goes after 35 s; the value window lists watched values.
        // A release build shows nothing.
        [Theory]
        [InlineData(RuntimePlatform.WindowsEditor)]
        [InlineData(RuntimePlatform.Android)]
        public void DebugLogShowsLoggedErrors(RuntimePlatform platform)
        {
            List<string> lines = TestHost.Start(platform);
            Engine.BeginScene();
            GameObject rig = new GameObject("CameraRig");
            rig.AddComponent<Animation>();
            rig.AddComponent<LoginAnimationSequenceManager>();
            Engine.EndScene();
            TestHost.Frames(2);
            if (platform == RuntimePlatform.Android)
            {
                Assert.Null(TestHost.Find<TDebug>());
                return;
            }
            Assert.Equal(new[] { "show debug build Msg!" }, GUI.texts);

            Debug.Log("fine");
            Debug.LogWarning("careful");
            Debug.LogError("boom");
            TestHost.Frames(20);
            Assert.Equal(new[] { "show debug build Msg!", " exception:boom\n;" }, GUI.texts);
            Assert.Equal(new Color(1, 0, 0, 1), GUI.color);
            Assert.Contains("Error: boom", lines);

            TDebug.Msg.AddMap("combo", 12);
            TDebug.Msg.AddInfo(new System.Text.StringBuilder("42"), "answer");
            TestHost.Frames(1);
            Assert.Equal(new[] { "value info", "answer:  42", "combo:  12" }, GUI.texts.GetRange(2, 3).ToArray());
            TestHost.Frames(35, 1f);
            Assert.Equal(new[] { "value info", "answer:  42", "combo:  12" }, GUI.texts);
        }

        // Watched values not yet set show empty, and the window goes on drawing.
        [Fact]
        public void DebugWindowShowsUnsetValues()
        {
            TDebug.Msg.AddInfo(null, "player");
            TDebug.Msg.AddMap("target", null);
            TestHost.Frames(1);
            Assert.Equal(new[] { "value info", "player:  ", "target:  " }, GUI.texts);
        }

        // The Dance scene's debug panel (DanceTest): it shows LoadManager's settings, its button shows the
        // popups, checkbox and sliders, which set LoadManager's difficulty, attribute, autoplay and speed, and
        // the song switch reloads the scene with them. It marks itself active off the phones (here, the editor).
        [Fact]
        public void DanceTestPanelSetsTheNextDance()
        {
            Application.LoadLevel("Dance");
            TestHost.Frames(1);
            Assert.False(DanceTest.isActive);

            TestHost.Start(RuntimePlatform.WindowsEditor);
            LoadManager.songDiff = SongDiff.Diff_Normal;
            LoadManager.songAttr = SongAttr.SongAttr_Dance;
            LoadManager.isAutoPlay = true;
            LoadManager.speedRate = 1.25f;
            Application.LoadLevel("Dance");
            TestHost.Frames(1);
            Assert.True(DanceTest.isActive);
            DanceTest test = TestHost.Find<DanceTest>();
            Assert.Equal("normal", test.popupListDiff.selection);
            Assert.Equal("dance", test.popupListAttr.selection);
            Assert.Equal(LoadManager.songName, test.popupListSong.selection);
            Assert.True(test.checkBox.isChecked);
            Assert.Equal(0.75f, test.sliderSpeedRate.sliderValue);
            Assert.Equal("1.25", test.labelSpeedRate.text);
            Assert.False(test.popupListDiff.gameObject.activeSelf);

            Player.Host.Tap("DebugButton");
            Assert.True(test.popupListDiff.gameObject.activeSelf);
            Assert.True(test.btnSwitchSong.activeSelf);
            test.popupListDiff.selection = "easy";
            test.popupListAttr.selection = "show";
            Player.Host.Tap("AutoPlay");
            test.sliderSpeedRate.sliderValue = 1f;
            Assert.Equal(SongDiff.Diff_Easy, LoadManager.songDiff);
            Assert.Equal(SongAttr.SongAttr_Show, LoadManager.songAttr);
            Assert.False(LoadManager.isAutoPlay);
            Assert.Equal(1.5f, LoadManager.speedRate);
            Assert.Equal("1.5", test.labelSpeedRate.text);

            // The music slider follows the song's progress bar.
            test.mainGameInfo.sliderSongProgressBar.sliderValue = 0.5f;
            TestHost.Frames(1);
            Assert.True(test.sliderMusic.enabled);

            Player.Host.Tap("SwitchSong");
            TestHost.Frames(1);
            test = TestHost.Find<DanceTest>();
            Assert.Equal("easy", test.popupListDiff.selection);
            Assert.Equal("show", test.popupListAttr.selection);
            Assert.False(test.checkBox.startsChecked);
            Assert.Equal("1.5", test.labelSpeedRate.text);
            Assert.False(test.popupListDiff.gameObject.activeSelf);
        }
    }
}
