// The start: builds the scene Application.LoadLevel asks for with the [Scene] builders, and the helpers they use.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// A builder is a static method marked [Scene("name")], with no parameter, in a file of its own
    /// under player/Scenes/. It creates the scene's
    /// objects and scripts with Obj and Add and sets the inspector fields the code reads; Build runs it
    /// between Engine.BeginScene and Engine.EndScene, so Awake and OnEnable come after the fields are set.
    /// </summary>
    public static class Scenes
    {
        static Dictionary<string, MethodInfo> builders;

        public static Dictionary<string, MethodInfo> Builders
        {
            get
            {
                if (builders == null)
                {
                    builders = new Dictionary<string, MethodInfo>();
                    foreach (Type type in typeof(Scenes).Assembly.GetTypes())
                        foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                        {
                            SceneAttribute scene = method.GetCustomAttribute<SceneAttribute>();
                            if (scene != null)
                                builders.Add(scene.Name, method);
                        }
                }
                return builders;
            }
        }

        /// <summary>The build's scene list: SceneTag's order gives the indices (SceneManager loads 1, the
        /// loading scene), then the other scenes the code and the builders name.</summary>
        public static List<string> Names()
        {
            List<string> names = new List<string>(Enum.GetNames(typeof(SceneTag)));
            foreach (string name in new[] { "empty", "Dance", "CoupleGame", "DancingStage" })
                if (!names.Contains(name)) names.Add(name);
            List<string> built = new List<string>(Builders.Keys);
            built.Sort(StringComparer.Ordinal);
            foreach (string name in built)
                if (!names.Contains(name)) names.Add(name);
            return names;
        }

        public static void Build(string name)
        {
            MethodInfo builder;
            if (!Builders.TryGetValue(name, out builder))
            {
                Engine.Log("[player] scene '" + name + "' is not built here: it stays empty");
                return;
            }
            Engine.BeginScene();
            try
            {
                builder.Invoke(null, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            Engine.EndScene();
        }

        /// <summary>A new object, under parent when given.</summary>
        public static GameObject Obj(string name, GameObject parent = null)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
                go.transform.parent = parent.transform;
            return go;
        }

        /// <summary>The camera tagged MainCamera (Camera.main), under parent when given.</summary>
        public static GameObject MainCamera(GameObject parent = null)
        {
            GameObject cam = Obj("Main Camera", parent);
            cam.tag = "MainCamera";
            Add<Camera>(cam);
            return cam;
        }

        public static T Add<T>(GameObject go) where T : Component
        {
            return go.AddComponent<T>();
        }

        /// <summary>A new object with a UISprite of its name, under parent.</summary>
        public static UISprite Sprite(string name, GameObject parent)
        {
            UISprite sprite = Add<UISprite>(Obj(name, parent));
            sprite.spriteName = name;
            return sprite;
        }

        /// <summary>A new object with a UILabel, under parent.</summary>
        public static GameObject Label(string name, GameObject parent)
        {
            GameObject go = Obj(name, parent);
            Add<UILabel>(go);
            return go;
        }

        /// <summary>An NGUI button on go that sends function to target (to go itself when null).</summary>
        public static GameObject Button(GameObject go, GameObject target, string function)
        {
            Add<BoxCollider>(go);
            UIButtonMessage message = Add<UIButtonMessage>(go);
            message.target = target;
            message.functionName = function;
            if (go.GetComponentInChildren<UIWidget>() == null)
                Sprite("Sprite", go);
            return go;
        }
    }
}
