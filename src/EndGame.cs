/*
 * Quits the application when its own 2D collider is left-clicked, or when QuitGame is called from
 * elsewhere.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(BoxCollider2D))]
public class EndGame : MonoBehaviour
{
    private void Update()
    {
        Transform clickedObject = null;
        // A zero-direction ray reports every collider under the mouse, so other colliders
        // overlapping this one do not hide it from the check.
        foreach (var hit in Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero))
        {
            var t = hit.collider.transform;
            if (t != null && t == transform)
            {
                clickedObject = t;
                break;
            }
        }

        if (clickedObject != null && Input.GetMouseButtonDown(0))
        {
            Application.Quit();
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
