using UnityEngine;
using UnityEngine.UI;

public class ImageFlickerRandomizer : MonoBehaviour
{
    float minAmount = 6f;
    float maxAmount = 7f;
    float minSpeed = 1f;
    float maxSpeed = 2f;

    private void Start()
    {
        // Each instance gets its own amount and speed, so images do not flicker in step.
        var a = Random.Range(minAmount, maxAmount);
        var s = Random.Range(minSpeed, maxSpeed);
        // A copy gives this image its own material, so the shared material is not changed.
        var r = GetComponent<Image>();
        r.material = new Material(r.material);
        r.material.SetFloat("_HandDrawnAmount",a);
        r.material.SetFloat("_HandDrawnSpeed",s);
    }

}
