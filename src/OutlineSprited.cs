/*
 * Outlines a SpriteRenderer by adding a child renderer with the same sprite and outlineMaterial.
 * The child is pushed back one unit in z and scaled so it extends size units past each edge.
 * Update keeps every outline one sorting order below the sprite and shows it only while On is set.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class OutlineSprited : IOutline
{
    private SpriteRenderer spriteRenderer;
    public float size = 0.1f;
    List<SpriteRenderer> outlineSprites = new List<SpriteRenderer>();
    public override bool On { get; set; }
    /// <summary>
    /// The material is read once in Start, so setting it later does not reach the outline.
    /// </summary>
    public override Material outlineMaterial { get; set; }

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        var outline = new GameObject("outline") 
        { 
            transform = 
            { 
                parent = transform, 
                localPosition = 
                new Vector3(0, 0, 1) 
            } 
        };
        // Example: for a sprite 2 wide with size 0.1, the scale is (0.2 + 2) / 2 = 1.1, which adds
        // 0.1 on each side.
        float xScale = (size * 2 + spriteRenderer.size.x) / spriteRenderer.size.x;
        float yScale = (size * 2 + spriteRenderer.size.y) / spriteRenderer.size.y;
        outline.transform.localScale = new Vector3(xScale, yScale);
        var spriteOutine  = outline.AddComponent<SpriteRenderer>();
        spriteOutine.sprite = spriteRenderer.sprite;
        spriteOutine.material = outlineMaterial;
        outlineSprites.Add(spriteOutine);
    }
    void Update()
    {
        foreach (var item in outlineSprites)
        {
            item.sortingOrder = spriteRenderer.sortingOrder - 1;
            item.gameObject.SetActive(On);
        }
    }
}
