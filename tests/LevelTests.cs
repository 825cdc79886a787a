/*
 * Plays the Level scene through clicks and named pointer actions and compares what cards and tiles
 * show with GameController's state. The tests cover setup from level data and a prepared save,
 * placing cards with selection outlines, attack highlights and the combination sound, end turns
 * that kill, return dead cards to hand and run out lifespans up to the win, the win and loss
 * scenes with the save and loss reasons, and hover lore plus the card's animations. Art, Attack
 * and Defence read the values a CardInnerLayout shows rather than the model.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.FenviFen;
using TMPro;
using UnityEngine;
using Xunit;

public class LevelTests : SceneTest
{
    static string Art(CardScript card) => card.GetComponent<CardInnerLayout>().image.sprite.name;
    static string Attack(CardScript card) => card.GetComponent<CardInnerLayout>().offense.text;
    static string Defence(CardScript card) => card.GetComponent<CardInnerLayout>().defense.text;

    [Fact]
    public void LevelSetsUpFromItsData()
    {
        // The save file is written before the scene loads, giving the Man knowledge step 1, which
        // is why his art starts as Man lore 1.
        var save = new GameSaveModel();
        save.CardKnowledge.Add(new KnowladgeSaveDto { KnowladgeName = "Man", LevelReached = 1 });
        File.WriteAllText(Path.Combine(folder, GameController.SaveFileName), JsonUtility.ToJson(save, true));

        Load("Level");

        Assert.Equal("Drive both wolves from the clearing.", Find<TextMeshProUGUI>("Task").text);
        // Nine tiles make the 3×3 grid.
        Assert.Equal(9, Object.FindObjectsOfType<GridTile>().Length);
        var man = Card("Man");
        AssertOn(Tile(0, 0), man);
        Assert.Equal(("1", "3", "Man lore 1"), (Attack(man), Defence(man), Art(man)));
        // Player and enemy cards get different image tints: the Man one colour, both wolves
        // another.
        Assert.Equal(new Color(0.4f, 0.7f, 1), man.GetComponent<CardInnerLayout>().image.color);
        var wolves = Object.FindObjectsOfType<CardScript>().Where(c => c.Instance.CardData == Content.Wolf).ToList();
        AssertOn(Tile(0, 2), wolves[0]);
        AssertOn(Tile(2, 2), wolves[1]);
        Assert.All(wolves, w => Assert.Equal(new Color(1, 0.4f, 0.3f), w.GetComponent<CardInnerLayout>().image.color));
        // The hand is compared in order: Fire, Shaman, Totem.
        Assert.Equal(new[] { "Fire", "Shaman", "Totem" }, Hand.Select(c => c.Instance.CardData.name));
        // Only (0,1), beside the Man, and the free first-row tiles (1,0) and (2,0) are offered;
        // (0,0) is taken.
        Assert.Equal(new[] { (0, 1), (1, 0), (2, 0) }, Object.FindObjectsOfType<GridTile>().Where(t => t.Available).Select(t => (t.X, t.Y)));
    }

    [Fact]
    public void PlayingACardPutsItOnAnAllowedTileAndCombines()
    {
        Load("Level");
        var played = new List<string>();
        Find<SFXManager>().OnEffectStart += (s, record) => played.Add(record.Name);
        var fire = Card("Fire");
        var shaman = Card("Shaman");

        // A tile click with no card selected places nothing.
        Click(Tile(1, 0));
        Assert.Null(Game[1, 0]);
        var handler = Find<RaycastHandlerScript>();
        var heard = 0;
        System.EventHandler<CardScript> listener = (s, c) => heard++;
        // One listener counts enter, exit and click events; three are heard while it is
        // subscribed, and the Fire click after unsubscribing adds none.
        handler.OnEnter += listener; handler.OnExit += listener; handler.OnClick += listener;
        Click(shaman);
        Do("exit card: Shaman");
        handler.OnEnter -= listener; handler.OnExit -= listener; handler.OnClick -= listener;
        Click(fire);
        Assert.Equal(3, heard);
        // Selecting Fire moves the outline off the Shaman.
        Assert.True(fire.outline.On);
        Assert.False(shaman.outline.On);
        // Hovering (0,1), named by its instance id, with Fire selected lights the attack highlight
        // on (1,2) but not on (2,2).
        Do("enter " + Tile(0, 1).gameObject.GetInstanceID());
        Assert.True(Tile(1, 2).attackHiglight.gameObject.activeSelf);
        Assert.False(Tile(2, 2).attackHiglight.gameObject.activeSelf);
        // (1,1) is not allowed, so Fire stays in hand.
        Click(Tile(1, 1));
        Assert.Null(Game[1, 1]);
        Assert.Contains(fire, Hand);

        Click(Tile(0, 1));

        Assert.Same(Content.Fire, Game[0, 1].CardData);
        Assert.DoesNotContain(fire, Hand);
        AssertOn(Tile(0, 1), fire);
        // Once Fire is placed the combination shows on the layouts: the Man's attack text and
        // Fire's defence text both read 2, and the warm sound plays.
        Assert.Equal(("2", "2"), (Attack(Card("Man")), Defence(fire)));
        Assert.Contains("warm", played);
    }

    [Fact]
    public void EndTurnKillsRevivesAndRunsOutLifespans()
    {
        Load("Level");
        var game = Game;
        // First End turn with the Shaman at (1,0): the Man's shown defence drops from 3 to 1 while
        // the Shaman's stays 3.
        Click(Card("Shaman"));
        Click(Tile(1, 0));
        Do("click End turn");
        Assert.Equal(("1", "3"), (Defence(Card("Man")), Defence(Card("Shaman"))));
        Click(Card("Fire"));
        Click(Tile(1, 1));

        // Second End turn: the wolf at (0,2) dies into the dead pack and comes back as a hand card
        // the player can place, and Fire's lifespan is 1.
        Do("click End turn");

        Assert.Null(game[0, 2]);
        Assert.Contains(game.DeadPack, c => c.CardData == Content.Wolf);
        var wolf = Hand.Single(c => c.Instance.CardData == Content.Wolf);
        Assert.Equal(1, game[1, 1].ActualLiveSpan);
        Click(wolf);
        Click(Tile(0, 1));
        Assert.Same(wolf.Instance, game[0, 1]);
        AssertOn(Tile(0, 1), wolf);

        // Third End turn: Fire's lifespan runs out, the wolf at (2,2) is gone too, and with no
        // wolves left the scene turns to WinScene.
        Do("click End turn");

        Assert.Null(game[1, 1]);
        Assert.Contains(game.DeadPack, c => c.CardData == Content.Fire);
        Assert.Null(game[2, 2]);
        Assert.Equal("WinScene", Host.Scene);
    }

    [Fact]
    public void WinMarksTheSaveAndLossListsItsReasons()
    {
        Load("Level");
        // WinClearing plays the level to a win; the save then marks Clearing finished.
        WinClearing();

        Assert.Equal("WinScene", Host.Scene);
        Assert.True(GameController.LoadSave().Levels.Single(l => l.LevelName == "Clearing").LevelFinished);

        Host.LoadScene("Level");
        Host.Run(3);
        // Reloading and ending two turns without playing any card leads to LossScene, listing all
        // three reasons in this order.
        Do("click End turn", "click End turn");

        Assert.Equal("LossScene", Host.Scene);
        Assert.Equal(new[] { "the man fell", "the man is no longer yours", "you failed to fullfil the level task" }, InitByLevelData.lossReasons);
    }

    [Fact]
    public void HoveringACardShowsItsLoreAndAReachedStepSwapsItsArt()
    {
        Load("Level");
        // Hover lore lines: bold name, description, a bold Combinations heading and the
        // combination text.
        Do("enter card: Man");
        Assert.Equal(new[] { "<b>Man</b>", "A man of the tribe.", "<b>Combinations:</b>", "Man warms himself by the fire." },
            Find<KnowladgesShower>().GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text));

        // After an End turn and a fresh hover, the Man's reached step gives the lore 1 art and an
        // extra lore line.
        Do("click End turn", "exit card: Man", "enter card: Man");

        Assert.Equal("Man lore 1", Art(Card("Man")));
        Assert.Contains("He keeps the fire and the tribe's stories.", Find<KnowladgesShower>().GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text));

        var man = Card("Man").GetComponent<CardInnerLayout>();
        var scale = man.transform.localScale;
        // Runs the card's animations back to back, including two overlapping texture swaps; once
        // they have run on, the scale is back where it started and exactly one child image named
        // image remains.
        man.ChangingDefense(1, man.cardScript.Instance);
        Host.Run(0.1f);
        man.Attacked(0.4f);
        man.SwapTexture(man.cardScript.Instance, Game.CardKnowledge[Content.Man], 1);
        man.SwapTexture(man.cardScript.Instance, Game.CardKnowledge[Content.Man], 1);
        Host.Run(2);
        Assert.Equal(scale, man.transform.localScale);
        Assert.Single(man.GetComponentsInChildren<UnityEngine.UI.Image>(), i => i.name == "image");
        man.UpdateProperties(Game.CardKnowledge[Content.Man], 1);
        Host.Run(0.1f);
        // Dying after a properties update also leaves just one image.
        man.Die(1);
        Host.Step();
        Assert.Single(man.GetComponentsInChildren<UnityEngine.UI.Image>(), i => i.name == "image");
    }
}
