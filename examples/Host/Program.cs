// The start: plays the engine's part. It registers the first scenes, loads the hello screen, runs
// frames and reads commands from standard input:
//   click <path>   click the button at that path (e.g. "click Canvas/Start")
//   wait <seconds> run the game that long
//   key <name>     press a key (e.g. "key Escape")
//   texts          print the texts on screen
//   scene          print the loaded scene
//   quit
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityScenes = UnityEngine.SceneManagement.SceneManager;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        Scenes.Register();
        UnityScenes.LoadScene(Scenes.HelloScreen);
        Engine.Step();
        Console.WriteLine("Scene " + UnityScenes.GetActiveScene().name + ". Commands: click <path>, wait <seconds>, key <name>, texts, scene, quit");
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 2);
            string argument = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0].ToLowerInvariant())
            {
                case "click":
                    GameObject target = GameObject.Find(argument);
                    if (target == null) Console.WriteLine("No active object at " + argument);
                    else if (!EventSystem.Click(target)) Console.WriteLine("Nothing to click at " + argument);
                    Engine.Step();
                    break;
                case "wait":
                    if (float.TryParse(argument, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds)) Engine.Run(seconds);
                    else Console.WriteLine("wait takes seconds, e.g. wait 1.5");
                    break;
                case "key":
                    if (Enum.TryParse(argument, true, out KeyCode key)) { Input.PressKey(key); Engine.Step(); }
                    else Console.WriteLine("Unknown key " + argument);
                    break;
                case "texts":
                    foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
                        Console.WriteLine(Path(text.transform) + ": " + text.text);
                    break;
                case "scene":
                    Console.WriteLine("Scene " + UnityScenes.GetActiveScene().name);
                    break;
                case "quit":
                    Application.Quit();
                    break;
                case "":
                    break;
                default:
                    Console.WriteLine("Unknown command " + words[0]);
                    break;
            }
        }
    }

    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
}
