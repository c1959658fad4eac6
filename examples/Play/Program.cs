using System;
using System.Globalization;
using LD43;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// Loads scene 0 and runs frames on the lines typed on stdin: key or mouse-button names held for a
    /// short step (W, Space, Mouse0, …), "mouse dx dy", "click ButtonName" and "wait seconds". After
    /// each line it prints where the player is and what it holds.
    /// </summary>
    public static class Program
    {
        const float step = 0.25f;

        public static void Main()
        {
            Engine.Start(Scenes.buildList);
            string line;
            while (!Engine.quit && (line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                Console.WriteLine("> " + line);
                switch (words[0])
                {
                    case "wait":
                        Engine.Run(Number(words[1]));
                        break;
                    case "mouse":
                        Input.MoveMouse(Number(words[1]), Number(words[2]));
                        Engine.Run(step);
                        break;
                    case "click":
                        foreach (var button in Resources.FindObjectsOfTypeAll<Button>())
                            if (button.name == words[1] && button.gameObject.activeInHierarchy) button.onClick.Invoke();
                        Engine.Run(step);
                        break;
                    default:
                        Input.Hold(Array.ConvertAll(words, w => Enum.Parse<KeyCode>(w, true)));
                        Engine.Run(step);
                        Input.Hold();
                        Engine.Frame();
                        break;
                }
                var player = UnityEngine.Object.FindObjectOfType<Player>();
                if (player)
                {
                    var held = player.GetComponent<Picker>().pickedObject;
                    Console.WriteLine("Player at " + player.transform.position + (held ? ", holding " + held.name : ""));
                }
            }
        }

        static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);
    }
}
