using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The game's singletons are static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does: a new scene, fresh singletons and, unless kept, an empty
/// save folder.
/// </summary>
public static class GameScene
{
    public static string SaveFolder;

    public static void Start(bool keepSaves = false)
    {
        Engine.Reset();
        if (!keepSaves)
        {
            SaveFolder = Path.Combine(Path.GetTempPath(), "idiom-tests", Guid.NewGuid().ToString("N"));
        }
        Application.persistentDataPath = SaveFolder;
        foreach (Type type in typeof(BrameTo.GameManager).Assembly.GetTypes())
        {
            for (Type t = type.BaseType; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(Singleton<>) || t.GetGenericTypeDefinition() == typeof(MonoSingleton<>)))
                {
                    t.GetField("sInstance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
                }
            }
        }
        LevelListViewController.gameType = GameType.IdiomGame;
        Program.LoadScene();
        Engine.RunFrame();
    }

    /// <summary>Seeds the engine's random numbers, so that a shuffle or a layout comes out the same.</summary>
    public static void Seed(int seed)
    {
        typeof(UnityEngine.Random).GetField("sRandom", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new System.Random(seed));
    }

    /// <summary>Runs a player command, as typed at the host.</summary>
    public static void Do(string command)
    {
        Player.Execute(command, System.IO.TextWriter.Null);
    }

    /// <summary>The path of the only object on screen, below the given part, that shows this text.</summary>
    public static string PathOf(string text, string under = "")
    {
        string line = Player.Show().Split('\n').Single(l => l.Contains(under) && (l.EndsWith(" \"" + text + "\"") || l.EndsWith(" \"" + text + "\" *")));
        return line.Substring(0, line.IndexOf(" \""));
    }

    /// <summary>Taps the object below the given part that shows this character, and lets it land.</summary>
    public static void Tap(string character, string under)
    {
        Do("click " + PathOf(character, under));
        Do("wait 0.5");
    }

    /// <summary>Drags across the objects that show these characters, one after the other.</summary>
    public static void Trace(string characters)
    {
        Do("drag " + string.Join(" ", characters.Select(c => PathOf(c.ToString(), "/Tiles/"))));
    }

    /// <summary>From the home screen to the finish view of the main game's Level_1.</summary>
    public static void PlayMainLevel1()
    {
        Do("click StartGameButton");
        Trace("画龙点睛");
        Trace("守株待兔");
        Trace("对牛弹琴");
        Do("wait 5");
    }

    public static bool MusicPlaying()
    {
        foreach (GameObject root in Engine.Roots)
        {
            foreach (AudioSource source in root.GetComponents<AudioSource>())
            {
                if (source && source.isPlaying && source.clip.name == "background_music")
                {
                    return true;
                }
            }
        }
        return false;
    }

    public static bool Shows(string text)
    {
        return Player.Show().Contains("\"" + text + "\"");
    }

    public static string Text(string path)
    {
        string line = Player.Show().Split('\n').Single(l => l.StartsWith(path + " \"") || l.Contains("/" + path + " \""));
        int start = line.IndexOf('"') + 1;
        return line.Substring(start, line.LastIndexOf('"') - start);
    }
}
