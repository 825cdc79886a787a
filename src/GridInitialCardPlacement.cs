/*
 * Places the level's starting cards on the grid when the scene starts. The Init coroutine first
 * marks each filled cell as occupied, creates its card at initPos with initScale and registers it
 * with the effect solver. After a short pause it fixes each card to its tile and starts moving it,
 * one card every 0.1 seconds. It then waits for the last move's duration before refreshing which
 * tiles are available.
 */
using Assets.FenviFen;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteAfter(typeof(GridCreator))]
[ExecuteAfter(typeof(EffectSolver))]
public class GridInitialCardPlacement : MonoBehaviour
{
    public GridCreator gridCreator;
    public GameController gameController;
    public EffectSolver effectSolver;
    public CardsCreator cardsCreator;
    public float moveSpeed;
    public Vector2 initScale;
    public Transform initPos;

    void Start()
    {
        StartCoroutine(Init());
    }

    private IEnumerator Init()
    {
        Dictionary<Vector2Int, CardInnerLayout> dic = new Dictionary<Vector2Int, CardInnerLayout>();
        var size = gameController.GridSize;
        for (int x = 0; x < size.x; x++)
            for (int y = 0; y < size.y; y++)
            {
                if (gameController[x, y] != null)
                {
                    gridCreator[x, y].Occupy();
                    CardInnerLayout cil = cardsCreator.Create(gameController[x, y], transform);
                    cil.transform.position = initPos.position;

                    cil.transform.localScale = initScale;
                    dic.Add(new Vector2Int(x, y), cil);
                    effectSolver.AddCard(cil, new Vector2Int(x, y));
                }
            }
        yield return new WaitForSeconds(0.1f);

        float wait = 0;

        foreach (var item in dic.Keys)
        {
            CardScript card = dic[item].cardScript;
            card.isInHand = false;
            card.Fixate(item, gridCreator, true);
            // wait keeps only the last card's move time. Earlier cards started their moves sooner.
            wait = CardMoving.MoveToTile(card, gridCreator[item], moveSpeed);
            
            yield return new WaitForSeconds(0.1f);
        }
        // Waiting for the last move keeps the availability refresh from running while that card is
        // still travelling.
        yield return new WaitForSeconds(wait);
        gridCreator.SetAndUnsetAvailables(gameController);
        yield break;
    }
}
