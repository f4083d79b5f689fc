/*
 * Each test gets a fresh game: the constructor resets Host, gives persistentDataPath a new
 * temporary folder, sends Console output to log and runs the Init scene for one frame. Dispose
 * restores the console and sets the resolution back to 1920×1080 after tests that change it.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game through the example's scenes, as the player program joins them.
public class Play : IDisposable
{
    protected readonly StringWriter log = new StringWriter();
    private readonly TextWriter console = Console.Out;

    public Play()
    {
        Host.Reset();
        // A new folder for each test keeps one test's saved high scores out of the next.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Console.SetOut(log);
        Scenes.Register();
        SceneManager.LoadScene("Init");
        Host.Frame();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Screen.SetResolution(1920, 1080, false);
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Host.Frame();
    }

    protected static void Hold(KeyCode key, int frames)
    {
        Host.Hold(key, true);
        Frames(frames);
        Host.Hold(key, false);
        // The frame after the release lets the key-up be read before the caller goes on.
        Frames(1);
    }

    protected static void Stage(int stage)
    {
        SceneManager.LoadScene(stage.ToString());
        Frames(3);
    }

    protected static GameObject Find(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().First(t => t.name == name).gameObject;
    }

    protected static string Scene { get { return SceneManager.GetActiveScene().name; } }
}
