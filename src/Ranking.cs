/*
 * Value type for a rank class, level and progress, with progress clamped to 0..1 so that 1.4
 * becomes 1.
 */
using UnityEngine;

public struct Ranking
{
    public RankingClass clazz;
    public int level;
    public float progress;

    public Ranking(RankingClass clazz, int level, float progress)
    {
        this.clazz = clazz;
        this.level = level;
        this.progress = Mathf.Clamp01(progress);
    }
}
