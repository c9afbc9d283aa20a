/*
 * Keeps all harness state in statics. The static constructor registers the scenes once. Open
 * resets PlayerPrefs, the quit flag and the language and sends Console output to a fresh buffer
 * that Printed reads, and Run hands each line to Host. Parallel test runs are turned off because
 * they would share this state.
 */
using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Opens the host's scenes with the given saved state and runs the host's commands on them.
static class Play
{
    static StringWriter output;

    static Play()
    {
        Scenes.Register();
    }

    public static void Open(string scene, params string[] savedState)
    {
        PlayerPrefs.DeleteAll();
        foreach (string entry in savedState)
        {
            PlayerPrefs.SetInt(entry.Split('=')[0], int.Parse(entry.Split('=')[1]));
        }
        Engine.quit = false;
        Application.systemLanguage = SystemLanguage.English;
        output = new StringWriter();
        Console.SetOut(output);
        Engine.LoadScene(scene);
        // Cleared after the load, so a test that sets Cheats before Open affects only that load.
        Scenes.Cheats = false;
    }

    public static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Host.Run(line);
        }
    }

    public static string Printed
    {
        get { return output.ToString(); }
    }

    public static T Get<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }
}
