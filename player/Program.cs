// The start: `dotnet run --project player -- <scene> [options]` runs the game's scene on the engine stand-in (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using com.welsadex.westar.game.model.unity;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Parses the command line into a scene, a frame count, engine settings and timed actions, then
    /// loads the scene and calls Engine.Step once per frame at a fixed step. The static fields
    /// below hold the input state that the action lambdas and the frame loop share.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Fixed frame length. The clock is always frame * Step, so --seconds 2 gives Ceiling(2 /
        /// Step) = 60 frames.
        /// </summary>
        const float Step = 1f / 30f;
        const string Usage =
@"usage: dotnet run --project player -- <scene> [options]
  --frames N | --seconds S       stop after N frames / S seconds (default 300 frames at 1/30 s)
  --platform Android|WindowsEditor|...   Application.platform (default Android)
  --answer Name=value            what the native app answers to Name (broadcastUnityMsgWithReturnString, bool questions)
  --seed N                       Random.seed, so that a run repeats
  --at T ACTION                  at T seconds:
      Object.Method(arg)         a native-app message (UnitySendMessage)
      tap:Name                   OnPress(true), OnPress(false), OnClick to the object Name
      drag:Name,dx,dy            OnPress(true), OnDrag(dx,dy), OnPress(false) to the object Name
      key:KeyCode                a key pressed for one frame
      mouse:x,y[,down|up]        mouse position, button 0 pressed or released
      touch:x,y[,down|up]        one finger: down begins, up ends, else it moves
      show:Name                  prints the object Name and its children: active state, widget sprite/text
      gui                        prints the texts that OnGUI showed in the last frame";

        /// <summary>
        /// Pending actions as (seconds, action) pairs in insertion order, never sorted. RunDue
        /// takes out the ones that are due, and NextFrame puts its action at the front.
        /// </summary>
        static readonly List<KeyValuePair<float, Action>> actions = new List<KeyValuePair<float, Action>>();
        /// <summary>
        /// Time of the current frame in seconds. Stamp, RunDue and the touch bookkeeping all read
        /// it.
        /// </summary>
        static float clock;
        /// <summary>
        /// Last state of mouse button 0, kept so that a mouse action without down or up leaves the
        /// button as it was.
        /// </summary>
        static bool mouseDown;
        /// <summary>
        /// Last finger position. It gives the delta of the next Moved or Ended touch and the
        /// position of the Stationary touches.
        /// </summary>
        static Vector2 touchAt;
        /// <summary>
        /// True from a touch down until its up. While true, the frame loop reports the finger as
        /// Stationary.
        /// </summary>
        static bool fingerHeld;
        /// <summary>
        /// Clock of the last frame in which a touch action ran. It starts at -1, so no frame clock
        /// matches it before the first touch.
        /// </summary>
        static float touchedAt = -1f;

        public static int Main(string[] args)
        {
            string scene = null;
            int frames = 300;
            RuntimePlatform platform = RuntimePlatform.Android;
            Dictionary<string, string> answers = new Dictionary<string, string>();
            int? seed = null;
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    switch (args[i])
                    {
                        case "--frames": frames = int.Parse(args[++i]); break;
                        // Rounds up to whole frames: 2.5 seconds is 75 frames, and 2.51 seconds
                        // becomes 76.
                        case "--seconds": frames = (int)Math.Ceiling(Num(args[++i]) / Step); break;
                        case "--platform": platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i]); break;
                        case "--answer":
                            // The count of 2 keeps any further '=' in the value, so A=b=c gives A
                            // and "b=c". Text without '=' leaves one element, and kv[1] then
                            // throws IndexOutOfRangeException, which the catch below reports.
                            string[] kv = args[++i].Split(new[] { '=' }, 2);
                            answers[kv[0]] = kv[1];
                            break;
                        case "--seed": seed = int.Parse(args[++i]); break;
                        case "--at":
                            // The time and the action are both parsed here, so a malformed action
                            // ends the run at startup instead of failing at its time.
                            float at = Num(args[++i]);
                            At(at, ParseAction(args[++i]));
                            break;
                        case "-h": case "--help": Console.WriteLine(Usage); return 0;
                        default:
                            // Any unknown "--" option is an error, and so is a second bare
                            // argument, since only one scene is taken.
                            if (args[i].StartsWith("--") || scene != null) throw new ArgumentException("unknown option " + args[i]);
                            scene = args[i];
                            break;
                    }
                }
                if (scene == null) throw new ArgumentException("no scene given");
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                // The message is followed by the usage text. Exit code 2 marks bad arguments,
                // while a run returns 0.
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine(Usage);
                return 2;
            }

            Host.Start(platform);
            // Applied only when --seed was given; otherwise Random keeps the seed it already has.
            if (seed.HasValue) UnityEngine.Random.seed = seed.Value;
            // Every engine log line and every printed native message gets the current clock as a
            // prefix.
            Engine.Log = line => Console.WriteLine(Stamp() + line);
            UnityMsgReceiver.Print = line => Console.WriteLine(Stamp() + line);
            // A later --answer for the same name has already overwritten the earlier one in the
            // dictionary.
            foreach (KeyValuePair<string, string> kv in answers)
                UnityMsgReceiver.Answers[kv.Key] = kv.Value;
            Console.WriteLine(Stamp() + "[player] " + scene + " on " + platform + ", data " + Application.dataPath);
            Application.LoadLevel(scene);
            for (int frame = 0; frame < frames; frame++)
            {
                // Computed from the frame index, not summed, so no error builds up: frame 90 is
                // exactly 90 * Step, which prints as 3.000.
                clock = frame * Step;
                // Actions run before Engine.Step, so input they set is seen in this same frame's
                // step.
                RunDue();
                // Keeps a held finger on the screen. In each frame where no touch action ran, it
                // reports the finger as Stationary at its last position with a zero delta.
                if (fingerHeld && touchedAt != clock)
                    Input.SetTouches(MakeTouch(touchAt, Vector2.zero, TouchPhase.Stationary));
                try
                {
                    // An exception in a frame is printed, and the loop goes on to the next frame,
                    // so one failure does not end the run.
                    Engine.Step(Step);
                }
                catch (Exception e)
                {
                    Console.WriteLine(Stamp() + "[player] exception: " + e);
                }
            }
            Console.WriteLine(Stamp() + "[player] stopped after " + frames + " frames, scene " + Application.loadedLevelName);
            return 0;
        }

        /// <summary>
        /// A clock of 1.5 gives "   1.500  ": the value padded to eight characters, then two
        /// spaces.
        /// </summary>
        static string Stamp() { return clock.ToString("0.000", CultureInfo.InvariantCulture).PadLeft(8) + "  "; }

        /// <summary>
        /// Invariant culture, so "0.5" parses the same under any system locale.
        /// </summary>
        static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        static void At(float time, Action action) { actions.Add(new KeyValuePair<float, Action>(time, action)); }

        /// <summary>Runs, in the order given, every action due by now (before this frame's Step).</summary>
        static void RunDue()
        {
            // Half a step of slack absorbs float rounding. An action at 0.11 s runs on frame 3
            // (clock 0.1), since 0.11 ≤ 0.1 + 0.0167. Any time at or below zero runs on frame 0.
            List<KeyValuePair<float, Action>> due = actions.FindAll(a => a.Key <= clock + Step / 2);
            // The same predicate removes the due actions before any of them runs, so an action
            // NextFrame adds during this loop stays for the next frame.
            actions.RemoveAll(a => a.Key <= clock + Step / 2);
            foreach (KeyValuePair<float, Action> a in due)
            {
                try
                {
                    // Each action is guarded on its own, so one failure does not stop the others
                    // due in the same frame.
                    a.Value();
                }
                catch (Exception e)
                {
                    Console.WriteLine(Stamp() + "[player] exception: " + e);
                }
            }
        }

        // Before the actions given for that time, so that they win.
        static void NextFrame(Action action) { actions.Insert(0, new KeyValuePair<float, Action>(clock + Step, action)); }

        static Action ParseAction(string text)
        {
            // Joins the texts OnGUI showed last frame with " | " and flattens newlines, so the
            // output stays on one log line.
            if (text == "gui")
                return () => Engine.Log("[player] gui: " + string.Join(" | ", GUI.texts).Replace("\n", " "));
            // Without a colon, kind and rest are empty, no case matches, and the text goes on to
            // the message check below.
            int colon = text.IndexOf(':');
            string kind = colon < 0 ? "" : text.Substring(0, colon);
            string rest = colon < 0 ? "" : text.Substring(colon + 1);
            switch (kind)
            {
                case "tap":
                    return () => Host.Tap(rest);
                case "drag":
                    // "Name,dx,dy": d[0] is the object's name. A missing part throws
                    // IndexOutOfRangeException here, at startup.
                    string[] d = rest.Split(',');
                    Vector2 delta = new Vector2(Num(d[1]), Num(d[2]));
                    return () => Host.Drag(d[0], delta);
                case "show":
                    return () => Host.Show(rest);
                case "key":
                    // The name must match a KeyCode member; an unknown one throws
                    // ArgumentException, which Main reports.
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), rest);
                    // Pressed now and released by a NextFrame action, so the key is down for
                    // exactly one Step.
                    return () => { Input.SetKey(key, true); NextFrame(() => Input.SetKey(key, false)); };
                case "mouse":
                case "touch":
                    string[] p = rest.Split(',');
                    Vector2 pos = new Vector2(Num(p[0]), Num(p[1]));
                    string edge = p.Length > 2 ? p[2] : "";
                    // Only an empty edge, "down" or "up" is accepted as the third part.
                    if (edge != "" && edge != "down" && edge != "up") throw new ArgumentException("down or up: " + text);
                    if (kind == "mouse")
                        return () => { mouseDown = edge == "" ? mouseDown : edge == "down"; Input.SetMouse(new Vector3(pos.x, pos.y, 0), mouseDown); };
                    return () => Finger(pos, edge);
            }
            // Accepts text that ends with ')' and whose first '(' comes after the first '.'. The
            // check also passes when there is no '.' at all, because IndexOf then returns -1.
            if (text.EndsWith(")") && text.IndexOf('(') > text.IndexOf('.'))
                return () => Host.Send(text);
            throw new ArgumentException("unknown action " + text);
        }

        /// <summary>One finger: Began, Moved or Ended this frame; between down and up it stays on the screen (Stationary).</summary>
        static void Finger(Vector2 pos, string edge)
        {
            TouchPhase phase = edge == "down" ? TouchPhase.Began : edge == "up" ? TouchPhase.Ended : TouchPhase.Moved;
            // A down has no earlier position, so its delta is zero. Otherwise the delta is taken
            // from the last position: down at (100,100) and then (130,90) gives (30,-10).
            Vector2 delta = edge == "down" ? Vector2.zero : pos - touchAt;
            touchAt = pos;
            Input.SetTouches(MakeTouch(pos, delta, phase));
            // An up clears fingerHeld, so no Stationary touches follow it.
            fingerHeld = edge != "up";
            // Marks this frame, so the main loop does not overwrite this touch with a Stationary
            // one.
            touchedAt = clock;
        }

        static Touch MakeTouch(Vector2 pos, Vector2 delta, TouchPhase phase)
        {
            // fingerId is always 0: only one finger is modelled.
            return new Touch { fingerId = 0, position = pos, deltaPosition = delta, phase = phase };
        }
    }
}
