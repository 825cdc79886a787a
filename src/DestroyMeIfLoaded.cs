/*
 * Removes its game object at start depending on the level chosen from the menu: with positive set,
 * when that level is listed; with positive cleared, when it is not.
 */
using Assets.FenviFen;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[ExecuteAfter(typeof(InitByLevelData))]
public class DestroyMeIfLoaded : MonoBehaviour
{
    [Tooltip("if one of these levels is loaded, this object will be destroyed")]
    public List<LevelData> doNotShowIfLoaded;
    public bool positive = true;

    private void Start()
    {
        if((positive && doNotShowIfLoaded.Contains(InitByLevelData.fromMenu))
            || (!positive && !doNotShowIfLoaded.Contains(InitByLevelData.fromMenu)))
        {
            Destroy(gameObject);
        }
    }
}
