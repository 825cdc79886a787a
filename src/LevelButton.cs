/*
 * A menu button for one level. It reports its sprite size for layout and shows a label, and it
 * makes its ClickToScene store its level in InitByLevelData.fromMenu before the scene loads.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour
{
    public Vector2 Size => GetComponentInChildren<SpriteRenderer>().bounds.size;

    [ReadOnly]
    public Assets.FenviFen.LevelData data;

    public ClickToScene toScene;

    private void Start()
    {
        toScene.beforeOnClick = () =>
        {
            InitByLevelData.fromMenu = data;
        };
    }

    public void SetText(string text)
    {
        GetComponentInChildren<TMPro.TextMeshPro>().text = text;
    }
}
