// The start: does the engine's part on the stand-in. It builds the scene, then reads one command a
// line until the input ends, runs frames for it, and answers with what the UI shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    public static class Program
    {
        public const float FrameSeconds = 1f / 30f;
        public const string Usage = "usage: wait S | look X Z | drag DX DY | click start|startvr|retry|close|menu | key K | quit";

        public static void Main()
        {
            Scene.Build();
            World.Step(FrameSeconds);
            Console.WriteLine(Status());
            string line;
            while (!World.HasQuit && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                Console.WriteLine(Run(line));
            }
            Application.Quit();
        }

        /// <summary>Runs one command and answers the UI's state, or the usage for a command it doesn't know.</summary>
        public static string Run(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            float a = 0, b = 0;
            bool numbers = words.Length > 1 && Number(words[1], out a) && (words.Length < 3 || Number(words[2], out b));
            switch (words[0])
            {
                case "wait" when numbers && words.Length == 2:
                    World.Run(a, FrameSeconds);
                    break;
                case "look" when numbers && words.Length == 3:
                    Look(a, b);
                    World.Step(FrameSeconds);
                    break;
                case "drag" when numbers && words.Length == 3:
                    Drag(a, b);
                    break;
                case "click" when words.Length == 2 && Scene.MenuItems.ContainsKey(words[1]):
                    Scene.MenuItems[words[1]].GetComponent<Button>().onClick.Invoke();
                    World.Step(FrameSeconds);
                    break;
                case "key" when words.Length == 2 && Enum.TryParse(words[1], true, out KeyCode key):
                    World.SetKey(key, true);
                    World.Step(FrameSeconds);
                    World.SetKey(key, false);
                    World.Step(FrameSeconds);
                    break;
                case "quit" when words.Length == 1:
                    Application.Quit();
                    return "quit";
                default:
                    return Usage;
            }
            return Status();
        }

        static bool Number(string word, out float value)
        {
            return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>Turns the camera to the point (x, 0, z) on the sea, as a headset would.</summary>
        public static void Look(float x, float z)
        {
            Transform camera = Scene.CameraObject.transform;
            camera.rotation = Quaternion.LookRotation(new Vector3(x, 0, z) - camera.position, Vector3.up);
        }

        /// <summary>Presses the mouse in the middle of the screen, moves it by (dx, dy) and holds it half a second.</summary>
        public static void Drag(float dx, float dy)
        {
            Vector3 start = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            World.SetMousePosition(start);
            World.SetMouseButton(0, true);
            World.Step(FrameSeconds);
            World.SetMousePosition(start + new Vector3(dx, dy, 0));
            World.Run(0.5f, FrameSeconds);
            World.SetMouseButton(0, false);
            World.Step(FrameSeconds);
        }

        /// <summary>What the UI shows: points, rounds, lives, scores, the canvas's last trigger, what is active and where, and the lose panel's counts.</summary>
        public static string Status()
        {
            UIManager ui = Scene.UI;
            Animator canvas = ui.GetComponent<Animator>();
            string screen = canvas.Triggers.Count > 0 ? canvas.Triggers[canvas.Triggers.Count - 1] : "start";
            string lost = screen == "gameOver" ? string.Format(" | saved {0} ghosts {1} crows {2}", ui.ships.text, ui.ghosts.text, ui.crows.text) : "";
            if (canvas.GetBool("tryAgain")) screen += " (tryAgain)";
            return string.Format("points {0} | rounds {1} | lives {2} | high {3} | last {4} | screen {5} | boats {6} | monsters {7}{8}",
                ui.pointsDisplayGame.text, ui.roundsGame.text, ui.lifesCount.text, ui.highScoreStartPanel.text, ui.lastScoreStartPanel.text,
                screen, Places(GameObject.FindGameObjectsWithTag("Ship")), Places(Scene.Enemies.activeEnemies), lost);
        }

        /// <summary>How many objects, then each one's place on the sea, (x, z) rounded to whole units.</summary>
        static string Places(ICollection<GameObject> objects)
        {
            string places = objects.Count.ToString();
            foreach (GameObject go in objects)
                places += string.Format(" ({0}, {1})", (int)Math.Round(go.transform.position.x), (int)Math.Round(go.transform.position.z));
            return places;
        }
    }
}
