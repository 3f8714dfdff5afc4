using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays with a fresh record folder and a fixed random seed; a script exception fails it.
public abstract class Play : IDisposable
{
    readonly StringWriter errors = new StringWriter();
    readonly TextWriter stderr = Console.Error;

    protected Play()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        ManageData.Load();
        UnityEngine.Random.InitState(7);
        Manager.OnNetwork = 0;
        LobbyPlayerList.playerCount = 0;
        Console.SetError(errors);
    }

    public void Dispose()
    {
        Engine.Reset();
        Console.SetError(stderr);
        Assert.Equal("", errors.ToString());
    }

    protected static string Run(params string[] commands)
    {
        foreach (string c in commands) { Program.Run(c); }
        return Program.Show();
    }

    protected static GameObject Find(string name)
    {
        return Engine.SceneObjects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
    }

    // Repeats the commands every step seconds until show has text, or gives up after limit seconds.
    protected static string Until(string text, float limit, float step, params string[] commands)
    {
        for (float t = 0; t < limit; t += step)
        {
            string shown = Run(commands);
            if (shown.Contains(text)) { return shown; }
            Engine.Run(step);
        }
        return Program.Show();
    }
}
