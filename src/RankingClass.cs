/// <summary>
/// Ranking tiers ordered from Bronze up to Master, so tiers compare by rank; Count comes last and
/// equals the number of tiers, five.
/// </summary>
public enum RankingClass
{
    Bronze,
    Silver,
    Gold,
    Diamond,
    Master,
    Count
}
