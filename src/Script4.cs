/*
 * Logs a message on Start, marked to follow Script2 and Script3.
 */
using UnityEngine;

[ExecuteAfter(typeof(Script2))]
[ExecuteAfter(typeof(Script3), orderIncrease=20)]
public class Script4 : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        Debug.Log("Fourth");
    }
}
