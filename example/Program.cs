// The host: Unity's part. It registers the scenes, opens the main menu and runs the commands read
// from standard input. The argument Cheats builds the main menu with Cheats set on the menu object.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Cheats = args.Contains("Cheats");
        Scenes.Register();
        Engine.LoadScene("MainMenu");
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Host.Run(line);
        }
        PlayerPrefs.Save();
    }
}
