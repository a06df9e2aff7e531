/*
 * Holds the bot for a randomized period, 4.5 to 5.5 seconds with the default duration, then
 * returns it to the default state; the flee steering component is fetched once in OnInit.
 */
using UnityEngine;

public sealed class BotFleeState : BotState
{
    public float duration = 5f;
    public float fleeDistance = 12f;

    private float endTime;
    private SteeringFlee flee;

    public override void OnInit()
    {
        flee = BumperObject.GetComponent<SteeringFlee>();
    }

    public override void OnEnter()
    {
        endTime = Time.time + UnityEngine.Random.Range(0.9f, 1.1f) * duration;
    }

    public override void OnExit()
    {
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
