/*
 * A clickable node on the map. It registers itself with its parent MapHolder, holds its level
 * data, scene name and state sprites, and forwards clicks and hovers to the PlayerMoving
 * component. Registration happens in OnValidate in the editor or in Start, and HasHolder is set
 * once the point is added so that both paths skip a point already registered.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(HoverButton))]
public class MapPoint : MonoBehaviour
{
    public MapHolder mapHolder;
    [ReadOnly]
    public int distanceFromStart;
    public Assets.FenviFen.LevelData data;
    public Image image;
    public string sceneName;

    public bool HasHolder { get => _hasHolder; set => _hasHolder = value; }
    public List<MapEdge> Edges { get => _edges; set => _edges = value; }

    [SerializeField, ReadOnly]
    private bool _hasHolder;
    [SerializeField]
    private List<MapEdge> _edges;

    [Header("Images")]
    public Sprite nonSelected;
    public Sprite selectable;
    public Sprite selected;
    public Sprite noLongerSelected;

    private void Start()
    {
        if (!HasHolder)
        {
            // Only a MapHolder on this object or a parent is used; without one, the point stays
            // unregistered and HasHolder stays false.
            mapHolder = GetComponentInParent<MapHolder>();
            mapHolder?.AddPoint(this);
            HasHolder = mapHolder != null;
        }
        SetButton();
    }

    private void SetButton()
    {
        var b = GetComponent<HoverButton>();
        if (b != null)
        {
            // The mover is found by the playerMover tag; without one, the point gets no click or
            // hover handlers.
            var data = GameObject.FindGameObjectsWithTag("playerMover").Select(o => o.GetComponent<PlayerMoving>()).Where(o => o != null).FirstOrDefault();
            if (data != null)
            {
                b.onClick.AddListener(() => data.Clicked(this));
                b.onPointerEnter.AddListener(() => data.PointerEntered(this));
                b.onPointerExit.AddListener(() => data.PointerExited(this));
            }
        }
    }

    private void OnValidate()
    {
        // Assigning a holder in the inspector registers the point once. Clearing it only resets
        // the flag, and the point stays in the holder's list.
        if (!HasHolder && mapHolder != null)
        {
            Debug.Log($"{name}: <b>HAS</b> holder");
            HasHolder = true;
            mapHolder.AddPoint(this);
        }
        else if (HasHolder && mapHolder == null)
        {
            Debug.Log($"{name}: <b>NO</b> holder");
            HasHolder = false;
        }
    }

    public void RenderEdges()
    {
    }
}
