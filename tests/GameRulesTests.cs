/*
 * Checks the game rules on GameController boards built straight from data, with no scene loaded.
 * Level makes small LevelData layouts, Board wires the shared Content cards and combinations into
 * a fresh controller and initializes it, and InHand fetches a hand card by its data. Each test
 * builds its own boards and checks placement, combinations, attack reach, the order of Evaluate's
 * effects, loss reasons and what the save records for a won level.
 */
using System.Linq;
using Assets.FenviFen;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the level rests on, through GameController and the example's content.
/// </summary>
public class GameRulesTests : SceneTest
{
    /// <summary>
    /// Builds a width-by-height level named Test that is lost on any single condition; each tuple
    /// becomes one default layout entry, with player marking the player's side, and nothing but the
    /// layout is filled in.
    /// </summary>
    static LevelData Level(int width, int height, params (int x, int y, CardData card, bool player)[] layout)
    {
        var level = ScriptableObject.CreateInstance<LevelData>();
        level.name = "Test";
        level.GridSize = new Vector2Int(width, height);
        level.LossLogic = ResolutionLogic.AnyCondition;
        foreach (var (x, y, card, player) in layout)
        {
            level.DefaultLayout.Add(new DefaultLayoutPositionDto { Coord = new Vector2Int(x, y), Card = card, IsPlayer = player });
        }
        return level;
    }

    /// <summary>
    /// Content's card and combination tables are assigned first and Initialize is called last, so
    /// every board starts from the same content.
    /// </summary>
    static GameController Board(LevelData level)
    {
        var game = new GameObject("game").AddComponent<GameController>();
        game.CardData = Content.Cards;
        game.CombinationData = Content.Combinations;
        game.Initialize(level);
        return game;
    }

    /// <summary>
    /// First throws InvalidOperationException when no hand card has that data, so a test fails at
    /// once if the card is not in hand.
    /// </summary>
    static CardInstance InHand(GameController game, CardData card) => game.PlayerHand.First(c => c.CardData == card);

    [Fact]
    public void CardsGoOnTheFirstRowOrNextToAPlayersCard()
    {
        var game = Board(Content.Clearing);

        // Taking Clearing as a 3×3 grid with the player's Man at (0,0) and wolves at (0,2) and
        // (2,2): (2,0) is allowed as a first-row tile and (0,1) as the Man's neighbour, while
        // (0,0) is taken, (1,2) and (1,1) touch no player card and (3,0) lies past the edge.
        Assert.True(game.CanMoveFromHand(new Vector2Int(2, 0)));
        Assert.True(game.CanMoveFromHand(new Vector2Int(0, 1)));
        Assert.False(game.CanMoveFromHand(new Vector2Int(0, 0)));
        Assert.False(game.CanMoveFromHand(new Vector2Int(1, 2)));
        Assert.False(game.CanMoveFromHand(new Vector2Int(1, 1)));
        Assert.False(game.CanMoveFromHand(new Vector2Int(3, 0)));
        // A refused move yields no effects, leaves the tile empty and keeps all three hand cards.
        Assert.Empty(game.MoveFromHand(InHand(game, Content.Fire), new Vector2Int(1, 1)));
        Assert.Null(game[1, 1]);
        Assert.Equal(3, game.PlayerHandSize);
    }

    [Fact]
    public void CombinationsApplyWhenACardIsPlacedAndRevoke()
    {
        var game = Board(Content.Clearing);

        // Fire beside the Man at (0,0) raises his attack and Fire's defence from 1 to 2 each,
        // reports a combination and carries the warm audio key.
        var effects = game.MoveFromHand(InHand(game, Content.Fire), new Vector2Int(0, 1));

        Assert.Equal((2f, 2f), (game[0, 0].ActualAttackPower, game[0, 1].ActualDefencePower));
        Assert.Contains(effects, e => e.Type == EffectResultType.IsCombination);
        Assert.Contains(effects, e => e.AudioKey == "warm");
        // Removing combinations at (0,1) undoes both raises, back to 1 and 1, with Fire still
        // placed.
        game.UpdateCombinations(GameController.UpdateCombinationsMode.Remove, new Vector2Int(0, 1));
        Assert.Equal((1f, 1f), (game[0, 0].ActualAttackPower, game[0, 1].ActualDefencePower));

        // A fresh board checks the other way out: taking Fire back into hand also revokes the
        // combination, with an UpdateDefenceValue effect for Fire and an emptied tile.
        var back = Board(Content.Clearing);
        var fire = InHand(back, Content.Fire);
        back.MoveFromHand(fire, new Vector2Int(0, 1));
        var taken = back.MoveToHand(fire, new Vector2Int(0, 1));
        Assert.Contains(taken, e => e.Type == EffectResultType.MoveFromBoardToHand);
        Assert.Contains(taken, e => e.Type == EffectResultType.UpdateDefenceValue && e.AffectedCard == fire);
        Assert.Equal((1f, 1f, null), (back[0, 0].ActualAttackPower, fire.ActualDefencePower, back[0, 1]));
        Assert.Contains(fire, back.PlayerHand);

        var other = Board(Content.Clearing);
        // Shaman at (0,1), between the Man and the wolf at (0,2), leaves a player-owned Totem at
        // (0,2) with the Totem's base defence.
        other.MoveFromHand(InHand(other, Content.Shaman), new Vector2Int(0, 1));
        Assert.Same(Content.Totem, other[0, 2].CardData);
        Assert.True(other[0, 2].IsPlayer);
        Assert.Equal(Content.Totem.DefencePower, other[0, 2].ActualDefencePower);
    }

