/*
 * Fires one dash on entry and suspends wandering for 1.8 to 2.2 seconds with the default duration,
 * then returns to the default state.
 */
using UnityEngine;

public sealed class BotDashState : BotState
{
    public float duration = 2f;

    private float endTime;

    SteeringWander wander;

    public override void OnInit()
    {
        wander = BumperObject.GetComponent<SteeringWander>();
    }

    public override void OnEnter()
    {
        endTime = Time.time + UnityEngine.Random.Range(0.9f, 1.1f) * duration;

        // dash
        BumperObject.Dash();
        wander.sleep = true;
    }

    public override void OnExit()
    {
        wander.sleep = false;
    }

    public override void OnFixedUpdate()
    {
        // duration mode
        if (Time.time >= endTime) {
            BotController.SetState<BotDefaultState>();
            return;
        }
    }
}
