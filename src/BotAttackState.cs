/*
 * Chases the nearest bumper of equal or lower level, with wandering slowed to 5, and leaves for
 * another state when a check trips. OnEnter picks the target once. OnFixedUpdate then tests, in
 * order: the timer, bigger bumpers within fleeDistance, a lost or low target, and a dash
 * opportunity.
 */
using UnityEngine;

public sealed class BotAttackState : BotState
{
    private Vehicle vehicle;
    private SteeringSeek seek;
    private SteeringWander wander;

    public float duration = 5f;
    public float fleeDistance = 7f;

    private float endTime;
    private Bumper targetBumper;
    private float lastWanderVelocity;

    public override void OnInit()
    {
        vehicle = BumperObject.GetComponent<Vehicle>();
        seek = BumperObject.GetComponent<SteeringSeek>();
        wander = BumperObject.GetComponent<SteeringWander>();
    }

    public override void OnEnter()
    {
        // Randomizes the length by up to 10% either way: a duration of 5 ends between 4.5 and 5.5
        // seconds from now.
        endTime = Time.time + UnityEngine.Random.Range(0.9f, 1.1f) * duration;
        
        targetBumper = BumperFinder.FindNearestBumper(BumperObject, BumperFindOption.Smaller);
        if (targetBumper == null) {
            // Switches away from inside OnEnter; the nested OnExit then finds no target and leaves
            // seek and wander untouched.
            BotController.SetState<BotDefaultState>();
            return;
        }

        lastWanderVelocity = wander.maxVelocity;
        seek.target = targetBumper.transform;
        wander.maxVelocity = 5f;
    }

    public override void OnExit()
    {
        // The object cast compares the plain reference, so seek and wander are still restored when
        // the target has been destroyed since OnEnter.
        if ((object)targetBumper != null) {
            seek.target = null;
            wander.maxVelocity = lastWanderVelocity;
        }
    }

    public override void OnFixedUpdate()
    {
        // duration mode
        if (Time.time >= endTime) {
            BotController.SetState<BotDefaultState>();
            return;
        }

        // near bumpers
        var nearBumpers = BumperFinder.FindNearBumpers(BumperObject, fleeDistance, BumperFindOption.Bigger);
        if (nearBumpers.Count > 0) {
            BotController.SetState<BotFleeState>();
            return;
        }

        // no target
        if (targetBumper == null) {
            BotController.SetState<BotDefaultState>();
            return;
        }

        // check dash
        float yValue = targetBumper.transform.position.y;
        if (yValue <= 3f) {
            BotController.SetState<BotDefaultState>();
            return;
        }

        if (BumperObject.GetDashCharge() >= 1f) {
            Vector3 delta = (targetBumper.transform.position - BumperObject.transform.position);
            // Height is dropped so only horizontal distance and heading count.
            delta.y = 0;
            
            float dot = Vector3.Dot(vehicle.Forward, delta.normalized);

            // Dashes only when the target is within 5 units horizontally and within about 46
            // degrees of the bumper's forward, where the dot is 0.7 or more.
            if (delta.magnitude <= 5f && dot >= 0.7f) {
                BotController.SetState<BotDashState>();
                return;
            }
        }
    }
}
