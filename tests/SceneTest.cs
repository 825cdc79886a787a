using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// A fresh run of the example: no objects, a fresh save folder, no level chosen.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string folder = Directory.CreateTempSubdirectory().FullName;

    protected SceneTest()
    {
        Host.Reset();
        Application.persistentDataPath = folder;
        InitByLevelData.fromMenu = null;
        SFXManager.MusicVolume = 0.31f;
        SFXManager.EffectVolume = 1;
        // A fresh program has made no MovingData yet.
        typeof(MovingData).GetField("created", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
    }

    public void Dispose()
    {
        Host.Reset();
        Directory.Delete(folder, true);
    }

    protected static void Load(string scene)
    {
        Scenes.Start(scene);
        Host.Run(3);
    }

    /// <summary>
    /// Types the commands into the example.
    /// </summary>
    protected static void Do(params string[] commands)
    {
        foreach (var command in commands) Assert.Equal("", Program.Execute(command));
    }

    protected static void Click(Component c) => Do("click " + c.gameObject.GetInstanceID());

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    protected static T Find<T>(string name) => Host.Find(name).GetComponent<T>();

    protected static GameController Game => Find<GameController>();
    protected static GridTile Tile(int x, int y) => Find<GridCreator>()[x, y];
    protected static CardScript Card(string name) => Find<CardScript>("card: " + name);
    protected static CardScript[] Hand => Find<HandDeckController>().CardScripts.ToArray();

    /// <summary>
    /// Wins the Clearing in two turns: Fire beside the man, then Totem between the wolves.
    /// </summary>
    protected static void WinClearing()
    {
        Click(Card("Fire"));
        Click(Tile(0, 1));
        Do("click End turn");
        Click(Card("Totem"));
        Click(Tile(1, 1));
        Do("click End turn");
    }

    protected static void AssertOn(GridTile tile, CardScript card) =>
        Assert.True(Vector3.Distance(tile.transform.position + Vector3.forward, card.transform.position) < 0.01f, $"{card.name} at {card.transform.position}");

    protected string SavePath(string name = "save.json") => Path.Combine(folder, name);
}
