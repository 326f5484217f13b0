using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

// The engine's state is static, as in Unity: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
    /// <summary>
    /// Starts the game afresh in one of the start's scenes, or in "Empty".
    /// </summary>
    public static void Start(string scene)
    {
        Scenes.Register();
        Host.Register("Empty", () => { });
        Host.Start(scene);
    }

    /// <summary>
    /// Plays the start's commands, one a line, and returns what it printed.
    /// </summary>
    public static string Play(params string[] commands)
    {
        var output = new StringWriter();
        Program.Play(new StringReader(string.Join("\n", commands)), output);
        return output.ToString();
    }

    public static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);

    public static string Text(string name) => Host.Find(name)?.GetComponent<TextMeshProUGUI>().text;

    public static int Money => MoneyManager.Instance.money;
}
