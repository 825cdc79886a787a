using UnityEngine;

/// <summary>
/// Ordered 10 before Script1, which gives its "First" log.
/// </summary>
[ExecuteBefore(typeof(Script1))]
public class Script2 : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        Debug.Log("First");
    }
}
