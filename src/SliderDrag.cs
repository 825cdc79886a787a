/*
 * Raises OnSliderUp each time a pointer press on this slider is released.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class SliderDrag: MonoBehaviour, IPointerUpHandler
{
    public UnityEngine.Events.UnityEvent OnSliderUp;

    public void OnPointerUp(PointerEventData data)
    {
        OnSliderUp?.Invoke();
    }
}
