/*
 * Serializable record of how far one named knowledge entry has progressed.
 */
using System;

[Serializable]
public class KnowladgeSaveDto
{
    public string KnowladgeName;
    public int LevelReached;
}
