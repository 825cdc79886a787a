/*
 * Lists the reasons for the last loss between pretext and posttext, and plays the level's loss
 * sound if one is set.
 */
using TMPro;
using UnityEngine;

public class LossReasonDisplay : MonoBehaviour
{
    public TextMeshProUGUI text;
    public string pretext;
    public string posttext;
    public string delimiter = "\n";
    public SFXManager sfxManager;

    private void Start()
    {
        var all = pretext;

        // Each reason is preceded by the delimiter, so pretext A with reasons x and y gives A,
        // newline, x, newline, y, followed by posttext.
        foreach (var reason in InitByLevelData.lossReasons)
        {
            all += delimiter + reason;
        }

        all += posttext;

        text.text = all;

        if (InitByLevelData.fromMenu != null && InitByLevelData.fromMenu.LossSoundEffect != null && InitByLevelData.fromMenu.LossSoundEffect != string.Empty)
        {
            sfxManager.TriggerEffect(InitByLevelData.fromMenu.LossSoundEffect);
        }
    }
}
