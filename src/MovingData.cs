/*
 * Keeps map progress across scene loads in one surviving instance: the current point index, the
 * visited indices, and the start and move flags.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteBefore(typeof(PlayerMoving))]
public class MovingData : MonoBehaviour
{
    public int current;
    public List<int> beenThere;
    public bool started;
    public Vector3 camOffset;
    public bool canMove;
    public bool real;
    private static bool created = false;

    private void Start()
    {
        // Any later copy marks itself not real and is destroyed, so lookups filtered on real find
        // the instance that was kept.
        if (created)
        {
            real = false;
            Destroy(gameObject);
        }
        else
        {
            real = true;
            DontDestroyOnLoad(gameObject);
        }
        created = true;
    }

    public void Reset()
    {
        started = false;
        canMove = false;
        beenThere.Clear();
        current = 0;
    }
}
