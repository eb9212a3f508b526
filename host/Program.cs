/*
 * Drives the game from a line-based script on standard input. Main calls Start once, which
 * registers the scene table, loads the first scene and runs one frame. Main then passes each
 * trimmed line to Run, which splits it into words and dispatches on the first word. After tap,
 * drag and call, Run runs one Player.Frame; wait instead hands its seconds to Player.Run. The loop
 * ends at end of input or on quit.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Trivialist.Host
{
    /// <summary>
    /// The start: does the Unity player's part. Registers the scene table, loads the first scene,
    /// then runs frames as the commands on standard input ask, one a line, until end of input.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Name of the scene Start loads first; SceneTable registers a Canvas root for it holding
        /// Menu_SplashScreen.
        /// </summary>
        public const string k_firstScene = "Splash_Logo_Screen";

        public static void Main()
        {
            Start();

            string line;
            // Console.ReadLine returns null only at end of input, which ends the loop the same way
            // quit does.
            while ((line = Console.ReadLine()) != null)
            {
                if (!Run(line.Trim()))
                {
                    break;
                }
            }
        }

        public static void Start()
        {
            // Register must come before LoadScene so that its SceneLoaded handler is in place to
            // fill the first scene; a second Register call returns at once.
            SceneTable.Register();
            SceneManager.LoadScene(k_firstScene);
            Player.Frame();
        }

        /// <summary>Runs one command; false once the command is quit.</summary>
        public static bool Run(string command)
        {
            // A null separator array splits on any whitespace, and RemoveEmptyEntries drops the
            // runs, so "tap   X" gives two words and a blank line gives none.
            string[] words = command.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }

            switch (words[0])
            {
                case "wait":
                    // Seconds are parsed in invariant culture, so "0.5" reads the same under any
                    // locale; no extra Frame follows.
                    Player.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "tap":
                    // Tap returns whether the named object was found, and Report prints only when
                    // it was not.
                    Report(Player.Tap(words[1]), words[1]);
                    Player.Frame();
                    break;
                case "drag":
                    Report(Player.Drag(words[1], float.Parse(words[2], CultureInfo.InvariantCulture)), words[1]);
                    Player.Frame();
                    break;
                case "call":
                    // The words after the target become the method's arguments: "call Canvas
                    // Menu_HintsShopScript.BuyHintPack 1" passes one argument.
                    Call(words[1], words[2], words.Skip(3).ToArray());
                    Player.Frame();
                    break;
                case "scene":
                    Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    // The only command that returns false, which ends Main's loop.
                    return false;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
            return true;
        }

        private static void Report(bool found, string name)
        {
            if (!found)
            {
                Console.WriteLine("no active object " + name);
            }
        }

        /// <summary>Calls Component.Method on the active object of that name, as a scene-wired button would.</summary>
        private static void Call(string name, string target, string[] args)
        {
            // When no active object has that name, component and method stay null and the call is
            // reported instead of made.
            GameObject gameObject = Player.FindActive(name);
            // The last dot splits the target, so "A.B.Type.Method" gives type "A.B.Type" and
            // method "Method"; the type then matches either a short or a full name.
            int dot = target.LastIndexOf('.');
            string typeName = target.Substring(0, dot);
            string methodName = target.Substring(dot + 1);
            Component component = gameObject == null ? null : gameObject.GetComponents<Component>()
                .FirstOrDefault(c => c.GetType().Name == typeName || c.GetType().FullName == typeName);
            // Overloads are told apart only by parameter count: the first method, public or not,
            // with as many parameters as there are words is taken.
            MethodInfo method = component == null ? null : component.GetType()
                .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null)
            {
                Console.WriteLine("cannot call " + target + " on " + name);
                return;
            }

            // Each word is converted to its parameter's type in invariant culture, so "1" becomes
            // int 1 for BuyHintPack.
            object[] values = method.GetParameters()
                .Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture))
                .ToArray();
            method.Invoke(component, values);
        }

        /// <summary>Prints every active text, by object name.</summary>
        private static void Show()
        {
            StringBuilder output = new StringBuilder();
            // Each root's tree is walked depth first, parent before children, so the printed lines
            // follow the hierarchy.
            foreach (GameObject root in Player.Roots)
            {
                Show(root.transform, output);
            }
            Console.Write(output.ToString());
        }

        private static void Show(Transform transform, StringBuilder output)
        {
            // activeInHierarchy is false when this object or any ancestor is inactive, so the
            // whole inactive subtree is skipped.
            if (!transform.gameObject.activeInHierarchy)
            {
                return;
            }

            // GetComponents adds no blank component to a placeholder, as GetComponent would.
            Text text = transform.GetComponents<Text>().FirstOrDefault();
            TMP_Text tmpText = transform.GetComponents<TMP_Text>().FirstOrDefault();
            // A legacy Text wins over a TMP_Text on the same object; an object with neither, or
            // with empty text, prints nothing.
            string value = text != null ? text.text : tmpText != null ? tmpText.text : null;
            if (!string.IsNullOrEmpty(value))
            {
                output.AppendLine(transform.name + ": " + value);
            }

            for (int i = 0; i < transform.childCount; ++i)
            {
                Show(transform.GetChild(i), output);
            }
        }
    }
}
