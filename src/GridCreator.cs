/*
 * Builds a Width by Height grid of tile objects under this transform and lays it out inside the
 * area bounded by rightTop. The tiles are kept in a serializable GridDump, so a generated grid
 * stays in the scene, and Start rebuilds only when the size from the game controller changes Width
 * or Height. Generate keeps the tiles that fit the new size and destroys the rest through
 * ResetTiles. It then creates tiles for the new cells and wires their click and hover events to
 * CardMoving, before it repositions, rescales and disables every tile. The availability methods
 * then turn on only the positions that the game controller allows for a move from hand.
 */
using Assets.FenviFen;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[ExecuteBefore(typeof(OutlineImaged))]
public class GridCreator : MonoBehaviour
{
    public Transform rightTop;
    public GridTile tileObject;
    public CardMoving moving;
    [SerializeField, HideInInspector] private int _width;
    [SerializeField, HideInInspector] private int _height;

    /// <summary>
    /// The outer list is indexed by x and each inner list by y, so GetLength(0) is the width and
    /// GetLength(1) is the height.
    /// </summary>
    [SerializeField] private GridDump<GridTile> tiles = new GridDump<GridTile>(0, 0);
    [Min(0)]
    public float spacing = 0.35f;

    public GameController gameController;

    public GridTile this[int x, int y] => tiles[x, y];
    public GridTile this[Vector2Int pos] => tiles[pos];

    /// <summary>
    /// This is serialized together with the tiles, so Start skips Generate when the stored grid
    /// already matches the controller's size.
    /// </summary>
    [SerializeField, HideInInspector] private bool generated;

    public IEnumerator<GridTile> GetEnumerator()
    {
        for (int x = 0; x < Width; x++)
        {
            for (int y = 0; y < Height; y++)
            {
                yield return this[x, y];
            }
        }
        yield break;
    }

    public int Width
    {
        get => _width;
        // Only a real change clears generated. Assigning the same size in Start therefore leaves
        // an existing grid alone.
        set
        {
            if (_width != value)
            {
                generated = false;
                _width = value;
            }
        }
    }
    public int Height
    {
        get => _height;
        set
        {
            if (_height != value)
            {
                generated = false;
                _height = value;
            }
        }
    }

    public bool IsIn(Vector2Int pos)
    {
        return pos.x >= 0 && pos.x < Width && pos.y >= 0 && pos.y < Height;
    }

    void Start()
    {
        Width = gameController.GridSize.x;
        Height = gameController.GridSize.y;
        if (!generated)
        {
            Generate();
            generated = true;
        }
    }

    public void Generate()
    {
        generated = true;
        Vector2Int from = ResetTiles();

        // This is the scale that fits Width tiles and their gaps into twice rightTop's local x.
        // The cap of 1 means tiles only shrink. Example: rightTop x 5, Width 4, spacing 0.35, tile
        // width 3 gives (10 - 1.05) / 12 ≈ 0.746.
        float maxXScale = Mathf.Min(1, (rightTop.localPosition.x * 2 - (Width - 1) * spacing) / (Width * tileObject.size.x));
        float maxYScale = Mathf.Min(1, (rightTop.localPosition.y * 2 - (Height - 1) * spacing) / (Height * tileObject.size.y));
        // Taking the smaller axis scale keeps the tiles' aspect ratio while fitting both
        // directions.
        float scale = Mathf.Min(maxXScale, maxYScale);

        // This is half the distance from the first to the last tile centre, negated, so the grid
        // is centred on the origin. With the example above, -(3·3·0.746 + 3·0.35) / 2 ≈ -3.88.
        float minX = -((Width - 1) * tileObject.size.x * scale + (Width - 1) * spacing) / 2;
        float minY = -((Height - 1) * tileObject.size.y * scale + (Height - 1) * spacing) / 2;

        // This visits only the cells outside the kept corner, which are the ones ResetTiles left
        // null.
        UseMargin(tiles, from, (x, y) =>
        {
            tiles[x, y] = Instantiate(tileObject, transform);
            tiles[x, y].SetCoords(x, y);
            // x and y are the lambda's own parameters, so each handler refers to the tile it was
            // attached to.
            tiles[x, y].OnClick += () => moving.ClickedTile(tiles[x, y]);
            tiles[x, y].OnStartHover += () => moving.SetHover(tiles[x, y]);
            tiles[x, y].OnEndHover += () => moving.SetUnhover(tiles[x, y]);
        });

        for (int x = 0; x < Width; x++)
        {
            for (int y = 0; y < Height; y++)
            {
                tiles[x, y].transform.localPosition = new Vector3(minX + x * (tileObject.size.x * scale + spacing), minY + y * (tileObject.size.y * scale + spacing));
                tiles[x, y].transform.localScale = new Vector3(scale * tileObject.transform.localScale.x, scale * tileObject.transform.localScale.y, 1);
                tiles[x, y].Available = false;
            }
        }
    }

