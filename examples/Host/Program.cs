// The example host: builds the game's scene and runs it as Unity would, driven by commands typed on standard input.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        // An optional seed, so that a run can be repeated
        if (args.Length > 0)
            UnityEngine.Random.InitState(int.Parse(args[0]));

        var scene = new GameScene { RealTime = true };
        string line;
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                scene.Command(line);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("Bad command: " + line);
            }
        }
        if (Application.QuitRequested)
            Console.WriteLine("Application.Quit: the host stops");
    }
}
