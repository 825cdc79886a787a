/*
 * Starts a level from the LevelData stored in the static fromMenu, or from the inspector's data
 * when none was set. It shows the level's start message and initialises the game controller.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[ExecuteBefore(typeof(GameController))]
public class InitByLevelData : MonoBehaviour
{
    public static Assets.FenviFen.LevelData fromMenu;

    public static List<string> lossReasons;

    public GameController gameController;
    public Assets.FenviFen.LevelData data;

    public TextMeshProUGUI taskText;

    // Start is called before the first frame update
    void Start()
    {
        // The fallback is written back into the static field, so it stays set for later scenes.
        fromMenu = fromMenu ?? data;
        taskText.text = fromMenu.LevelStartMessage;
        gameController.Initialize(fromMenu);
    }

}
