/*
 * Holds the board state of one level and applies player moves to it. The state is a
 * coordinate-keyed board, a table deck queue, an unordered player hand and a dead pile. Initialize
 * must run first: it builds the board from the level layout, fills the hand, builds the
 * combination lookup and restores knowledge progress from the JSON save. Each move method mutates
 * this state and returns EffectResult records describing what happened, and placing or removing a
 * card also applies or revokes combinations with its neighbours. Evaluate then resolves defence,
 * special effects, attacks and life spans, moves dead cards to the dead pile and rewrites the save
 * file, marking the level finished on a win.
 */
using System;
using Assets.FenviFen;
using Assets.FenviFen.Enums;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// A key with a null value is an empty playable cell, and a coordinate that is not a key is off
    /// the board, which is what IsAllowedCoord tests.
    /// </summary>
    private Dictionary<Vector2Int, CardInstance> _data = new Dictionary<Vector2Int, CardInstance>();
    /// <summary>
    /// DrawCard takes cards from the front of this queue.
    /// </summary>
    private Queue<CardInstance> _tableDeck = new Queue<CardInstance>();
    /// <summary>
    /// Being a set, the hand holds each card at most once and has no order of its own, so display
    /// order comes from OrderInHand, which CalculateOrder assigns.
    /// </summary>
    private HashSet<CardInstance> _playerHand = new HashSet<CardInstance>();
    /// <summary>
    /// Evaluate fills this with the cards it removes from the board.
    /// </summary>
    private List<CardInstance> _deadPack = new List<CardInstance>();
    
    /// <summary>
    /// Each definition gets one progress record, created in Initialize and written to the save by
    /// CreateNewSave.
    /// </summary>
    private Dictionary<CombinationData, KnowledgeCombinationDataRecord> _combinationKnowledge = new Dictionary<CombinationData, KnowledgeCombinationDataRecord>(0);
    private Dictionary<CardData, KnowledgeCardDataRecord> _cardKnowledge = new Dictionary<CardData, KnowledgeCardDataRecord>(0);

    /// <summary>
    /// LoadSave and StoreSave keep this file under Application.persistentDataPath.
    /// </summary>
    public static readonly string SaveFileName = "save.json";

    public bool Initialized;

    /// <summary>
    /// OnValidate sorts this list by PriorityInHand, then by name, and Initialize creates one
    /// knowledge record per entry.
    /// </summary>
    [SerializeField] 
    public List<CardData> CardData;
    
    [SerializeField]
    public List<CombinationData> CombinationData;
    
    /// <summary>
    /// Both indexers throw KeyNotFoundException for a coordinate off the board and return null for
    /// an empty cell.
    /// </summary>
    public CardInstance this[Vector2Int coord] => _data[coord];
    public CardInstance this[int x, int y] => _data[new Vector2Int(x,y)];
    /// <summary>
    /// Initialize copies this from the level, and UpdateCombinations uses it as the bounds filter
    /// for neighbours.
    /// </summary>
    public Vector2Int GridSize;
    private LevelData levelData;
    
    /// <summary>
    /// Must be called once before any other member, because the Add calls on the board, the
    /// knowledge dictionaries and the combination map throw ArgumentException on a repeated key,
    /// including on a second call.
    /// </summary>
    public void Initialize(LevelData levelData)
    {
        this.levelData = levelData;
        levelData.RegenerateGrid();
        
        foreach (var item in levelData.DefaultLayout)
        {
            // A layout entry with no card still adds its coordinate, so the cell exists but is
            // empty.
            if(item.Card != null)
                _data.Add(item.Coord, CardToInstance(item.Card, item.Coord, item.IsPlayer));
            else
                _data.Add(item.Coord, null);
        }
        
        foreach (var item in levelData.PlayerCards)
        {
            // Hand cards get default coordinates and, through the default argument of
            // CardToInstance, player ownership.
            _playerHand.Add(CardToInstance(item, default));
        }
        
        CalculateOrder();
        GridSize = levelData.GridSize;
        
        
        // Prepare runs before the mapped lookups below are read, and a missing or unreadable save
        // gives a fresh model.
        GameSaveModel save = LoadSave();
        save.Prepare();

        foreach (var item in CardData)
        {
            // Card records take their wait from the second knowledge entry (index 1), while
            // combinations below use the first; with fewer than two entries the wait falls back to
            // int.MaxValue.
            var nextStep = item.KnowladgeBase.Count > 1 ? item.KnowladgeBase[1] : null;
            CardKnowledge.Add(item, new KnowledgeCardDataRecord()
            {
                Key = item, 
                CurrentCycles = 0, 
                NextStepIn = nextStep != null ? UnityEngine.Random.Range(nextStep.MinimalWait, nextStep.MaximalWait) : int.MaxValue, 
                Progression = 0
            });

            // Saved progress is matched by asset name, so a renamed CardData asset starts at
            // progression 0, and cycles and the next wait always start fresh.
            if (save.CardKnowladgeMapped.ContainsKey(item.name))
            {
                CardKnowledge[item].Progression = save.CardKnowladgeMapped[item.name].LevelReached;
            }
        }
        
        foreach (var item in CombinationData)
        {
            // The map is keyed by (BasicCard, EffectCard), and UpdateCombinations looks up both
            // orderings of a neighbouring pair in it.
            _combinationMap.Add((item.BasicCard, item.EffectCard), item);
            
            var nextStep = item.KnowladgeBase.FirstOrDefault();
            CombinationKnowledge.Add(item, new KnowledgeCombinationDataRecord()
            {
                Key = item, 
                CurrentCycles = 0, 
                NextStepIn = nextStep != null ? UnityEngine.Random.Range(nextStep.MinimalWait, nextStep.MaximalWait) :  int.MaxValue, 
                Progression = 0
            });

            if (save.CombinationKnowladgeMapped.ContainsKey(item.name))
            {
                CombinationKnowledge[item].Progression = save.CombinationKnowladgeMapped[item.name].LevelReached;
            }
        }
    }

    /// <summary>
    /// Знание комбинаций
    /// </summary>
    public Dictionary<CombinationData, KnowledgeCombinationDataRecord> CombinationKnowledge => _combinationKnowledge;

    /// <summary>
    /// Знание карт
    /// </summary>
    public Dictionary<CardData, KnowledgeCardDataRecord> CardKnowledge => _cardKnowledge;

    /// <summary>
    /// The level's win conditions decide the result, and CreateNewSave also runs this check after
    /// every Evaluate.
    /// </summary>
    public bool TestWin(out List<LevelCondition> usedConditions)
    {
        return levelData.EvaluateWin(this, out usedConditions);
    }
    
    /// <summary>
    /// Quest conditions are checked first, so a quest loss is reported even while player men
    /// remain.
    /// </summary>
    public LossReason TestIsLoss(out List<LevelCondition> usedConditions)
    {
        if (levelData.EvaluateLoss(this, out usedConditions))
            return LossReason.Quest;

        // Only player-owned board cards whose CardData asset is named exactly "Man" are counted,
        // so cards in hand do not count.
        var currentMen = _data.Values.Count(x => x != null && x.IsPlayer && x.CardData.name == "Man");

        if (currentMen == 0)
            return LossReason.DeadMan;
        
        return LossReason.NotLoss;
    }

    /// <summary>
    /// Размер колоды в "столе"
    /// </summary>
    public int TableDeckSize => _tableDeck.Count;
    /// <summary>
    /// Размер колоды игрока
    /// </summary>
    public int PlayerHandSize => _playerHand.Count;
    /// <summary>
    /// Карты игрока, отсортированные согласно их правилам отображения
    /// </summary>
    public List<CardInstance> PlayerHand => _playerHand.OrderBy(x => x.OrderInHand).ToList();
    /// <summary>
    /// Карты которые умерли во время игры
    /// </summary>
    public List<CardInstance> DeadPack => _deadPack;
    
    /// <summary>
    /// Переместить карту в игровое пространство
    /// </summary>
    public List<EffectResult> MoveFromHand(CardInstance card, Vector2Int to)
    {
        // Every refused move returns this empty list, so callers cannot tell a refusal apart from
        // a move with no effects.
        List<EffectResult> hist = new List<EffectResult>();
        
        // Ход не выполняется, если:
        // 1: Этой карты нету в руке, но мы пытаемся с нее сделать ход
        // 2: Пытаемся засунуть ее не в игровое поле
        // 3: В клетке куда пытаемся передвинуть уже есть карта
        if(!_data.ContainsKey(to) ||
           !_playerHand.Contains(card))
            return hist;
        
        if (_data[to] != null)
            return hist;

        // Row and adjacency rules are applied here, and a refusal at this stage is logged as an
        // error.
        if (!CanMoveFromHand(to))
        {
            Debug.LogError($"Move from hand to '{to}' is not allowed!");
            return hist;
        }
        
        // The card must be in the cell before UpdateCombinations runs, since that method reads the
        // placed card from _data. The hand is not reordered, and the remaining OrderInHand values
        // keep their relative order.
        _data[to] = card;
        _data[to].Coords = to;
        _playerHand.Remove(card);
        
        // Нет расчета декащей, он будет в evaluate
        hist.AddRange(UpdateCombinations(UpdateCombinationsMode.Add, to));
        
        return hist;
    }

    /// <summary>
    /// Example: with a player card at (2,0), placing at (2,1) is allowed if ToNeigbours of (2,1)
    /// yields (2,0). Above row 0, a cell whose neighbours are all empty or not player-owned is
    /// refused.
    /// </summary>
    public bool CanMoveFromHand(Vector2Int to)
    {
        if (!IsAllowedCoord(to))
            return false;
        
        if (_data[to] != null)
            return false;

        // В первый ряд карту можно положить куда угодно
        if (to.y == 0) 
            return true;
        
        // IsAllowedCoord is checked first so that off-board neighbours are skipped instead of
        // throwing in the _data lookup.
        return to.ToNeigbours().Any(v => IsAllowedCoord(v) && _data[v] != null && _data[v].IsPlayer);
    }

    /// <summary>
    /// Every board cell is checked, each with its own neighbour scan.
    /// </summary>
    public List<Vector2Int> AllowedPositionForMoveFromHand()
    {
        return _data.Where(x => x.Value == null && CanMoveFromHand(x.Key)).Select(x => x.Key).ToList();
    }

    /// <summary>
    /// Unlike the other move methods, a refused move here returns null rather than an empty list.
    /// </summary>
    public List<EffectResult> MoveToHand(CardInstance card, Vector2Int from)
    {
        List<EffectResult> hist = new List<EffectResult>();

        if (!_data.ContainsKey(from) || _playerHand.Contains(card))
            return null;

        if (_data[from] == null)
            return null;

        // Combinations are revoked while the card is still in its cell, because UpdateCombinations
        // reads it from _data and would hit a null card if the cell were cleared first.
        hist.AddRange(UpdateCombinations(UpdateCombinationsMode.Remove, from));
        // The coordinates are reset to default, the same as for cards dealt straight into the
        // hand.
        _data[from].Coords = default;
        _data[from] = null;
        // The card argument is what gets added to the hand and reported, and the hand is then
        // reordered.
        _playerHand.Add(card);

        CalculateOrder();

        // The OrderInHand in this record is 0, while the card's real slot is set on the card by
        // CalculateOrder.
        hist.Add(new EffectResult()
        {
            AffectedCard = card,
            From = from,
            To = default,
            Type = EffectResultType.MoveFromBoardToHand,
            OrderInHand = 0
        });
        
        return hist;
    }

    /// <summary>
    /// Переместить карту с лесенки на лесенку, если это разрешено правилами
    /// </summary>
    public List<EffectResult> Move(Vector2Int from, Vector2Int to)
    {
        List<EffectResult> hist = new List<EffectResult>();
        
        // Only two things are checked here: that the source holds a card and that the target is an
        // empty board cell.
        if(!_data.ContainsKey(from) || 
           !_data.ContainsKey(to))
            return hist;

        if(_data[from] == null ||
           _data[to] != null)
            return hist;
        
        // Combinations are revoked at the old cell, the card is moved, then they are applied at
        // the new cell; each step reads the card from _data, so this order matters.
        hist.AddRange(UpdateCombinations(UpdateCombinationsMode.Remove, from));
        
        _data[to] = _data[from];
        _data[to].Coords = to;
        _data[from] = null;
        
        hist.AddRange(UpdateCombinations(UpdateCombinationsMode.Add, to));
        
        return hist;
    }

    /// <summary>
    /// Взять карту из колоды (из "стола" в колоду игрока)
    /// </summary>
    public List<EffectResult> DrawCard()
    {
        List<EffectResult> hist = new List<EffectResult>();
        
        // An empty deck is not an error, and an empty list is returned.
        if(TableDeckSize == 0)
            return hist;
        
        // The earliest enqueued card is drawn first.
        var card = _tableDeck.Dequeue();
        _playerHand.Add(card);
        CalculateOrder();

        hist.Add(new EffectResult()
        {
            AffectedCard = card,
            From = default,
            To = default,
            Type = EffectResultType.DrawCard,
            OrderInHand = 0
        });
        
        return hist;
    }
    
    /// <summary>
    /// Расчет результата после хода игрока (боевка и тп)
    /// </summary>
    public List<EffectResult> Evaluate()
    {
        List<EffectResult> effects = new List<EffectResult>();
        // Every phase shares this list, and RemoveDeadKeys moves each listed cell's card to
        // DeadPack. The snapshot below orders cards by Owner descending, then by ascending
        // AttackPriority, before building the dictionary that all phases iterate.
        List<Vector2Int> keysToBeRemoved = new List<Vector2Int>();
        
        // Непустые клетки, отсортированные по владельцу и приоритету атаки
        var cards = _data
            .Where(x => x.Value != null)
            .OrderByDescending(x => x.Value.Owner)
            .ThenBy(x => x.Value.CardData.AttackPriority)
            .ToDictionary(x => x.Key, y => y.Value);
        
        
        // The key list is never cleared, so keys from earlier phases are visited again, but the
        // null check turns those repeats into no-ops. The card is also removed from cards so later
        // phases skip it.
        void RemoveDeadKeys()
        {
            foreach (var key in keysToBeRemoved)
            {
                if (_data[key] != null)
                {
                    DeadPack.Add(_data[key]);
                    _data[key] = null;
                    cards.Remove(key);
                }
            }
        }
        
        // 0. Прединициализация
        // устраняем карты, у которых не осталось защиты
        (Vector2Int key, CardInstance value) SplitPair(KeyValuePair<Vector2Int, CardInstance> coordCardPair)
            => (coordCardPair.Key, coordCardPair.Value);
        
        // The loop runs over a copy because RemoveDeadKeys changes cards.
        foreach (var coordCardPair in cards.ToList())
        {
            var (key, value) = SplitPair(coordCardPair);
            
            // Cards already at zero defence or below die before any card attacks.
            if (value.ActualDefencePower <= 0)
            {
                effects.Add(new EffectResult()
                {
                    AffectedCard = value, 
                    Type = EffectResultType.UnknownOutOfDefence, 
                    From = key
                });
                
                keysToBeRemoved.Add(key);
            }
        }
        
        // Убиваем карты
        RemoveDeadKeys();

        
        // Расчет боевки и спец свойств карт
        foreach (var coordCardPair in cards.ToList())
        {
            var (key, value) = SplitPair(coordCardPair);
            
            // The loop runs over a copy because RemoveDeadKeys removes entries mid-loop, and this
            // check skips cards already killed by an earlier card in the loop.
            if(_data[key] == null) continue;

            // A special card runs its special effect first, and the dead are removed at once so
            // its attack and later cards see the updated board.
            if (value.CardData.CardType == CardType.Special)
            {
                var res = value.CardData.EvaluateSpecial(value, this);
                effects.AddRange(res);
                keysToBeRemoved.AddRange(GetDeadCards(res));
                RemoveDeadKeys();
            }

            // The special effect may have killed this card, so it is checked again before it
            // attacks.
            if (_data[key] == null) continue;
            
            var eres = value.CardData.EvaluateAttack(value, this);
            effects.AddRange(eres);
            keysToBeRemoved.AddRange(GetDeadCards(eres));
            RemoveDeadKeys();
        }
        
        // Конец хода, конец эффекта, иссекает жизнь карт которые без бесконечного
        // действия
        foreach (var coordCardPair in cards
                     .ToList()
                     .Where(x => x.Value.ActualLiveSpan != float.PositiveInfinity))
        {
            var (key, value) = SplitPair(coordCardPair);
            
            // Cards killed in combat are already gone from cards, and this check guards any other
            // cleared cell.
            if(_data[key] == null) continue;
            
            // Example: a LifeSpan of 2 reports LifeSpanUpdated at 1 after this turn, then
            // LifeSpanOut at 0 on the next turn, when the card is removed. Cards with infinite
            // span are filtered out above and never age.
            value.ActualLiveSpan--;

            if (value.ActualLiveSpan > 0)
            {
                effects.Add(
                    new EffectResult()
                    {
                        AffectedCard = value,
                        From = key,
                        Type = EffectResultType.LifeSpanUpdated
                    });
            }
            else
            {
                effects.Add(
                    new EffectResult()
                    {
                        AffectedCard = value,
                        From = key,
                        Type = EffectResultType.LifeSpanOut
                    });
                
                keysToBeRemoved.Add(key);
            }
        }
        
        // Убиваем карты
        RemoveDeadKeys();
        
        // Every evaluated turn rewrites the save file with the current knowledge and, on a win,
        // the finished level.
        CreateNewSave(save: null, store: true);
        
        return effects;
    }

    /// <summary>
    /// Only the two death types are collected, so their From must be set, because reading Value of
    /// an empty nullable throws InvalidOperationException.
    /// </summary>
    public List<Vector2Int> GetDeadCards(List<EffectResult> res)
    {
        List<Vector2Int> toRemove = new();
        
        foreach (var r in res)
        {
            switch (r.Type)
            {
                case EffectResultType.UnknownOutOfDefence:
                case EffectResultType.DeadByBasicAttack:
                    toRemove.Add(r.From.Value);
                    break;
            }
        }
        
        return toRemove;
    }

    /// <summary>
    /// Slots 0 to n-1 are assigned by PriorityInHand, then by name. Example: A (priority 1), B
    /// (priority 2) and C (priority 1) get A=0, C=1, B=2.
    /// </summary>
    public void CalculateOrder()
    {
        int i = 0;
        foreach (var item in _playerHand.OrderBy(x => x.CardData.PriorityInHand).ThenBy(x => x.CardData.name))
        {
            item.OrderInHand = i;
            i++;
        }
    }

    /// <summary>
    /// Add maps to Apply when a card arrives, and Remove maps to Revoke when it leaves.
    /// </summary>
    public enum UpdateCombinationsMode
    {
        Add,
        Remove
    }

    /// <summary>
    /// Обновить комбинации карт вокруг карты с координатами
    /// </summary>
    public List<EffectResult> UpdateCombinations(UpdateCombinationsMode mode, Vector2Int value)
    {
        List<EffectResult> effects = new List<EffectResult>();

        // The card at value must be present. Neighbours are kept within GridSize, empty cells are
        // dropped, and those sharing the card's Owner come first, because true sorts before false
        // in descending order.
        List<Vector2Int> subCoords = value.ToNeigbours()
            .Where(v => v.x >= 0 && v.x < GridSize.x 
                      && v.y >= 0 && v.y < GridSize.y)
            .Where(v => _data[v] != null)
            .OrderByDescending(v => _data[value].Owner == _data[v].Owner)
            .ToList();
        
        var direction = mode switch
        {
            UpdateCombinationsMode.Add => Direction.Apply,
            UpdateCombinationsMode.Remove => Direction.Revoke,
            _ => throw new ArgumentOutOfRangeException(nameof(mode))
        };
        
        foreach (var coord in subCoords)
        {
            // Both orderings are tried, so the card at value can be the basic or the effect card;
            // if the map holds both pairs, one neighbour triggers two evaluations.
            var main = (_data[value].CardData, _data[coord]?.CardData);
            var sub = (_data[coord]?.CardData, _data[value].CardData);

            var comb = _combinationMap.GetValueOrDefault(main);
            // A combination fires only when the card at value is player-owned. The neighbour is
            // then made player-owned in either mode, and an UpdateOwn result is reported.
            if (comb != null && _data[value].IsPlayer)
            {
                effects.Add(new EffectResult()
                {
                    From = value, To = coord, Type = EffectResultType.IsCombination
                });
                
                var res = comb.Evaluate(_data[value], _data[coord], this, direction);
                effects.AddRange(res);
                
                if (_data[value].IsPlayer)
                    _data[coord].IsPlayer = _data[value].IsPlayer;
                
                effects.Add(new EffectResult()
                {
                    AffectedCard = _data[coord],
                    From = _data[value].Coords,
                    To = _data[coord].Coords,
                    Type = EffectResultType.UpdateOwn
                });
            }
            
            comb = _combinationMap.GetValueOrDefault(sub);
            if (comb != null && _data[value].IsPlayer)
            {
                effects.Add(new EffectResult()
                {
                    From = value, To = coord, Type = EffectResultType.IsCombination
                });
                
                var res = comb.Evaluate(_data[coord], _data[value], this, direction);
                effects.AddRange(res);
                
                if (_data[value].IsPlayer)
                    _data[coord].IsPlayer = _data[value].IsPlayer;
                
                effects.Add(new EffectResult()
                {
                    AffectedCard = _data[coord],
                    From = _data[value].Coords,
                    To = _data[coord].Coords,
                    Type = EffectResultType.UpdateOwn
                });
            }
        }
        
        return effects;
    }

    /// <summary>
    /// Initialize fills this map, and a missing pair yields null through GetValueOrDefault.
    /// </summary>
    private Dictionary<(CardData main, CardData sub), CombinationData> _combinationMap = new();

    public bool IsAllowedCoord(Vector2Int coord) => _data.ContainsKey(coord);

    /// <summary>
    /// The set ignores cards already in the hand, and the order is recalculated once after all
    /// adds.
    /// </summary>
    public void AddToHand(List<CardInstance> cards)
    {
        foreach (var card in cards)
        {
            _playerHand.Add(card);
        }
        
        CalculateOrder();
    }
    
    /// <summary>
    /// A missing file gives a fresh model. Reading and parsing sit inside the try, so their errors
    /// are logged and also replaced by a fresh model.
    /// </summary>
    public static GameSaveModel LoadSave()
    {
        string path = Path.Combine(Application.persistentDataPath, SaveFileName);

        if (!File.Exists(path)) return new GameSaveModel();
        
        try
        {
            return JsonUtility.FromJson<GameSaveModel>(File.ReadAllText(path));
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return new GameSaveModel();
        }
    }
    
    /// <summary>
    /// The whole file is overwritten, and write errors are not caught here.
    /// </summary>
    public void StoreSave(GameSaveModel data)
    {
        File.WriteAllText(Path.Combine(Application.persistentDataPath, SaveFileName),
            JsonUtility.ToJson(data, prettyPrint: true));
    }
    
    /// <summary>
    /// Without a save argument, the save on disk is loaded first so entries for other levels are
    /// kept, while both knowledge lists are replaced wholesale. With store set to false, nothing is
    /// written.
    /// </summary>
    public GameSaveModel CreateNewSave(GameSaveModel save = null, bool store = true)
    {
        if (save == null)
        {
            save = LoadSave();
        }
        
        save.CombinationKnowledge = CombinationKnowledge.Select(x => new KnowladgeSaveDto()
        {
            KnowladgeName = x.Key.name,
            LevelReached = x.Value.Progression
        }).ToList();
            
        save.CardKnowledge = CardKnowledge.Select(x => new KnowladgeSaveDto()
        {
            KnowladgeName = x.Key.name,
            LevelReached = x.Value.Progression
        }).ToList();
        
        if (TestWin(out var usedConditions))
        {
            // Prepare runs before LevelsMapped is read; an existing entry for this level is
            // updated, otherwise a new one is appended.
            save.Prepare();
            
            if (save.LevelsMapped.ContainsKey(levelData.name))
            {
                save.LevelsMapped[levelData.name].LevelFinished = true;
            }
            else
            {
                save.Levels.Add(new LevelSaveDto()
                {
                    LevelName = levelData.name,
                    LevelFinished = true,
                });
            }
        }

        if (store)
        {
            StoreSave(save);
        }
        
        return save;
    }

    
    /// <summary>
    /// The actual stats start as copies of the CardData base values, and player defaults to true.
    /// </summary>
    public static CardInstance CardToInstance(CardData cardData, Vector2Int coords, bool player = true)
    {
        return new CardInstance()
        {
            ActualAttackPower = cardData.AttackPower,
            ActualDefencePower = cardData.DefencePower,
            ActualLiveSpan = cardData.LifeSpan,
            CardData = cardData,
            LockedPosition = false,
            OrderInHand = 0,
            Coords = coords,
            IsPlayer = player
        };
    }
    
    /// <summary>
    /// Unity calls this in the editor when serialized values load or change. It keeps both lists
    /// sorted, so Initialize registers combinations in Priority order and cards in hand order.
    /// </summary>
    private void OnValidate()
    {
        CombinationData = CombinationData
            .OrderBy(x => x.Priority)
            .ToList();
        
        CardData = CardData
            .OrderBy(x => x.PriorityInHand)
            .ThenBy(x => x.name)
            .ToList();
    }
}
