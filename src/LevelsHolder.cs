/*
 * Spawns one LevelButton per level as a vertical column centred on this object.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.FenviFen;

public class LevelsHolder : MonoBehaviour
{
    public LevelButton buttonPrefab;
    public float spacing = 0.5f;
    public List<LevelData> levels;
    public LevelButton selected;

    // Start is called before the first frame update
    void Start()
    {
        // For example, three levels with spacing 0.5 and button height 1 give offset 1.5, which
        // places the buttons at 1.5, 0 and -1.5.
        var offset = (levels.Count - 1) * (spacing + buttonPrefab.Size.y) / 2;
        for (int i = 0; i < levels.Count; i++)
        {
            var button = Instantiate(buttonPrefab, transform);
            button.transform.localPosition = new Vector3(0, offset - i * (spacing + buttonPrefab.Size.y));
            button.data = levels[i];
            button.SetText(levels[i].name);
        }
    }
}
