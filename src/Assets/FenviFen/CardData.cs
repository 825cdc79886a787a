/*
 * Defines a card type as an asset that holds base stats, an effect-area shape and inspector-wired
 * UnityEvents, and turns those events into lists of EffectResult records. EvaluateSpecial and
 * EvaluateAttack store the acting CardInstance, the GameController and a fresh result list in
 * fields, then invoke SpecialEffects or AttackEffects. The listeners call the public methods in
 * the Special and Attack regions, which change card stats on the board and append results. Because
 * that state lives on the shared asset, those methods only work during an evaluation call, and
 * evaluations must not overlap. RecalculateEffectArea derives the EffectArea offsets from
 * EffectAreaType and EffectAreaSize.
 */
using Assets.FenviFen;
using Assets.FenviFen.Enums;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.FenviFen
{
    public class CardData : ScriptableObject
    {
        [Header("Card definition")]
        public CardType CardType;
        public Element Element;
        public Texture2D RuneTexture;
        public int PriorityInHand;

        [Header("Statistics")]
        public float AttackPower;

        [Tooltip("Defence/Persistence")]
        public float DefencePower;

        /// <summary>
        /// Offsets are relative to the card's own cell, and list order matters because BasicAttack
        /// strikes the first matching cells in this order. RecalculateEffectArea fills the list for
        /// every type except Custom, which keeps hand-entered values.
        /// </summary>
        [SerializeField, Tooltip("Relative coordinets to card")] private List<Vector2Int> EffectArea;

        [Tooltip("Attack priority for calculation or attack order")]
        public float AttackPriority;

        [SerializeField] public List<KnowledgeStepDefinition> KnowladgeBase;

        [Tooltip("Number of rounds on the board until it is destroyed. Use infinity to create persistent card")]
        public float LifeSpan = float.PositiveInfinity;

        [Header("Attack settings")]
        public EffectAreaType EffectAreaType = EffectAreaType.Squere;

        [Tooltip("TODO")] public int EffectAreaSize = 1;

        [Header("SoundEffects")]
        public string BasicAttackSound;
        public string SpecialAttackSound;

        [Header("Effects")]
        public UnityEvent SpecialEffects;

        public UnityEvent AttackEffects;

        /// <summary>
        /// Per-evaluation state set by EvaluateSpecial and EvaluateAttack and read by every effect
        /// method below; it is not serialized, so it holds nothing until an evaluation binds it.
        /// </summary>
        [HideInInspector] private CardInstance evalCard;

        [HideInInspector] private GameController gameController;

        [HideInInspector] private List<EffectResult> result;

        public List<Vector2Int> GetEffectArea()
        {
            // Returns a copy, so callers can change the list without altering the asset's stored
            // offsets.
            return new List<Vector2Int>(EffectArea);
        }

        /// <summary>
        /// Unity calls this in the editor when the asset loads or an inspector value changes;
        /// InteractiveSettings runs only when validation passes.
        /// </summary>
        private void OnValidate()
        {
            if (ValidateCard()) InteractiveSettings();
        }

        private bool ValidateCard()
        {
            var result = true;
            // None and Custom do not use EffectAreaSize, so only the generated shapes reject a
            // negative size; the error is only logged, and the value stays as entered.
            if (EffectAreaType != EffectAreaType.None && EffectAreaType != EffectAreaType.Custom &&
                EffectAreaSize < 0)
            {
                Debug.LogError("Value 'EffectAreaSize' should be non negative integer");
                result = false;
            }

            return result;
        }

        private void InteractiveSettings()
        {
        }

        public List<EffectResult> EvaluateSpecial(CardInstance a, GameController game)
        {
            // A new list and fresh bindings before Invoke mean each listener appends to this
            // call's results only; a list returned earlier is not touched by later evaluations.
            result = new List<EffectResult>();
            gameController = game;
            evalCard = a;
            SpecialEffects.Invoke();
            return result;
        }

        #region Special

        /// <summary>
        /// Revives up to count random cards from the dead pack into the hand. Ordering by a fresh
        /// random key per card shuffles the pack, and Take copes with a count larger than the pack
        /// (all cards revived) or zero (none). Knowledge of the acting card progresses once in
        /// every case, and each revived card gets an optional audio result followed by its move
        /// result.
        /// </summary>
        public void ReviveRandomCard(int count)
        {
            var toRevive = gameController.DeadPack.OrderBy(x => Random.Range(0.0f, 1f))
                .Take(count).Select(x => GameController.CardToInstance(x.CardData, default)).ToList();
            gameController.AddToHand(toRevive);
            result.AddIfNotNull(gameController.CardKnowledge[evalCard.CardData].Progress());

            // Results are built after AddToHand, so OrderInHand and Coords are read as each
            // revived card holds them after joining the hand.
            foreach (var card in toRevive)
            {
                if (!string.IsNullOrEmpty(SpecialAttackSound))
                    result.Add(new EffectResult() {Type = EffectResultType.PlayAudio, AudioKey = SpecialAttackSound});
                result.Add(new EffectResult
                {
                    AffectedCard = card,
                    From = card.Coords,
                    To = null,
                    Type = EffectResultType.MoveFromDeadPackToHand, OrderInHand = card.OrderInHand
                });
            }
        }

        /// <summary>
        /// Adds value to the defence of each friendly card on a neighbouring cell. Knowledge
        /// progresses once before the loop, even if no neighbour qualifies. IsAllowedCoord is
        /// checked first so the indexer is only used on valid cells, and Coords.Value throws if the
        /// acting card has no board position.
        /// </summary>
        public void IncreseNeighbourDefence(float value)
        {
            result.AddIfNotNull(gameController.CardKnowledge[evalCard.CardData].Progress());
            foreach (var coord in evalCard.Coords.Value.ToNeigbours())
            {
                if (gameController.IsAllowedCoord(coord) && gameController[coord] != null &&
                    gameController[coord].Owner == evalCard.Owner)
                {
                    if (!string.IsNullOrEmpty(SpecialAttackSound)) result.Add(new EffectResult()
                        {Type = EffectResultType.PlayAudio, AudioKey = SpecialAttackSound});
                    gameController[coord].ActualDefencePower += value;
                    result.Add(new EffectResult
                    {
                        AffectedCard = gameController[coord],
                        From = coord,
                        To = coord,
                        Type = EffectResultType.UpdateDefenceValue
                    });
                }
            }
        }

        /// <summary>
        /// Same flow as IncreseNeighbourDefence, but it raises attack and emits UpdateAttackValue;
        /// one optional audio result precedes each affected neighbour.
        /// </summary>
        public void IncreseNeighbourAttack(float value)
        {
            result.AddIfNotNull(gameController.CardKnowledge[evalCard.CardData].Progress());
            foreach (var coord in evalCard.Coords.Value.ToNeigbours())
            {
                if (gameController.IsAllowedCoord(coord) && gameController[coord] != null &&
                    gameController[coord].Owner == evalCard.Owner)
                {
                    if (!string.IsNullOrEmpty(SpecialAttackSound)) result.Add(new EffectResult()
                        {Type = EffectResultType.PlayAudio, AudioKey = SpecialAttackSound});

                    gameController[coord].ActualAttackPower += value;
                    result.Add(new EffectResult
                    {
                        AffectedCard = gameController[coord],
                        From = coord,
                        To = coord,
                        Type = EffectResultType.UpdateAttackValue
                    });
                }
            }
        }

        /// <summary>
        /// Adds value once per call to the acting card's own defence; any growth across rounds
        /// comes from repeated evaluations, not from this method.
        /// </summary>
        public void GainDefenceOverTime(float value)
        {
            result.AddIfNotNull(gameController.CardKnowledge[evalCard.CardData].Progress());
            evalCard.ActualDefencePower += value;
            if (!string.IsNullOrEmpty(SpecialAttackSound))
                result.Add(new EffectResult()
                    {Type = EffectResultType.PlayAudio, AudioKey = SpecialAttackSound});
            result.Add(new EffectResult
            {
                AffectedCard = evalCard,
                From = evalCard.Coords,
                To = evalCard.Coords,
                Type = EffectResultType.UpdateDefenceValue
            });
        }

        /// <summary>
        /// Attack counterpart of GainDefenceOverTime, with the same per-call increment and result
        /// order.
        /// </summary>
        public void GainAttackOverTime(float value)
        {
            result.AddIfNotNull(gameController.CardKnowledge[evalCard.CardData].Progress());
            evalCard.ActualAttackPower += value;
            if (!string.IsNullOrEmpty(SpecialAttackSound))
                result.Add(new EffectResult()
                    {Type = EffectResultType.PlayAudio, AudioKey = SpecialAttackSound});
            result.Add(new EffectResult
            {
                AffectedCard = evalCard,
                From = evalCard.Coords,
                To = evalCard.Coords,
                Type = EffectResultType.UpdateAttackValue
            });
        }

        #endregion

        /// <summary>
        /// Same binding steps as EvaluateSpecial, but it runs the AttackEffects listeners.
        /// </summary>
        public List<EffectResult> EvaluateAttack(CardInstance a, GameController game)
        {
            result = new List<EffectResult>();
            gameController = game;
            evalCard = a;
            AttackEffects.Invoke();
            return result;
        }

        #region Attack

        /// <summary>
        /// Deals the acting card's attack to up to attackCount enemy cards in its effect area. With
        /// a zero or negative count, or no positive attack, it returns before any knowledge
        /// progress.
        /// </summary>
        public void BasicAttack(int attackCount)
        {
            if (attackCount <= 0) return;
            if (evalCard.ActualAttackPower <= 0) return;
            // Offsets come from the acting instance's CardData, are multiplied by its Owner value
            // and added to its position: offset (0,1), owner 1 and position (2,3) target (2,4).
            // Only allowed, occupied cells held by another owner pass, and Take keeps the first
            // attackCount of them in EffectArea order.
            foreach (var toEval in evalCard.CardData.EffectArea.Select(x => x * evalCard.Owner + evalCard.Coords.Value)
                         .Where(x => gameController.IsAllowedCoord(x) && gameController[x] != null &&
                                     gameController[x].Owner != evalCard.Owner).Take(attackCount))
            {
                if (!string.IsNullOrEmpty(BasicAttackSound))
                    result.Add(new EffectResult() {Type = EffectResultType.PlayAudio, AudioKey = BasicAttackSound});
                result.Add(new EffectResult
                {
                    AffectedCard = gameController[toEval],
                    From = evalCard.Coords,
                    To = gameController[toEval].Coords,
                    Type = EffectResultType.BasicAttackDamage
                });
                // Attacker and target knowledge both progress once per hit, so hitting three cards
                // progresses the attacker three times.
                result.AddIfNotNull(gameController.CardKnowledge[evalCard.CardData].Progress());
                result.AddIfNotNull(gameController.CardKnowledge[gameController[toEval].CardData].Progress());
                // Defence can go negative: attack 3 against defence 2 leaves -1 and adds
                // DeadByBasicAttack. This method does not remove the card from the board, and the
                // damage result above is added before this subtraction.
                gameController[toEval].ActualDefencePower -= evalCard.ActualAttackPower;
                if (gameController[toEval].ActualDefencePower <= 0)
                    result.Add(new EffectResult
                    {
                        AffectedCard = gameController[toEval],
                        From = gameController[toEval].Coords,
                        To = gameController[toEval].Coords,
                        Type = EffectResultType.DeadByBasicAttack
                    });
            }
        }

        /// <summary>
        /// Lets a listener progress the acting card's knowledge without any other effect.
        /// </summary>
        public void ProgressKnowladgeBase()
        {
            result.AddIfNotNull(gameController.CardKnowledge[evalCard.CardData].Progress());
        }

        #endregion

        /// <summary>
        /// Rebuilds EffectArea from EffectAreaType and EffectAreaSize; Custom and any type not
        /// listed leave the list unchanged.
        /// </summary>
        [ContextMenu("Recalculate effect area")]
        public void RecalculateEffectArea()
        {
            switch (EffectAreaType)
            {
                case EffectAreaType.None:
                    EffectArea = new List<Vector2Int>();
                    break;
                // Square covers every cell within EffectAreaSize on both axes except the centre,
                // (2s+1)^2-1 cells. Size 1 gives 8 offsets from (-1,-1) to (1,1), ordered by x and
                // then by y.
                case EffectAreaType.Squere:
                    EffectArea = new List<Vector2Int>();
                    for (var x = -EffectAreaSize; x <= EffectAreaSize; x++)
                    for (var y = -EffectAreaSize; y <= EffectAreaSize; y++)
                    {
                        if (x == 0 && y == 0) continue;
                        EffectArea.Add(new Vector2Int(x, y));
                    }

                    break;
                // Cross covers 4s cells on the two axes; size 2 gives
                // (-2,0),(0,-2),(-1,0),(0,-1),(1,0),(0,1),(2,0),(0,2).
                case EffectAreaType.Cross:
                    EffectArea = new List<Vector2Int>();
                    for (var v = -EffectAreaSize; v <= EffectAreaSize; v++)
                    {
                        if (v == 0) continue;
                        EffectArea.Add(new Vector2Int(v, 0));
                        EffectArea.Add(new Vector2Int(0, v));
                    }

                    break;
                // Diagonal cross adds four diagonal cells per step starting at distance 1, so 4s
                // cells in total.
                case EffectAreaType.DiagonalCross:
                    EffectArea = new List<Vector2Int>();
                    for (var v = 1; v <= EffectAreaSize; v++)
                    {
                        EffectArea.Add(new Vector2Int(v, v));
                        EffectArea.Add(new Vector2Int(v, -v));
                        EffectArea.Add(new Vector2Int(-v, v));
                        EffectArea.Add(new Vector2Int(-v, -v));
                    }

                    break;
                // Forward covers s cells straight along +y, and BasicAttack's Owner multiplication
                // decides which board direction that becomes.
                case EffectAreaType.Forward:
                    EffectArea = new List<Vector2Int>();
                    for (var y = 1; y <= EffectAreaSize; y++)
                    {
                        EffectArea.Add(new Vector2Int(0, y));
                    }

                    break;
            }
        }
    }
}
