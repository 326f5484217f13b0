/*
 * Runs the game as a text session: Main registers every scene builder, starts the host in the
 * scene named by the first argument, then hands standard input and output to Play. Play reads one
 * command per line, splits it on spaces and maps the first word to a Host call. wait runs frames,
 * key and click hold input for one frame, button presses a named active button, pick sets a
 * dropdown and look prints the scene. Input errors of the expected kinds are written to the output
 * and the loop goes on, so one bad line does not end the session.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// The host's part: starts the game in a scene (MainMenu unless one is named), then plays the
/// commands read from standard input until its end or Application.Quit.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // Registration must come first, because Host.Start rejects a scene name that is not
        // registered with an ArgumentException.
        Scenes.Register();
        Host.Start(args.Length > 0 ? args[0] : "MainMenu");
        Play(Console.In, Console.Out);
    }

    public static void Play(TextReader input, TextWriter output)
    {
        // QuitRequested is tested before ReadLine, so once a command quits the game no further
        // line is read; end of input (null) also ends the loop.
        for (string line; !Host.QuitRequested && (line = input.ReadLine()) != null;)
        {
            // Runs of spaces give no empty words, so a blank or all-space line becomes an empty
            // array, whose FirstOrDefault is null and which the null case skips.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (words.FirstOrDefault())
                {
                    case null:
                        break;
                    case "wait":
                        // The seconds become whole frames of Host.Step: wait 0.5 gives 0.5 / 0.02
                        // = 25 frames, while wait 0.01 gives 0.5, which rounds to even, so 0
                        // frames.
                        Host.Run(Number(words[1]));
                        break;
                    case "key":
                        Host.Press(Enum.Parse<KeyCode>(words[1]));
                        break;
                    case "mouse":
                        Host.Point(Number(words[1]), Number(words[2]));
                        break;
                    case "click":
                    case "rclick":
                        Host.Click(words[0] == "click" ? 0 : 1);
                        break;
                    case "button":
                        if (!Host.PressButton(words[1])) output.WriteLine($"no active button {words[1]}");
                        break;
                    case "pick":
                        // Find gives null for a name with no active object, and the
                        // NullReferenceException that follows is reported by the catch below.
                        Host.Find(words[1]).GetComponent<TMP_Dropdown>().value = int.Parse(words[2]);
                        break;
                    case "look":
                        Look(output);
                        break;
                    default:
                        output.WriteLine($"unknown command: {line}");
                        break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is NullReferenceException)
            {
                // Only these kinds are caught: a missing word, a bad number, an unknown key name
                // from Enum.Parse or an unregistered scene, and a missing object. Any other
                // exception ends Play.
                output.WriteLine($"cannot do '{line}': {e.Message}");
            }
        }
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same on every machine, whatever its decimal
    /// separator.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>
    /// What a player sees: the scene, its active objects and texts.
    /// </summary>
    static void Look(TextWriter output)
    {
        output.WriteLine($"scene {Host.Scene}");
        foreach (var go in Host.SceneObjects())
        {
            Vector3 p = go.transform.position;
            var health = go.GetComponent<Health>();
            // Invariant formatting keeps the dot separator; 0.## prints at most two decimals, so
            // 1.256 shows as 1.26 and 2 as 2. The health part is added only for objects that have
            // a Health component.
            output.WriteLine(FormattableString.Invariant($"{go.name} [{go.tag}] ({p.x:0.##}, {p.y:0.##})") + (health != null ? $" health {health.currentHealth}" : ""));
            var text = go.GetComponent<TextMeshProUGUI>();
            if (text != null) output.WriteLine($"  text: {text.text}");
        }
    }
}
