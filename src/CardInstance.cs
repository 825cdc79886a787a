/*
 * Holds the per-game state of one card: its data, board coordinates, hand order, owner side and
 * current attack, defence and life values.
 */
using Assets.FenviFen;
using UnityEngine;

public class CardInstance
{
    public CardData CardData { get; set; }

    public Vector2Int? Coords { get; set; }

    public bool IsPlayer = true;

    public int? OrderInHand;

    public bool LockedPosition;

    public float ActualAttackPower;
    public float ActualDefencePower;
    public float ActualLiveSpan;

    /// <summary>
    /// Player cards give 1 and opponent cards give -1.
    /// </summary>
    public int Owner => IsPlayer ? 1 : -1;

    public override string ToString()
    {
        return "Inst: " + CardData;
    }
}
