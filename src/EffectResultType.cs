/*
 * Kinds of outcome an effect can report, from card draws and moves to stat updates, deaths,
 * knowledge progress and audio.
 */
using UnityEngine;

public enum EffectResultType
{
    DrawCard,
    MoveFromBoardToHand,
    MoveFromDeadPackToHand,
    UnknownOutOfDefence,
    LifeSpanOut,
    UpdateAttackValue,
    UpdateDefenceValue,
    ChangeCardData,
    BasicAttackDamage,
    DeadByBasicAttack,
    ProgressCardKnowledgeBase,
    ProgressCombinationKnowledgeBase,
    IsCombination,
    UpdateOwn,
    PlayAudio,
    LifeSpanUpdated
}
