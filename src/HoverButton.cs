/*
 * A Button that also raises onPointerEnter and onPointerExit after the base button's own hover
 * handling.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class HoverButton : Button
{
    public UnityEvent onPointerEnter { get; private set; } = new UnityEvent();
    public UnityEvent onPointerExit { get; private set; } = new UnityEvent();
    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        onPointerEnter.Invoke();
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        onPointerExit.Invoke();
    }
}
