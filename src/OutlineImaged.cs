/*
 * Outlines a UI Image by placing a copy of its sprite, using the outline material and enlarged by
 * size, under a shared holder object. Start reuses a sibling tagged outlineHolder, or creates one
 * as a child or a sibling and moves it to the first position so it draws behind. On and
 * outlineMaterial act on the copy, which starts disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutlineImaged : IOutline
{
    [SerializeField] private Material _material;
    [Range(0,0.5f)]
    public float size = 0.1f;
    public Image image;
    private RectTransform trans;
    private string outlineParentTag = "outlineHolder";
    public bool createAsChild;

    private Image outline;



    public override bool On 
    { 
        get => outline.enabled;
        set => outline.enabled = value;
    }

    public override Material outlineMaterial 
    { 
        get => outline.material;
        set => outline.material = value;
    }

    void Start()
    {
        var thisGO = new GameObject("outline");
        GameObject holder = null;
        // The search looks only at the parent's children.
        foreach (Transform s in transform.parent)
        {
            if (s.tag == outlineParentTag)
            {
                holder = s.gameObject;
                break;
            }
        }
        if (holder == null)
        {
            holder = new GameObject("OutlineHolder");
            holder.transform.SetParent(createAsChild ? transform : transform.parent);
            holder.tag = outlineParentTag;
            holder.transform.localPosition = Vector3.zero;
            holder.transform.localScale = Vector3.one;
            holder.transform.SetAsFirstSibling();
        }


        thisGO.transform.SetParent(holder.transform);

        // As a child, the outline sits at the holder's origin. Otherwise it copies the image's
        // local position.
        thisGO.transform.localPosition = createAsChild ? Vector3.zero : image.transform.localPosition;
        outline = thisGO.AddComponent<Image>();

        outline.sprite = image.sprite;
        outline.material = _material;

        float w = image.Size().x / 100;
        float h = image.Size().y / 100; 

        // The (1 + size) factor makes the outline larger than the image by the fraction size on
        // each axis.
        outline.transform.localScale = new Vector3((1 + size) * w, (1 + size) * h, 1);

        On = false;
    }
}
