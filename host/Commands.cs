/*
 * Reads one typed command, splits it into words and drives the running game through simulated
 * input, frame stepping, direct UI activation or a text dump of the screen. Find resolves a typed
 * path against the slash-joined hierarchy paths built by Path, so Click can name an object by its
 * full path or any trailing part of it, and Show lists each Text under its Path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    // The host's commands: wait, key, click, mouse, swipe, show, quit. Each echoes what it did.
    public static class Commands
    {
        /// <summary>
        /// Returns false only after quit, so the caller keeps reading lines until then. Key, click
        /// and mouse each advance one frame after their input, so the next command sees the effect.
        /// </summary>
        public static bool Run(string line)
        {
            string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (w[0])
            {
                case "wait":
                    Wait(float.Parse(w[1], CultureInfo.InvariantCulture));
                    return true;
                case "key":
                    // Key names parse case-insensitively, so "key escape" works. All keys are
                    // pressed before the single frame, so they land together. A name that isn't a
                    // KeyCode makes Enum.Parse throw out of Run.
                    foreach (string key in w.Skip(1)) Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), key, true));
                    Engine.Frame();
                    return true;
                case "click":
                    // The path is everything after the first space, so names containing spaces
                    // survive. Click's exceptions are logged instead of ending the command loop,
                    // and the frame still runs.
                    try { Console.WriteLine(Click(line.Substring(line.IndexOf(' ') + 1).Trim())); }
                    catch (Exception e) { Debug.LogException(e); }
                    Engine.Frame();
                    return true;
                case "mouse":
                    Input.SetMousePosition(new Vector3(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture), 0));
                    // An optional "down" or "up" presses or releases a button, and a fifth word
                    // "right" picks button 1 instead of 0, as in "mouse 100 200 down right".
                    if (w.Length > 3 && w[3] == "down") Input.PressMouseButton(w.Length > 4 && w[4] == "right" ? 1 : 0);
                    if (w.Length > 3 && w[3] == "up") Input.ReleaseMouseButton(w.Length > 4 && w[4] == "right" ? 1 : 0);
                    Engine.Frame();
                    return true;
                case "swipe":
                    // Every swipe starts at screen centre and spans 30% of the screen width. On a
                    // 1000-pixel-wide screen, "swipe up" ends 300 pixels above centre. Any word
                    // other than up, down or left swipes right.
                    Vector2 from = new Vector2(Screen.width / 2f, Screen.height / 2f);
                    Vector2 dir = w[1] == "up" ? Vector2.up : w[1] == "down" ? Vector2.down : w[1] == "left" ? Vector2.left : Vector2.right;
                    Input.QueueSwipe(from, from + dir * Screen.width * 0.3f, 6);
                    Engine.Run(0.2f);
                    return true;
                case "show":
                    Console.Write(Show());
                    return true;
                case "quit":
                    Engine.Quit();
                    return false;
                default:
                    Console.WriteLine("unknown command: " + w[0]);
                    return true;
            }
        }

        // Frames run at the game's pace in real time, so network replies and other outside work arrive as they would.
        static void Wait(float seconds)
        {
            // Counting starts at one frame, and the 1e-4 slack absorbs float drift. With frameTime
            // 1/60, "wait 1" runs 60 frames and "wait 0" runs none.
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (float t = Engine.frameTime; t < seconds + 1e-4f && !Engine.quitRequested; t += Engine.frameTime)
            {
                Engine.Frame();
                // Sleeps only while simulated time is ahead of the stopwatch. Slow frames skip the
                // sleep and catch up.
                double ahead = t - clock.Elapsed.TotalSeconds;
                if (ahead > 0) System.Threading.Thread.Sleep((int)(ahead * 1000));
            }
        }

        public static GameObject Find(string path)
        {
            // The first full or suffix match in FindObjectsOfType order wins. A suffix must follow
            // a slash, so "Play" matches "Menu/Play" but not "Menu/Replay".
            foreach (var go in Object.FindObjectsOfType<Transform>().Select(t => t.gameObject))
                if (Path(go) == path || Path(go).EndsWith("/" + path)) return go;
            return null;
        }

        public static string Path(GameObject go)
        {
            string p = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent) p = t.name + "/" + p;
            return p;
        }

        // What a tap on a button, toggle or event trigger does.
        public static string Click(string path)
        {
            // A toggle is tried first, then a button, then an event trigger. A non-interactable
            // toggle falls through to the later checks.
            GameObject go = Find(path);
            if (go == null) return "no active object at " + path;
            var data = new PointerEventData(EventSystem.current);
            if (go.GetComponent<Toggle>() is Toggle toggle && toggle.IsInteractable()) { toggle.isOn = !toggle.isOn; return "toggled " + path + " to " + toggle.isOn; }
            if (go.GetComponent<Button>() is Button button) { if (!button.IsInteractable()) return path + " is not interactable"; button.onClick.Invoke(); return "clicked " + path; }
            if (go.GetComponent<EventTrigger>() is EventTrigger trigger)
            {
                // The trigger gets down, up and click in the order a real tap produces them.
                trigger.OnPointerDown(data); trigger.OnPointerUp(data); trigger.OnPointerClick(data);
                return "tapped " + path;
            }
            return "nothing to click at " + path;
        }

        // The screen: the active objects and every visible Text's text.
        public static string Show()
        {
            var sb = new StringBuilder();
            sb.AppendLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "s");
            var roots = Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.name);
            sb.AppendLine("objects: " + string.Join(", ", roots));
            // Newlines are escaped, so each Text stays on one output line.
            foreach (var text in Object.FindObjectsOfType<Text>())
                if (text.enabled && !string.IsNullOrEmpty(text.text) && Visible(text.gameObject))
                    sb.AppendLine("  " + Path(text.gameObject) + ": \"" + text.text.Replace("\n", "\\n") + "\"");
            return sb.ToString();
        }

        static bool Visible(GameObject go)
        {
            // Climbs from the object itself to the root. A CanvasGroup at any level with alpha
            // 0.01 or less hides the Text; a parent faded to 0.005 hides all its Texts.
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.alpha <= 0.01f) return false;
            }
            return true;
        }
    }
}
