// Shared by the tests: the engine stand-in is static, so test classes run one at a time; helpers to start the app, step frames and keep statics.
using System;
using System.Collections.Generic;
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
            return new Restore(saved);
        }

        sealed class Restore : IDisposable
        {
            readonly List<KeyValuePair<FieldInfo, object>> saved;
            public Restore(List<KeyValuePair<FieldInfo, object>> saved) { this.saved = saved; }
            public void Dispose()
            {
                foreach (KeyValuePair<FieldInfo, object> kv in saved)
                    kv.Key.SetValue(null, kv.Value);
            }
        }
    }
}
