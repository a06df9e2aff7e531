/*
 * Shows its UI for duration seconds, 3 by default, then moves to MenuState; GameScene enters it
 * when map sets are unlocked.
 */
using System.Collections;
using UnityEngine;

public class ToastState : State
{
    public float duration = 3f;
    
    public override void OnEnter()
    {
        base.OnEnter();
        
        StartCoroutine(GoNextState());
    }

    private IEnumerator GoNextState()
    {
        yield return new WaitForSeconds(duration);
        
        StateManager.SetState<MenuState>();
    }
}
