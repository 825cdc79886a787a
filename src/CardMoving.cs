/*
 * Handles placing a hand card on the board. A click on a hand card selects it and lights its
 * outline, and hovering a grid tile previews its attack area from that tile. Clicking an available
 * tile occupies it, fixes the card there and tweens the card over with DOTween. Only when that
 * tween completes is the game logic told of the move, and its effects are then passed to the
 * effect solver. EndTurn instead clears the selection and replays the end-of-turn evaluation.
 */
using Assets.FenviFen.Enums;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
#nullable enable

[ExecuteAfter(typeof(HandDeckController))]
public class CardMoving : MonoBehaviour
{
    public HandDeckController hand;
    public GameController gameController;
    public Transform futureCardParent;
    public EffectSolver effectSolver;
    public RaycastHandlerScript handMouseHandler;
    public GridCreator grid;
    public float moveSpeed = 20f;
    [ReadOnly]
    public CardScript selectedCard;

    public void SetHover(GridTile tile) => SetHoverOutline(tile, true);
    public void SetUnhover(GridTile tile) => SetHoverOutline(tile, false);
    public void ClickedTile(GridTile tile) => TileSelected(tile);

    private void SetHoverOutline(GridTile tile, bool on)
    {
        var outline = tile?.GetComponent<IOutline>();
        // The cast to UnityEngine.Object makes the comparison use Unity's null check, so a missing
        // or destroyed outline component is skipped instead of being set.
        if ((outline as UnityEngine.Object) != null)
        {
            outline!.On = on;
        }
    }
    void Start()
    {

        handMouseHandler.OnClick += ClickedCard;
        foreach (var tile in grid)
        {
            tile.OnStartHover += () => ShowAttackHighlight(tile);
            tile.OnEndHover += () => HideAttackHighlight(tile);
        }

    }

    private void ShowAttackHighlight(GridTile tile)
    {
        if (selectedCard != null)
        {
            selectedCard.ShowAttackArea(grid, tile.PositionOnGrid);
        }
    }

    private void HideAttackHighlight(GridTile tile)
    {
        if (selectedCard != null)
        {
            selectedCard.HideAttackArea(grid, tile.PositionOnGrid);
        }
    }

    private void ClickedCard(object? sender, CardScript c)
    {
        CardSelected(c);
    }

    public void EndTurn()
    {
        NoLongerSelected();
        IEnumerable<EffectResult> effectsAtEnd = new List<EffectResult>();
        // The leading null entry is skipped during playback but keeps the sequence non-empty, so
        // the end-turn check reaches its no-actions test even when Evaluate yields nothing.
        effectsAtEnd = effectsAtEnd.Concat(new List<EffectResult>(1) { null });
        effectsAtEnd = effectsAtEnd.Concat(gameController.Evaluate());
        StartCoroutine(effectSolver.ApplyEndTurn(effectsAtEnd));
    }
    private void TileSelected(GridTile tile)
    {
        if (selectedCard != null && tile.Available)
        {
            tile.Occupy();
            selectedCard.Fixate(tile.PositionOnGrid, grid);
            selectedCard.HideAttackArea(grid);
            // Kept in a local because NoLongerSelected clears the field before the move tween
            // completes and its callback runs.
            var tmpSelected = selectedCard;

            effectSolver.AddCard(tmpSelected.GetComponent<CardInnerLayout>(), tile.PositionOnGrid);
            // Input stays frozen while the card flies; the completion unfreezes, asks the game
            // logic for the move's effects and replays them, which freezes again for the playback.
            effectSolver.Freeze(true);
            MoveToTile(tile, () =>
            {
                effectSolver.Freeze(false);
                var effects = gameController.MoveFromHand(tmpSelected.Instance, tile.PositionOnGrid);
                StartCoroutine(effectSolver.ApplyCombinations(effects));
            });
            tile.OnEndHover();
            NoLongerSelected();
        }
    }
    private void MoveToTile(GridTile tile, System.Action onEnd)
    {
        // The in-hand callback runs synchronously inside the static MoveToTile, before
        // TileSelected clears selectedCard, so the field still names the moving card here; it
        // detaches the card from the hand, reparents it to this object, destroys its former parent
        // and adds a rotation back to zero.
        MoveToTile(selectedCard, tile, moveSpeed, (s, t) =>
        {
            hand.RemoveFromHand(selectedCard);
            var oldParent = selectedCard.transform.parent;
            selectedCard.transform.SetParent(transform);
            selectedCard.transform.rotation = Quaternion.identity;
            selectedCard.transform.SetAsLastSibling();

            Destroy(oldParent.gameObject);
            s.Append(selectedCard.transform.DORotate(new Vector3(), t));
        }, onEnd);
    }
    public static float MoveToTile(CardScript card, GridTile tile, float moveSpeed) => MoveToTile(card, tile, moveSpeed, (_, __) => { }, () => { });
    public static float MoveToTile(CardScript card, GridTile tile, float moveSpeed, System.Action<Sequence, float> ifInHand, System.Action onEnd)
    {
        Vector3 cardPosition = card.transform.position;
        Vector3 tilePosition = tile.transform.position + Vector3.forward;
        var distance = Vector3.Distance(cardPosition, tilePosition);
        // Duration scales with distance: a card 10 units away at moveSpeed 20 takes 0.5 s,
        // followed by a 0.15 s pause before completion.
        var time = distance / moveSpeed;
        var s = DOTween.Sequence();
        if (card.isInHand)
        {
            ifInHand(s, time);
        }
        var scaleX = tile.size.x / card.image.Size().x;
        var scaleY = tile.size.y / card.image.Size().y;
        // Join attaches move and scale to the last added tween, so they run alongside the in-hand
        // rotation when present, or start at time zero otherwise.
        s.Join(card.transform.DOMove(tile.transform.position + Vector3.forward, time)).
            Join(card.transform.DOScale(new Vector3(scaleX, scaleY, 1f), time)).
            AppendInterval(0.15f).
            OnComplete(() =>
            {
                card.MoveSequence = null;
                onEnd();
            });
        // With no sequence in progress this one becomes the card's MoveSequence, which the
        // completion clears; otherwise it is stored as MoveTween, killing the one it replaces.
        if (card.MoveSequence == null)
        {
            card.MoveSequence = s;
        }
        else
        {
            if (card.MoveTween != null)
            {
                card.MoveTween.Kill();
            }
            card.MoveTween = s;
        }
        return time;
    }
    private void CardSelected(CardScript cs)
    {
        if (selectedCard != null)
        {
            Deselect();
        }
        selectedCard = cs;
        var outline = selectedCard.outline;
        if ((outline as UnityEngine.Object) != null)
        {
            outline.On = true;
        }
    }
    private void NoLongerSelected()
    {
        if (selectedCard != null)
        {
            selectedCard.outline.On = false;
        }

        selectedCard = null;
    }
    private void Deselect()
    {
        var outline = selectedCard.outline;
        if ((outline as UnityEngine.Object) != null)
        {
            outline.On = false;
        }
        selectedCard = null;
    }

}
