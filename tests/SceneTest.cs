/*
 * Base class for the scene tests. Its constructor points PlayerPrefs at a fresh temporary folder
 * and boots the host. Tests then drive the host with text commands through Run and read scene
 * state through the lookup helpers, and Dispose deletes the folder. Engine, PlayerPrefs and
 * Program are static, which is why parallel test runs are switched off for the whole assembly.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots the example host as `dotnet run --project example` does, with PlayerPrefs in a temporary folder.</summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string PrefsFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    protected SceneTest(bool android = false)
    {
        // The folder is set before booting, so any preferences the host reads at start come from
        // this empty folder and not from another test's.
        PlayerPrefs.Folder = PrefsFolder;
        Boot(android);
    }

    protected static void Boot(bool android = false)
    {
        // Clearing the engine first lets a test boot a second time in the same process, as a
        // restart would.
        Engine.Reset();
        Program.Boot(android);
    }

    /// <summary>Types the commands into the host and returns what it printed.</summary>
    protected static string Run(params string[] commands)
    {
        var output = new StringWriter();
        foreach (var command in commands)
        {
            Program.Execute(command, output);
        }
        return output.ToString();
    }

    protected static MainMenu Menu => UnityEngine.Object.FindObjectOfType<MainMenu>();
    protected static GameObject Player => GameObject.FindGameObjectWithTag("Player");

    protected static AudioSource Source(string name)
    {
        var sounds = SoundContainer.ActiveInstance;
        return sounds.soundArray.Concat(sounds.musicArray).First(s => s.name == name).audioSource;
    }

    /// <summary>A serialized field, as the inspector shows it.</summary>
    protected static T Field<T>(object target, string name)
    {
        // The loop walks from the runtime type up through its base types, so a private field
        // declared in a base class is still found.
        for (var type = target.GetType(); ; type = type.BaseType)
        {
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null)
            {
                return (T)field.GetValue(target);
            }
        }
    }

    public void Dispose()
    {
        if (Directory.Exists(PrefsFolder))
        {
            Directory.Delete(PrefsFolder, true);
        }
    }
}