    [Fact]
    public void AttacksReachTheAreaMirroredByTheOwner()
    {
        // On a 2×3 grid the player's Wolf at (0,0) hits the enemy Man at (0,2), two rows up, and
        // the enemy Wolf at (1,2) hits the player's Man at (1,0), two rows down; no other basic
        // attack lands.
        var game = Board(Level(2, 3, (0, 0, Content.Wolf, true), (0, 2, Content.Man, false), (1, 2, Content.Wolf, false), (1, 0, Content.Man, true)));

        var hits = game.Evaluate().Where(e => e.Type == EffectResultType.BasicAttackDamage).Select(e => (e.From.Value, e.To.Value));

        // The pairs are compared in order, so the player's attack must come first; the struck Man
        // at (0,2) is left with 1 defence.
        Assert.Equal(new[] { (new Vector2Int(0, 0), new Vector2Int(0, 2)), (new Vector2Int(1, 2), new Vector2Int(1, 0)) }, hits);
        Assert.Equal(1, game[0, 2].ActualDefencePower);
    }

    [Fact]
    public void EvaluateRemovesSpentCardsThenRunsSpecialsAndAttacksThenLifespans()
    {
        var game = Board(Level(3, 3, (0, 0, Content.Man, true), (1, 0, Content.Shaman, true), (1, 1, Content.Fire, true),
            (0, 2, Content.Wolf, false), (2, 2, Content.Wolf, false)));
        // The wolf at (2,2) starts spent, so its removal must be the very first effect, ahead of
        // any attack.
        game[2, 2].ActualDefencePower = 0;

        var types = game.Evaluate().Select(e => e.Type).ToList();

        // Expected order: spent cards out first, the kill before a dead card returns to hand,
        // lifespan updates last; two cards end in the dead pack and one in hand.
        Assert.Equal(EffectResultType.UnknownOutOfDefence, types.First());
        Assert.True(types.IndexOf(EffectResultType.DeadByBasicAttack) < types.IndexOf(EffectResultType.MoveFromDeadPackToHand));
        Assert.Equal(EffectResultType.LifeSpanUpdated, types.Last());
        Assert.Equal(1, game[1, 1].ActualLiveSpan);
        Assert.Null(game[0, 2]);
        Assert.Equal(2, game.DeadPack.Count);
        Assert.Single(game.PlayerHand);
    }

    [Fact]
    public void LossIsTheQuestBeforeNoManStanding()
    {
        // A fresh Clearing is not lost.
        Assert.Equal(LossReason.NotLoss, Board(Content.Clearing).TestIsLoss(out _));

        var den = Board(Content.Den);
        // With the card at (0,0) spent and Evaluate run, Den reports the quest as the reason, and
        // the out list holds four entries.
        den[0, 0].ActualDefencePower = 0;
        den.Evaluate();
        Assert.Equal(LossReason.Quest, den.TestIsLoss(out var used));
        Assert.Equal(4, used.Count);

        // A board with only a player's Fire has no Man, so the reason is DeadMan.
        Assert.Equal(LossReason.DeadMan, Board(Level(1, 1, (0, 0, Content.Fire, true))).TestIsLoss(out _));
    }

    [Fact]
    public void AWonLevelIsMarkedOnceInTheSave()
    {
        // An unwon Clearing writes a save with no level entries.
        Board(Content.Clearing).CreateNewSave();
        Assert.Empty(GameController.LoadSave().Levels);

        // A 1×1 board holding just the player's Man counts as won; saving twice still gives one
        // entry, marked finished.
        var won = Board(Level(1, 1, (0, 0, Content.Man, true)));
        won.CreateNewSave();
        won.CreateNewSave();

        Assert.True(GameController.LoadSave().Levels.Single().LevelFinished);
    }
}
