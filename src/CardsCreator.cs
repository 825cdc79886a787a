/*
 * Builds a card view from the prefab for a card instance, under the given parent or at scene root.
 * It fills the visuals from the instance and its knowledge state, then wires the card script's
 * outline, image, instance and a pointer-enter handler showing knowledge for that card.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteBefore(typeof(OutlineImaged))]
public class CardsCreator : MonoBehaviour
{
    public CardInnerLayout cardPrefab;
    public KnowladgesShower knowledge;
    public GameController gameController;

    public CardInnerLayout Create(CardInstance ci, Transform parent)
    {
        var card = parent != null ?
        Instantiate(cardPrefab, parent) :
        Instantiate(cardPrefab);
        card.SetProps(ci, gameController.CardKnowledge[ci.CardData]);
        var cardScript = card.GetComponent<CardScript>();
        card.cardScript = cardScript;
        cardScript.outline = card.GetComponent<IOutline>();
        cardScript.pointerEnter += c => knowledge.DisplayForCard(c.Instance.CardData);
        cardScript.Instance = ci;
        cardScript.image = card.background;
        return card;
    }
}
