// Shared by the tests: the engine stand-in is static, so test classes run one at a time; helpers to start the app, load a scene, step frames, find objects, compare positions and keep statics.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public static class TestHost
    {
        /// <summary>The player's start (MyUIKit, UIKitAdapter, scene list and builders); returns the log lines.</summary>
        public static List<string> Start(RuntimePlatform platform = RuntimePlatform.Android)
        {
            Player.Host.Start(platform);
            List<string> log = new List<string>();
            Engine.Log = log.Add;
            return log;
        }

        public static void Frames(int count, float dt = 1f / 30f)
        {
            for (int i = 0; i < count; i++)
                Engine.Step(dt);
        }

        /// <summary>Builds the scene (Awake) and runs its first frame (Start).</summary>
        public static void Load(string scene)
        {
            Application.LoadLevel(scene);
            Frames(2);
        }

        public static T Find<T>() where T : UnityEngine.Object { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }

        /// <summary>The value of an instance field, public or not, declared on the object's own class.</summary>
        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        public static void Near(Vector3 expected, Vector3 actual, float within = 1e-3f)
        {
            Assert.True(Vector3.Distance(expected, actual) < within, "expected " + expected + ", got " + actual);
        }

        /// <summary>Keeps the static fields of the given classes (arrays copied) and puts them back on Dispose.</summary>
        public static IDisposable KeepStatics(params Type[] types)
        {
            List<KeyValuePair<FieldInfo, object>> saved = new List<KeyValuePair<FieldInfo, object>>();
            foreach (Type type in types)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!field.IsLiteral && !field.IsInitOnly)
                    {
                        object value = field.GetValue(null);
                        saved.Add(new KeyValuePair<FieldInfo, object>(field, value is Array a ? a.Clone() : value));
                    }
            return new Undo(() => saved.ForEach(kv => kv.Key.SetValue(null, kv.Value)));
        }

        /// <summary>Sets the current culture, as a device's locale does; Dispose puts the old one back.</summary>
        public static IDisposable Locale(string name)
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo(name);
            return new Undo(() => CultureInfo.CurrentCulture = culture);
        }

        /// <summary>Runs the given undo on Dispose.</summary>
        sealed class Undo : IDisposable
        {
            readonly Action undo;
            public Undo(Action undo) { this.undo = undo; }
            public void Dispose() { undo(); }
        }
    }
}
