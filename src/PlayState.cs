/*
 * Runs a live round. On entry it counts a play for ads, resets round stats, resumes the bumpers
 * and names the player. It also starts the ranking watch and the ground's moving parts, and
 * reports the start with the rank class and map name. Each frame outside debug mode, the round
 * ends once fewer than two bumpers remain or the player's bumper is gone. A surviving player gets
 * win rewards before the switch to ResultState, and kills arrive through the bumper's OnSizeUp
 * event.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PlayState : State
{
    public LevelUpToast levelUpToast;
    public TextMeshProUGUI killText;
    public TransitionGroup joystickGroup;
    public RankingStatus rankingStatus;
    public Button dashButton;
    
    private GameScene gameScene;
    private BumperManager bumperManager;
    private UserStateManager userStateManager;
    private GamePlayManager gamePlayManager;
    private GroundManager groundManager;
    private AdManager adManager;
    private MainCamera mainCamera;

    protected override void OnInit()
    {
        gameScene = ServiceLocator.GetService<GameScene>();
        bumperManager = ServiceLocator.GetService<BumperManager>();
        userStateManager = ServiceLocator.GetService<UserStateManager>();
        gamePlayManager = ServiceLocator.GetService<GamePlayManager>();
        groundManager = ServiceLocator.GetService<GroundManager>();
        mainCamera = ServiceLocator.GetService<MainCamera>();
        adManager = ServiceLocator.GetService<AdManager>();
        dashButton.onClick.AddListener(OnDashClick);
    }

    public override void OnEnter()
    {
        base.OnEnter();

        adManager.IncreasePlayCount();
        gamePlayManager.ClearStates();
        bumperManager.ResumeAllBumpers();
        // Each entry adds this handler, so OnExit must remove it or later rounds would count one
        // kill several times.
        bumperManager.PlayerBumper.OnSizeUp += OnPlayerSizeUp;
        
        var name = userStateManager.PlayerName;
        // An empty stored name falls back to "Player".
        bumperManager.PlayerBumper.SetNickname(name.Length > 0 ? name : "Player");
        
        rankingStatus.StartWatch();

        UpdateKillCount(0);
        groundManager.OnStartMove();

        var rankingClass = userStateManager.RankingClass;
        var currentMapName = groundManager.CurrentMapName;
        CustomEventManager.SendGameStarted(rankingClass, currentMapName);
        CustomEventManager.SendStageIndex(userStateManager.StageIndex);
    }

    public override void OnExit()
    {
        base.OnExit();

        var playerBumper = bumperManager.PlayerBumper;
        if (playerBumper != null)
            playerBumper.OnSizeUp -= OnPlayerSizeUp;

        rankingStatus.FinishWatch();
        // Hides the joystick that CountdownState showed.
        joystickGroup.SetVisible(false, true);
    }

    private void OnDashClick()
    {
        var playerBumper = bumperManager.PlayerBumper;
        if (playerBumper)
            playerBumper.Dash(true);
    }
    
    public override void OnUpdate()
    {
        if (!gameScene.isDebug)
        {
            var playerBumper = bumperManager.PlayerBumper;
            var aliveCount = bumperManager.GetBumperCount();
            // The !playerBumper test is Unity's destroyed-object check, so a destroyed player
            // bumper also ends the round.
            if (aliveCount < 2 || !playerBumper)
            {
                // Here the player survived while fewer than two bumpers remain.
                if (playerBumper)
                    ProcessWin();
                
                GoToResult();
            }
        }
    }
    
    private void OnPlayerSizeUp(int exp, Bumper victim)
    {
        // A missing or destroyed victim shows as "Noname".
        levelUpToast.Show(victim ? victim.Nickname : "Noname", exp);
        gamePlayManager.AddPlayerKillCount();
        UpdateKillCount(gamePlayManager.PlayerKillCount);
    }

    private void ProcessWin()
    {
        var playerBumper = bumperManager.PlayerBumper;
        playerBumper.ShowWin();

        mainCamera.interpolationTime = 0.3f;
        mainCamera.rotation = 30;
        mainCamera.distance = 20;

        var killedExp = gamePlayManager.PlayerKillCount * 10;
        // Rank points are ten per kill with a floor of 10: 0 kills give 10, 4 kills give 40.
        var givenRankPoint = Mathf.Max(10, killedExp);
        userStateManager.RankPoint += givenRankPoint;
        userStateManager.WinCount++;
        userStateManager.GoNextRound();
        
        CustomEventManager.SendRankPointUp(userStateManager.RankPoint);
        CustomEventManager.SendNextRound();
    }

    private void MakePlayerWinner()
    {
        var bumpers = bumperManager.AliveBumpers;
        var bumperArray = bumpers.ToArray();
        foreach (var bumper in bumperArray)
        {
            if (bumper != bumperManager.PlayerBumper)
                bumper.Kill();
        }
    }

    private void GoToResult()
    {
        // Adds this round's kills to the lifetime total before ResultState reads the round's
        // stats.
        userStateManager.KillCount += gamePlayManager.PlayerKillCount;
        
        StateManager.SetState<ResultState>();
    }

    private void UpdateKillCount(int killCount)
    {
        killText.text = "Kill: " + killCount;
    }
}
