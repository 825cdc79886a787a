/*
 * Serializable record of whether the level with this name has been finished.
 */
using System;

[Serializable]
public class LevelSaveDto
{
    public string LevelName;
    public bool LevelFinished = false;
}
