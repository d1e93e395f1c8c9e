// Stands in for the game's player executable: loads the scene with its data folder (where the
// save and PlayerPrefs live), then runs typed or piped commands, one a line, until quit, the end
// of input or the game's own Quit.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = Path.Combine(Directory.GetCurrentDirectory(), "save");
        bool demo = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length)
            {
                data = args[++i];
            }
            else if (args[i] == "demo")
            {
                demo = true;
            }
            else
            {
                Console.WriteLine("unknown argument: " + args[i]);
                return 1;
            }
        }
        Directory.CreateDirectory(data);
        if (demo)
        {
            DemoScene.Load(data);
        }
        else
        {
            GameScene.Load(data);
        }
        bool echo = Console.IsInputRedirected;
        string line;
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (echo)
            {
                Console.WriteLine("> " + line);
            }
            if (!Commands.Execute(line))
            {
                break;
            }
        }
        return 0;
    }
}
