/*
 * Shows a live leaderboard of the most powerful alive bumpers plus a row for the player. Awake
 * builds a pool of rankingCount + 1 row views. StartWatch refreshes once without animation, then a
 * coroutine refreshes every half second until FinishWatch stops it. Each refresh copies the alive
 * bumpers into a reused list, sorts them by descending power and fills the top rows. If the player
 * ranks below them, the player is shown in the extra row.
 */
using System.Collections;
using System.Collections.Generic;
using ActionEngine;
using UnityEngine;
using UnityEngine.UI;

public sealed class RankingStatus : MonoBehaviour
{

    public GameObject rankingItem;

    public int rankingCount = 3;

    public float rankingItemSize = 90f;

    private BumperManager bumperManager;

    private List<RankingStatusItem> items = new List<RankingStatusItem>();

    private List<Bumper> bumpersListToSort = new List<Bumper>();


    private void Awake()
    {
        bumperManager = ServiceLocator.GetService<BumperManager>();
        GenerateRankingItems();
    }

    private void GenerateRankingItems()
    {
        items.Clear();

        // The template item itself becomes slot 0, so the pool holds rankingCount + 1 items, 4 for
        // the default of 3; the extra slot shows a player ranked outside the top rows.
        items.Add(rankingItem.GetComponent<RankingStatusItem>());
        for (int i = rankingCount; i > 0; i--)
        {
            var go = Instantiate(rankingItem);
            var rectTr = go.GetComponent<RectTransform>();
            rectTr.SetParent(transform, false);
            rectTr.anchoredPosition = Vector2.zero;
            rectTr.localScale = Vector3.one;
            go.SetActive(false);
            items.Add(go.GetComponent<RankingStatusItem>());
        }
    }

    public void StartWatch()
    {
        UpdateStatus(false);

        StartCoroutine(DoWatch());
    }

    public void FinishWatch()
    {
        StopAllCoroutines();
    }

    private IEnumerator DoWatch()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            UpdateStatus(true);
        }
    }

    private void UpdateStatus(bool tween)
    {
        var bumpers = bumperManager.AliveBumpers;

        // With no alive bumpers the method returns early, so the rows from the last refresh stay
        // on screen.
        if (bumpers.Count <= 0)
            return;

        bumpersListToSort.Clear();
        bumpersListToSort.AddRange(bumpers);
        bumpersListToSort.Sort(CompareBumpers);

        // Hides every slot, including the extra player slot, so rows left over from a longer
        // previous list disappear before the needed ones are shown again.
        for (int i = 0; i <= rankingCount; i++)
            items[i].gameObject.SetActive(false);

        Bumper playerBumper = bumperManager.PlayerBumper;
        // IndexOf gives -1 when the player is not in the list, which makes playerRank 0 and counts
        // as included, so no extra row appears. Example: a player 5th of 8 with rankingCount 3
        // gets rank 5 and is not included.
        int playerRank = bumpersListToSort.IndexOf(playerBumper) + 1;
        bool isPlayerRankIncluded = playerRank <= rankingCount;

        int nplayers = Mathf.Min(rankingCount, bumpersListToSort.Count);
        for (int i = 0; i < nplayers; i++)
        {
            var bumper = bumpersListToSort[i];
            bool isPlayer = bumper == playerBumper;
            items[i].gameObject.SetActive(true);
            items[i].UpdateStatus(bumper.Nickname, i + 1, isPlayer, tween);
            items[i].SetPosition(i * -rankingItemSize);
        }

        if (!isPlayerRankIncluded)
        {
            // The extra row sits directly below the shown rows and is pushed a further 10 units
            // down as a gap; with 3 rows of size 90 it lands at y = -280.
            int playerIndex = nplayers;
            items[playerIndex].gameObject.SetActive(true);
            items[playerIndex].UpdateStatus(playerBumper.Nickname, playerRank, true, tween);
            items[playerIndex].SetPosition(playerIndex * -rankingItemSize - 10);
        }
    }

    /// <summary>
    /// Negating CompareTo makes higher power sort first; bumpers with equal power compare as 0, and
    /// List.Sort is not stable, so their relative order can vary.
    /// </summary>
    private static int CompareBumpers(Bumper a, Bumper b)
    {
        return -1 * a.power.CompareTo(b.power);
    }

}
