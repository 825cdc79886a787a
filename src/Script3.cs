using UnityEngine;
/// <summary>
/// Fixed order 100; Script4 is ordered relative to it.
/// </summary>
[ExecutionOrder(100)]
public class Script3 : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        Debug.Log("Third");
    }
}
