/*
 * Turns game milestones into analytics events. Each send goes to the Tapjoy SDK and to Unity
 * Analytics with the same category, name, parameter and value. Nothing is sent in the editor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public static class CustomEventManager
{

    public static void SendReadyGame()
    {
        _SendEvent("readyGame", "readyGame");
    }

    public static void SendShowAd()
    {
        _SendEvent("showAd", "showAd");
    }

    public static void SendPlayGame()
    {
        _SendEvent("playGame", "playGame");
    }

    public static void SendGameStarted(RankingClass rankingClass, string mapName)
    {
        // Uses category gameStarted, the map name as the event name and the ranking class as the
        // parameter; the second event groups by class alone.
        _SendEvent("gameStarted", mapName, rankingClass.ToString());
        _SendEvent("gameStarted-rank", rankingClass.ToString());
    }

    public static void SendResult(string mapName, bool win, int gameRank)
    {
        _SendEvent("result", mapName, win ? "win" : "lose");
        _SendEvent("result-rank", mapName, gameRank.ToString());

        _SendEvent("win-or-lose", win ? "win" : "lose");
    }

    public static void SendStageIndex(int stageIndex)
    {
        _SendEvent("stageIndex", stageIndex.ToString());
        _SendEvent("stageIndex-param", "stageIndex", stageIndex.ToString());
    }

    public static void SendRankPointUp(int rankPoint)
    {
        _SendEvent("rankPoint-param", "rankPointUp", rankPoint.ToString());
    }

    public static void SendNextRound()
    {
        _SendEvent("nextRound", "nextRound");
    }

    /// <summary>
    /// Shared across calls and cleared before each send, so it holds only the current event's
    /// fields.
    /// </summary>
    private static readonly Dictionary<string, object> unityParams = new Dictionary<string, object>();

    private static void _SendEvent(string category, string name, string parameter = null, int value = 1)
    {
        if (!Application.isEditor) {
            TapjoyUnity.Tapjoy.TrackEvent(category, name, parameter, null, value);

            unityParams.Clear();
            unityParams["category"] = category;
            // The parameter is null when the caller passes none.
            unityParams["param"] = parameter;
            unityParams["value"] = value;

            AnalyticsEvent.Custom(name, unityParams);
        }
    }
    
}
