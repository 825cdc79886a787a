using System.Collections;
using System.Collections.Generic;
using Assets.FenviFen;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class Blink : MonoBehaviour
{
    // routine
    public int count = 3;               // how many times it blinks
    public float length = .2f;          // how long does it last
    public float spaces = .4f;          // how long does it take before next blink

    public Color blinkColor;

    public List<LevelData> onlyIfIn;    // specify lvlData from Difficulties

    bool alreadyDone = false;

    // check if it can run routine
    public bool CanGo()
    {
        // specific level
        return onlyIfIn.Contains(InitByLevelData.fromMenu);
    }

    public void StartRoutine(float startAfter)
    {
        StartCoroutine(RoutineFunction(startAfter));
    }

    IEnumerator RoutineFunction(float startAfter)
    {
        // The routine runs at most once per component, even if started again.
        if (!alreadyDone && CanGo())
        {
            alreadyDone = true;
            var img = GetComponent<Image>();
            // The colour is read before the delay, so that is the colour restored after each
            // blink.
            var colorDef = img.color;

            yield return new WaitForSeconds(startAfter);

            for (int i = 0; i < count; i++)
            {
                img.color = blinkColor;
                yield return new WaitForSeconds(length);
                img.color = colorDef;
                yield return new WaitForSeconds(spaces);
            }
        }
    }
}
