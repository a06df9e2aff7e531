/*
 * Serializable threshold entry pairing a minimum point total with the rank class and level it
 * stands for.
 */
using System;

[Serializable]
public sealed class RankingStepData
{
    public int minPoint;
    public RankingClass clazz;
    public int level;

    public RankingStepData(int minPoint, RankingClass clazz, int level)
    {
        this.minPoint = minPoint;
        this.clazz = clazz;
        this.level = level;
    }
}
