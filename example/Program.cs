using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Starts the game at the Splash scene and runs frames from typed commands, one a line:
    /// wait S, press KEY, hold KEY S, swipe DX DY, orientation NAME, fps N, screen, quit.
    /// </summary>
    public static class Program
    {
        public const int Seed = 1234;

        public static void Main()
        {
            Start();
            bool echo = Console.IsInputRedirected;
            string line;
            while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
            {
                if (echo && line.Trim().Length > 0)
                    Console.WriteLine("> " + line.Trim());
                Command(line);
            }
            // The end of the input quits, as closing the window does.
            Engine.Quit();
        }

        /// <summary>A new run: a fresh engine, the assets, the scenes, then the Splash scene.</summary>
        public static void Start(string dataPath = null)
        {
            Engine.Reset();
            if (dataPath != null)
                Engine.DataPath = dataPath;
            UnityEngine.Random.InitState(Seed);
            Scenes.Register();
            Engine.LoadScene("Splash");
        }

        public static void Command(string line)
        {
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;
            try
            {
                switch (words[0])
                {
                    case "wait":
                        Engine.Run(Number(words[1]));
                        break;
                    case "press":
                        Engine.Press(Key(words[1]));
                        Engine.Frame();
                        Engine.Release(Key(words[1]));
                        Engine.Frame();
                        break;
                    case "hold":
                        Engine.Press(Key(words[1]));
                        Engine.Run(Number(words[2]));
                        Engine.Release(Key(words[1]));
                        Engine.Frame();
                        break;
                    case "swipe":
                        var from = new Vector2(500, 500);
                        Engine.Touch(TouchPhase.Began, from);
                        Engine.Frame();
                        Engine.Touch(TouchPhase.Moved, from);
                        Engine.Frame();
                        Engine.Touch(TouchPhase.Ended, from + new Vector2(Number(words[1]), Number(words[2])));
                        Engine.Frame();
                        break;
                    case "orientation":
                        Screen.orientation = Enum.Parse<ScreenOrientation>(words[1], true);
                        break;
                    case "fps":
                        Engine.FrameRate = (int)Number(words[1]);
                        break;
                    case "screen":
                        foreach (Graphic graphic in Engine.FindAll<Graphic>().Where(g => g.enabled && g.color.a > 0.01f))
                        {
                            string text = (graphic as TMP_Text)?.text ?? (graphic as Text)?.text;
                            if (!string.IsNullOrEmpty(text))
                                Engine.Out.WriteLine("[screen] " + graphic.name + ": " + text.Replace("\n", " / "));
                        }
                        break;
                    case "quit":
                        Engine.Quit();
                        break;
                    default:
                        Console.Error.WriteLine("unknown command: " + words[0]);
                        break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                Console.Error.WriteLine("usage: wait S | press KEY | hold KEY S | swipe DX DY | orientation NAME | fps N | screen | quit");
            }
        }

        static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

        static KeyCode Key(string word) => Enum.Parse<KeyCode>(word, true);
    }
}