    /// <summary>
    /// Destroys every stored tile and empties the grid. The setters clear generated when the size
    /// was nonzero, so generated is set again afterwards.
    /// </summary>
    public void Reset()
    {
        for (int x = 0; x < tiles.GetLength(0); x++)
        {
            for (int y = 0; y < tiles.GetLength(1); y++)
            {
                DestroyImmediate(tiles[x, y].gameObject);
            }
        }
        tiles = new GridDump<GridTile>(0, 0);
        Width = 0;
        Height = 0;
        generated = true;
    }

    /// <summary>
    /// Copies the overlapping corner of min(old, new) into a grid of the new size, destroys the old
    /// tiles outside that corner and returns the corner size. The cells beyond it in the new grid
    /// stay null. Example: going from 5×3 to 3×4 keeps 3×3, destroys columns 3 and 4 and leaves row
    /// 3 null.
    /// </summary>
    private Vector2Int ResetTiles()
    {
        GridDump<GridTile> newTiles = new GridDump<GridTile>(Width, Height);

        int keepWidth = Mathf.Min(Width, tiles.GetLength(0));
        int keepHeight = Mathf.Min(Height, tiles.GetLength(1));
        for (int x = 0; x < keepWidth; x++)
        {
            for (int y = 0; y < keepHeight; y++)
            {
                newTiles[x, y] = tiles[x, y];
            }
        }

        // The margin is taken over the old array, so only tiles that no longer fit are destroyed.
        UseMargin(tiles, new Vector2Int(keepWidth, keepHeight), (x, y) => DestroyImmediate(tiles[x, y].gameObject));

        tiles = newTiles;

        return new Vector2Int(keepWidth, keepHeight);
    }

    /// <summary>
    /// Calls action once for each cell outside the rectangle of columns below from.x and rows below
    /// from.y. It first visits the whole columns from from.x on, then the rows from from.y on
    /// within the earlier columns, so no cell is visited twice.
    /// </summary>
    private static void UseMargin<T>(GridDump<T> array, Vector2Int from, Action<int, int> action) where T : class
    {
        for (int x = from.x; x < array.GetLength(0); x++)
            for (int y = 0; y < array.GetLength(1); y++)
            {
                action.Invoke(x, y);
            }

        for (int x = 0; x < from.x; x++)
            for (int y = from.y; y < array.GetLength(1); y++)
            {
                action.Invoke(x, y);
            }
    }

    public void OnlySetAvailables(GameController gameController)
    {
        // This only switches tiles on. Stale ones must be cleared first, as SetAndUnsetAvailables
        // does.
        foreach (var pos in gameController.AllowedPositionForMoveFromHand())
        {
            this[pos].Available = true;
        }
    }
    public void OnlyUnsetAvailables()
    {
        for (int x = 0; x < Width; x++)
            for (int y = 0; y < Height; y++)
            {
                this[x, y].Available = false;
            }
    }
    public void SetAndUnsetAvailables(GameController gc)
    {
        OnlyUnsetAvailables();
        OnlySetAvailables(gc);
    }
}

/// <summary>
/// A two-level grid stored as nested lists so Unity can serialize it. GetLength(0) is the number of
/// columns, and any other dimension returns the height given at construction.
/// </summary>
[Serializable]
internal class GridDump<T> where T : class
{
    [SerializeField] private List<InnergridDump<T>> list = new List<InnergridDump<T>>();
    [SerializeField] private int _height;
    public GridDump(int width, int height)
    {
        for (int i = 0; i < width; i++)
        {
            list.Add(new InnergridDump<T>(height));
        }
        _height = height;
    }
    public GridDump(Vector2Int vec) : this(vec.x, vec.y) { }

    public T this[int x, int y]
    {
        get => list[x][y];
        set => list[x][y] = value;
    }
    public T this[Vector2Int vec]
    {
        get => this[vec.x, vec.y];
        set => this[vec.x, vec.y] = value;
    }

    public int GetLength(int dimension) => dimension == 0 ? list.Count : _height;
}

[Serializable]
internal class InnergridDump<T> where T : class
{
    [SerializeField] private List<T> list;

    /// <summary>
    /// The list is filled with nulls because capacity alone creates no elements, and the indexer
    /// needs existing slots.
    /// </summary>
    public InnergridDump(int size)
    {
        list = new List<T>(size);
        for (int i = 0; i < size; i++)
        {
            list.Add(null);
        }
    }

    public T this[int x]
    {
        get => list[x];
        set => list[x] = value;
    }
}
