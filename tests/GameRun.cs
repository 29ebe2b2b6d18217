using System;
using System.IO;
using System.Reflection;
using ElbeLor.Pelnoro.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test is a new run of the host, as a new start of the game: its own save folder, the
/// game's statics dropped, the console output kept to read.
/// </summary>
public abstract class GameRun : IDisposable
{
    readonly string folder = Directory.CreateTempSubdirectory().FullName;
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameRun()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
        Console.SetOut(log);
        NewProcess();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// What a new process would not have: the lazy singletons and the values between scenes.
    /// </summary>
    protected static void NewProcess()
    {
        foreach (Type type in new[] { typeof(UserData), typeof(AudioManager) })
        {
            type.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
        GlobalVariables.fromScene = null;
        GlobalVariables.switchSceneName = null;
    }

    protected string Log
    {
        get { return log.ToString(); }
    }

    protected static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    protected static UserRecord Record
    {
        get { return UserData.Instance.GetService(); }
    }

    /// <summary>
    /// Starts the host in the scene, runs its first 2 s and then the commands.
    /// </summary>
    protected static void Play(string scene, params string[] commands)
    {
        Host.Start(scene);
        Engine.Run(2f);
        foreach (string command in commands)
        {
            Host.Command(command);
        }
    }

    /// <summary>
    /// Saves a record for the next start to read.
    /// </summary>
    protected static void Saved(int level, int chapter, int coin = 100)
    {
        UserData.Instance.Load();
        Record.Level = Record.CurrentLevel = level;
        Record.Chapter = Record.CurrentChapter = chapter;
        Record.Coin = coin;
        UserData.Instance.Save();
    }

    protected static bool Showing(string name)
    {
        return GameObject.Find(name) != null;
    }

    protected static string TextOf(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    protected static string AnimatorState(string tag)
    {
        return GameObject.FindGameObjectWithTag(tag).GetComponent<Animator>().state;
    }
}
