/*
 * Sorts cards into three kinds: basic, element and special.
 */
using UnityEngine;

namespace Assets.FenviFen.Enums {
    public enum CardType {
        Basic,
        Element,
        Special
    }
}
