/*
 * Builds the game's data in static fields: five cards, two combinations, two levels and the sound
 * list. Each object is made with ScriptableObject.CreateInstance and filled in as an asset file
 * would be. Card and Combination attach behaviour as listeners on the objects' UnityEvents. Card
 * chooses by the card's name, and Combination by whether the basic card is Man. Static
 * initializers run in the order they are written, so every card field must come before Cards,
 * Combinations and the levels, which read them. Texture, Sprite and Clip make blank 64x64 art and
 * silent mono clips.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.FenviFen;
using Assets.FenviFen.Enums;
using UnityEngine;

/// <summary>
/// The game's content, made as an author makes it in the editor's asset files: cards,
/// combinations, levels and sounds, with blank placeholder art and sounds.
/// </summary>
public static class Content
{
    /// <summary>
    /// Arguments in order: name, type, element, attack, defence, effect area, priority in hand,
    /// then the lore texts, one knowledge step per text; Man gets attack 1 and defence 3.
    /// </summary>
    public static readonly CardData Man = Card("Man", CardType.Basic, Element.None, 1, 3, EffectAreaType.Cross, 0,
        "A man of the tribe.", "He keeps the fire and the tribe's stories.");
    /// <summary>
    /// The Wolf case in Card widens this card's area by setting EffectAreaSize to 2 after the
    /// Forward area is set.
    /// </summary>
    public static readonly CardData Wolf = Card("Wolf", CardType.Basic, Element.None, 2, 2, EffectAreaType.Forward, 3,
        "A grey wolf.", "The pack hunts what strays from the fire.");
    /// <summary>
    /// Fire's case in Card also gives it a LifeSpan of 2 and the "burn" sound.
    /// </summary>
    public static readonly CardData Fire = Card("Fire", CardType.Element, Element.Fire, 2, 1, EffectAreaType.Squere, 1,
        "A fire that burns out.", "It keeps the wolves away, for a while.");
    public static readonly CardData Shaman = Card("Shaman", CardType.Special, Element.None, 0, 2, EffectAreaType.None, 2,
        "A shaman who speaks to the dead.", "He calls back what the night took.");
    /// <summary>
    /// Totem must be initialized before Combinations, whose Wolf and Shaman combination replaces a
    /// card with it; its first lore text is one string joined from three parts.
    /// </summary>
    public static readonly CardData Totem = Card("Totem", CardType.Special, Element.Earth, 1, 2, EffectAreaType.DiagonalCross, 4,
        "A carved totem, cut from the oldest tree of the clearing. Every elder added a mark of their own: " +
        "the first fire, the wolf that followed the hunters home, the shaman who listened to the dead. " +
        "Children are told not to touch it after dark.",
        "Its spirit stands with those beside it.");

    /// <summary>
    /// The list is in a different order from the fields above; LevelScene hands it to
    /// GameController.CardData.
    /// </summary>
    public static readonly List<CardData> Cards = new List<CardData> { Man, Fire, Shaman, Wolf, Totem };

    /// <summary>
    /// Each entry pairs a basic card with an effect card, and Combination picks its listeners from
    /// the basic card.
    /// </summary>
    public static readonly List<CombinationData> Combinations = new List<CombinationData>
    {
        Combination("Man and Fire", Man, Fire, "Man warms himself by the fire.", "The fire gives strength to those who tend it."),
        Combination("Wolf and Shaman", Wolf, Shaman, "The shaman speaks to the wolf.", "The wolf's spirit becomes a totem."),
    };

    /// <summary>
    /// A tutorial level, then the final one.
    /// </summary>
    public static readonly LevelData Clearing = ClearingLevel();
    /// <summary>
    /// Map lays one point per entry of Levels in this order and links each point to the next, so
    /// Clearing comes first and Den second.
    /// </summary>
    public static readonly LevelData Den = DenLevel();
    public static readonly List<LevelData> Levels = new List<LevelData> { Clearing, Den };

    /// <summary>
    /// Each (name, seconds) pair becomes an SFXRecord with a silent clip of that length; "howl" at
    /// 1.2 s gives 52920 samples. The names match the sound strings set on cards, combinations and
    /// levels.
    /// </summary>
    public static readonly List<SFXRecord> Sounds = new[]
    {
        ("kill_card", 0.4f), ("bite", 0.3f), ("burn", 0.3f), ("spirit", 0.5f), ("grow", 0.3f), ("warm", 0.4f),
        ("howl", 1.2f), ("step1", 0.25f), ("step2", 0.25f), ("click", 0.1f),
    }.Select(s => new SFXRecord { Name = s.Item1, AudioClip = Clip(s.Item1, s.Item2) }).ToList();

    /// <summary>
    /// Each call makes a new texture named after its argument, so no two callers share one.
    /// </summary>
    public static Texture2D Texture(string name) => new Texture2D(64, 64) { name = name };

    /// <summary>
    /// The sprite covers the whole 64x64 texture, with its pivot at the centre, at 64 pixels per
    /// unit.
    /// </summary>
    public static Sprite Sprite(string name) => UnityEngine.Sprite.Create(Texture(name), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f), 64);

    /// <summary>
    /// The sample count is seconds times 44100, truncated: 0.25 s gives 11025 samples, and the 600
    /// s clips give 26,460,000.
    /// </summary>
    public static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    /// <summary>
    /// Step i waits exactly i for both its minimum and its maximum, so a two-text lore waits 0 and
    /// then 1. Each step gets its own texture named from the owner and i.
    /// </summary>
    static List<KnowledgeStepDefinition> Lore(string name, string[] texts) => texts.Select((text, i) => new KnowledgeStepDefinition
    {
        Text = text,
        MinimalWait = i,
        MaximalWait = i,
        KnowladgeRuneTexture = Texture($"{name} lore {i}"),
    }).ToList();

    /// <summary>
    /// Fields are set first, then the area is recalculated, then the switch adds per-card effects;
    /// any other name gets no listeners.
    /// </summary>
    static CardData Card(string name, CardType type, Element element, float attack, float defence, EffectAreaType area,
        int priorityInHand, params string[] lore)
    {
        var card = ScriptableObject.CreateInstance<CardData>();
        card.name = name;
        card.CardType = type;
        card.Element = element;
        card.AttackPower = attack;
        card.DefencePower = defence;
        card.EffectAreaType = area;
        card.PriorityInHand = priorityInHand;
        card.RuneTexture = Texture(name + " rune");
        card.KnowladgeBase = Lore(name, lore);
        // Runs once the area type is set; the Wolf case repeats it after changing EffectAreaSize.
        card.RecalculateEffectArea();
        // The lambdas capture the local card, so each listener acts on the card it was made for.
        switch (name)
        {
            case "Man":
                card.AttackEffects.AddListener(() => card.BasicAttack(1));
                break;
            case "Wolf":
                card.EffectAreaSize = 2;
                card.RecalculateEffectArea();
                card.BasicAttackSound = "bite";
                card.AttackEffects.AddListener(() => card.BasicAttack(1));
                break;
            case "Fire":
                card.LifeSpan = 2;
                card.BasicAttackSound = "burn";
                card.AttackEffects.AddListener(() => card.BasicAttack(1));
                break;
            case "Shaman":
                // The Shaman's special effects revive a random card and raise its defence over
                // time; its attack effect only advances its lore.
                card.AttackPriority = 1;
                card.SpecialAttackSound = "spirit";
                card.SpecialEffects.AddListener(() => card.ReviveRandomCard(1));
                card.SpecialEffects.AddListener(() => card.GainDefenceOverTime(1));
                card.AttackEffects.AddListener(card.ProgressKnowladgeBase);
                break;
            // Totem gets three special effects and a BasicAttack of 2, where Man, Wolf and Fire
            // use 1.
            case "Totem":
                card.SpecialAttackSound = "grow";
                card.SpecialEffects.AddListener(() => card.IncreseNeighbourDefence(1));
                card.SpecialEffects.AddListener(() => card.IncreseNeighbourAttack(1));
                card.SpecialEffects.AddListener(() => card.GainAttackOverTime(1));
                card.AttackEffects.AddListener(() => card.BasicAttack(2));
                break;
        }
        return card;
    }

    /// <summary>
    /// Man and Fire: the man's attack and the fire's defence rise. Wolf and Shaman: the wolf
    /// becomes a totem.
    /// </summary>
    static CombinationData Combination(string name, CardData basic, CardData effect, params string[] lore)
    {
        // Listeners run in the order they are added, so the power change comes before the lore
        // step.
        var combination = ScriptableObject.CreateInstance<CombinationData>();
        combination.name = name;
        combination.BasicCard = basic;
        combination.EffectCard = effect;
        combination.KnowladgeBase = Lore(name, lore);
        // Compares references with the shared Man field; any other basic card, here only Wolf,
        // takes the else branch.
        if (basic == Man)
        {
            // Man's attack rises by 1 and his lore advances; the fire's defence rises by 1 and
            // "warm" plays.
            combination.UpdateBasicCard.AddListener(() => combination.ChangePowerBy(1));
            combination.UpdateBasicCard.AddListener(combination.ProgressKnowladgeBase);
            combination.UpdateEffectCard.AddListener(() => combination.ChangeDefenceBy(1));
            combination.UpdateEffectCard.AddListener(() => combination.TriggerSoundEffect("warm"));
        }
        else
        {
            // The basic card is replaced with Totem; the Totem field is read when the event fires.
            combination.UpdateBasicCard.AddListener(() => combination.ReplaceWithCard(Totem));
            combination.UpdateEffectCard.AddListener(combination.ProgressKnowladgeBase);
            combination.UpdateEffectCard.AddListener(() => combination.TriggerSoundEffect("spirit|grow"));
        }
        return combination;
    }

    /// <summary>
    /// The message is both the asset name and the success message. A null card is used for checks
    /// that look only at whether a cell is empty.
    /// </summary>
    static LevelCondition Condition(int x, int y, CardData card, string message)
    {
        var condition = ScriptableObject.CreateInstance<LevelCondition>();
        condition.name = message;
        condition.Coords = new Vector2Int(x, y);
        condition.Card = card;
        condition.ConditionSuccessMessage = message;
        return condition;
    }

    /// <summary>
    /// Each layout entry is (x, y, card, player), and player true marks a card as the player's.
    /// </summary>
    static LevelData Level(string name, int width, int height, params (int x, int y, CardData card, bool player)[] layout)
    {
        var level = ScriptableObject.CreateInstance<LevelData>();
        level.name = name;
        level.GridSize = new Vector2Int(width, height);
        foreach (var (x, y, card, player) in layout)
        {
            level.DefaultLayout.Add(new DefaultLayoutPositionDto { Coord = new Vector2Int(x, y), Card = card, IsPlayer = player });
        }
        // Called only after GridSize and DefaultLayout are both set.
        level.RegenerateGrid();
        return level;
    }

    /// <summary>
    /// Drive off both wolves; the man must not fall.
    /// </summary>
    static LevelData ClearingLevel()
    {
        // On a 3x3 grid, the player's Man starts at (0,0), and enemy wolves start at (0,2) and
        // (2,2).
        var level = Level("Clearing", 3, 3, (0, 0, Man, true), (0, 2, Wolf, false), (2, 2, Wolf, false));
        // Man is not in this hand, unlike in Den.
        level.PlayerCards = new List<CardData> { Fire, Shaman, Totem };
        level.LevelStartMessage = "Drive both wolves from the clearing.";
        level.LevelWinMessage = "The clearing is safe.";
        level.LevelLossMessage = "The wolves took the clearing.";
        level.BeforeLevelMessage = "Wolves circle the clearing.";
        level.AfterLevelMessage = "The clearing is quiet now.";
        level.LossSoundEffect = "howl";
        // Every one of the four checks must hold. The west wolf's cell may hold no enemy card, the
        // east cell no Wolf, and (0,0) must hold the player's Man and not be empty.
        level.WinLogic = ResolutionLogic.AllConditions;
        var westWolf = Condition(0, 2, Wolf, "the west wolf is gone");
        var eastWolf = Condition(2, 2, Wolf, "the east wolf is gone");
        var man = Condition(0, 0, Man, "the man stands");
        var manCell = Condition(0, 0, null, "the man's place is held");
        level.WinCondition.AddListener(() => level.IsNotEnemyCard(westWolf));
        level.WinCondition.AddListener(() => level.IsNotCard(eastWolf));
        level.WinCondition.AddListener(() => level.IsPlayerCard(man));
        level.WinCondition.AddListener(() => level.IsNotEmpty(manCell));
        // Any one check ends the level: (0,0) empty, not the player's Man, holding a Wolf, or
        // holding an enemy Man.
        level.LossLogic = ResolutionLogic.AnyCondition;
        var manFell = Condition(0, 0, null, "the man fell");
        var manLost = Condition(0, 0, Man, "the man is no longer yours");
        var wolfInCamp = Condition(0, 0, Wolf, "a wolf took the man's place");
        var enemyMan = Condition(0, 0, Man, "the man turned against you");
        level.LossCondition.AddListener(() => level.IsEmpty(manFell));
        level.LossCondition.AddListener(() => level.IsNotPlayerCard(manLost));
        level.LossCondition.AddListener(() => level.IsCard(wolfInCamp));
        level.LossCondition.AddListener(() => level.IsEnemyCard(enemyMan));
        return level;
    }

    /// <summary>
    /// Reach the den, drive off a wolf or turn one into a totem; lost when the man falls while the
    /// den's wolf stands.
    /// </summary>
    static LevelData DenLevel()
    {
        // On a 4x3 grid the den's wolf is at (3,2). The den cell (2,2) starts empty between it and
        // the other wolf.
        var level = Level("Den", 4, 3, (0, 0, Man, true), (0, 2, Wolf, false), (3, 2, Wolf, false));
        level.PlayerCards = new List<CardData> { Man, Fire, Shaman, Totem };
        level.LevelStartMessage = "Reach the den, or drive off one of its wolves.";
        level.LevelWinMessage = "The den is yours.";
        level.LevelLossMessage = "The pack held the den.";
        level.BeforeLevelMessage = "The wolves' den lies ahead.";
        level.AfterLevelMessage = "The tribe rests by the den.";
        level.LossSoundEffect = "howl";
        // One check is enough to win: any card at (2,2), a player Totem at (0,2), no enemy card at
        // (3,2), or no Wolf at (0,2).
        level.WinLogic = ResolutionLogic.AnyCondition;
        var den = Condition(2, 2, null, "you reached the den");
        var spirit = Condition(0, 2, Totem, "the wolf became a totem");
        var denWolf = Condition(3, 2, Wolf, "the den's wolf is gone");
        var guard = Condition(0, 2, Wolf, "the guarding wolf is gone");
        level.WinCondition.AddListener(() => level.IsNotEmpty(den));
        level.WinCondition.AddListener(() => level.IsPlayerCard(spirit));
        level.WinCondition.AddListener(() => level.IsNotEnemyCard(denWolf));
        level.WinCondition.AddListener(() => level.IsNotCard(guard));
        // All four must hold for a loss. If the man at (0,0) dies while an enemy Wolf still holds
        // (3,2), (0,0) is empty and not the player's Man, and (3,2) is a Wolf and an enemy card.
        level.LossLogic = ResolutionLogic.AllConditions;
        var manFell = Condition(0, 0, null, "the man fell");
        var manLost = Condition(0, 0, Man, "the man is no longer yours");
        var wolfStands = Condition(3, 2, Wolf, "the den's wolf still stands");
        // A separate Condition at the same cell as wolfStands, so each loss check carries its own
        // message.
        var wolfHunts = Condition(3, 2, Wolf, "the den's wolf still hunts");
        level.LossCondition.AddListener(() => level.IsEmpty(manFell));
        level.LossCondition.AddListener(() => level.IsNotPlayerCard(manLost));
        level.LossCondition.AddListener(() => level.IsCard(wolfStands));
        level.LossCondition.AddListener(() => level.IsEnemyCard(wolfHunts));
        return level;
    }
}
