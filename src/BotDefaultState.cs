/*
 * Idles while a coroutine scans for other bumpers and hands control to the attack or flee state.
 */
using System.Collections;
using UnityEngine;

public sealed class BotDefaultState : BotState
{
    public float attackDistance = 70f;
    public float fleeDistance = 5f;
    private Coroutine transitCoroutine;

    public override void OnEnter()
    {
        transitCoroutine = StartCoroutine(Transit());
    }

    public override void OnExit()
    {
        if (transitCoroutine != null) {
            // Stops the scan when another state takes over; a switch made from inside Transit
            // reaches this before its yield break.
            StopCoroutine(transitCoroutine);
        }
    }

    /// <summary>
    /// Each pass checks attack before flee, so a smaller bumper within 70 units wins over a bigger
    /// one within 5. Passes repeat without yielding until a random draw of 0.1 or less pauses the
    /// coroutine for three seconds.
    /// </summary>
    private IEnumerator Transit()
    {
        while (true) {
            if (UnityEngine.Random.value <= 0.1f) {
                yield return new WaitForSeconds(3f);
            }

            // attack
            var nearBumpers = BumperFinder.FindNearBumpers(BumperObject, attackDistance, BumperFindOption.Smaller);
            if (nearBumpers.Count > 0) {
                BotController.SetState<BotAttackState>();
                yield break;
            }

            // flee
            nearBumpers = BumperFinder.FindNearBumpers(BumperObject, fleeDistance, BumperFindOption.Bigger);
            if (nearBumpers.Count > 0) {
                BotController.SetState<BotFleeState>();
                yield break;
            }
        }        
    }
}
