/*
 * Deals the player's starting hand when the scene starts. A coroutine creates each card in the
 * game controller's hand and moves it into the hand controller, pausing waitBetweenCards before
 * every card, including the first.
 */
using System.Collections;
using UnityEngine;

[ExecuteAfter(typeof(InitByLevelData))]
public class InitHand : MonoBehaviour
{
    public GameController gameController;
    public HandDeckController hand;
    public CardsCreator cardsCreator;
    public CardMoving moving;

    private void Start()
    {
        StartCoroutine(Init());
    }

    [Range(0,0.5f)]
    public float waitBetweenCards = 0.1f;
    private IEnumerator Init()
    {
        
        foreach (var item in gameController.PlayerHand)
        {
            yield return new WaitForSeconds(waitBetweenCards);
            CardInnerLayout cil = cardsCreator.Create(item, null);
            hand.MoveToHand(cil.cardScript);
        }
    }
}
