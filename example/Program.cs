using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part on the stand-in: builds the scenes, loads the first one and runs the
/// player loop on simulated game time, passing typed commands on as input.
/// </summary>
public static class Program
{
    /// <summary>
    /// Game time that follows each command, for what it started to play out.
    /// </summary>
    const float CommandTime = 3;

    const string Commands = "commands: show | click X | enter X | exit X | key | scroll X D | slide X V | wait S | quit\n" +
        "  X is an id that show prints or an object's name";

    public static void Main(string[] args)
    {
        var dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
        if (!string.IsNullOrEmpty(dataPath))
            Application.persistentDataPath = dataPath;
        System.IO.Directory.CreateDirectory(Application.persistentDataPath);

        Host.SceneLoaded += name => Console.WriteLine($"[scene {name} loaded]");
        AudioSource.Started += source => Console.WriteLine(FormattableString.Invariant($"[sound {source.clip.name} volume {source.volume}]"));
        Scenes.Start(args.Length > 0 ? args[0] : "MainMenu");
        Host.Run(CommandTime);

        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var output = Execute(line);
            if (output == null)
                break;
            if (output.Length > 0)
                Console.WriteLine(output);
        }
    }

    /// <summary>
    /// Carries out one command line; null ends the run.
    /// </summary>
    public static string Execute(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return "";
        // X is the rest of the line, or all of it but the number that ends a scroll or a slide.
        var numbered = words[0] == "scroll" || words[0] == "slide";
        var count = numbered && words.Length > 2 ? 3 : Math.Min(words.Length, 2);
        var name = string.Join(' ', words, 1, Math.Max(0, words.Length - (numbered ? 2 : 1)));
        var number = words[words.Length - 1];
        GameObject target = null;
        if (name.Length > 0 && words[0] != "wait")
        {
            target = Host.Find(name);
            if (target == null)
                return $"no active object '{name}'";
        }

        switch ((words[0], count))
        {
            case ("show", 1):
                return Host.Screen();
            case ("click", 2):
                // The mouse reaches X a moment before the button goes down, as a hand moves it.
                Host.PointerEnter(target);
                Host.Run(1);
                Host.Click(target);
                break;
            case ("enter", 2):
                Host.PointerEnter(target);
                break;
            case ("exit", 2):
                Host.PointerExit(target);
                break;
            case ("key", 1):
                Host.KeyDown();
                break;
            case ("scroll", 3) when float.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out var delta):
                Host.Scroll(target, delta);
                break;
            case ("slide", 3) when float.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) && target.GetComponent<Slider>() != null:
                target.GetComponent<Slider>().value = value;
                break;
            case ("wait", 2) when float.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
                Host.Run(seconds);
                break;
            case ("quit", 1):
                return null;
            default:
                return Commands;
        }
        Host.Run(CommandTime);
        return "";
    }
}
