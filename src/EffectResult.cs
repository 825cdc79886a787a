/*
 * Describes one outcome of a game effect. Type says which of the optional card, position,
 * knowledge, hand-order and audio fields carry meaning; the fields that are not set stay null.
 */
using Assets.FenviFen;
using UnityEngine;

public class EffectResult
{
    public CardInstance AffectedCard { get; set; }
    public EffectResultType Type { get; set; }

    public Vector2Int? From { get; set; }
    public Vector2Int? To { get; set; }

    public KnowledgeCardDataRecord KnownCard { get; set; }
    public KnowledgeCombinationDataRecord KnownCombination { get; set; }

    public int? OrderInHand { get; set; }

    public string AudioKey { get; set; } = null;
}
