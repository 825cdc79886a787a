using UnityEngine;

/// <summary>
/// Has no order attribute; Script2 is marked to start before it.
/// </summary>
public class Script1 : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        Debug.Log("Second");
    }
}
