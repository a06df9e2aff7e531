/*
 * Holds the current round's player kill count and final rank. PlayState clears and increments
 * them, ResultState sets the rank, and GameScene reads it when deciding on an ad.
 */
using UnityEngine;

public sealed class GamePlayManager : MonoBehaviour
{
    [SerializeField]
    private int playerKillCount;
    
    [SerializeField]
    private int lastRank;

    public int PlayerKillCount => playerKillCount;
    public int LastRank => lastRank;
    
    public void ClearStates()
    {
        playerKillCount = 0;
        lastRank = 0;
    }

    public void AddPlayerKillCount(int count = 1)
    {
        playerKillCount += count;
    }

    public void SetLastRank(int lastRank)
    {
        this.lastRank = lastRank;
    }
}
