/*
 * One starting placement: a card, its board coordinate, whether the player owns it, and a name
 * hidden from the inspector.
 */
using UnityEngine;

namespace Assets.FenviFen
{
    [System.Serializable]
    public class DefaultLayoutPositionDto
    {
        public Vector2Int Coord;
        [SerializeField] public CardData Card;
        public bool IsPlayer;
        [HideInInspector] public string Name;
    }
}
