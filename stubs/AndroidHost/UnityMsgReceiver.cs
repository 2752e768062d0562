// Stand-in for the native Android app: the Java class com.welsadex.westar.game.model.unity.UnityMsgReceiver that MyUIKit reaches through AndroidJavaClass/AndroidJavaObject; it prints and keeps every call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.welsadex.westar.game.model.unity
{
    public class UnityMsgReceiver
    {
        static UnityMsgReceiver instance;

        /// <summary>Every call the game made, e.g. "broadcastUnityMsg(loadingDone, empty)".</summary>
        public static readonly List<string> Calls = new List<string>();
        /// <summary>What the app answers to broadcastUnityMsgWithReturnString and to the bool questions, by name.</summary>
        public static readonly Dictionary<string, string> Answers = new Dictionary<string, string>();
        public static Action<string> Print = Console.WriteLine;

        static UnityMsgReceiver() { Reset(); }

        public static void Reset()
        {
            instance = null;
            Calls.Clear();
            Answers.Clear();
            // The table the game itself uses in the editor.
            Answers["GetComboDict"] = "10,1;20,1;30,2;40,2;50,2;60,2;70,2;80,2;90,2;100,2;120,5;140,5;160,5;180,5;200,5;220,6;240,6;260,6;280,6;300,6;330,10;360,10;390,10;420,10;450,10;480,10;";
            Answers["isStartCamPlayEnd"] = "true";
            Answers["isBackgroundMusicOn"] = "true";
            Answers["isSoundEffectOn"] = "true";
        }

        static void Record(string method, params object[] args)
        {
            string call = method + "(" + string.Join(", ", Array.ConvertAll(args, a => a is byte[] b ? "<" + b.Length + " bytes>" : a == null ? "null" : a.ToString())) + ")";
            Calls.Add(call);
            Print("[native app] " + call);
        }

        public static UnityMsgReceiver getInstance()
        {
            return instance ?? (instance = new UnityMsgReceiver());
        }

        // One string: the void notices (NotifyGamePause, onExitGame, ...) and the questions read as bool
        // (isStartCamPlayEnd, isBackgroundMusicOn, isSoundEffectOn) share this signature.
        public bool broadcastUnityMsg(string name)
        {
            Record("broadcastUnityMsg", name);
            string answer;
            return Answers.TryGetValue(name, out answer) && bool.Parse(answer);
        }

        public void broadcastUnityMsg(string name, string arg) { Record("broadcastUnityMsg", name, arg); }

        public void broadcastUnityMsg(string name, byte[] data) { Record("broadcastUnityMsg", name, data); }

        public void broadcastUnityMsg(string name, string a, string b, string c, string d) { Record("broadcastUnityMsg", name, a, b, c, d); }

        // GetSongTxt reads the chart file for real, by the engine's WWW path rule; other names answer from Answers.
        public string broadcastUnityMsgWithReturnString(string name, string arg)
        {
            Record("broadcastUnityMsgWithReturnString", name, arg);
            string answer;
            if (name == "GetSongTxt")
            {
                WWW file = new WWW(arg);
                if (file.error == null)
                    return file.text;
                Print("[native app] no file " + arg);
                return string.Empty;
            }
            return Answers.TryGetValue(name, out answer) ? answer : null;
        }

        public void playSoundEffect(string name, string path, string volume) { Record("playSoundEffect", name, path, volume); }

        public void onMiniGameScore(string name, string score1, string score2) { Record("onMiniGameScore", name, score1, score2); }

        public void onChangedPopArrowPoint(string name, string popTag, string x, string y) { Record("onChangedPopArrowPoint", name, popTag, x, y); }
    }
}
