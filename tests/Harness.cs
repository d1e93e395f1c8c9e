// Runs the start program's own scenes and commands in-process, capturing what they print.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
    public static string NewDataDir()
    {
        return Directory.CreateTempSubdirectory("td-test").FullName;
    }

    // Runs an action with Console.Out captured and returns what it printed.
    public static string Capture(Action action)
    {
        TextWriter old = Console.Out;
        var sw = new StringWriter();
        Console.SetOut(sw);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(old);
        }
        return sw.ToString();
    }

    public static string Run(params string[] lines)
    {
        return Capture(() =>
        {
            foreach (string line in lines)
            {
                Commands.Execute(line);
            }
        });
    }

    public static string Game(string dataDir = null)
    {
        return Capture(() => GameScene.Load(dataDir ?? NewDataDir()));
    }

    public static string Demo()
    {
        return Capture(() => DemoScene.Load(NewDataDir()));
    }

    public static GamingManager GM => GamingManager.Instance;

    // "X Z" of a grid cell, for drag, tap and move.
    public static string At(int cell)
    {
        Vector3 p = GameScene.CellPosition(cell);
        return p.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + p.z.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}
