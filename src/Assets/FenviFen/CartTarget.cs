/*
 * Marks a target as Basic or Effect, serializable so Unity can store it.
 */
using System;


namespace Assets.FenviFen
{
    [Serializable]
    public enum CartTarget
    {
        Basic, Effect
    }
}
