using System.Linq;
using UnityEngine;

[RequireComponent(typeof(OutlineSprited))]
public class EndTurn : MonoBehaviour
{
    OutlineSprited outline;
    // Start is called before the first frame update
    void Start()
    {
        outline = GetComponent<OutlineSprited>();
    }

    // Update is called once per frame
    void Update()
    {
        // Outline is on only while a 2D ray at the pointer hits this object's own collider; other
        // colliders under the pointer are ignored.
        outline.On = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero).Select(x => x.collider).FirstOrDefault(x => x.transform.gameObject == gameObject) != null;
    }
}
