/*
 * Shows the win or loss message of the level stored in InitByLevelData.fromMenu.
 */
using UnityEngine;
using TMPro;

public class InitTextByLevelData : MonoBehaviour
{
    public bool win;
    public TextMeshProUGUI text;

    private void Start()
    {
        string s;

        // When fromMenu is unset, a fixed text built from the win flag is shown instead.
        if (InitByLevelData.fromMenu == null)
        {
            s = "No level played, but you still managed to " + (win ? "win" : "lose") + " it.";
        }
        else if (win)
        {
            s = InitByLevelData.fromMenu.LevelWinMessage;
        }
        else
        {
            s = InitByLevelData.fromMenu.LevelLossMessage;
        }

        text.text = s;
    }
}
