/*
 * Asks DataManager for the ranking of a rank point total and shows its class and level as text and
 * its progress as the image fill.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class RankingInfo : MonoBehaviour
{
    public Text rankText;
    public Image progressImage;

    public void UpdateRanking(int rankPoint)
    {
        var ranking = ServiceLocator.GetService<DataManager>().GetRanking(rankPoint);
        rankText.text = ranking.clazz + " " + ranking.level;
        progressImage.fillAmount = ranking.progress;
    }
}
