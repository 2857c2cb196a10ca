// The start: builds the scene, then runs frames on commands typed on standard input and prints
// what the screen shows. See README.md for the commands.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Drives the game from typed commands: each command acts on one object found by path, and
    /// every command that is carried out, other than wait, is followed by exactly one Engine.Frame,
    /// so its effects show in the next screen print.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // UTF-8 both ways lets the Chinese label texts set in Scene.Build print as they are,
            // and lets typed input hold any characters.
            Console.OutputEncoding = Encoding.UTF8;
            Console.InputEncoding = Encoding.UTF8;
            // With the invariant culture, numbers formatted by ToString use a dot whatever the
            // machine's settings.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            var scene = Scene.Build();
            // The first frames, as the player shows the loaded scene, before any input.
            Engine.Run(0.1f);
            string line;
            // Reading stops at the end of input or once Engine.hasQuit is set, so lines after a
            // quit that took effect are never read.
            while (!Engine.hasQuit && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with # are neither echoed nor run, and cost no
                // frame.
                if (line == "" || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                Run(scene, line);
            }
            // When input runs out without a quit, the game is quit here and one frame is run, the
            // same two steps the quit command takes through Run.
            if (!Engine.hasQuit)
            {
                Application.Quit();
                Engine.Frame();
            }
        }

        /// <summary>
        /// A word that is not a number makes float.Parse throw.
        /// </summary>
        static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        /// <summary>
        /// The first segment names a root object and the rest is resolved below it with
        /// Transform.Find: Canvas/Game/ForceSlider finds the root Canvas, then Game/ForceSlider
        /// under it. A path without a slash is the root itself, and a missing root or child gives
        /// null.
        /// </summary>
        public static GameObject Find(string path)
        {
            var parts = path.Split('/', 2);
            var root = Engine.Roots.FirstOrDefault(g => g.name == parts[0]);
            var found = root == null || parts.Length == 1 ? root?.transform : root.transform.Find(parts[1]);
            return found?.gameObject;
        }

        static void Run(Scene scene, string line)
        {
            // At most three words: the command, the object path, and everything after kept whole,
            // so type can enter text with spaces, as in type Canvas/Login/PlayerNameInputField
            // hello world.
            var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string command = words[0], problem = null;
            // For wait the second word is a number of seconds, not a path, so its failed lookup is
            // let through.
            var target = words.Length > 1 ? Find(words[1]) : null;
            if (words.Length > 1 && target == null && command != "wait")
            {
                Console.WriteLine("no such object: " + words[1]);
                return;
            }
            // press and drag read the first two numbers of the third word as a position: press X
            // 100 200 gives (100, 200).
            var rest = words.Length > 2 ? words[2].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0];
            switch (command)
            {
                case "click": problem = TouchScreen.Click(target); break;
                case "press": problem = TouchScreen.Press(target, new Vector2(Number(rest[0]), Number(rest[1]))); break;
                case "drag": problem = TouchScreen.Drag(target, new Vector2(Number(rest[0]), Number(rest[1]))); break;
                case "release": problem = TouchScreen.Release(target); break;
                case "slide":
                    // TouchScreen.Blocker gives a reason when the widget can't be reached; only
                    // when it gives null is the value written straight to the slider.
                    problem = TouchScreen.Blocker(target);
                    if (problem == null) target.GetComponent<Slider>().value = Number(words[2]);
                    break;
                case "type":
                    problem = TouchScreen.Blocker(target);
                    // type with nothing after the path clears the field.
                    if (problem == null) target.GetComponent<InputField>().text = words.Length > 2 ? words[2] : "";
                    break;
                case "wait":
                    // wait returns early, so no extra frame follows the time Engine.Run has run.
                    Engine.Run(Number(words[1]));
                    return;
                case "screen": Print(scene); break;
                // pause and resume send OnApplicationPause with true or false to every object, as
                // the player does when the app goes to the background and comes back.
                case "pause": Engine.SendToAll("OnApplicationPause", true); break;
                case "resume": Engine.SendToAll("OnApplicationPause", false); break;
                case "quit": Application.Quit(); break;
                default:
                    Console.WriteLine("unknown command: " + command);
                    // Unknown commands return before the frame, so a typo doesn't advance the
                    // game.
                    return;
            }
            // A blocked action is reported, but the frame below still runs.
            if (problem != null) Console.WriteLine("cannot " + command + " " + words[1] + ": " + problem);
            Engine.Frame();
        }

        /// <summary>The renderer's stand-in: prints what a player would see.</summary>
        static void Print(Scene scene)
        {
            Console.WriteLine("--- screen ---");
            // Pages are taken under Canvas in hierarchy order; a page whose CanvasGroup alpha is 0
            // or below is left out, so faded-out pages don't show.
            foreach (var page in Find("Canvas").GetComponentsInChildren<PageControl>())
            {
                var alpha = page.GetComponent<CanvasGroup>().alpha;
                if (alpha <= 0) continue;
                Console.WriteLine("page " + page.name + " (alpha " + alpha.ToString("0.00") + ")");
                if (page is BackgroundControl) Console.WriteLine("  ball image at " + (Vector2)scene.backgroundBall.position);
                PrintWidgets(page.transform, "Canvas/" + page.name);
            }
            // Only Ball is in scene.balls, so the hidden VirtualBall is not printed.
            foreach (var ball in scene.balls)
                Console.WriteLine("ball at " + ball.transform.position + " skin " + ball.GetComponent<MeshRenderer>().material.mainTexture);
            // BoxBottom is 4 units wide at scale 1, so the shown width is 4 times the box's x
            // scale: a scale of 0.75 prints 3.0.
            Console.WriteLine("box at " + scene.box.position + " width " + (4 * scene.box.localScale.x).ToString("0.0"));
            Console.WriteLine("camera at " + scene.camera.position);
            var path = scene.pathLine.GetComponent<LineRenderer>();
            if (path.enabled) Console.WriteLine("path of " + path.positionCount + " points");
            if (scene.confetti.gameObject.activeInHierarchy) Console.WriteLine("confetti");
            // Only root objects are searched for a ScoreControl.
            foreach (var popup in Engine.Roots.Select(g => g.GetComponent<ScoreControl>()).Where(p => p != null))
                Console.WriteLine("score popup " + popup.scoreText.text + " at " + popup.transform.position);
            Console.WriteLine("--------------");
        }

        /// <summary>
        /// Walks the page depth first, writing one line per object that carries any of the listed
        /// widgets, with its full path from Canvas.
        /// </summary>
        static void PrintWidgets(Transform t, string path)
        {
            foreach (Transform child in Enumerable.Range(0, t.childCount).Select(t.GetChild))
            {
                var g = child.gameObject;
                // An inactive object is skipped together with its whole subtree, and an object
                // carrying a PageControl is skipped because Print lists pages itself.
                if (!g.activeSelf || g.GetComponent<PageControl>() != null) continue;
                var childPath = path + "/" + g.name;
                // Each widget kind the object carries adds one part, in this fixed order; newlines
                // in texts are written as \n so every object stays on one line.
                var shown = new[]
                {
                    g.GetComponent<Button>() != null ? "button" : null,
                    g.GetComponent<Toggle>() is Toggle toggle ? "toggle " + (toggle.isOn ? "on" : "off") : null,
                    g.GetComponent<ScrollRect>() is ScrollRect scroll ? "scroll " + scroll.verticalNormalizedPosition.ToString("0.00") : null,
                    g.GetComponent<Slider>() is Slider slider ? "slider " + slider.value.ToString("0.00") : null,
                    g.GetComponent<InputField>() is InputField input ? "input \"" + input.text + "\"" : null,
                    g.GetComponent<Text>() is Text text ? "text \"" + text.text.Replace("\n", "\\n") + "\"" : null,
                    g.GetComponent<Image>()?.sprite is Sprite sprite ? "image " + sprite.name : null,
                }.Where(x => x != null).ToArray();
                if (shown.Length > 0) Console.WriteLine("  " + childPath + ": " + string.Join(", ", shown));
                // Children are visited even when the object itself showed nothing, as for the bare
                // Content under ScrollView.
                PrintWidgets(child, childPath);
            }
        }
    }
}
