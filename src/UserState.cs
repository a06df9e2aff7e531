/*
 * Serializable save record of player progress, stats, name and owned map set names.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class UserState
{
    public int rankPoint;
    public int maxScore;
    public int stageIndex;
    public int winCount;
    public int adPlayCount;
    public int killCount;
    public string name = "Player";
    public List<string> ownedMapSets = new List<string>();
}
