// Tests of the game's classes that the first commit used but did not hold (ObvobexBezierController, AI_RangeMarker), through their callers.
using System;
using System.Collections.Generic;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MissingClassesTests : IDisposable
    {
        readonly List<string> log = TestHost.Start(RuntimePlatform.Android);
        readonly IDisposable statics = TestHost.KeepStatics(typeof(MusicController), typeof(MainGameSceneController), typeof(DanceWidget));

        public void Dispose()
        {
            statics.Dispose();
        }

        // A drag note (DWMoveableNode) builds its Bezier path from the tune's points: the curve runs from
        // the first point to the last, its 400 samples go into the line renderer, and the sprites are
        // placed on its ends.
        [Fact]
        public void DragNodeCurveRunsThroughItsPathPoints()
        {
            Engine.BeginScene();
            GameObject camGo = new GameObject("Camera");
            camGo.tag = "MainCamera";
            Camera cam = camGo.AddComponent<Camera>();
            cam.orthographic = true;
            GameObject stage = new GameObject("Stage");
            GameObject preview = new GameObject("Preview");
            preview.AddComponent<Animation>();
            GameObject mainScript = Scenes.Obj("MainScript", stage);
            mainScript.tag = "MainScript";
            mainScript.AddComponent<AudioSource>();
            MainGameSceneController scene = mainScript.AddComponent<MainGameSceneController>();
            scene.uiCamera = cam;
            scene.previewCameraGameObject = preview;

            GameObject nodeGo = new GameObject("DragNode");
            DWMoveableNode node = nodeGo.AddComponent<DWMoveableNode>();
            node.uiCamera = cam;
            node.frontPointSprite = Scenes.Obj("front", nodeGo);
            node.frontScalingSprite = Scenes.Obj("frontScaling", nodeGo);
            node.endPointSprite = Scenes.Obj("end", nodeGo);
            node.endScalingSprite = Scenes.Obj("endScaling", nodeGo);
            node.revertSprite = Scenes.Obj("revert", nodeGo);
            node.movingSprite = Scenes.Obj("moving", nodeGo);
            node.tweenScale = Scenes.Obj("hold", node.movingSprite).AddComponent<TweenScale>();
            Engine.EndScene();
            scene.enabled = false;

            Vector2[] points = { new Vector2(0, 0), new Vector2(100, 200), new Vector2(300, 0) };
            MusicTune tune = MusicTune.CreateMoveableTune(0f, new MusicTune.BezierPath { points = points, repeatCount = 1, duration = 2f });
            node.Play(tune, false);

            // The control points as DWMoveableNode computes them from the screen points.
            Vector3 offset = MainGameSceneController.isiPhoneResolution ? new Vector3(10, 768, 1.4f) : new Vector3(420, 500, 1.4f);
            Vector3[] p = new Vector3[3];
            for (int i = 0; i < 3; i++)
            {
                p[i] = cam.ScreenToWorldPoint(new Vector3(points[i].x, points[i].y, 0f) + offset) / cam.orthographicSize;
            }

            Vector3[] way = nodeGo.GetComponent<ObvobexBezierController>().wayPoints;
            Assert.Equal(400, way.Length);
            TestHost.Near(p[0], way[0]);
            TestHost.Near(p[2], way[399]);
            // A quadratic Bezier at t = 133/399 = 1/3.
            float t = 1f / 3f;
            TestHost.Near(p[0] * ((1 - t) * (1 - t)) + p[1] * (2 * t * (1 - t)) + p[2] * (t * t), way[133]);

            Vector3[] line = nodeGo.GetComponent<LineRenderer>().points;
            Assert.Equal(400, line.Length);
            TestHost.Near(way[200], line[200]);

            TestHost.Near(p[0], node.frontPointSprite.transform.position);
            TestHost.Near(p[2], node.endPointSprite.transform.position);
            TestHost.Near(p[0], node.movingSprite.transform.position);

            // After the approach beat the sprite travels the curve: halfway through the leg it is on it.
            TestHost.Frames(45);
            Vector3 at = node.movingSprite.transform.position;
            Assert.True(Vector3.Distance(at, p[0]) > 0.1f);
            float nearest = float.MaxValue;
            foreach (Vector3 w in way)
            {
                nearest = Mathf.Min(nearest, Vector3.Distance(w, at));
            }
            Assert.True(nearest < 0.02f, "off the curve by " + nearest);
        }

        // AI_Range's zone tests through a marker made by CreateMarker: a ring of radius 1 (the marker's
        // distance from the holder), narrowed to 90 degrees ahead.
        [Fact]
        public void RangeZoneFindsTargetsInsideOnly()
        {
            GameObject ai = new GameObject("AI");
            AI_Range range = ai.AddComponent<AI_Range>();
            range.CreateMarker();
            AI_RangeMarker marker = range.markersComponents[0];
            marker.angleView = 90;
            GameObject target = new GameObject("Target");
            Engine.Step(0.02f);

            Assert.Equal(1f, marker.runtimeDistance, 3);

            target.transform.position = new Vector3(0.2f, 0, 0.6f);
            Assert.Equal(new[] { "Zone 0" }, range.ObjectInZoneSimple(target.transform).ToArray());
            Assert.Equal(Color.magenta, marker.color);

            // Beside (60 degrees off the zone's middle), behind, and too far.
            foreach (Vector3 outside in new[] { new Vector3(0.6f, 0, 0.35f), new Vector3(0, 0, -0.5f), new Vector3(0, 0, 1.5f) })
            {
                target.transform.position = outside;
                Assert.Empty(range.ObjectInZoneSimple_JS(target.transform));
                Assert.Equal(Color.red, marker.color);
            }

            // Turned with the holder, the zone follows.
            ai.transform.rotation = Quaternion.Euler(0, 90, 0);
            Engine.Step(0.02f);
            target.transform.position = new Vector3(0.6f, 0, 0.1f);
            Assert.Equal(new[] { "Zone 0" }, range.ObjectInZoneSimple_JS(target.transform));
        }
    }
}
