/*
 * Shapes an effect area can take; explicit values keep stored numbers fixed.
 */
using UnityEngine;

namespace Assets.FenviFen.Enums
{
    public enum EffectAreaType
    {
        None = 0,
        Squere = 1,
        Cross = 2,
        DiagonalCross = 3,
        Forward = 4,
        Custom = 1000
    }
}
