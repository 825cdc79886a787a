/*
 * A single grid cell that turns UI pointer events into the OnClick, OnStartHover and OnEndHover
 * actions that GridCreator subscribes to. Available swaps the tile's colour and sprite. Occupied
 * blocks clicks and hover, and hover fires only on available tiles. The coordinates are serialized
 * and can be set only once per instance.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[ExecuteAfter(typeof(GridCreator))]
public class GridTile : MonoBehaviour, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public Color unselectable;
    public Sprite unselectableSprite;
    public Color selectable;
    public Sprite selectableSprite;
    public Image image;
    public Image attackHiglight;

    private bool _available;
    public bool Available 
    {
        get => _available;
        set
        {
            // The setter writes the image every time, even when the value does not change.
            image.color = value ? selectable : unselectable;
            image.sprite = value ? selectableSprite : unselectableSprite;
            _available = value;
        }
    }
    public bool Occupied { get; private set; }
    public void Occupy()
    {
        Occupied = true;
    }
    public void Free()
    {
        Occupied = false;
    }

    private RectTransform imageTransform;

    [SerializeField, HideInInspector] private int _x;
    public int X { get => _x; private set => _x = value; }
    [SerializeField, HideInInspector] private int _y;
    public int Y { get => _y; private set => _y = value; }
    public Vector2Int PositionOnGrid => new Vector2Int(X, Y);
    /// <summary>
    /// The size is the rect size times the local scale. The transform is fetched lazily so the
    /// getter works before Start runs. After Start it uses the image's RectTransform instead.
    /// </summary>
    public Vector2 size
    {
        get
        {
            if (imageTransform == null)
                imageTransform = GetComponent<RectTransform>();
            return new Vector3(imageTransform.rect.width * imageTransform.localScale.x, imageTransform.rect.height * imageTransform.localScale.y);
        }
    }

    /// <summary>
    /// These start as empty delegates, so Invoke never meets a null action.
    /// </summary>
    public Action OnClick = () => { };
    public Action OnStartHover = () => { };
    public Action OnEndHover = () => { };

    private bool set = false;
    private void Start()
    {
        imageTransform = image.GetComponent<RectTransform>();
    }

    /// <summary>
    /// A second call throws, so a tile cannot be renumbered. It returns this so calls can be
    /// chained.
    /// </summary>
    public GridTile SetCoords(int x, int y)
    {
        if (!set)
        {
            set = true;
            X = x;
            Y = y;
            return this;
        }
        else
        {
            throw new UnityException($"coordinates for tile {X},{Y} are being set again to {x},{y}");
        }
    }


    /// <summary>
    /// A click fires on release whether or not the tile is available. Only occupancy blocks it.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (!Occupied)
        {
            OnClick.Invoke();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (Available && !Occupied)
        {
            OnStartHover.Invoke();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (Available && !Occupied)
        {
            OnEndHover.Invoke();
        }
    }
    /// <summary>
    /// The event system sends pointer-up only to objects that handle pointer-down, so this empty
    /// handler is needed for OnPointerUp.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData) { }
}
