/*
 * Names the two directions of a change: applying it or revoking it.
 */
using UnityEngine;


namespace Assets.FenviFen
{
    public enum Direction
    {
        Apply,
        Revoke
    }
}
