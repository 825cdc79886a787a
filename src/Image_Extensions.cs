/*
 * Returns a UI image's rect width and height multiplied by its local scale, with z set to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public static class Image_Extensions
{
    // UI image rect transform scale
    public static Vector3 Size(this Image image)
    {
        var rect = image.GetComponent<RectTransform>();
        return new Vector3(rect.rect.width * rect.localScale.x, rect.rect.height * rect.localScale.y, 1);
    }
}
