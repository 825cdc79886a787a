/*
 * Loads the scene named in sceneName on the first frame in which any key or mouse button is
 * pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AnythingToGoToScene : MonoBehaviour
{
    public string sceneName;

    private void Update()
    {
        if (Input.anyKeyDown)
        {
            SceneManager.LoadScene(sceneName);
        }
    }
}
