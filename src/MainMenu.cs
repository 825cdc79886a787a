/*
 * Handles main menu actions. Buttons that need a save are disabled when no save file exists, and
 * starting a new game first shows a confirmation dialog if a save is present. StartNewGame moves
 * the old save aside, resets the persistent map state and loads the requested scene.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    public List<Button> requiresSave;
    public GameObject dialog;

    private void Start()
    {
        if (!File.Exists(System.IO.Path.Combine(Application.persistentDataPath, GameController.SaveFileName)))
        {
            foreach (var b in requiresSave)
            {
                b.interactable = false;
            }
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void GoToScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public void OpenDialog(string sceneName)
    {
        if (File.Exists(Path.Combine(Application.persistentDataPath, GameController.SaveFileName)))
        {
            dialog.SetActive(true);
        }
        else
        {
            StartNewGame(sceneName);
        }
    }

    public void StartNewGame(string sceneName)
    {
        var p = Path.Combine(Application.persistentDataPath, GameController.SaveFileName);
        if (File.Exists(p))
        {
            // The old save is renamed with the first free number before its extension, so x.sav
            // becomes x_1.sav, or x_2.sav if x_1.sav already exists.
            var index = p.LastIndexOf('.');
            var path = p.Substring(0, index);
            var type = p.Substring(index);
            var i = 1;
            while (File.Exists(path + '_' + i + type))
            {
                i++;
            }
            File.Move(p, path + '_' + i + type);
        }

        // Resetting the surviving MovingData clears the visited path, so the map scene starts over
        // instead of resuming.
        var data = GameObject.FindGameObjectsWithTag("data").Select(o => o.GetComponent<MovingData>()).FirstOrDefault();
        if (data != null)
        {
            data.Reset();
        }

        GoToScene(sceneName);
    }
}
