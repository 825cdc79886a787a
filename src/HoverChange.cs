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
    /// Hides whether the sprite belongs to a UI Image or a SpriteRenderer.
    /// </summary>
    SpriteWrapper wrapper;

    public void OnPointerDown(PointerEventData eventData)
    {
        wrapper.Set(clickSprite);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        wrapper.Set(hoverSprite);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        wrapper.Set(mainSprite);
    }

    /// <summary>
    /// Goes back to the hover sprite, not the main one, since the pointer is still over the object.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        wrapper.Set(hoverSprite);
    }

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
        // A UI Image takes priority over a SpriteRenderer. With neither, the component removes
        // itself, and pointer events would then find no wrapper.
        var img = GetComponent<Image>();
        if (img == null)
        {
            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                wrapper = new SpriteWrapper(s => spriteRenderer.sprite = s, () => spriteRenderer.sprite);
                mainSprite = spriteRenderer.sprite;
            }
            else Destroy(this);
        }
        else
        {
            wrapper = new SpriteWrapper(s => img.sprite = s, () => img.sprite);
            mainSprite = img.sprite;
        }
    }
}
