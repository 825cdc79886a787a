/*
 * Tests the authoring helpers for cards, levels and sound records, then the game rules: win
 * conditions, knowledge progression and save storage. Board builds a 3x1 level through
 * GameController.Initialize. The condition tests add LevelData checks as listeners on the level's
 * WinCondition event, then call TestWin, which returns the result and reports the conditions that
 * held. Each RulesTests instance points the static Application.persistentDataPath at its own
 * temporary folder, and the assembly attribute runs tests one at a time so that shared static
 * value is never overwritten mid-test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.FenviFen;
using Assets.FenviFen.Enums;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AuthoringTests
{
    /// <summary>
    /// Recalculates right after setting type and size, so GetEffectArea already reflects the shape
    /// when the card is returned.
    /// </summary>
    static CardData Card(EffectAreaType type, int size)
    {
        var card = ScriptableObject.CreateInstance<CardData>();
        card.EffectAreaType = type;
        card.EffectAreaSize = size;
        card.RecalculateEffectArea();
        return card;
    }

    static List<Vector2Int> Cells(params (int x, int y)[] cells) => cells.Select(c => new Vector2Int(c.x, c.y)).ToList();

    [Fact]
    public void RecalculateEffectAreaBuildsEachShape()
    {
        Assert.Empty(Card(EffectAreaType.None, 2).GetEffectArea());
        // Square leaves out the centre: size 1 covers a 3x3 block minus one cell, 9 - 1 = 8, and
        // size 2 covers 5x5 - 1 = 24.
        var square = Card(EffectAreaType.Squere, 1).GetEffectArea();
        Assert.Equal(8, square.Count);
        Assert.DoesNotContain(new Vector2Int(0, 0), square);
        Assert.Equal(24, Card(EffectAreaType.Squere, 2).GetEffectArea().Count);
        // Assert.Equal compares lists in order, so this pins the generation order too: for each
        // offset from -2 to 2, skipping 0, the horizontal cell comes before the vertical one.
        Assert.Equal(Cells((-2, 0), (0, -2), (-1, 0), (0, -1), (1, 0), (0, 1), (2, 0), (0, 2)), Card(EffectAreaType.Cross, 2).GetEffectArea());
        Assert.Equal(Cells((1, 1), (1, -1), (-1, 1), (-1, -1)), Card(EffectAreaType.DiagonalCross, 1).GetEffectArea());
        // Forward extends only along positive y, one cell per unit of size.
        Assert.Equal(Cells((0, 1), (0, 2)), Card(EffectAreaType.Forward, 2).GetEffectArea());
    }

    [Fact]
    public void CustomAreaIsKept()
    {
        var card = Card(EffectAreaType.DiagonalCross, 1);
        // Recalculating as Custom must keep the cells the area already holds, here the diagonal
        // cross built above.
        card.EffectAreaType = EffectAreaType.Custom;
        card.RecalculateEffectArea();
        Assert.Equal(Cells((1, 1), (1, -1), (-1, 1), (-1, -1)), card.GetEffectArea());
    }

    [Fact]
    public void RegenerateGridKeepsEntriesInsideTheGridAndFillsTheRest()
    {
        var level = ScriptableObject.CreateInstance<LevelData>();
        var man = ScriptableObject.CreateInstance<CardData>();
        level.GridSize = new Vector2Int(3, 2);
        level.DefaultLayout.Add(new DefaultLayoutPositionDto { Coord = new Vector2Int(1, 1), Card = man });
        // (5,5) lies outside the 3x2 grid, so regeneration must drop this entry.
        level.DefaultLayout.Add(new DefaultLayoutPositionDto { Coord = new Vector2Int(5, 5), Card = man });

        level.RegenerateGrid();

        // One entry per cell, ordered by x then y: 3 * 2 = 6 entries.
        Assert.Equal(Cells((0, 0), (0, 1), (1, 0), (1, 1), (2, 0), (2, 1)), level.DefaultLayout.Select(d => d.Coord).ToList());
        // In that order index 3 is (1,1), so the kept entry keeps its card, and the filled-in
        // cells have none, leaving exactly one card.
        Assert.Same(man, level.DefaultLayout[3].Card);
        Assert.Single(level.DefaultLayout, d => d.Card != null);
    }

    [Fact]
    public void SoundMenuItemsSortAndResetTheRecords()
    {
        var clip = AudioClip.Create("b", 100, 1, 100, false);
        var sfx = new GameObject("SFX").AddComponent<SFXManager>();
        sfx.EffectRecords = new List<SFXRecord> { new SFXRecord { Name = "a" }, new SFXRecord { Name = "b", Priority = 3, EndAt = 0.5f, AudioClip = clip } };

        // Sorting must put b, with priority 3, ahead of a, which keeps its default priority.
        sfx.SortRecords();
        sfx.ResetRecordBasicSettings();
        UnityEngine.Object.DestroyImmediate(sfx.gameObject);

        Assert.Equal(new[] { "b", "a" }, sfx.EffectRecords.Select(r => r.Name));
        Assert.Same(clip, sfx.EffectRecords[0].AudioClip);
        // After the reset every record has priority 1 and an EndAt of positive infinity, while b
        // keeps its clip, as checked just above.
        Assert.All(sfx.EffectRecords, r => Assert.Equal((1f, float.PositiveInfinity), (r.Priority, r.EndAt)));
    }
}

public class RulesTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own empty folder.
    /// </summary>
    readonly string folder = Directory.CreateTempSubdirectory().FullName;

    public RulesTests()
    {
        // Saves are written under persistentDataPath, so pointing it here lets the save test find
        // save.json in this folder and lets Dispose remove it.
        Application.persistentDataPath = folder;
    }

    /// <summary>
    /// Deletes recursively, so any files a test wrote go with the folder.
    /// </summary>
    public void Dispose() => Directory.Delete(folder, true);

    /// <summary>
    /// A 3x1 board: the player's Man at (0,0), an enemy Wolf at (1,0), (2,0) empty.
    /// </summary>
    static (GameController, LevelData, CardData man, CardData wolf) Board(ResolutionLogic logic)
    {
        var man = ScriptableObject.CreateInstance<CardData>();
        var wolf = ScriptableObject.CreateInstance<CardData>();
        man.name = "Man";
        wolf.name = "Wolf";
        var level = ScriptableObject.CreateInstance<LevelData>();
        level.name = "level";
        level.GridSize = new Vector2Int(3, 1);
        level.WinLogic = logic;
        // IsPlayer marks the man as the player's card; the wolf, added without it, is expected to
        // count as an enemy card in the checks below.
        level.DefaultLayout.Add(new DefaultLayoutPositionDto { Coord = new Vector2Int(0, 0), Card = man, IsPlayer = true });
        level.DefaultLayout.Add(new DefaultLayoutPositionDto { Coord = new Vector2Int(1, 0), Card = wolf });
        var game = new GameObject("game").AddComponent<GameController>();
        game.CardData = new List<CardData> { man, wolf };
        game.Initialize(level);
        return (game, level, man, wolf);
    }

    /// <summary>
    /// Only x varies because the board is one row high; a null card serves the empty and not-empty
    /// checks.
    /// </summary>
    static LevelCondition Condition(int x, CardData card)
    {
        var condition = ScriptableObject.CreateInstance<LevelCondition>();
        condition.Coords = new Vector2Int(x, 0);
        condition.Card = card;
        return condition;
    }

    [Fact]
    public void EachConditionCheckReadsItsCell()
    {
        var (game, level, man, wolf) = Board(ResolutionLogic.AllConditions);
        // Each check appears twice, once on a cell where it holds and once where it fails;
        // IsNotCard holds on cell 2 because that cell is empty.
        var checks = new (Action<LevelCondition> check, LevelCondition condition, bool holds)[]
        {
            (level.IsEmpty, Condition(2, null), true), (level.IsEmpty, Condition(0, null), false),
            (level.IsNotEmpty, Condition(1, null), true), (level.IsNotEmpty, Condition(2, null), false),
            (level.IsCard, Condition(1, wolf), true), (level.IsCard, Condition(1, man), false),
            (level.IsNotCard, Condition(2, wolf), true), (level.IsNotCard, Condition(1, wolf), false),
            (level.IsPlayerCard, Condition(0, man), true), (level.IsPlayerCard, Condition(1, wolf), false),
            (level.IsEnemyCard, Condition(1, wolf), true), (level.IsEnemyCard, Condition(0, man), false),
            (level.IsNotPlayerCard, Condition(1, wolf), true), (level.IsNotPlayerCard, Condition(0, man), false),
            (level.IsNotEnemyCard, Condition(0, man), true), (level.IsNotEnemyCard, Condition(1, wolf), false),
        };
        foreach (var (check, condition, holds) in checks)
        {
            // A fresh event for each case stops earlier listeners from running and adding their
            // conditions to this run.
            level.WinCondition = new UnityEngine.Events.UnityEvent();
            level.WinCondition.AddListener(() => check(condition));
            // With one condition under AllConditions, the level wins exactly when that condition
            // holds, and used contains it only then.
            Assert.Equal(holds, game.TestWin(out var used));
            Assert.Equal(holds, used.Contains(condition));
        }
    }

    [Theory]
    [InlineData(ResolutionLogic.AllConditions, false)]
    [InlineData(ResolutionLogic.AnyCondition, true)]
    public void ConditionsCombineByTheLevelsLogic(ResolutionLogic logic, bool wins)
    {
        // Man is at 0, so holds is true; cell 0 is not empty, so fails is false. AllConditions
        // therefore loses and AnyCondition wins.
        var (game, level, man, _) = Board(logic);
        var holds = Condition(0, man);
        var fails = Condition(0, null);
        level.WinCondition.AddListener(() => level.IsPlayerCard(holds));
        level.WinCondition.AddListener(() => level.IsEmpty(fails));

        Assert.Equal(wins, game.TestWin(out var used));
        // used lists only the condition that held, whichever logic the level uses.
        Assert.Equal(new[] { holds }, used);
    }

    [Fact]
    public void LoreProgressesAfterItsWaitAndStopsAtTheLastStep()
    {
        var card = ScriptableObject.CreateInstance<CardData>();
        for (int i = 0; i < 3; i++) card.KnowladgeBase.Add(new KnowledgeStepDefinition { Text = "step " + i, MinimalWait = 1, MaximalWait = 1 });
        // NextStepIn = 2 means the first Progress call only counts down and returns null; the
        // second reaches a step and returns a result pointing back at this record.
        var record = new KnowledgeCardDataRecord { Key = card, NextStepIn = 2 };

        Assert.Null(record.Progress());
        var reached = record.Progress();
        Assert.Equal(EffectResultType.ProgressCardKnowledgeBase, reached.Type);
        Assert.Same(record, reached.KnownCard);
        Assert.Equal("step 1", record.Text);
        Assert.NotNull(record.Progress());
        Assert.Equal(2, record.Progression);

        // Once the last step is passed, NextStepIn is parked at int.MaxValue, so later calls
        // return null and Text stays on the last step.
        Assert.NotNull(record.Progress());
        Assert.Equal(int.MaxValue, record.NextStepIn);
        Assert.Null(record.Progress());
        Assert.Equal("step 2", record.Text);

        var pair = ScriptableObject.CreateInstance<CombinationData>();
        // The copy uses waits of 2, so starting from NextStepIn = 1 the calls go reached, counting
        // down (null), reached.
        pair.KnowladgeBase = card.KnowladgeBase.Select(s => new KnowledgeStepDefinition { Text = s.Text, MinimalWait = 2, MaximalWait = 2 }).ToList();
        var known = new KnowledgeCombinationDataRecord { Key = pair, NextStepIn = 1 };
        Assert.NotNull(known.Progress());
        Assert.Null(known.Progress());
        Assert.NotNull(known.Progress());
        Assert.Equal("step 2", known.Text);
    }

    [Fact]
    public void SaveIsStoredAndLoadedAndAMissingOrBrokenOneGivesAFreshSave()
    {
        // With no save file in the fresh folder, LoadSave must return an empty save rather than
        // fail.
        Assert.Empty(GameController.LoadSave().Levels);
        var save = new GameSaveModel();
        save.Levels.Add(new LevelSaveDto { LevelName = "level", LevelFinished = true });
        save.CardKnowledge.Add(new KnowladgeSaveDto { KnowladgeName = "Man", LevelReached = 2 });
        // Prepare runs before storing, and the JSON written is checked below to contain no
        // "Mapped" text.
        save.Prepare();
        new GameObject("game").AddComponent<GameController>().StoreSave(save);

        // StoreSave writes save.json directly under persistentDataPath, which the constructor
        // pointed at folder.
        var json = File.ReadAllText(Path.Combine(folder, "save.json"));
        Assert.DoesNotContain("Mapped", json);
        var loaded = GameController.LoadSave();
        Assert.True(loaded.Levels.Single().LevelFinished);
        Assert.Equal(2, loaded.CardKnowledge.Single().LevelReached);

        // Content that cannot be parsed must also give a fresh, empty save.
        File.WriteAllText(Path.Combine(folder, "save.json"), "{ not json");
        Assert.Empty(GameController.LoadSave().Levels);
    }
}
