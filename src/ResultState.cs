/*
 * Shows the finished round's rank and kill count, records the rank in GamePlayManager for the ad
 * decision, and reports the result with the map name. On a win it plays the celebration particles
 * and stops the ground's moving parts. Leaving the state stops and clears the particles at once.
 */
using TMPro;
using UnityEngine;

public class ResultState : State
{
    public TextMeshProUGUI rankText;
    public TextMeshProUGUI killText;
    public ParticleSystem celebrateParticle;
    
    private BumperManager bumperManager;
    private GamePlayManager gamePlayManager;
    private GroundManager groundManager;
    
    protected override void OnInit()
    {
        bumperManager = ServiceLocator.GetService<BumperManager>();
        gamePlayManager = ServiceLocator.GetService<GamePlayManager>();
        groundManager = ServiceLocator.GetService<GroundManager>();
    }

    public override void OnEnter()
    {
        base.OnEnter();

        var playerBumper = bumperManager.PlayerBumper;
        var aliveCount = bumperManager.GetBumperCount();

        var isPlayerWinner = playerBumper != null;
        // A surviving player ranks 1; otherwise the rank is one past the bumpers still alive, so a
        // loss with 3 left gives 4.
        var rank = isPlayerWinner ? 1 : aliveCount + 1;
        gamePlayManager.SetLastRank(rank);
        
        rankText.text = rank.ToString();
        killText.text = gamePlayManager.PlayerKillCount.ToString();

        var currentMapName = groundManager.CurrentMapName;
        CustomEventManager.SendResult(currentMapName, isPlayerWinner, rank);

        if (rank <= 1)
        {
            celebrateParticle.Play();
            groundManager.OnEndMove();
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        
        celebrateParticle.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
    }
}
