using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from nothing, with the scenes registered as the program does.</summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        Scenes.Register();
        Player.Reset();
    }

    /// <summary>Runs typed commands as a player does; returns what the game printed meanwhile.</summary>
    protected static string Run(params string[] commands)
    {
        var printed = new StringWriter();
        var console = Console.Out;
        Console.SetOut(printed);
        try { foreach (string command in commands) Assert.True(Host.Run(command), command); }
        finally { Console.SetOut(console); }
        return printed.ToString();
    }

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>().First();

    protected static bool Shown(string buttonName) =>
        UnityEngine.Object.FindObjectsOfType<Button>().Any(b => b.gameObject.name == buttonName);
}
