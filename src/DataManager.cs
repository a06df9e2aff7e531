/*
 * Holds tuning data: bot setups chosen by the player's rank point, and ranking steps built at
 * startup. Awake builds the steps and looks up UserStateManager, so GetBotSetup works only after
 * Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[Serializable]
public sealed class BotSetup
{
    public string __comment;
    public int botCount = 12;
    public int minRankPoint;
    public float angleVelocity = 1f;
    public float minSteeringForce;
    public float maxSteeringForce;
    public float playerPowerScale;
}

public sealed class DataManager : MonoBehaviour
{
    public List<RankingStepData> rankingSteps = new List<RankingStepData>();
    public BotSetup[] botSetups;
    public bool useDebugRanking;
    public int debugRankPoint;

    private UserStateManager userStateManager;

    private void Awake()
    {
        GenerateRankingSteps();
        userStateManager = ServiceLocator.GetService<UserStateManager>();
    }

    private void Start()
    {
        if (Application.isEditor) {
            var setup = GetBotSetup();
            Debug.Log("DataManager: minRankPoint: " + setup.minRankPoint);
        }
    }

    private void GenerateRankingSteps()
    {
        rankingSteps.Clear();

        int minPoint = 0;
        // Each ranking class gets five steps, level 5 down to level 1, each starting 100 points
        // above the previous one. Class 0 level 5 starts at 0 and its level 1 at 400; class 1
        // level 5 starts at 500.
        for (int i=0; i < (int)RankingClass.Count; i++) {
            var rankingClass = (RankingClass)i;
            for (int level=5; level >= 1; level--) {
                 var data = new RankingStepData(minPoint, rankingClass, level);
                 rankingSteps.Add(data);
                 minPoint += 100;
            }
        }
    }

    public Ranking GetRanking(int point)
    {
        int nowIndex = GetRankingStepIndex(point);
        RankingStepData nowRankData = rankingSteps[nowIndex];

        int nextIndex = nowIndex + 1;
        RankingStepData nextRankData = rankingSteps.Count > nextIndex ? rankingSteps[nextIndex] : null;

        // Gives progress toward the next step. 250 points falls in the step starting at 200, with
        // the next at 300, giving 0.5. The last step reports 1.
        float rankPercent = nextRankData == null ? 1 : (float)(point - nowRankData.minPoint) / (nextRankData.minPoint - nowRankData.minPoint);
        return new Ranking(nowRankData.clazz, nowRankData.level, rankPercent);
    }

    private int GetRankingStepIndex(int point)
    {
        // Searches from the top so the highest reached step wins; points below every minimum fall
        // back to the first step.
        for (int i = rankingSteps.Count - 1; i >= 0; i--) {
            RankingStepData rankingData = rankingSteps[i];
            if (point >= rankingData.minPoint) {
                return i;
            }
        }

        return 0;
    }

    public BotSetup GetBotSetup()
    {
        int rankPoint = useDebugRanking ? debugRankPoint : userStateManager.RankPoint;
        // Takes the last matching entry, so botSetups must be ordered by ascending minRankPoint.
        // When none matches, the first setup is used.
        var setup = botSetups.LastOrDefault(s => s.minRankPoint <= rankPoint);
        if (setup == null) {
            return botSetups[0];
        }
        return setup;
    }

}
