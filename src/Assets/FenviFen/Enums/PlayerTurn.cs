/*
 * Turn state: no turn, either player's turn, or finished.
 */
using UnityEngine;

namespace Assets.FenviFen.Enums {
    public enum PlayerTurn {
        None,
        Player1,
        PLayer2,
        Finished
    }
}
