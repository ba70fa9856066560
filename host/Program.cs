/*
 * The start: does the engine's part for this game. It registers the two scenes, loads the
 * loading screen, then reads typed commands from standard input, one a line, running frames
 * between them, until quit or the end of the input, when the app quits.
 */
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        Engine.LoadScene(0);
        Engine.Frame();
        Commands commands = new Commands(Console.Out);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                if (!commands.Execute(line))
                {
                    return;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("can't do that: " + e.Message);
            }
        }
        Engine.Quit();
    }
}
