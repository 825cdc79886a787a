/*
 * Byte-sized elements, each one distinct bit, so combinations fit one value.
 */
using UnityEngine;


namespace Assets.FenviFen.Enums
{
    public enum Element : byte
    {
        None  = 0b_0000,
        Fire  = 0b_0001,
        Water = 0b_0010,
        Earth = 0b_0100,
        Air   = 0b_1000
    }
}
