// The host program: builds the scene, then runs one typed command a line from standard input and
// prints the screen after each, until the input ends or the game quits.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        GameScene scene = GameScene.Build(Path.Combine(AppContext.BaseDirectory, "data"), Path.Combine(AppContext.BaseDirectory, "saves"));
        PlayerLoop.RunFrame();
        Console.Write(scene.Screen());
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (!scene.Command(line))
                Console.WriteLine("commands: left S, right S, up, down, confirm, cancel, map, info, click NAME [S], hover NAME, rclick, wait S");
            Console.Write(scene.Screen());
        }
    }
}
