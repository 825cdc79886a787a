/*
 * Card component that receives UI pointer events and forwards them to replaceable delegates, while
 * keeping hover and selection flags. It also holds the tween references that CardInnerLayout sets
 * and clears, most of all MoveSequence. Fixate records the card's grid cell and can add hover
 * handlers that light up the tiles its attack reaches.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CardScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public bool IsSelected;
    public bool IsHovered;
    public RectTransform RectTransform;
    public Image image;
    public IOutline outline;
    public Tween MoveTween;
    public Tween RotateTween;
    public Sequence RotateSequence;
    public Sequence MoveSequence;

    [SerializeField]
    private CardInstance instance;

    public bool isInHand = true;

    public bool Interactable { get; set; } = true;

    /// <summary>
    /// Defaults are no-op lambdas, so the handlers can be invoked without null checks and extended
    /// with +=.
    /// </summary>
    public Action<CardScript> pointerExit = c => { };
    public Action<CardScript> pointerEnter = c => { };
    public Action<CardScript> pointerClick = c => { };

    private Vector2Int? FixedOnGrid { get; set; }

    public CardInstance Instance
    {
        get { return instance; }
        set { instance = value; }
    }

    void Awake()
    {
        RectTransform = GetComponent<RectTransform>();
    }

    public void Fixate(Vector2Int place, GridCreator grid, bool showAttackAreas = true)
    {
        FixedOnGrid = place;
        if (showAttackAreas)
        {
            // Each call with showAttackAreas adds another pair of handlers, so repeated calls
            // stack them.
            pointerEnter += c => c.ShowAttackArea(grid);
            pointerExit += c => c.HideAttackArea(grid);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        IsHovered = false;
        pointerExit(this);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        IsHovered = true;
        // Only entering is gated by Interactable. Exit always fires, so an area shown earlier is
        // still hidden.
        if (Interactable)
            pointerEnter(this);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        pointerClick(this);
    }

    /// <summary>
    /// A card with zero attack highlights nothing. The origin is the given cell or else the fixed
    /// one, and enemy offsets are mirrored in y. From (2,3) with offset (0,1), a player card lights
    /// (2,4) and an enemy card lights (2,2), and targets outside the grid are skipped.
    /// </summary>
    void SetAttackArea(GridCreator grid, Vector2Int? from, bool attacking)
    {
        if (instance.ActualAttackPower == 0)
            return;

        Vector2Int? origin = from ?? FixedOnGrid;
        if (!origin.HasValue)
        {
            Debug.LogWarning("Trying to set attack area for card which is not fixed on board");
            return;
        }

        var area = instance.CardData.GetEffectArea();
        for (int i = 0; i < area.Count; i++)
        {
            Vector2Int offset = instance.CardData.GetEffectArea()[i];
            Vector2Int target = origin.Value + (instance.IsPlayer ? offset : new Vector2Int(offset.x, -offset.y));
            if (grid.IsIn(target))
                grid[target].attackHiglight.gameObject.SetActive(attacking);
        }
    }

    public void ShowAttackArea(GridCreator grid, Vector2Int? from = null)
    {
        SetAttackArea(grid, from, true);
    }

    /// <summary>
    /// By default every tile's highlight is turned off, including tiles lit by other cards. With
    /// onlySet, only this card's own area is cleared.
    /// </summary>
    public void HideAttackArea(GridCreator grid, Vector2Int? from = null, bool onlySet = false)
    {
        if (onlySet)
        {
            SetAttackArea(grid, from, false);
            return;
        }

        foreach (GridTile tile in grid)
            tile.attackHiglight.gameObject.SetActive(false);
    }
}
