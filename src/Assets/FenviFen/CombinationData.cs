/*
 * Describes what happens when an effect card and a basic card combine, as an asset with two
 * inspector-wired UnityEvents. Evaluate stores both card instances, the game and a direction. It
 * then runs UpdateBasicCard with the basic card as target, runs UpdateEffectCard with the effect
 * card as target, and returns the collected EffectResult list. The listener methods act on
 * whichever card is the current target, and Direction.Apply or Direction.Revoke decides whether a
 * change is added or taken back. Knowledge requests are only flagged during the events and are
 * progressed afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.FenviFen
{
    /// <summary>
    /// Defines defined or general combination of two cards
    /// </summary>
    public class CombinationData : ScriptableObject
    {
        [Header("Source"), SerializeField, Tooltip("Effect card - the card thas will become source of change")]
        public CardData EffectCard;

        [SerializeField, Tooltip("Basic card - the card thas will become target of change")]
        public CardData BasicCard;

        [Tooltip("Priority value")] public float Priority;

        [Header("Result")]
        [Tooltip(
            "List of acctions to execute for basic card. Use selfreference as starting point and select method and argument")]
        public UnityEvent UpdateBasicCard;

        [Tooltip(
            "List of acctions to execute for effect card. Use selfreference as starting point and select method and argument")]
        public UnityEvent UpdateEffectCard;

        [Tooltip("Knowladge base collected for this combination of cards"), SerializeField]
        public List<KnowledgeStepDefinition> KnowladgeBase;

        #region Private

        /// <summary>
        /// The card the running listener changes, chosen by target; any target other than Basic or
        /// Effect throws.
        /// </summary>
        private CardInstance ActiveCard
        {
            get
            {
                switch (target)
                {
                    case CartTarget.Basic:
                        return cardBasic;
                    case CartTarget.Effect:
                        return cardEffect;
                    default:
                        throw new NotImplementedException();
                }
            }
        }

        private CardInstance InActiveCard
        {
            get
            {
                switch (target)
                {
                    case CartTarget.Basic:
                        return cardEffect;
                    case CartTarget.Effect:
                        return cardBasic;
                    default:
                        throw new NotImplementedException();
                }
            }
        }

        private CardInstance cardBasic;
        private CardInstance cardEffect;
        private GameController gameController;
        private List<EffectResult> result;
        private Direction direction;
        private CartTarget target;

        /// <summary>
        /// Set by ProgressKnowladgeBase, so knowledge progresses at most once per card per
        /// evaluation, however often listeners request it.
        /// </summary>
        private bool cardBasicProgressKnowedge;
        private bool cardEffectProgressKnowedge;

        #endregion

        #region EvaluateMethods

        public List<EffectResult> Evaluate(CardInstance basic, CardInstance effect, GameController game, Direction dir)
        {
            result = new List<EffectResult>();
            gameController = game;
            cardBasic = basic;
            cardEffect = effect;
            direction = dir;
            cardBasicProgressKnowedge = false;
            cardEffectProgressKnowedge = false;
            // Order is fixed: the basic listeners run, and their stat changes are in place, before
            // the effect listeners run.
            target = CartTarget.Basic;
            UpdateBasicCard.Invoke();
            target = CartTarget.Effect;
            UpdateEffectCard.Invoke();
            // Knowledge is keyed by this asset's BasicCard and EffectCard, not by the instances'
            // current CardData, so it still counts for the defined pair after ReplaceWithCard.
            if (cardBasicProgressKnowedge)
            {
                result.AddIfNotNull(gameController.CardKnowledge[BasicCard].Progress());
            }

            if (cardEffectProgressKnowedge)
            {
                result.AddIfNotNull(gameController.CardKnowledge[EffectCard].Progress());
            }
            return result;
        }

        #region CreateResult

        public void ProgressKnowladgeBase()
        {
            switch (target)
            {
                case CartTarget.Basic:
                    cardBasicProgressKnowedge = true;
                    break;
                case CartTarget.Effect:
                    cardEffectProgressKnowedge = true;
                    break;
            }
        }

        /// <summary>
        /// Adds the audio result straight away, so its place in the list follows listener order,
        /// whatever the target or direction.
        /// </summary>
        public void TriggerSoundEffect(string key)
        {
            result.Add(new EffectResult { Type = EffectResultType.PlayAudio, AudioKey = key });
        }

        /// <summary>
        /// Apply adds value and Revoke subtracts it, so revoking with the same argument restores
        /// the attack; the update result is emitted in either case.
        /// </summary>
        public void ChangePowerBy(int value)
        {
            switch (direction)
            {
                case Direction.Apply:
                    ActiveCard.ActualAttackPower += value;
                    break;
                case Direction.Revoke:
                    ActiveCard.ActualAttackPower -= value;
                    break;
            }

            result.Add(new EffectResult
            {
                AffectedCard = ActiveCard,
                From = ActiveCard.Coords,
                To = ActiveCard.Coords,
                Type = EffectResultType.UpdateAttackValue
            });
        }

        /// <summary>
        /// Unlike ChangePowerBy, these results report the effect card's position as From, whichever
        /// card is active.
        /// </summary>
        public void ChangeDefenceBy(int value)
        {
            switch (direction)
            {
                case Direction.Apply:
                    ActiveCard.ActualDefencePower += value;
                    result.Add(new EffectResult
                    {
                        AffectedCard = ActiveCard,
                        From = cardEffect.Coords,
                        To = ActiveCard.Coords,
                        Type = EffectResultType.UpdateDefenceValue
                    });
                    break;
                case Direction.Revoke:
                    ActiveCard.ActualDefencePower -= value;
                    // Defence at zero or below first removes the card's combinations through
                    // UpdateCombinations, and those results are appended before
                    // UnknownOutOfDefence. For example, defence 3 revoked by 5 gives -2 and takes
                    // this branch.
                    if (ActiveCard.ActualDefencePower <= 0)
                    {
                        result.AddRange(gameController.UpdateCombinations(GameController.UpdateCombinationsMode.Remove,
                            ActiveCard.Coords.Value));
                        result.Add(new EffectResult
                            { AffectedCard = ActiveCard, From = cardEffect.Coords, To = ActiveCard.Coords, Type = EffectResultType.UnknownOutOfDefence });
                    }
                    else
                        result.Add(new EffectResult
                            { AffectedCard = ActiveCard, From = cardEffect.Coords, To = ActiveCard.Coords, Type = EffectResultType.UpdateDefenceValue });

                    break;
            }
        }

        /// <summary>
        /// Apply swaps the active card's data, resets its attack, defence and life span to the new
        /// asset's base values, and then asks UpdateCombinations to add combinations at its cell.
        /// Revoke changes nothing, yet a ChangeCardData result is emitted in both cases.
        /// </summary>
        public void ReplaceWithCard(CardData replace)
        {
            switch (direction)
            {
                case Direction.Apply:
                    ActiveCard.CardData = replace;
                    ActiveCard.ActualDefencePower = replace.DefencePower;
                    ActiveCard.ActualAttackPower = replace.AttackPower;
                    ActiveCard.ActualLiveSpan = replace.LifeSpan;
                    result.AddRange(gameController.UpdateCombinations(GameController.UpdateCombinationsMode.Add,
                        ActiveCard.Coords.Value));
                    break;
                case Direction.Revoke:
                    break;
            }

            result.Add(new EffectResult
            {
                AffectedCard = ActiveCard,
                From = ActiveCard.Coords,
                To = ActiveCard.Coords,
                Type = EffectResultType.ChangeCardData
            });
        }

        public void Remove()
        {
        }

        #endregion

        #endregion
    }


    /// <summary>
    /// Pairs a board coordinate with a card and a message; the shown code only stores these values.
    /// </summary>
    public class LevelCondition : ScriptableObject
    {
        public Vector2Int Coords;
        public CardData Card;

        [TextArea]
        public string ConditionSuccessMessage;
    }
}
