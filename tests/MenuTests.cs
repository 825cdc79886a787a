/*
 * Drives the menu, map, level list, loss and end scenes, checking save files in the save folder
 * and the sprites, texts and sounds shown. Save writes a GameSaveModel with the named levels
 * finished as JSON at SavePath(), and the map tests read each point's state from the sprite name
 * of its image. The tests cover archiving the save on a new game, map progress and walks between
 * points, MapHolder's edge distances, level buttons, loss and end messages, the cap on effect
 * sources, music that outlives a scene, and hover outlines and sprites.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest
{
    static string Sprite(string name) => Find<Image>(name).sprite.name;

    void Save(params string[] finished)
    {
        var save = new GameSaveModel();
        save.Levels.AddRange(finished.Select(level => new LevelSaveDto { LevelName = level, LevelFinished = true }));
        File.WriteAllText(SavePath(), JsonUtility.ToJson(save, true));
    }

    [Fact]
    public void NewGameArchivesTheSaveAndWithoutOneContinueIsOff()
    {
        // With no save file, Continue is not interactable.
        Load("MainMenu");
        Assert.False(Find<Button>("Continue").interactable);

        Save("Clearing");
        Host.LoadScene("MainMenu");
        Host.Run(1);
        Assert.True(Find<Button>("Continue").interactable);
        // New game asks first in a Dialog; Yes opens the Map and moves the old save to
        // save_1.json, leaving no file at the save path.
        Do("click New game");
        Assert.NotNull(Host.Find("Dialog"));
        Do("click Yes");

        Assert.Equal("Map", Host.Scene);
        Assert.False(File.Exists(SavePath()));
        Assert.Contains("Clearing", File.ReadAllText(SavePath("save_1.json")));
    }

    [Fact]
    public void ArchivesTakeTheFirstFreeNumber()
    {
        Load("MainMenu");
        // save_1.json is taken, so the current save goes to save_2.json and the first archive is
        // left as it was.
        File.WriteAllText(SavePath("save_1.json"), "first");
        File.WriteAllText(SavePath(), "second");

        Find<MainMenu>().StartNewGame("Map");

        Assert.Equal("second", File.ReadAllText(SavePath("save_2.json")));
        Assert.Equal("first", File.ReadAllText(SavePath("save_1.json")));
    }

    [Fact]
    public void AfterAWinTheNextPointOpensItsLevel()
    {
        Load("Map");
        // Before Clearing is won, clicking Den changes nothing: Clearing stays selected, Den
        // plain, and the token stays at Clearing.
        Do("click Den");
        Assert.Equal(("point selected", "point"), (Sprite("Clearing"), Sprite("Den")));
        Assert.Equal(Find<MapPoint>("Clearing").transform.position.x, Find<Image>("Token").transform.position.x);

        Do("click Play");
        // After a win and a key press back on the map, Den becomes selectable and clicking it
        // walks the token there with the step1 sound.
        WinClearing();
        Do("key");
        Assert.Equal("point selectable", Sprite("Den"));
        var steps = new List<string>();
        Find<SFXManager>().OnEffectStart += (s, record) => steps.Add(record.Name);
        Do("click Den");

        Assert.Equal(Find<MapPoint>("Den").transform.position.x, Find<Image>("Token").transform.position.x);
        Assert.Contains("step1", steps);
        // With a step sound name that matches no clip, a walk to Clearing and back must still end;
        // it runs on a worker thread so a hang fails after 20 seconds instead of blocking the
        // test.
        Find<PlayerMoving>().stepsSounds = new[] { "no such step" };
        Assert.True(Task.Run(() => Do("click Clearing", "click Den")).Wait(20000), "a walk with no step sound hangs");
        Do("click Play");
        Assert.Equal("Level", Host.Scene);
        // Play from Den opens the Level scene with Den's task.
        Assert.Equal("Reach the den, or drive off one of its wolves.", Find<TextMeshProUGUI>("Task").text);
    }

    [Fact]
    public void ProgressComesBackFromTheSave()
    {
        // With both levels won, the fog object is gone, Clearing shows visited, Den selected, and
        // the token waits at Den.
        Save("Clearing", "Den");

        Load("Map");

        Assert.Null(Host.Find("Fog of war"));
        Assert.Equal(("point visited", "point selected"), (Sprite("Clearing"), Sprite("Den")));
        Assert.Equal(Find<MapPoint>("Den").transform.position.x, Find<Image>("Token").transform.position.x);
    }

    [Fact]
    public void DistancesAreTheFewestEdgesFromStart()
    {
        var map = new GameObject("map").AddComponent<MapHolder>();
        var points = Enumerable.Range(0, 5).Select(i => new GameObject("p" + i).AddComponent<MapPoint>()).ToList();
        // HasHolder is set before each point is added; one Host.Step then computes the distances.
        points.ForEach(p => { p.HasHolder = true; map.AddPoint(p); });
        // Every edge is added both ways, making an undirected graph.
        foreach (var (a, b) in new[] { (0, 1), (1, 2), (2, 3), (0, 3), (3, 4) })
        {
            points[a].Edges.Add(new MapEdge(points[a], points[b]));
            points[b].Edges.Add(new MapEdge(points[b], points[a]));
        }

        Host.Step();

        // Fewest edges from p0: p1 and p3 are direct neighbours (1), p2 is reached through p1 or
        // p3 (2), and p4 through p3 (2).
        Assert.Equal(new[] { 0, 1, 2, 1, 2 }, points.Select(p => p.distanceFromStart));
    }

    [Fact]
    public void ALevelButtonOpensItsLevel()
    {
        Load("Levels");
        // Single throws unless exactly one button reads Den.
        var den = Object.FindObjectsOfType<LevelButton>().Single(b => b.GetComponentInChildren<TextMeshPro>().text == "Den");

        Click(den);

        Assert.Equal("Level", Host.Scene);
        Assert.Same(Content.Den, InitByLevelData.fromMenu);
    }

    [Fact]
    public void LossSceneListsTheReasonsAndAKeyMovesOn()
    {
        // LossScene is started directly, so the level and reasons it shows are set on the static
        // fields first.
        InitByLevelData.fromMenu = Content.Clearing;
        InitByLevelData.lossReasons = new List<string> { "the man fell", "the quest failed" };

        Scenes.Start("LossScene");
        Host.Step();

        Assert.Equal("The wolves took the clearing.", Find<TextMeshProUGUI>("Message text").text);
        // Reasons follow a You lost: line, one per line; the howl clip plays, and any key returns
        // to the Map.
        Assert.Equal("You lost:\nthe man fell\nthe quest failed", Find<TextMeshProUGUI>("Reasons text").text);
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip.name == "howl");
        Do("key");
        Assert.Equal("Map", Host.Scene);

        Host.LoadScene("EndScene");
        Host.Run(1);
        // EndScene shows the level's ending message, and Quit sets QuitRequested on the host.
        Assert.Equal("The clearing is safe.", Find<TextMeshProUGUI>("Message text").text);
        Do("click Quit");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void EffectsPlayUpToTheLimitAndTheMusicOutlivesTheScene()
    {
        Load("MainMenu");
        var music = GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>();
        var sfx = Find<SFXManager>();
        // With the cap at two, a third howl starts no third playing source.
        sfx.MaxEffectSourceCount = 2;

        sfx.TriggerEffect("howl");
        sfx.TriggerEffect("howl");
        sfx.TriggerEffect("howl");

        Assert.Equal(2, Object.FindObjectsOfType<AudioSource>().Count(s => s.isPlaying && s.clip.name == "howl"));
        // The Music volume slider sets the music source's volume.
        Do("slide Music volume 0.2");
        Assert.Equal(0.2f, music.volume);
        Do("click Levels");
        Assert.Equal("Levels", Host.Scene);
        // music && uses Unity's object truth test, false once destroyed, so the source must
        // survive the scene change, and no second Music object may appear.
        Assert.True(music && music.isPlaying);
        Assert.Single(GameObject.FindGameObjectsWithTag("Music"));
    }

    [Fact]
    public void OutlineAndSpritesFollowThePointer()
    {
        Load("Level");
        GameObject outline = null;
        // The loop keeps the last child of End turn, taken as its outline.
        foreach (Transform child in Host.Find("End turn").transform) outline = child.gameObject;
        Do("enter End turn");
        Assert.True(outline.activeSelf);
        Do("exit End turn");
        Assert.False(outline.activeSelf);
        var shared = new Material();
        var flickering = new[] { "one", "two" }.Select(n => new GameObject(n).AddComponent<Image>()).ToList();
        // Both images share one material before their flicker components run.
        flickering.ForEach(i => { i.material = shared; i.gameObject.AddComponent<ImageFlickerRandomizer>(); });
        Host.Step();
        // After one step each image holds a material of its own, distinct from the shared one and
        // from each other: three in all.
        Assert.Equal(3, flickering.Select(i => i.material).Append(shared).Distinct().Count());

        Host.LoadScene("MainMenu");
        Host.Run(1);
        Do("enter Levels");
        // Hovering Levels swaps its sprite to the hovered one; leaving swaps it back.
        Assert.Equal("Levels hovered", Sprite("Levels"));
        Do("exit Levels");
        Assert.Equal("Levels", Sprite("Levels"));
    }
}
