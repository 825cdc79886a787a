/*
 * Builds the level scene in code, linking its components by direct field references rather than by
 * lookups. GameController holds the content's cards and combinations. InitByLevelData gets the
 * Clearing level. EffectSolver, CardMoving and GridInitialCardPlacement share the same grid, hand,
 * card creator and controller. The tile and card prefabs come from Host.Prefab builders that nest
 * images, texts and outlines. Private serialized fields are filled by reflection through Set.
 */
using System.Collections.Generic;
using Assets.FenviFen.Enums;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Given to every card prefab as its friendly and enemy colours.
    /// </summary>
    static readonly Color friendly = new Color(0.4f, 0.7f, 1);
    static readonly Color enemy = new Color(1, 0.4f, 0.3f);

    /// <summary>
    /// The level scene: the board, the hand, the effects and the lore panel. InitByLevelData is
    /// made before GridCreator, which starts at the same order and reads the grid size it sets.
    /// </summary>
    static void Level()
    {
        MainCamera();
        var background = Image("Background", null, 0, 0, 1920, 1080, new Color(0.3f, 0.3f, 0.3f));
        // The same background image is later given to the solver along with backroundFreezeColor.
        background.gameObject.AddComponent<ImageFlickerRandomizer>();
        var game = Make<GameController>("GameController");
        game.CardData = Content.Cards;
        game.CombinationData = Content.Combinations;
        var init = Make<InitByLevelData>("InitByLevelData");
        init.gameController = game;
        // The scene is built with Clearing as its level data.
        init.data = Content.Clearing;
        init.taskText = Text("Task", null, 0, 480, 1200, 60);

        // The grid rect is 760x560 around (0,80). The corner at (380,280) is half of that size,
        // placing rightTop at the rect's top-right corner.
        var grid = Make<GridCreator>("Grid", null, 0, 80, 760, 560);
        grid.rightTop = Make("Grid corner", grid.transform, 380, 280).transform;
        grid.tileObject = TilePrefab();
        grid.gameController = game;

        // A new SFXManager holding its own copy of Content.Sounds.
        var sfx = Sounds();
        var knowledge = Make<KnowladgesShower>("Lore");
        knowledge.transform.localPosition = new Vector3(720, 60);
        knowledge.gameController = game;
        knowledge.image = Image("Lore panel", knowledge.transform, 0, 0, 400, 300, new Color(0.9f, 0.85f, 0.7f));
        // The collider matches the 400x300 panel so the whole panel takes pointer input.
        knowledge.image.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(400, 300);
        knowledge.textSize = 24;
        knowledge.margin = 10;
        knowledge.textColor = new Color(0.1f, 0.1f, 0.1f);

        var creator = Make<CardsCreator>("CardsCreator");
        creator.cardPrefab = CardPrefab();
        creator.knowledge = knowledge;
        creator.gameController = game;

        // The hand sits near the bottom of the 1920x1080 layout, and its cards fan between -20 and
        // 20 degrees.
        var hand = Make<HandDeckController>("Hand", null, 0, -430);
        hand.MinAngle = -20;
        hand.MaxAngle = 20;
        hand.BaseRadius = 300;
        hand.MaximalBaseSpace = 8;

        var moving = Make<CardMoving>("CardMoving");
        var solver = Make<EffectSolver>("EffectSolver");
        moving.hand = hand;
        moving.gameController = game;
        moving.effectSolver = solver;
        // The hand's raycast handler; the same component goes into solver.disableOnUse below.
        moving.handMouseHandler = hand.GetComponent<RaycastHandlerScript>();
        moving.grid = grid;
        moving.moveSpeed = 1500;
        // Grid and moving refer to each other, so this back-reference is set only once both exist.
        grid.moving = moving;

        var initHand = Make<InitHand>("InitHand");
        initHand.gameController = game;
        initHand.hand = hand;
        initHand.cardsCreator = creator;

        var endTurn = Make<SpriteRenderer>("End turn", null, 720, -400, 200, 80);
        endTurn.sprite = Content.Sprite("end turn");
        // The collider matches the 200x80 sprite; clicking the Button calls moving.EndTurn.
        endTurn.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(200, 80);
        solver.endTurnButton = endTurn.gameObject.AddComponent<Button>();
        solver.endTurnButton.onClick.AddListener(moving.EndTurn);
        endTurn.gameObject.AddComponent<EndTurn>();
        var hint = Image("End turn hint", null, 720, -330, 60, 60);
        var blink = hint.gameObject.AddComponent<Blink>();
        blink.blinkColor = new Color(1, 0.9f, 0.2f);
        // The blinking hint is limited to the Clearing level and is what the solver activates on
        // first play.
        blink.onlyIfIn = new List<Assets.FenviFen.LevelData> { Content.Clearing };

        solver.cardsCreator = creator;
        solver.hand = hand;
        solver.disableOnUse = new List<RaycastHandlerScript> { moving.handMouseHandler };
        solver.gameController = game;
        solver.gridCreator = grid;
        solver.sfxManager = sfx;
        solver.activateOnFirstPlay = blink;
        solver.background = background;
        solver.backroundFreezeColor = new Color(0.15f, 0.15f, 0.15f);
        solver.fromDeadToHandStartingPos = Make("Dead pack", null, -720, -400).transform;
        solver.finalLevels = new List<Assets.FenviFen.LevelData> { Content.Den };
        solver.defaultParticles = Particles("Particles");
        // Only Fire has its own particles record; defaultParticles is a separate renderer.
        solver.elementParticles = new List<ParticlesRecord> { new ParticlesRecord { element = Element.Fire, render = Particles("Fire particles") } };
        solver.combinationUnderShadow = Host.Prefab(() => Image("Combination shadow", null, 0, 0, 100, 100, new Color(1, 0.9f, 0.5f, 0.6f)));
        solver.audioSource = solver.gameObject.AddComponent<AudioSource>();
        // A 600 s silent clip, with its volume read from SFXManager.MusicVolume once, when the
        // scene is built.
        solver.audioSource.clip = Content.Clip("level ambience", 600);
        solver.audioSource.volume = SFXManager.MusicVolume;

        var tip = Text("Tutorial tip", null, 0, -230, 900, 40, "Select a card, then an allowed tile; then end your turn.");
        // The tutorial tip is marked not to show when Den is loaded.
        tip.gameObject.AddComponent<DestroyMeIfLoaded>().doNotShowIfLoaded = new List<Assets.FenviFen.LevelData> { Content.Den };

        var placement = Make<GridInitialCardPlacement>("InitialPlacement");
        placement.gridCreator = grid;
        placement.gameController = game;
        placement.effectSolver = solver;
        placement.cardsCreator = creator;
        placement.moveSpeed = 1500;
        // New cards start at half scale from the deck position at (-720,400).
        placement.initScale = new Vector2(0.5f, 0.5f);
        placement.initPos = Make("Deck", null, -720, 400).transform;
    }

    /// <summary>
    /// The particle object is placed at y 2000. Its private "particles" field is set by reflection
    /// to a ParticleSystem on the same object.
    /// </summary>
    static ParticlesRenderEffect Particles(string name)
    {
        var go = Make(name, null, 0, 2000);
        Set(go.AddComponent<ParticlesRenderEffect>(), "particles", go.AddComponent<ParticleSystem>());
        return go.GetComponent<ParticlesRenderEffect>();
    }

    /// <summary>
    /// Every outline shares the one outlineMaterial through its private _material field. Cards pass
    /// createAsChild true, tiles false.
    /// </summary>
    static OutlineImaged Outline(GameObject on, Image image, bool createAsChild)
    {
        var outline = on.AddComponent<OutlineImaged>();
        outline.image = image;
        outline.createAsChild = createAsChild;
        Set(outline, "_material", outlineMaterial);
        return outline;
    }

    static GridTile TilePrefab() => Host.Prefab(() =>
    {
        // A 100x100 tile with grey and green states and a 90x90 red attack highlight, hidden until
        // turned on.
        var image = Image("tile", null, 0, 0, 100, 100);
        var tile = image.gameObject.AddComponent<GridTile>();
        tile.image = image;
        tile.unselectable = new Color(0.5f, 0.5f, 0.5f);
        tile.unselectableSprite = Content.Sprite("tile");
        tile.selectable = new Color(0.6f, 1, 0.6f);
        tile.selectableSprite = Content.Sprite("tile allowed");
        tile.attackHiglight = Image("attack area", image.transform, 0, 0, 90, 90, new Color(1, 0.3f, 0.3f, 0.5f));
        tile.attackHiglight.gameObject.SetActive(false);
        Outline(image.gameObject, image, false);
        return tile;
    });

    /// <summary>
    /// A card: background, art, attack, defence and lifespan numbers, lifespan pips and particles,
    /// each a child of the card.
    /// </summary>
    static CardInnerLayout CardPrefab() => Host.Prefab(() =>
    {
        // cardScript is looked up on the card's own object, the one that holds CardInnerLayout.
        var card = Make<CardInnerLayout>("card", null, 0, 0, 100, 100);
        card.cardScript = card.GetComponent<CardScript>();
        card.friendlyColor = friendly;
        card.enemyColor = enemy;
        card.background = Image("background", card.transform, 0, 0, 100, 100);
        card.image = Image("image", card.transform, 0, 5, 70, 70);
        card.offense = Text("attack", card.transform, -35, -40, 30, 30);
        card.offense.tag = "offenseIndicator";
        card.defense = Text("defence", card.transform, 35, -40, 30, 30);
        card.defense.tag = "defenseIndicator";
        card.lifespan = Text("lifespan", card.transform, 35, 40, 30, 30);
        // Three hidden pips, placed at the same spot as the lifespan number and added to
        // lifespanImages in order.
        for (int i = 0; i < 3; i++)
        {
            var pip = Image($"lifespan {i}", card.transform, 35, 40, 20, 20);
            pip.gameObject.SetActive(false);
            card.lifespanImages.Add(pip);
        }
        // The particles image spans the whole 100x100 card.
        card.particlesImage = Make<RawImage>("particles", card.transform, 0, 0, 100, 100);
        Outline(card.gameObject, card.background, true);
        return card;
    });
}
