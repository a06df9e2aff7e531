/*
 * Runs the pre-round sequence. On entry it shows the joystick and starts a coroutine that frames
 * the player's bumper from a high, distant camera. The coroutine then spawns the configured number
 * of enemy bumpers one at a time, shows "Ready" and then "Go", and hands control to PlayState. The
 * camera's slow 0.5 s smoothing is used for the intro and is tightened to 0.05 s just before the
 * switch, so play follows the player closely.
 */
using System.Collections;
using UnityEngine;

public class CountdownState : State
{
    public TransitionGroup joystickGroup;
    
    private BumperManager bumperManager;
    private DataManager dataManager;
    private MainCamera mainCamera;
    
    private Countdown countdown;
    
    protected override void OnInit()
    {
        bumperManager = ServiceLocator.GetService<BumperManager>();
        dataManager = ServiceLocator.GetService<DataManager>();
        mainCamera = ServiceLocator.GetService<MainCamera>();
        
        countdown = ui.GetComponent<Countdown>();
    }

    public override void OnEnter()
    {
        base.OnEnter();
        
        joystickGroup.SetVisible(true, true);
        countdown.SetText(string.Empty);
        
        StartCoroutine(DoStartGame());
    }

    private IEnumerator DoStartGame()
    {
        countdown.SetText("Waiting Users...");
        
        mainCamera.interpolationTime = 0.5f;
        mainCamera.rotation = 50;
        mainCamera.ChangeTarget(bumperManager.PlayerBumper.transform, 50);
        
        // Waiting for the spawn coroutine keeps the countdown text from starting until every bot
        // exists; with 4 bots the random gaps add 0.4 to 1.4 s.
        yield return StartCoroutine(ShowBumpersSequentially());
            
        countdown.SetText(string.Empty);
        yield return new WaitForSeconds(0.25f);
        countdown.SetText("Ready");
        yield return new WaitForSeconds(1.5f);
        countdown.SetText("Go");
        yield return new WaitForSeconds(1f);

        mainCamera.interpolationTime = 0.05f;
        StateManager.SetState<PlayState>();
    }

    private IEnumerator ShowBumpersSequentially()
    {
        var botSetup = dataManager.GetBotSetup();
        for (var i = 0; i < botSetup.botCount; i++)
        {
            yield return new WaitForSeconds(Random.Range(0.1f, 0.35f));
            
            bumperManager.GenerateEnemyBumper(botSetup.minSteeringForce, botSetup.maxSteeringForce, botSetup.angleVelocity);
        }
    }
}
