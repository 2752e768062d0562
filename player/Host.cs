// The start: sets up the engine stand-in as the app starts the game, and delivers what the native app and the player's input send.
using System;
using System.IO;
using com.welsadex.westar.game.model.unity;
using UnityEngine;

namespace Player
{
    public static class Host
    {
        /// <summary>A fresh start: engine reset, platform, data folder, scene list and builder, native app
        /// stand-in, and the objects MyUIKit and UIKitAdapter that the native app sends its messages to.</summary>
        public static void Start(RuntimePlatform platform)
        {
            Engine.Reset();
            Application.platform = platform;
            Application.dataPath = DataFolder();
            Engine.SceneNames.Clear();
            Engine.SceneNames.AddRange(Scenes.Names());
            Engine.SceneBuilder = Scenes.Build;
            UnityMsgReceiver.Reset();
            // A new app process: MyUIKit.Awake fetches the Java receiver again.
            MyUIKit.javaObject = null;
            MyUIKit.javaClass = null;
            new GameObject("MyUIKit").AddComponent<MyUIKit>();
            new GameObject("UIKitAdapter").AddComponent<UIKitAdapter>();
        }

        /// <summary>The repo's data/ folder: beside Game.sln above the running program, else above the current dir.</summary>
        public static string DataFolder()
        {
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                    if (File.Exists(Path.Combine(dir.FullName, "Game.sln")))
                        return Path.Combine(dir.FullName, "data");
            return Path.GetFullPath("data");
        }

        /// <summary>"Object.Method(arg)" as UnitySendMessage("Object", "Method", "arg") delivers it.</summary>
        public static void Send(string message)
        {
            int open = message.IndexOf('(');
            int dot = open < 0 ? -1 : message.LastIndexOf('.', open);
            if (dot < 0 || !message.EndsWith(")"))
                throw new ArgumentException("not Object.Method(arg): " + message);
            Send(message.Substring(0, dot), message.Substring(dot + 1, open - dot - 1), message.Substring(open + 1, message.Length - open - 2));
        }

        public static void Send(string objectName, string method, string arg)
        {
            GameObject go = GameObject.Find(objectName);
            if (go == null)
            {
                Engine.Log("[player] SendMessage: object " + objectName + " not found");
                return;
            }
            go.SendMessage(method, arg);
        }

        /// <summary>What NGUI sends to the object under a finger that touches and lifts.</summary>
        public static void Tap(string objectName)
        {
            GameObject go = Touched(objectName, "tap");
            if (go == null) return;
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>What NGUI sends to the object under a finger that touches, moves by delta and lifts.</summary>
        public static void Drag(string objectName, Vector2 delta)
        {
            GameObject go = Touched(objectName, "drag");
            if (go == null) return;
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>The object, if NGUI's camera can reach it: it only does through an enabled collider.</summary>
        static GameObject Touched(string objectName, string action)
        {
            GameObject go = GameObject.Find(objectName);
            if (go == null)
            {
                Engine.Log("[player] " + action + ": no object " + objectName);
                return null;
            }
            Collider collider = go.GetComponent<Collider>();
            if (collider != null && !collider.enabled)
            {
                Engine.Log("[player] " + action + ": " + objectName + " takes no " + action + " now (its collider is off)");
                return null;
            }
            return go;
        }

        /// <summary>Prints the object and its children, one line each: active or not, and each widget's
        /// sprite name or text (and whether it is disabled), or a TextMesh's text.</summary>
        public static void Show(string objectName)
        {
            GameObject go = GameObject.Find(objectName);
            if (go == null)
                Engine.Log("[player] show: no object " + objectName);
            else
                Show(go.transform, "");
        }

        static void Show(Transform t, string indent)
        {
            string line = "[player] " + indent + t.name + (t.gameObject.activeSelf ? "" : " (inactive)");
            foreach (UIWidget w in t.GetComponents<UIWidget>())
                line += ": " + (w is UISprite s ? s.spriteName : w is UILabel l ? "\"" + l.text + "\"" : w.GetType().Name) + (w.enabled ? "" : " (off)");
            TextMesh mesh = t.GetComponent<TextMesh>();
            if (mesh != null) line += ": \"" + mesh.text.Replace("\n", " ") + "\"";
            Engine.Log(line);
            for (int i = 0; i < t.childCount; i++)
                Show(t.GetChild(i), indent + "  ");
        }
    }
}
