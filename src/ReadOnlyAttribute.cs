/*
 * An inspector property attribute that carries no data, used on KnowladgesShower's scroll values.
 */
using UnityEngine;
public class ReadOnlyAttribute : PropertyAttribute
{
    public ReadOnlyAttribute() { }
}
