/*
 * Swaps the sprite on the object's Image, or on its SpriteRenderer when there is no Image, to give
 * hover and press feedback. Start chooses the renderer, records the starting sprite as the main
 * one and wraps access to it in SpriteWrapper. Without either component, the script removes
 * itself.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HoverChange : MonoBehaviour,
    IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler 
{
    public Sprite hoverSprite;
    public Sprite clickSprite;
    private Sprite mainSprite;
    /// <summary>
    /// This records whether the pointer is over the object, so a release can pick the hover or the
    /// main sprite.
    /// </summary>
    private bool pointerOver;

    SpriteWrapper wrapper;

    public void OnPointerDown(PointerEventData eventData)
    {
        wrapper.Set(clickSprite);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        pointerOver = true;
        wrapper.Set(hoverSprite);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        pointerOver = false;
        wrapper.Set(mainSprite);
    }

    /// <summary>
    /// Goes back to the hover sprite while the pointer is still over the object, else to the main
    /// one.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        wrapper.Set(pointerOver ? hoverSprite : mainSprite);
    }

    /// <summary>
    /// Holds setter and getter closures over whichever component Start chose, so the handlers do
    /// not depend on the renderer type.
    /// </summary>
    private class SpriteWrapper
    {
        private Action<Sprite> setter;
        private Func<Sprite> getter;
        public SpriteWrapper(Action<Sprite> setter, Func<Sprite> getter)
        {
            this.setter = setter;
            this.getter = getter;
        }

        public void Set(Sprite s) => setter.Invoke(s);
        public Sprite Get() => getter.Invoke();
    }

    // Start is called before the first frame update
    void Start()
    {
        var img = GetComponent<Image>();
        if (img == null)
        {
            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
            // When neither an Image nor a SpriteRenderer is present, the component destroys itself
            // and its handlers never run.
            if (spriteRenderer != null)
            {
                wrapper = new SpriteWrapper(s => spriteRenderer.sprite = s, () => spriteRenderer.sprite);
                mainSprite = spriteRenderer.sprite;
            }
            else Destroy(this);
        }
        else
        {
            // When both components exist, the Image takes priority.
            wrapper = new SpriteWrapper(s => img.sprite = s, () => img.sprite);
            mainSprite = img.sprite;
        }
    }
}
