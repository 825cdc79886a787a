/*
 * Base class for outline components that can be switched on and off and given a material.
 */
using UnityEngine;

public abstract class IOutline : MonoBehaviour
{
    public abstract bool On { get; set; }
    public abstract Material outlineMaterial { get; set; }
}
